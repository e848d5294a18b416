/*
 * Dialog that edits the open repository's remote. At construction it fills the remote control with
 * the first remote reported by the Git controller. On OK it validates the control and writes the
 * name and URL back through add-or-update; if either step throws, the window stays open with an
 * error toast.
 */
using System;
using Selmerel.Core;
using System.ComponentModel;
using System.Linq;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor
{
	public partial class GitManageRemoteFormWPF : OKCancelDialogFormWPF
	{
		public GitManageRemoteFormWPF()
		{
			InitializeComponent();
			Closing += GitManageRemoteForm_FormClosing;

			LoadManageRemote();
		}

		private static IGitController GitController => JaldaLinContext.GitController;

		private void GitManageRemoteForm_FormClosing(object sender, CancelEventArgs e)
		{
			if ((sender as GitManageRemoteFormWPF)?.DialogResult != true)
			{
				return;
			}

			try
			{
				ValidateManageRemote();
				SaveManageRemote();
			}
			catch (Exception exception)
			{
				e.Cancel = true;
				ToastNotification.ShowError(exception);
			}
		}

		private void LoadManageRemote()
		{
			// If the remote list is null or empty, firstRemote is null, and null is passed to
			// SetRemoteInfo.
			var firstRemote = GitController.GetRemotesInfo()?.FirstOrDefault();
			gitAddRemoteControl1.SetRemoteInfo(firstRemote);
		}

		private void SaveManageRemote()
		{
			var remote = gitAddRemoteControl1.GetRemoteInfo();
			GitController.AddOrUpdateRemoteInfo(remote.Name, remote.Url);
		}

		private void ValidateManageRemote()
		{
			gitAddRemoteControl1.ValidateControl();
		}
	}
}
