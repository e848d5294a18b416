/*
 * Dialog that collects a new branch name, a source branch and whether to check the branch out;
 * callers read these properties after it closes. Closing with OK is blocked, with an error toast,
 * until both child controls pass validation.
 */
using System;
using System.ComponentModel;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
	public partial class GitCreateBranchFormWPF : OKCancelDialogFormWPF
	{
		public GitCreateBranchFormWPF()
		{
			InitializeComponent();
			Closing += OnFormClosing;
		}

		public override bool ShowMaximizeButton => false;
		public override bool ShowMinimiseButton => false;

		public string NewBranchName => gitNewBranchControl1.NewBranchName;
		
		public string SelectedBranchName
		{
			get => gitSourceBranchControl1.SelectedBranch;
			set => gitSourceBranchControl1.SelectedBranch = value;
		}

		/// <summary>
		/// An unchecked box and an indeterminate (null) box both give false.
		/// </summary>
		public bool Checkout => checkoutCheckBox.IsChecked.GetValueOrDefault();

		private void OnFormClosing(object sender, CancelEventArgs e)
		{
			if ((sender as GitCreateBranchFormWPF)?.DialogResult != true)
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
			gitSourceBranchControl1.ValidateSelectedBranch();
		}
	}
}
