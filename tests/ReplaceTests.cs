/*
 * xUnit tests that drive the real main window. Each test writes files into a fresh temp folder,
 * fills the form, presses Start and pumps the message loop until the run reports Finished and the
 * button reads Start again. Assertions check file contents, report lines, progress, backups, log
 * files and saved settings. The settings file is removed before and after each test, so one test's
 * saved state can't reach another test's form.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace mrReplace.Tests
{
	public class ReplaceTests : IDisposable
	{
		/// <summary>
		/// A GUID subfolder per test instance; Dispose deletes it with everything inside.
		/// </summary>
		private string strDir = Path.Combine (Path.GetTempPath (), "mrReplaceTests", Guid.NewGuid ().ToString ());
		private string strSettings = new ATMrReplaceSettings ().GetFileName ();
		private BackupDialog BDlg;

		public ReplaceTests ()
		{
			Directory.CreateDirectory (strDir);
			File.Delete (strSettings);
		}

		public void Dispose ()
		{
			File.Delete (strSettings);
			Directory.Delete (strDir, true);
		}

		private string Put (string strName, string strText)
		{
			string strPath = Path.Combine (strDir, strName);
			File.WriteAllText (strPath, strText);
			return strPath;
		}

		private FormMain Open (params object[] aRules)
		{
			FormMain form = new FormMain ();
			form.AppArguments = new ArrayList ();
			form.Show ();
			form.DirectoryBox.Text = strDir;
			// Rules come in triples of Active, From and To; for example true, "one", "1" adds one
			// active row.
			for (int i = 0; i < aRules.Length; i += 3)
				form.ItemsView.Rows.Add (aRules[i], aRules[i + 1], aRules[i + 2]);
			return form;
		}

		// pumps the message loop until bDone and the window is ready again; closes the backup dialog
		// from a timer, as it runs in its own message loop
		private void Pump (FormMain form, Func<bool> bDone)
		{
			System.Windows.Forms.Timer tClose = new System.Windows.Forms.Timer ();
			tClose.Interval = 50;
			tClose.Tick += delegate
			{
				for (int j = 0; j < Application.OpenForms.Count; j++)
				{
					BackupDialog bdShown = Application.OpenForms[j] as BackupDialog;
					// BDlg remembers the last dialog closed, so the same dialog isn't closed twice
					// and tests can inspect it afterwards.
					if (bdShown != null && bdShown != BDlg && bdShown.Visible)
					{
						BDlg = bdShown;
						// BeginInvoke queues the close on the dialog's own loop instead of closing
						// it inside the timer tick.
						BDlg.BeginInvoke (new MethodInvoker (BDlg.Close));
					}
				}
			};
			tClose.Start ();
			// This allows at most 2000 passes of 10 ms, about 20 s, and needs both the condition
			// and the caption back at &Start, which marks the window as ready again.
			for (int i = 0; i < 2000 && !(bDone () && form.StartButton.Text == "&Start"); i++)
			{
				Application.DoEvents ();
				Thread.Sleep (10);
			}
			tClose.Dispose ();
			Application.DoEvents ();
			Assert.True (bDone () && form.StartButton.Text == "&Start");
		}

		private void Run (FormMain form)
		{
			// Cleared so that a Finished left by an earlier run can't end the wait at once.
			form.StatusLabel.Text = "";
			form.StartButton.PerformClick ();
			Pump (form, () => form.StatusLabel.Text == "Finished");
		}

		[Fact]
		public void RunAppliesActiveRulesToMaskedFiles ()
		{
			string strA = Put ("a.txt", "one two\nthree\n");
			string strB = Put ("b.txt", "two one two\n");
			string strC = Put ("c.txt", "one\r\nnothing\r\n");
			string strEmpty = Put ("empty.txt", "");
			string strLog = Put ("d.log", "one two\n");
			FormMain form = Open (true, "one", "1", false, "three", "3", true, "two", "2");
			form.MaskBox.Text = "*.txt";
			Run (form);
			Assert.Equal ("1 2\nthree\n", File.ReadAllText (strA));
			Assert.Equal ("2 1 2\n", File.ReadAllText (strB));
			Assert.Equal ("1\r\nnothing\r\n", File.ReadAllText (strC));
			Assert.Equal ("one two\n", File.ReadAllText (strLog));
			Assert.Contains ("Error (FileIsEmpty): File '" + strEmpty + "' is empty.", form.ReportBox.Text);
			// Worked count: a.txt has one and two (2 changes), b.txt has two, one, two (3), and
			// c.txt has one (1). That gives 6 changes in 3 changed files; empty.txt is the fourth
			// masked file, and d.log is outside the mask.
			Assert.Contains ("Replace is completed. 3 files from 4 have changed. Total 6 changes.", form.ReportBox.Text);
			// The bar ends at its maximum, one step per masked file including the empty one.
			Assert.Equal (4, form.StatusProgressBar.Value);
			Assert.Equal (4, form.StatusProgressBar.Maximum);
			form.Close ();
		}

		[Fact]
		public void OptionsChooseSubfoldersAndHiddenFiles ()
		{
			Directory.CreateDirectory (Path.Combine (strDir, "sub"));
			string strSub = Put (Path.Combine ("sub", "a.txt"), "x\n");
			string strHidden = Put (".hidden.txt", "x\n");
			FormMain form = Open (true, "x", "y");
			// Without the two options, the file in sub and the dot-named file are expected to stay
			// as they were.
			Run (form);
			Assert.Equal ("x\n", File.ReadAllText (strSub));
			Assert.Equal ("x\n", File.ReadAllText (strHidden));
			form.SubfoldersCheck.Checked = true;
			form.HiddenCheck.Checked = true;
			Run (form);
			Assert.Equal ("y\n", File.ReadAllText (strSub));
			Assert.Equal ("y\n", File.ReadAllText (strHidden));
			form.Close ();
		}

		[Fact]
		public void StopEndsTheRunBetweenTwoFiles ()
		{
			for (int i = 0; i < 1000; i++)
				Put (i + ".txt", "x\n");
			FormMain form = Open (true, "x", "y");
			// Two clicks on the shared menu item: the first starts a run, and the second stops it
			// while files remain.
			form.StartMenuItem.PerformClick ();
			form.StartMenuItem.PerformClick ();
			Pump (form, () => form.StatusLabel.Text == "Finished");
			string[] aTexts = Array.ConvertAll (Directory.GetFiles (strDir), File.ReadAllText);
			// Each file holds either the whole old text or the whole new text, at least one file
			// is untouched, and no completion line is written.
			Assert.Equal (1000, Array.FindAll (aTexts, strText => strText == "x\n" || strText == "y\n").Length);
			Assert.Contains ("x\n", aTexts);
			Assert.DoesNotContain ("Replace is completed", form.ReportBox.Text);
			form.Close ();
		}

		[Fact]
		public void SpecialSymbolsExpandInRulesOnly ()
		{
			string strA = Put ("a.txt", "a\r\nb\r\nC:\\new\\rest\r\n");
			// The source text is a, backslash, e, b and a, backslash, e, backslash, n, b. The rule
			// matches a, the file's own CR LF, b and writes a, CR LF, LF, b, while the C:\new text
			// inside the file stays as it is.
			FormMain form = Open (true, "a\\eb", "a\\e\\nb");
			form.MacroCheck.Checked = true;
			Run (form);
			Assert.Equal ("a\r\n\nb\r\nC:\\new\\rest\r\n", File.ReadAllText (strA));
			form.Close ();
		}

		[Fact]
		public void BackupCopiesGoIntoTheBackupFolder ()
		{
			string strA = Put ("a.txt", "a\n");
			string strBackup = Path.Combine (strDir, "bk");
			FormMain form = Open (true, "a", "aa");
			form.BackupCheck.Checked = true;
			form.BackupBox.Text = strBackup;
			Run (form);
			// Two runs: a becomes aa and then aaaa, backup1 keeps the original text, and backup2
			// keeps the text after the first run.
			Run (form);
			Assert.Equal ("aaaa\n", File.ReadAllText (strA));
			Assert.Equal ("a\n", File.ReadAllText (Path.Combine (strBackup, "a.txt.backup1")));
			Assert.Equal ("aa\n", File.ReadAllText (Path.Combine (strBackup, "a.txt.backup2")));
			Assert.Contains ("Backup directory '" + strBackup + "' holds ", form.ReportBox.Text);
			// The dialog lists only the second run's copy and links to the searched folder.
			Assert.Equal (new object[] {Path.Combine (strBackup, "a.txt.backup2")}, new ArrayList (BDlg.FilesList.Items).ToArray ());
			Assert.Equal (strDir, BDlg.PathLink.Text);
			Assert.Same (form, BDlg.Owner);
			// a copy that can't be made (name too long) leaves the next file as it was
			string strLong = Path.Combine (strDir, "long");
			Directory.CreateDirectory (Path.Combine (strLong, "sub"));
			Put (Path.Combine ("long", new string ('a', 250) + ".txt"), "a\n");
			string strB = Put (Path.Combine ("long", "sub", "b.txt"), "b\n");
			form.DirectoryBox.Text = strLong;
			form.SubfoldersCheck.Checked = true;
			Run (form);
			// b.txt is compared byte for byte, so any rewrite of it at all would break the
			// assertion.
			Assert.Equal (Encoding.ASCII.GetBytes ("b\n"), File.ReadAllBytes (strB));
			form.Close ();
		}

		[Fact]
		public void ErrorsAreReportedAndTheWindowIsReadyAgain ()
		{
			FormMain form = Open (true, "a", "b");
			form.DirectoryBox.Text = Path.Combine (strDir, "missing");
			Run (form);
			Assert.Contains ("Error (DirectoryNotFound)", form.ReportBox.Text);
			form.DirectoryBox.Text = strDir;
			// Backup is on while the backup folder box is empty; the run is expected to report an
			// Error (Null) line, so the wait is on that text instead of Finished.
			form.BackupCheck.Checked = true;
			form.StartButton.PerformClick ();
			Pump (form, () => form.ReportBox.Text.Contains ("Error (Null)"));
			form.DirectoryBox.Text = "";
			Run (form);
			// The empty folder box adds the second Error (Null), making two in all.
			Assert.Equal (2, Regex.Matches (form.ReportBox.Text, @"Error \(Null\)").Count);
			form.Close ();
		}

		[Fact]
		public void CommandLineFolderFillsTheFolderBox ()
		{
			string strShown = null;
			EventHandler ehIdle = delegate
			{
				foreach (Form fOpen in Application.OpenForms)
				{
					// On the first idle pass the open form is the main window, so its folder text
					// is read; the test relies on closing it to let the invoked entry point
					// return.
					strShown = ((FormMain) fOpen).DirectoryBox.Text;
					fOpen.Close ();
					break;
				}
			};
			Application.Idle += ehIdle;
			typeof (FormMain).Assembly.EntryPoint.Invoke (null, new object[] {new string[] {strDir}});
			Application.Idle -= ehIdle;
			Assert.Equal (strDir, strShown);
		}

		[Fact]
		public void ReplaceCountsAndKeepsEscapedMatches ()
		{
			StringBuilder sb = new StringBuilder ("x\\ab ab");
			// The match after a backslash is kept and not counted, so there is one change from two
			// occurrences.
			Assert.Equal (1, ReplaceThread.TestedReplace (sb, "ab", "c"));
			Assert.Equal ("x\\ab c", sb.ToString ());
			sb = new StringBuilder ("ab ab");
			Assert.Equal (2, ReplaceThread.NumeredReplace (sb, "ab", "c"));
			Assert.Equal ("c c", sb.ToString ());
			// Replacing c with c is expected to report 0 even though c occurs twice.
			Assert.Equal (0, ReplaceThread.NumeredReplace (sb, "c", "c"));
		}

		[Fact]
		public void SettingsComeBackAfterARestart ()
		{
			FormMain form = Open (true, "a", "b", false, "c", "d");
			form.MaskBox.Text = "*.md";
			form.SubfoldersCheck.Checked = form.HiddenCheck.Checked = form.MacroCheck.Checked = form.BackupCheck.Checked = true;
			form.BackupBox.Text = "bk";
			form.LogSettingsBox.SelectedItem = LastLogSettings.Append;
			form.LogPathBox.Text = "run.log";
			// Closing saves the settings file, and the new form below loads it in OnLoad when
			// shown.
			form.Close ();
			form = new FormMain ();
			form.AppArguments = new ArrayList ();
			form.Show ();
			Assert.Equal (new object[] {strDir, "*.md", true, true, true, true, "bk", LastLogSettings.Append, "run.log"},
				new object[] {form.DirectoryBox.Text, form.MaskBox.Text, form.SubfoldersCheck.Checked, form.HiddenCheck.Checked, form.MacroCheck.Checked,
					form.BackupCheck.Checked, form.BackupBox.Text, form.LogSettingsBox.SelectedItem, form.LogPathBox.Text});
			ArrayList aCells = new ArrayList ();
			for (int i = 0; i < form.ItemsView.Rows.Count - 1; i++)
				foreach (DataGridViewCell cell in form.ItemsView.Rows[i].Cells)
					aCells.Add (cell.Value);
			Assert.Equal (new object[] {true, "a", "b", false, "c", "d"}, aCells.ToArray ());
			form.Close ();
		}

		[Fact]
		public void LogFileIsAppendedOrRewritten ()
		{
			Put ("a.txt", "a\n");
			string strLog = Path.Combine (strDir, "run.log");
			FormMain form = Open (true, "a", "b");
			form.MaskBox.Text = "*.txt";
			form.LogPathBox.Text = strLog;
			form.LogSettingsBox.SelectedItem = LastLogSettings.Append;
			Run (form);
			Run (form);
			Assert.Equal (2, Regex.Matches (File.ReadAllText (strLog), "Replace is completed").Count);
			// Rewrite truncates the file; a.txt already reads b, so this run changes 0 of 1 file.
			form.LogSettingsBox.SelectedItem = LastLogSettings.Rewrite;
			Run (form);
			// Closing the form closes the log stream before the file is read.
			form.Close ();
			Assert.Equal (1, Regex.Matches (File.ReadAllText (strLog), "Replace is completed. 0 files from 1").Count);
		}
	}
}
