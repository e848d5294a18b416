/*
 * Shows the ADM user editor in an OK/Cancel dialog. The constructor passes the model info to the
 * embedded control, and OK saves that control's edits before the base OK handling runs.
 */
using System;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Form to edit adm users.
    /// </summary>
    public partial class FormEditADMUsers : OKCancelDialogForm
    {
        public FormEditADMUsers(VirtualDataModelInfo info)
        {
            InitializeComponent();
            editUserRolesControl1.ADMInfo = info;
            // info must not be null, because its Name is read here for the title.
            Text = @"Edit Users for " + info.Name;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            editUserRolesControl1.Save();
            base.bitmapButtonOK_Click(sender, e);
        }
    }
}
