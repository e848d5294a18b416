/*
 * Shows the user-roles control in an OK/Cancel dialog. OK saves the control's edits and then runs
 * the base OK handling. After that, GetUpdatedUser returns the user that the control recorded on
 * save.
 */
using System;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Server Manager form to edit user roles.
    /// </summary>
    public partial class FormEditUserRoles : OKCancelDialogForm
    {
        public FormEditUserRoles(User user)
        {
            InitializeComponent();
            editUserRolesControl1.User = user;
            // Overrides the designer setting, which turns the custom button on for this form.
            ShowCustomButton = false;
            Text = @"Edit User Roles for " + user.UserName;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            editUserRolesControl1.Save();
            base.bitmapButtonOK_Click(sender, e);
        }

        public User GetUpdatedUser()
        {
            // Reads the control's saved user, so it is meant to be called after OK has run Save.
            return editUserRolesControl1._SavedUser;
        }
    }
}
