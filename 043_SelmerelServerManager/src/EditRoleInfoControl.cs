/*
 * Lets a user edit a role's name and super-user flag and save the role to the current server, then
 * notifies the host through OnInfoSaved. Assigning Role copies its values into the controls. Save,
 * or Enter in the name box, trims and validates the name, writes both values back onto the role
 * and calls SaveRole.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class EditRoleInfoControl : UserControl
    {
        public delegate void InfoSaved();

        private Role _Role;

        /// <summary>
        /// Called only after SaveRole returns without throwing.
        /// </summary>
        public InfoSaved OnInfoSaved;

        public ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

        public Role Role
        {
            get
            {
                // Created lazily, so saving before any role is assigned saves a new role.
                if (_Role == null)
                {
                    _Role = new Role();
                }

                return _Role;
            }
            set
            {
                _Role = value;

                // Assigning null leaves the controls unchanged, and the next get then creates a
                // fresh role.
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        public EditRoleInfoControl()
        {
            InitializeComponent();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            string text = textBoxName.Text;
            // For example, "  Admins " becomes "Admins" before validation.
            text = text?.Trim();

            if (string.IsNullOrEmpty(text) || !Common.IsValidName(text, false))
            {
                InfoBox.ShowError(Localizable.Messages.InvalidRoleName.Text);

                return;
            }

            Role.Name = text;
            Role.IsSuperUser = checkBoxSuperUser.Checked;

            // Exceptions from SaveRole or the handler are shown to the user rather than
            // propagated.
            try
            {
                Server.SaveRole(Role);

                OnInfoSaved();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        private void RefreshView()
        {
            checkBoxSuperUser.Checked = _Role.IsSuperUser;
            textBoxName.Text = _Role.Name;
        }

        private void textBoxName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter takes the same path as the Save button.
                buttonSave_Click(this, null);
            }
        }
    }
}
