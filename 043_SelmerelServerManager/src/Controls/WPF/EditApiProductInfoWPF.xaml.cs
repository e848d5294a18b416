/*
 * Edits the name of a Role held by this control and saves it through Server.SaveRole as a
 * ClientRole, checking the name as the user types. Assigning Role copies the role's name into the
 * text box. Each text change runs Common.IsValidName and marks or clears an error on the box.
 * Enter or the save button trims and checks the name again, writes Name and RoleType onto the
 * role, saves it, and then invokes OnInfoSaved. If the save throws, the exception is shown and
 * OnInfoSaved is not reached.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Selmerel.ServerManager.Controls.WPF
{
    /// <summary>
    /// Interaction logic for EditApiProductInfoWPF.xaml
    /// </summary>
    public partial class EditApiProductInfoWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Backing field for Role; the getter creates an empty Role on first read, so reading Role
        /// never returns null.
        /// </summary>
        private Role _Role;
        /// <summary>
        /// Invoked only after Server.SaveRole returns without throwing; SaveRole calls it without a
        /// null check, so a host subscribes before any save.
        /// </summary>
        public InfoSaved OnInfoSaved;

        public EditApiProductInfoWPF()
        {
            InitializeComponent();

            textBoxClient.KeyDown += TextBoxClient_KeyDown;
            textBoxClient.TextChanged += TextBoxClient_TextChanged;
            buttonSave.Click += ButtonSave_Click;
        }

        private void TextBoxClient_TextChanged(object sender, EventArgs e)
        {
            // The old error and tooltip are cleared first, so a name that has become valid leaves
            // no stale marker.
            ErrorHandlerWPF.ResetError(textBoxClient);
            textBoxClient.ToolTip = string.Empty;

            if (!Common.IsValidName(textBoxClient.Text))
            {
                textBoxClient.ToolTip = Messages.InvalidAPIProduct.Text;
                ErrorHandlerWPF.SetError(textBoxClient, Messages.InvalidAPIProduct.Text);
            }
        }

        private void TextBoxClient_KeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Enter runs the same path as the save button, including its trim and validation.
            if (keyEventArgs.Key == Key.Enter)
            {
                ButtonSave_Click(this, EventArgs.Empty);
            }
        }

        public Role Role
        {
            get
            {
                // Lazy creation also covers a null assignment: the next read replaces it with a
                // fresh empty Role.
                if (_Role is null)
                {
                    _Role = new Role();
                }
                return _Role;
            }
            set
            {
                _Role = value;
                // PopulateData reads _Role.Name, so it is skipped for null; the text box then
                // keeps its old text.
                if (value is not null)
                {

                    PopulateData();
                }
            }
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // Validation here uses the trimmed text, unlike the TextChanged check, so " Orders "
            // is saved as "Orders".
            string apiProductName = textBoxClient.Text?.Trim();

            if (string.IsNullOrEmpty(apiProductName) || !Common.IsValidName(apiProductName))
            {
                InfoBoxWPF.ShowError(Messages.InvalidAPIProduct.Text);
                return;
            }

            // Every product saved here becomes a ClientRole role.
            Role.Name = apiProductName;
            Role.RoleType = RoleType.ClientRole;
            SaveRole();
        }

        private void SaveRole()
        {
            try
            {
                // Role and the delegate are read inside the try, so any exception from the save or
                // from OnInfoSaved is shown by the catch.
                Server.SaveRole(Role);
                OnInfoSaved.Invoke();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void PopulateData()
        {
            textBoxClient.Text = _Role.Name;
        }

        public delegate void InfoSaved();
    }
}
