/*
 * Runs a Windows Forms text search-and-replace over files. Main hands the command-line arguments
 * to FormMain, and a ReplaceThread run works on a background thread. That run lists the files
 * under SearchDirectory that match Mask, skips unsuitable files, and reads each file into one
 * buffer with uniform line breaks. It then applies every checked grid row, optionally backs the
 * file up, and rewrites it. Every UI change is posted to OwnerForm's thread through BeginInvoke.
 * In macro mode, backslashes from the file are doubled, and later macro keys are expanded and
 * doubled backslashes collapsed, so backslash sequences already in the file stay unchanged.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

using mrReplace.Properties;

namespace mrReplace
{
	
    internal static class mrReplace_Program
    {
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread; the arguments are
		/// copied into AppArguments before Application.Run shows the form.
		/// </summary>
		[STAThread]
        private static void Main(string[] args)
        {
			Application.EnableVisualStyles ();
			Application.SetCompatibleTextRenderingDefault (false);
			FormMain form = new FormMain();
			form.AppArguments = new ArrayList();
			foreach (string arg in args)
				form.AppArguments.Add(arg);
			Application.Run (form);
        }
    }

	
	/// <summary>
	/// Holds the settings for one replace run; the caller fills the public fields and controls
	/// before calling Start, and the worker reads them from its own thread.
	/// </summary>
	public class ReplaceThread
	{
		/// <summary>
		/// Each delegate matches one private UI helper below, so the worker can post that helper to
		/// the form's thread instead of touching controls directly.
		/// </summary>
		private delegate void ReportDelegate (ReportType rType, ReportCode rCode, string strMessage, ReportDateTime rDateTime);
		private delegate void CheckBackupDelegate ();
		private delegate void WriteToStatusLabelDelegate (string strMessage);
		private delegate void CallStatusBarStartDelegate (int MaxValue);
		private delegate void CallStatusBarIncDelegate (int Num);
		private delegate void CallSetStartBtnTextDelegate (string strText);
		
		private ReaderWriterLock CurrLock = new ReaderWriterLock();
		
		public NameValueCollection ConstMacro;
		public FormMain OwnerForm;
		public string ThreadName;
		public ToolStripProgressBar StatusProgressBar;
		public ToolStripStatusLabel StatusLabel;
		public Button StartButton;
		public ToolStripMenuItem StartMenuItem;

		public StreamWriter ReportStream;
		
		/// <summary>
		/// Static, so every ReplaceThread instance shares the same grid through CurrItemsView.
		/// </summary>
		private static DataGridView _CurrItemsView;
		/// <summary>
		/// Cancellation flag: the worker checks it once before each file, and Stop clears it from
		/// the UI side.
		/// </summary>
		private bool AllowReplace;

		public string SearchDirectory;
		public string Mask;

		public bool EnableBackup;
		public string BackupDirectory;
		public bool IncludeSubfolders;
		public bool IncludeHidden;
		public bool EnableMacro;
		
		private Thread CurrThread;
		
		public ReplaceThread (FormMain fOwnerForm)
		{
			OwnerForm = fOwnerForm;
			ThreadName = "Thread Replace";
			ConstMacro = OwnerForm.ConstMacro;
		}
		
		public ReplaceThread (FormMain fOwnerForm, string strThreadName)
		{
			OwnerForm = fOwnerForm;
			ThreadName = strThreadName;
			ConstMacro = OwnerForm.ConstMacro;
		}
		
		public DataGridView CurrItemsView {
			get {	return _CurrItemsView;	}
			set {	_CurrItemsView = value;	}
		}
		
		/// <summary>
		/// The setter posts the Start/Stop caption change first and then stores the flag, so the
		/// worker's own final ReplaceMode = false also resets the button.
		/// </summary>
		public bool ReplaceMode {
			get {	return AllowReplace;	}
			set {
				if (value)
					SetStartBtnText ("&Stop");
				else
					SetStartBtnText ("&Start");
				AllowReplace = value;
			}
		}

		// TestedReplace - возвращает количество произведённых замен
		public static int TestedReplace (StringBuilder In, string strFrom, string strTo)
		{
			// Works by consuming In from the front: each match is found, the text before it plus
			// strTo goes to strOut, and the consumed part is removed, so inserted replacement text
			// is never searched again. A match whose preceding character in the remaining buffer
			// is a backslash is copied unchanged. Example with strFrom "%n": "a%n\%n" gives strOut
			// "a"+strTo, then "\%n" is copied as is, and the count returned is 1.
			string strOut = "";
			int iReplaced = 0;
			int iPos = 0;
			do
			{
				iPos = In.ToString().IndexOf(strFrom);
				if (iPos > -1)
				{
					if (!(iPos > 0 && In[iPos-1] == '\\'))
					{
						strOut += String.Format ("{0}{1}", In.ToString().Substring(0, iPos), strTo);
						In.Remove(0, iPos + strFrom.Length);
						iReplaced++;
					}
					else
					{
						strOut += In.ToString().Substring(0, iPos + strFrom.Length);
						In.Remove(0, iPos + strFrom.Length);
					}
				}
				else
				{
					strOut += In.ToString();
					In.Length = 0;
				}
			} while (iPos > -1);
			In.Append(strOut);
			return iReplaced;
		}
		
		// NumeredReplace - оптимизированный вариант TestedReplace, пригодный
		// только для случая замены с условием (TestedReplace == true)
		public static int NumeredReplace (StringBuilder In, string strFrom, string strTo)
		{
			// Same front-consuming loop as TestedReplace but without the backslash check;
			// identical From and To return 0 at once, so such rows add nothing to the change
			// count.
			if (strFrom == strTo)
				return 0;
			
			string strOut = "";
			int iReplaced = 0;
			int iPos = 0;
			do
			{
				iPos = In.ToString().IndexOf(strFrom);
				if (iPos > -1)
				{
					strOut += String.Format ("{0}{1}", In.ToString().Substring(0, iPos), strTo);
					In.Remove(0, iPos + strFrom.Length);
					iReplaced++;
				}
				else
				{
					strOut += In.ToString();
					In.Length = 0;
				}
			} while (iPos > -1);
			In.Append(strOut);
			return iReplaced;
		}

		
		/// <summary>
		/// Turns macro-form text back into readable text for the report: the current-line-break
		/// macro becomes strCurrIndent, the constant macros are expanded, and doubled backslashes
		/// are collapsed.
		/// </summary>
		public string ParseString (string str, string strCurrIndent)
		{
			StringBuilder sbParser = new StringBuilder();
			sbParser.Append(str);

			// открывающий текст
			TestedReplace (sbParser, OwnerForm.MACRO_CURRENTER, strCurrIndent);
			
			foreach (string strConstKey in OwnerForm.ConstMacro.AllKeys)
				TestedReplace (sbParser, strConstKey, OwnerForm.ConstMacro.GetValues(strConstKey)[0]);
			
			// закрывающий текст
			sbParser.Replace ("\\\\", "\\");

			return sbParser.ToString();
		}
		
		public string MakeString (string str)
		{
			StringBuilder sbParser = new StringBuilder();
			sbParser.Append(str);
			// Doubling every backslash hides file text from macro expansion. For example, a
			// literal backslash-n in the file becomes backslash-backslash-n. The macro key
			// backslash-n then matches only after a backslash, so TestedReplace skips it, and the
			// later collapse restores the original two characters.
			sbParser.Replace ("\\", "\\\\");
			return sbParser.ToString();
		}
		
		public string MakeString (string str, string strCurrIndent)
		{
			StringBuilder sbParser = new StringBuilder();
			sbParser.Append(str);
			// Expands only the current-line-break macro into the file's line-break text and leaves
			// other backslash sequences as typed, so they stay macro keys until the whole buffer
			// is expanded before writing.
			TestedReplace (sbParser, OwnerForm.MACRO_CURRENTER, strCurrIndent);
			return sbParser.ToString();
		}
		
		/// <summary>
		/// Inverse of the one-argument MakeString: collapses each doubled backslash back to one.
		/// </summary>
		public string UnMakeString (string str)
		{
			StringBuilder sbParser = new StringBuilder();
			sbParser.Append(str);
			sbParser.Replace ("\\\\", "\\");
			return sbParser.ToString();
		}
		
		
		public void Report ()
		{
			// The overloads all end in the four-argument form, defaulting to ReportCode.Null and
			// no timestamp.
			Report (ReportType.Work, ReportCode.Null, "", ReportDateTime.NoDateTime);
		}
		
		public void Report (string strMessage)
		{
			Report (ReportType.Comment, ReportCode.Null, strMessage, ReportDateTime.NoDateTime);
		}
		
		public void Report (ReportType rType, string strMessage, ReportDateTime rDateTime)
		{
			Report (rType, ReportCode.Null, strMessage, rDateTime);
		}
		
		public void Report (ReportType rType, string strMessage)
		{
			Report (rType, ReportCode.Null, strMessage, ReportDateTime.NoDateTime);
		}
		
		public void Report (ReportType rType, ReportCode rCode, string strMessage, ReportDateTime rDateTime)
		{
			ReportDelegate ODel = new ReportDelegate (AppendToReport);
			// BeginInvoke queues the call on the form's thread and returns without waiting, so
			// reporting never blocks the worker.
			OwnerForm.BeginInvoke (ODel, new object[]{rType, rCode, strMessage, rDateTime});
		}
		
		private void AppendToReport (ReportType rType, ReportCode rCode, string strMessage, ReportDateTime rDateTime)
		{
			OwnerForm.Report (rType, rCode, strMessage, rDateTime);
		}
		
		public void CheckBackup ()
		{
			CheckBackupDelegate CBDel = new CheckBackupDelegate (CallCheckBackup);
			// Asynchronous like the other wrappers, so the worker goes on to create BackupDialog
			// without waiting for the form's check.
			OwnerForm.BeginInvoke (CBDel);
		}
		
		private void CallCheckBackup ()
		{
			OwnerForm.CheckBackup ();
		}
		
		public void StatusLabelWrite (string strMessage)
		{
			WriteToStatusLabelDelegate StatDel = new WriteToStatusLabelDelegate (WriteToStatusLabel);
			OwnerForm.BeginInvoke (StatDel, new object[] {strMessage});
		}
		
		private void WriteToStatusLabel (string strMessage)
		{
			StatusLabel.Text = strMessage;
		}
		
		public void StatusBarStart (int MaxValue)
		{
			CallStatusBarStartDelegate SBDel = new CallStatusBarStartDelegate (CallStatusBarStart);
			OwnerForm.BeginInvoke (SBDel, new object[] {MaxValue});
		}
		
		private void CallStatusBarStart (int MaxValue)
		{
			// Resets the bar for a new run; Maximum is the file count, and each file adds one, so
			// Value stays within range.
			StatusProgressBar.Value = 0;
			StatusProgressBar.Maximum = MaxValue;
		}
		
		public void StatusBarInc ()
		{
			StatusBarInc (1);
		}
		
		public void StatusBarInc (int Num)
		{
			CallStatusBarIncDelegate SBDel = new CallStatusBarIncDelegate (CallStatusBarInc);
			OwnerForm.BeginInvoke (SBDel, new object[] {Num});
		}
		
		private void CallStatusBarInc (int Num)
		{
			StatusProgressBar.Value += Num;
		}
		
		public void SetStartBtnText (string strText)
		{
			CallSetStartBtnTextDelegate SBtnDel = new CallSetStartBtnTextDelegate (CallSetStartBtnText);
			OwnerForm.BeginInvoke (SBtnDel, new object[] {strText});
		}
		
		private void CallSetStartBtnText (string strText)
		{
			StartButton.Text = strText;
			StartMenuItem.Text = strText;
			// The image follows the exact caption text; any other text leaves the image as it was.
			if (strText == "&Start")
				StartMenuItem.Image = Resources.GreenPlay;
			else if (strText == "&Stop")
				StartMenuItem.Image = Resources.GreenStopMain;
		}
		
		private void MakeReplace ()
		{
			// Runs on the worker thread. Every UI update goes through the BeginInvoke wrappers
			// above, and the backup dialog is shown on the UI thread.
			ArrayList aFiles = new ArrayList();
			BackupDialog BDlg = null;
			
			int iReplacedFiles = 0;
			int iReplaced = 0;
			int iOpenedFiles = 0;
			// Not reset per file, so backup numbering keeps climbing across the run; the existence
			// loop below still skips any name already taken.
			int iBackup = 1;
			
			// Marks that the current file had at least one matching row; it is cleared after the
			// write and in the per-file catch.
			bool bLockedFile = false;

			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(SearchDirectory);
				Report (ReportType.Work, String.Format ("Starting to change in '{0}' directory", dirInfo.FullName));

				if (EnableBackup)
				{
					// Если директории для бэкапа не существует - создадим её
					if (!Directory.Exists (BackupDirectory))
					{
						try
						{
							// If the backup folder cannot be created, the run ends here, before
							// any file is listed.
							Directory.CreateDirectory (BackupDirectory);
						}
						catch (Exception eEx)
						{
							Report (ReportType.Error, eEx.Message);
							ReplaceMode = false;
							return;
						}
						Report (ReportType.Work, "Backup directory '" + BackupDirectory + "' not found. Directory created");
					}
				}

				if (IncludeSubfolders)
				{
					Report (ReportType.Work, "Subfolders is included");
					// GetFiles throws DirectoryNotFoundException for a missing search folder,
					// which the outer catch reports.
					aFiles = new ArrayList (dirInfo.GetFiles(Mask, SearchOption.AllDirectories));
				}
				else
				{
					Report (ReportType.Work, "Subfolders isn't included");
					aFiles = new ArrayList (dirInfo.GetFiles(Mask, SearchOption.TopDirectoryOnly));
				}
				
				// Hidden files are listed either way; IncludeHidden only decides later whether
				// they are skipped.
				if (IncludeHidden)
					Report (ReportType.Work, "Hidden files is included");
				
				StatusBarStart (aFiles.Count);
				
				if (EnableBackup)
				{
					CheckBackup ();
					// BDlg.BackupFilesList collects the backup copies made in this run, so the
					// loop can skip a listed file that is one of them, for example when the backup
					// folder lies inside the search folder.
					BDlg = new BackupDialog();
				}
				
				StatusLabelWrite ("Replacing...");
				foreach (FileInfo file in aFiles)
				{
					// A stop returns without the summary report or the backup dialog; ReplaceMode
					// is already false at this point.
					if (!AllowReplace)
					{
						StatusLabelWrite ("Finished");
						return;
					}
					iOpenedFiles++;
					StatusBarInc();
					StatusLabelWrite (String.Format ("{0} files from {1} opened", iOpenedFiles, aFiles.Count));
					if (!file.Exists)
					{
						Report (ReportType.Error, ReportCode.FileNotFound, "File '" + file.FullName + "' doesn't exists.", ReportDateTime.NoDateTime);
						continue;
					}
					if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						Report (ReportType.Error, ReportCode.FileIsReadOnly, "File '" + file.FullName + "' is read only.", ReportDateTime.NoDateTime);
						continue;
					}
					if ((file.Attributes & FileAttributes.System) == FileAttributes.System)
					{
						Report (ReportType.Error, ReportCode.FileIsSystem, "File '" + file.FullName + "' is read only.", ReportDateTime.NoDateTime);
						continue;
					}
					// Zero-length files are reported as errors and never opened.
					if (file.Length == 0)
					{
						Report (ReportType.Error, ReportCode.FileIsEmpty, "File '" + file.FullName + "' is empty.", ReportDateTime.NoDateTime);
						continue;
					}
					if ((file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
					{
						Report (ReportType.Comment, "File '" + file.FullName + "' is hidden.");
						if (!IncludeHidden)
							continue;
					}
					if (EnableBackup)
						if (BDlg.BackupFilesList.Contains(file.FullName))
						{
							Report (ReportType.Work, "File '" + file.FullName + "' is backup copy. Skipped.");
							continue;
						}
					
					try
					{
						// The first pass reads one character at a time, and the last line break
						// found decides the type. A '\r' with no '\n' after it counts as Mac, and
						// that includes a '\r' at end of file, where the second Read returns
						// nothing and tw still holds '\r'. tw keeps the last character for the
						// end-of-file test below.
						StreamReader stRead = new StreamReader (file.FullName, Encoding.Default);
						// определение стиля отступа
						char[] tw = new char[1];
						IndentType iIndType = IndentType.NoIndents;
						while (!stRead.EndOfStream)
						{
							stRead.Read(tw, 0, 1);
							if (tw[0] == '\r')
							{
								stRead.Read(tw, 0, 1);
								if (tw[0] == '\n')
									iIndType = IndentType.Windows;
								else
									iIndType = IndentType.Mac;
							}
							else if (tw[0] == '\n')
							{
								iIndType = IndentType.Unix;
							}
						}
						stRead.Close();
						
						
						stRead = new StreamReader (file.FullName, Encoding.Default);
						StringBuilder sbData = new StringBuilder();
						string strLine;
						string strIndent;
						// In macro mode the break is kept as macro text and expanded before
						// writing; otherwise the real characters come from ConstMacro, which must
						// hold these three keys or this file fails into the catch.
						switch (iIndType)
						{
						case IndentType.Windows:
							strIndent = EnableMacro ? @"\r\n" : ConstMacro.GetValues(@"\r\n")[0];
							break;
						case IndentType.Mac:
							strIndent = EnableMacro ? @"\r" : ConstMacro.GetValues(@"\r")[0];
							break;
						case IndentType.Unix:
							strIndent = EnableMacro ? @"\n" : ConstMacro.GetValues(@"\n")[0];
							break;
						// Default для Windows-файлов. Также должен работать и для не понятных файлов.
						default:
							strIndent = EnableMacro ? @"\r\n" : ConstMacro.GetValues(@"\r\n")[0];
							break;
						}
						
                        // ReadLine strips breaks of every kind, so mixed line endings are
                        // rewritten using the one detected type.
                        while ((strLine = stRead.ReadLine()) != null)
                        {
							if (EnableMacro)
								sbData.Append(MakeString(strLine));
							else
								sbData.Append(strLine);
							// A line break is added between lines, and after the last line only
							// when the file ends with one (tw holds the last character read).
							if (stRead.Peek() != -1 || tw[0] == '\r' || tw[0] == '\n')
								sbData.Append (strIndent);
                        }
						stRead.Close();

						Report (ReportType.Work, String.Format ("Looking for at {0}", file.FullName));

						// The grid's last row is excluded, and only rows whose first cell reads
						// "True" are applied, in grid order, each on the result of the previous
						// one.
						for (int i = 0; i < CurrItemsView.Rows.Count - 1; i++)
						{
							if (CurrItemsView.Rows[i].Cells[0].Value.ToString() != "True")
								continue;
							string strFrom;
							string strTo;
							if (EnableMacro)
							{
								// Only the current-line-break macro is expanded here; other macros
								// in From and To stay as text and are expanded over the whole
								// buffer before writing, including inside inserted To text.
								strFrom = MakeString(CurrItemsView.Rows[i].Cells[1].Value.ToString(), strIndent);
								strTo = MakeString(CurrItemsView.Rows[i].Cells[2].Value.ToString(), strIndent);
							}
							else
							{
								strFrom = CurrItemsView.Rows[i].Cells[1].Value.ToString();
								strTo = CurrItemsView.Rows[i].Cells[2].Value.ToString();
							}
							
							// Empty From values are skipped, and the IndexOf test avoids both the
							// report and the replace when From is absent.
							if ((strFrom != "") && (sbData.ToString().IndexOf (strFrom) > -1))
							{
                                if (EnableMacro)
                                    Report (ReportType.Comment, String.Format ("changing '{0}' to '{1}'.", ParseString (strFrom, strIndent), ParseString (strTo, strIndent)));
                                else
                                    Report (ReportType.Comment, String.Format ("changing '{0}' to '{1}'.", strFrom, strTo));
                                
                                iReplaced += NumeredReplace (sbData, strFrom, strTo);

								if (!bLockedFile)
								{
									// A file counts once in iReplacedFiles however many rows match
									// in it.
									iReplacedFiles++;
									bLockedFile = true;
								}
							}
						}

						if (bLockedFile)
						{
							if (EnableBackup)
							{
								// копируем в спец. каталог
								string strBackupFileName;
								// The backup name is the file name in the backup directory,
								// followed by .backupN. Example: a.txt becomes a.txt.backup1, or
								// a.txt.backup2 if backup1 already exists.
								while (File.Exists (strBackupFileName = String.Format ("{0}.backup{1}", Path.Combine (BackupDirectory, file.Name), iBackup.ToString())))
									iBackup++;
								// The copy is taken from the file on disk before rewriting, so it
								// holds the original content; the numbered name is always new, so
								// Copy never overwrites.
								File.Copy (file.FullName, strBackupFileName);
								Report (ReportType.Comment, String.Format ("The backup copy of '{0}' has been created at '{1}'", file.Name, strBackupFileName), ReportDateTime.NoDateTime);
								if (BDlg != null)
									BDlg.BackupFilesList.Add(strBackupFileName);
							}
							
							if (EnableMacro)
							{
								// Expands the constant macros and then collapses doubled
								// backslashes, undoing the doubling done on read; escaped
								// sequences that came from the file pass through unchanged.
								foreach (string strConstKey in ConstMacro.AllKeys)
									TestedReplace (sbData, strConstKey, ConstMacro.GetValues(strConstKey)[0]);

								// закрывающий текст
								sbData.Replace ("\\\\", "\\");
							}

							// Рез.копию сделали, замену поставили, теперь записываем всё обратно
							StreamWriter stWrite = new StreamWriter (file.FullName, false, Encoding.Default);
							stWrite.Write (sbData.ToString());
							stWrite.Close();
							bLockedFile = false;
						}
					}
					catch
					{
						// Any failure reading, backing up or writing this file is reported and the
						// run moves on to the next file, which is counted on its own.
						bLockedFile = false;
						Report (ReportType.Error, ReportCode.UnknownFile, "Unknown Error. Unable to open the file '" + file.FullName + "'.", ReportDateTime.OnlyTime);
					}
                }
                // сообщаем об изменениях
				if ((EnableBackup) && (iReplacedFiles > 0))
				{
					// Invoke, unlike the other calls, waits until the dialog is closed, so the
					// completion report follows it.
					BDlg.ChangedFilesPath = SearchDirectory;
					OwnerForm.Invoke (new MethodInvoker (delegate { BDlg.ShowDialog (OwnerForm); }));
				}
				Report (ReportType.Work, String.Format ("Replace is completed. {0} files from {1} have changed. Total {2} changes.", iReplacedFiles.ToString(), aFiles.Count.ToString(), iReplaced.ToString()), ReportDateTime.OnlyTime);
			}
			catch (DirectoryNotFoundException dnf)
			{
				Report (ReportType.Error, ReportCode.DirectoryNotFound, dnf.Message, ReportDateTime.OnlyTime);
			}
			catch (Exception eEx)
			{
				Report (ReportType.Error, eEx.Message, ReportDateTime.OnlyTime);
			}
			
			// Reached after completion or a reported error; both early returns above skip it.
			StatusLabelWrite ("Finished");
			ReplaceMode = false;
		}
		
		public void Start ()
		{
			// ReplaceMode is set before the worker thread starts, so the worker finds it on. The
			// setter posts the button caption change to the UI thread.
			ReplaceMode = true;
			CurrThread = new Thread (new ThreadStart (MakeReplace));
			CurrThread.Name = ThreadName;
			CurrThread.Start();
		}
		
		/// <summary>
		/// Only clears the flag; the worker finishes the file it is on and stops before the next
		/// one.
		/// </summary>
		public void Stop ()
		{
			ReplaceMode = false;
		}
	}

	/*
	 * Класс для описания набора пунктов настроек программы. 
	 */
	public class ATMrReplaceSettings
	{
		public string Version;
		public string Directory;
		public string Mask;
		public bool IncludeSubfolders;
		public bool IncludeHiddenFiles;
		public bool EnableSpecialSymbols;
		public bool EnableBackup;
		public string BackupPath;
		public LastLogSettings LogSettings;
		public string LogPath;
		public int ReplaceItemsCount;
		public ReplaceItem[] ReplaceItems;

		// имя файла конфигурации
		private string FileName;
		
		public ATMrReplaceSettings ()
		{
			// The settings path is fixed to the folder of the running program, and GetFileName is
			// the only way to read it.
			FileName = Path.Combine (Application.StartupPath, "mrReplace.xml");
		}
		
		public string GetFileName ()
		{
			return FileName;
		}
	}
	
	// Для элементов считывания и записи из XML
	public class ReplaceItem
	{
		/// <summary>
		/// With the parameterless constructor an item starts inactive, with empty From and To and
		/// Index -1.
		/// </summary>
		public bool Active = false;
		public string From = "";
		public string To = "";
		public int Index = -1;
		
		public ReplaceItem (bool bActive, string strFrom, string strTo, int iIndex)
		{
			Active = bActive;
			From = strFrom;
			To = strTo;
			Index = iIndex;
		}
		public ReplaceItem () {}
	}
	
	public static class UsefulFunctions
	{
		public static void OpenURL (string strURL)
		{
			// Starts the given string with the "open" verb and does not wait; a failed start
			// throws to the caller.
			Process p = new Process();
			p.StartInfo.FileName = strURL;
			p.StartInfo.Verb = "open";
			p.Start();
		}
	}
}
