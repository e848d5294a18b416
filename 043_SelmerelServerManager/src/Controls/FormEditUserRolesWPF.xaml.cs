/*
 * OK/Cancel dialog that edits a user's roles, saves through the embedded control before the base
 * OK handling runs, and then exposes the saved user.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System;

namespace Selmerel.ServerManager.Controls
{
	public partial class FormEditUserRolesWPF : OKCancelDialogFormWPF
	{
		public FormEditUserRolesWPF(User user)
		{
			// With a null user the constructor returns before InitializeComponent, so no controls
			// are built and no handlers are attached.
			if (user == null)
			{
				return;
			}

			InitializeComponent();
			CustomInitialization(user);
			Unloaded += OnUnloaded;
		}

		private void CustomInitialization(User user)
		{
			editUserRolesControl1.User = user;
			Title = "Edit User Roles for " + user.UserName;
		}

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
	        bitmapButtonOK.Click -= bitmapButtonOK_Click;
        }

        protected override async void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			// Awaiting Save first means the base OK handling runs only after the save completes.
			await editUserRolesControl1.Save();
			base.bitmapButtonOK_Click(sender, e);
		}

		public User GetUpdatedUser()
		{
			return editUserRolesControl1.SavedUser;
		}
	}
}
