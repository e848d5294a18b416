/*
 * Dialog that asks for a new name for the branch named in its title. On OK it only validates the
 * entered name, keeping the window open with an error toast if the name is invalid. Callers read
 * NewBranchName afterwards.
 */
using System;
using System.ComponentModel;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
	public partial class GitRenameBranchFormWPF : OKCancelDialogFormWPF
	{
		public GitRenameBranchFormWPF(string branchName)
		{
			InitializeComponent();
			Closing += OnFormClosing;

			Title = string.Format(Selmerel.Localization.Localizable.Controls.GitBranchRenameForm_TitleP0, branchName);
		}

		public string NewBranchName => gitNewBranchControl1.NewBranchName;

		private void OnFormClosing(object sender, CancelEventArgs e)
		{
			if ((sender as GitRenameBranchFormWPF)?.DialogResult != true)
			{
				return;
			}

			try
			{
				ValidateForm();
			}
			catch (Exception exception)
			{
				e.Cancel = true;
				ToastNotification.ShowError(exception);
			}
		}

		private void ValidateForm()
		{
			gitNewBranchControl1.ValidateBranchName();
		}
	}
}
