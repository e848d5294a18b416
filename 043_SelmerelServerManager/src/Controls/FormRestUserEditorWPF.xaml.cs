/*
 * Window around the user info editor that shows the given user and puts the name in the title.
 * Deactivation of that user can be disallowed. A save from the editor sets DialogResult true and
 * closes the window. The save handler is attached on Loaded and detached on Unloaded.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Windows;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormRestUserEditorWPF : BaseWindowWpf
    {
        public FormRestUserEditorWPF(User currentUser, bool disallowUserDeactivation)
        {
            InitializeComponent();
            CustomInitialization(currentUser, disallowUserDeactivation);
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void CustomInitialization(User currentUser, bool disallowUserDeactivation)
        {
            User = currentUser;
            UserInfoEditorControlWpf.SetControlProperties();
            DisallowUserDeactivation = disallowUserDeactivation;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UserInfoEditorControlWpf.OnUserSaved += OnUserSaved;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UserInfoEditorControlWpf.OnUserSaved -= OnUserSaved;
        }

        public User User
        {
            get => UserInfoEditorControlWpf.CurrentUser;
            set
            {
                UserInfoEditorControlWpf.CurrentUser = value;
                // This reads back through the getter, so the title follows what the editor control
                // now holds. A null user leaves the previous title in place.
                if (User != null)
                {
                    Title = "Edit User " + User.UserName;
                }
            }
        }

        // Properties 
        public bool DisallowUserDeactivation
        {
            // This property is write-only: the value goes straight to the editor control and is
            // not kept here.
            set => UserInfoEditorControlWpf.DisallowUserDeactivation = value;
        }

        // Events Handlers
        private void OnUserSaved()
        {
            DialogResult = true;
            Close();
        }

        public User GetUpdatedUser()
        {
            return UserInfoEditorControlWpf.CurrentUser;
        }
    }
}
