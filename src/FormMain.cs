/*
 * Main window of a batch text replacer. It collects a folder, a file mask, option boxes, a backup
 * folder, a log choice and a grid of Active/From/To rules. When Start is pressed it hands them to
 * a new ReplaceThread, and the same handler stops a run that is active. Report writes lines to the
 * report box and to the open log. Settings are read from an XML file when the window loads and
 * written back when it closes, and each rule's Index keeps the grid order.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using mrReplace.Properties;

namespace mrReplace
{
	public class FormMain : Form
	{
		public ArrayList AppArguments;
		// макросы: запись в правиле -> настоящие символы
		public NameValueCollection ConstMacro = new NameValueCollection ();
		// перевод строки текущего файла
		public string MACRO_CURRENTER = @"\e";

		public TextBox DirectoryBox;
		public TextBox MaskBox;
		public TextBox BackupBox;
		public TextBox LogPathBox;
		public ComboBox LogSettingsBox;
		public TextBox ReportBox;
		public CheckBox SubfoldersCheck;
		public CheckBox HiddenCheck;
		public CheckBox MacroCheck;
		public CheckBox BackupCheck;
		public DataGridView ItemsView;
		public Button StartButton;
		public ToolStripMenuItem StartMenuItem;
		public ToolStripStatusLabel StatusLabel;
		public ToolStripProgressBar StatusProgressBar;

		private ReplaceThread Replacer;

		public FormMain ()
		{
			// Keys are verbatim, so the four typed characters \r\n map to the two-character CR LF
			// string; the other two entries cover a lone CR and a lone LF.
			ConstMacro.Add (@"\r\n", "\r\n");
			ConstMacro.Add (@"\r", "\r");
			ConstMacro.Add (@"\n", "\n");

			Text = "mrReplace";
			ClientSize = new Size (610, 570);

			// The log box starts at 220, which leaves the space from 110 to 210 for the log-mode
			// list placed next.
			DirectoryBox = AddBox ("Folder:", 32, 110);
			MaskBox = AddBox ("Mask:", 60, 110);
			MaskBox.Text = "*.*";
			BackupBox = AddBox ("Backup folder:", 88, 110);
			LogPathBox = AddBox ("Log file:", 116, 220);
			LogSettingsBox = new ComboBox ();
			LogSettingsBox.DropDownStyle = ComboBoxStyle.DropDownList;
			LogSettingsBox.SetBounds (110, 116, 100, 21);
			// The items are the enum values themselves, so SelectedItem can be cast back to
			// LastLogSettings and set from a saved value; index 0 is NoLog.
			foreach (LastLogSettings lSettings in Enum.GetValues (typeof (LastLogSettings)))
				LogSettingsBox.Items.Add (lSettings);
			LogSettingsBox.SelectedIndex = 0;

			SubfoldersCheck = AddCheck ("Include subfolders", 10);
			HiddenCheck = AddCheck ("Include hidden files", 150);
			MacroCheck = AddCheck ("Enable special symbols", 300);
			BackupCheck = AddCheck ("Enable backup", 480);

			// правила: Active, From, To; последняя строка - строка новой записи
			ItemsView = new DataGridView ();
			ItemsView.SetBounds (10, 174, 590, 150);
			ItemsView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			ItemsView.Columns.Add (new DataGridViewCheckBoxColumn ());
			ItemsView.Columns[0].HeaderText = "Active";
			ItemsView.Columns.Add ("From", "From");
			ItemsView.Columns.Add ("To", "To");
			// a row the user adds starts with Active ticked and From, To empty
			ItemsView.UserAddedRow += delegate
			{
				// Every row is scanned, not only the added one; the IsNewRow test in the loop
				// condition skips the blank entry row. A row typed with only From therefore gets
				// Active true and an empty To.
				foreach (DataGridViewRow row in ItemsView.Rows)
					for (int i = 0; i < 3 && !row.IsNewRow; i++)
						if (row.Cells[i].Value == null)
							row.Cells[i].Value = (i == 0) ? (object) true : "";
			};

			StartButton = new Button ();
			StartButton.Text = "&Start";
			StartButton.SetBounds (10, 332, 90, 25);
			StartButton.Click += StartClick;

			ReportBox = new TextBox ();
			ReportBox.Multiline = true;
			ReportBox.ReadOnly = true;
			ReportBox.ScrollBars = ScrollBars.Both;
			ReportBox.SetBounds (10, 364, 590, 176);

			Controls.AddRange (new Control[] {LogSettingsBox, ItemsView, StartButton, ReportBox});

			StartMenuItem = new ToolStripMenuItem ("&Start", Resources.GreenPlay, StartClick);
			MainMenuStrip = new MenuStrip ();
			MainMenuStrip.Items.Add (new ToolStripMenuItem ("&Replace", null, StartMenuItem));

			StatusLabel = new ToolStripStatusLabel ("Ready");
			StatusProgressBar = new ToolStripProgressBar ();
			StatusStrip sStrip = new StatusStrip ();
			sStrip.Items.AddRange (new ToolStripItem[] {StatusLabel, StatusProgressBar});
			Controls.AddRange (new Control[] {MainMenuStrip, sStrip});
		}

		private TextBox AddBox (string strLabel, int iTop, int iLeft)
		{
			Label lbl = new Label ();
			lbl.Text = strLabel;
			lbl.SetBounds (10, iTop + 3, 95, 20);
			TextBox tb = new TextBox ();
			// The width is 600 minus the left edge, for example 490 for a box at 110, so every box
			// ends at the same right edge.
			tb.SetBounds (iLeft, iTop, 600 - iLeft, 21);
			Controls.AddRange (new Control[] {lbl, tb});
			return tb;
		}

		private CheckBox AddCheck (string strText, int iLeft)
		{
			CheckBox cb = new CheckBox ();
			cb.Text = strText;
			cb.AutoSize = true;
			// All check boxes share the row at y 146, between the log line at 116 and the grid at
			// 174; only the x differs.
			cb.Location = new Point (iLeft, 146);
			Controls.Add (cb);
			return cb;
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			ATMrReplaceSettings Settings = new ATMrReplaceSettings ();
			// With no settings file the controls keep their constructor defaults, such as the mask
			// *.* and NoLog.
			if (File.Exists (Settings.GetFileName ()))
			{
				using (StreamReader stRead = new StreamReader (Settings.GetFileName ()))
					Settings = (ATMrReplaceSettings) new XmlSerializer (typeof (ATMrReplaceSettings)).Deserialize (stRead);
				DirectoryBox.Text = Settings.Directory;
				MaskBox.Text = Settings.Mask;
				SubfoldersCheck.Checked = Settings.IncludeSubfolders;
				HiddenCheck.Checked = Settings.IncludeHiddenFiles;
				MacroCheck.Checked = Settings.EnableSpecialSymbols;
				BackupCheck.Checked = Settings.EnableBackup;
				BackupBox.Text = Settings.BackupPath;
				LogSettingsBox.SelectedItem = Settings.LogSettings;
				LogPathBox.Text = Settings.LogPath;
				// Sorting on Index restores the saved order, since OnFormClosed sets Index to each
				// row's position; only the first ReplaceItemsCount items are added.
				Array.Sort (Settings.ReplaceItems, delegate (ReplaceItem riA, ReplaceItem riB)
				{
					return riA.Index.CompareTo (riB.Index);
				});
				for (int i = 0; i < Settings.ReplaceItemsCount; i++)
					ItemsView.Rows.Add (Settings.ReplaceItems[i].Active, Settings.ReplaceItems[i].From, Settings.ReplaceItems[i].To);
			}
			// папка из командной строки важнее сохранённой
			if (AppArguments.Count > 0)
				DirectoryBox.Text = AppArguments[0].ToString ();
		}

		protected override void OnFormClosed (FormClosedEventArgs e)
		{
			// Releases the log file held open by the last run, which otherwise stays open between
			// runs.
			CloseLog ();
			ATMrReplaceSettings Settings = new ATMrReplaceSettings ();
			Settings.Version = Application.ProductVersion;
			Settings.Directory = DirectoryBox.Text;
			Settings.Mask = MaskBox.Text;
			Settings.IncludeSubfolders = SubfoldersCheck.Checked;
			Settings.IncludeHiddenFiles = HiddenCheck.Checked;
			Settings.EnableSpecialSymbols = MacroCheck.Checked;
			Settings.EnableBackup = BackupCheck.Checked;
			Settings.BackupPath = BackupBox.Text;
			Settings.LogSettings = (LastLogSettings) LogSettingsBox.SelectedItem;
			Settings.LogPath = LogPathBox.Text;
			// последняя строка - строка новой записи, не правило
			Settings.ReplaceItemsCount = ItemsView.Rows.Count - 1;
			Settings.ReplaceItems = new ReplaceItem[Settings.ReplaceItemsCount];
			for (int i = 0; i < Settings.ReplaceItemsCount; i++)
			{
				DataGridViewCellCollection cells = ItemsView.Rows[i].Cells;
				// Convert turns a null cell into false or an empty string, and i becomes the Index
				// that OnLoad sorts on.
				Settings.ReplaceItems[i] = new ReplaceItem (Convert.ToBoolean (cells[0].Value), Convert.ToString (cells[1].Value), Convert.ToString (cells[2].Value), i);
			}
			using (StreamWriter stWrite = new StreamWriter (Settings.GetFileName ()))
				new XmlSerializer (typeof (ATMrReplaceSettings)).Serialize (stWrite, Settings);
			base.OnFormClosed (e);
		}

		private void CloseLog ()
		{
			// Replacer is null before the first run, and ReportStream is null when NoLog was
			// chosen.
			if (Replacer != null && Replacer.ReportStream != null)
				Replacer.ReportStream.Close ();
		}

		// Start и Stop - одна кнопка и один пункт меню
		private void StartClick (object sender, EventArgs e)
		{
			// While a run is active the click only asks the thread to stop; a later click with
			// ReplaceMode false starts a new run.
			if (Replacer != null && Replacer.ReplaceMode)
			{
				Replacer.Stop ();
				return;
			}
			// The previous run's log is closed before a new run may open the same path.
			CloseLog ();
			Replacer = new ReplaceThread (this);
			Replacer.StatusProgressBar = StatusProgressBar;
			Replacer.StatusLabel = StatusLabel;
			Replacer.StartButton = StartButton;
			Replacer.StartMenuItem = StartMenuItem;
			Replacer.CurrItemsView = ItemsView;
			Replacer.SearchDirectory = DirectoryBox.Text;
			Replacer.Mask = MaskBox.Text;
			Replacer.IncludeSubfolders = SubfoldersCheck.Checked;
			Replacer.IncludeHidden = HiddenCheck.Checked;
			Replacer.EnableMacro = MacroCheck.Checked;
			Replacer.EnableBackup = BackupCheck.Checked;
			Replacer.BackupDirectory = BackupBox.Text;
			LastLogSettings lSettings = (LastLogSettings) LogSettingsBox.SelectedItem;
			if (lSettings != LastLogSettings.NoLog)
			{
				// The second argument appends for Append and truncates the file for Rewrite;
				// AutoFlush writes each line at once, so the log is current while the run goes on.
				Replacer.ReportStream = new StreamWriter (LogPathBox.Text, lSettings == LastLogSettings.Append);
				Replacer.ReportStream.AutoFlush = true;
			}
			Replacer.Start ();
		}

		/// <summary>
		/// Builds one line and sends it to the report box and, when a log is open, to the log file.
		/// An Error with FileIsEmpty and message M gives "Error (FileIsEmpty): M". OnlyTime then
		/// prefixes the local time as 24-hour HH:mm:ss and a space.
		/// </summary>
		public void Report (ReportType rType, ReportCode rCode, string strMessage, ReportDateTime rDateTime)
		{
			string strLine = strMessage;
			if (rType == ReportType.Error)
				strLine = String.Format ("Error ({0}): {1}", rCode, strMessage);
			if (rDateTime == ReportDateTime.OnlyTime)
				strLine = DateTime.Now.ToString ("HH:mm:ss") + " " + strLine;
			ReportBox.AppendText (strLine + Environment.NewLine);
			if (Replacer.ReportStream != null)
				Replacer.ReportStream.WriteLine (strLine);
		}

		public void CheckBackup ()
		{
			// Matches names such as a.txt.backup2 in the top level of the backup folder only.
			string[] aCopies = Directory.GetFiles (Replacer.BackupDirectory, "*.backup*");
			Report (ReportType.Work, ReportCode.Null, String.Format ("Backup directory '{0}' holds {1} backup copies", Replacer.BackupDirectory, aCopies.Length), ReportDateTime.NoDateTime);
		}
	}
}
