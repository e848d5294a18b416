/*
 * Shows a user editor control in a form and exposes that control's current user. When the control
 * reports a save, the form sets an OK result and closes, so the caller can then read the edited
 * user through GetUpdatedUser.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Server form to add/ edit a user.
    /// </summary>
    public partial class FormRestUserEditor : BaseForm
    {   
        public User User
        {
            get => userInfoEditorControl1.CurrentUser;

            set
            {
                userInfoEditorControl1.CurrentUser = value;
                // A null user leaves the designer title "Edit User" unchanged.
                if( User != null)
                    Text = "Edit User " + User.UserName;
            }
        }

        public bool DisallowUserDeactivation
        {
            set => userInfoEditorControl1.DisallowUserDeactivation = value;
        }

        public FormRestUserEditor(User currentUser, bool disallowUserDeactivation)
        {
            InitializeComponent();
            
            // The handler is attached before the user is assigned.
            userInfoEditorControl1.OnUserSaved += OnUserSaved;
            User = currentUser;
            DisallowUserDeactivation = disallowUserDeactivation;
            // Runs only after the user and the deactivation flag have both been passed to the
            // control.
            userInfoEditorControl1.SetControlProperties();
        }

        void OnUserSaved()
        {
            // Setting the result before closing lets a caller of ShowDialog see OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        public User GetUpdatedUser()
        {
            return userInfoEditorControl1.CurrentUser;
        }
    }
}
