/*
 * Dialog listing one run's backup copies, with the folder of the changed files shown as a link
 * that opens it. The caller sets BackupFilesList and ChangedFilesPath before showing it, and
 * OnLoad copies both into the controls.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace mrReplace
{
	// Список резервных копий, сделанных за один проход
	public class BackupDialog : Form
	{
		public StringCollection BackupFilesList = new StringCollection ();
		public string ChangedFilesPath;

		public ListBox FilesList;
		public LinkLabel PathLink;

		public BackupDialog ()
		{
			Text = "Backup copies";
			FilesList = new ListBox ();
			FilesList.Dock = DockStyle.Fill;
			PathLink = new LinkLabel ();
			PathLink.Dock = DockStyle.Top;
			PathLink.LinkClicked += delegate
			{
				UsefulFunctions.OpenURL (ChangedFilesPath);
			};
			Button OKButton = new Button ();
			OKButton.Text = "OK";
			OKButton.Dock = DockStyle.Bottom;
			OKButton.DialogResult = DialogResult.OK;
			AcceptButton = OKButton;
			// The list is added first, so it is docked last and fills whatever the top link and
			// the bottom button leave.
			Controls.AddRange (new Control[] {FilesList, PathLink, OKButton});
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			foreach (string strFile in BackupFilesList)
				FilesList.Items.Add (strFile);
			PathLink.Text = ChangedFilesPath;
		}
	}
}
