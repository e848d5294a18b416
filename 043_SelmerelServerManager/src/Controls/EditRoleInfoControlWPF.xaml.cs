/*
 * Edits a role's name and super-user flag. Assigning Role fills the name box and the checkbox.
 * Clicking Save, or pressing Enter in the name box, checks the trimmed name, writes both values
 * back into the same Role object, sends it to the server and raises OnInfoSaved. The button and
 * key handlers are attached on Loaded and removed on Unloaded, so loading the control again does
 * not add a second handler.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls
{
    public partial class EditRoleInfoControlWPF : BaseUserControlWPF
    {
        private Core.Role _role;
        public delegate void InfoSaved();
        /// <summary>
        /// Raised only after SaveRole returns without throwing; when the save throws, the error is
        /// shown and this is not raised.
        /// </summary>
        public InfoSaved OnInfoSaved;
        public EditRoleInfoControlWPF()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            buttonSave.Click += buttonSave_Click;
            textBoxName.KeyDown += textBoxName_KeyDown;
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            buttonSave.Click -= buttonSave_Click;
            textBoxName.KeyDown -= textBoxName_KeyDown;
        }

        /// <summary>
        /// Reading creates an empty Role on first access, so a save with no role assigned still has
        /// an object to fill; setting null stores null but leaves the view as it was.
        /// </summary>
        public Core.Role Role { get {return _role ??= new Core.Role(); } set { _role = value; if (value != null) RefreshView(); } }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            var userName = textBoxName.Text;
            userName = userName?.Trim();
            if (string.IsNullOrEmpty(userName) || !Common.IsValidName(userName, false))
            {
                InfoBoxWPF.ShowError(Messages.InvalidRoleName.Text);
                return;
            }

            Role.Name = userName;
            Role.IsSuperUser = checkBoxSuperUser.IsChecked.GetValueOrDefault();
            try
            {
                Server?.SaveRole(Role);
                OnInfoSaved();
            }
            catch (Exception ex) {
                InfoBoxWPF.ShowError(ex);   
            }
        }

        protected override void RefreshView()
        {
            checkBoxSuperUser.IsChecked = _role.IsSuperUser;
            textBoxName.Text = _role.Name;
        }

        private void textBoxName_KeyDown(object sender, System.Windows.Input.KeyEventArgs keyEventArgs)
        {
		    if (keyEventArgs.Key == System.Windows.Input.Key.Enter)
                buttonSave_Click(this, null);
        }
    }
}
