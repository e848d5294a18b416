/*
 * Dialog that picks a branch to merge into the current branch. Once the window has loaded, the OK
 * button is relabelled and the title names the current branch. OK is enabled on each selection
 * change only for a non-empty branch other than the current one. Closing with OK is blocked, with
 * a toast, until a source branch passes validation.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Controls;
using System;
using Selmerel.BaseControls;
using System.Windows;

namespace Selmerel.QueryEditor
{
	public partial class GitMergeBranchFormWPF : OKCancelDialogFormWPF
	{
		public GitMergeBranchFormWPF()
		{
			InitializeComponent();
			AssignEvents();
			Loaded += (_, _) => { CustomizeForm(); };
		}

		private static IGitController GitController => JaldaLinContext.GitController;

		public string SelectedBranchName
		{
			get => gitSourceBranchControl1.SelectedBranch;
			set => gitSourceBranchControl1.SelectedBranch = value;
		}

		private void OnFormClosing(object sender, CancelEventArgs e)
		{
			if ((sender as GitMergeBranchFormWPF)?.DialogResult != true)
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

		private void CustomizeForm()
		{
			OKButtonText = Selmerel.Localization.Localizable.Strings.GitMerge;
			Title = string.Format(Selmerel.Localization.Localizable.Controls.GitMergeForm_TitleP0, GitController.GetCurrentBranch());
		}

		private void AssignEvents()
		{
			Closing += OnFormClosing;
			// The handler is attached through the source control's dropdown, so the OK state
			// tracks every selection change.
			gitSourceBranchControl1.SourceBranchDropdown.SelectionChanged += SourceBranchDropdown_BranchChanged;
		}

		private void ValidateForm()
		{
			gitSourceBranchControl1.ValidateSelectedBranch();
		}

		private void SourceBranchDropdown_BranchChanged(object sender, EventArgs e)
		{
			// For example, with current branch "main", selecting "main" disables OK and selecting
			// "dev" enables it. The comparison is ordinal and case-sensitive.
			bitmapButtonOK.IsEnabled = !string.IsNullOrEmpty(SelectedBranchName) && !string.Equals(SelectedBranchName, GitController.GetCurrentBranch());
		}
	}
}
