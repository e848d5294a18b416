/*
 * Wraps the role info editor in a window that exposes the editor's role, closes when the editor
 * reports a save, and can reload that role from the current server by name. The save handler is
 * attached on Loaded and removed on Unloaded, so the editor stops calling back into the window
 * once it leaves the visual tree.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Linq;
using System.Windows;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormEditRoleInfoWPF : BaseWindowWpf
    {
        public FormEditRoleInfoWPF(Role role)
        {
            InitializeComponent();
            CustomInitialization(role);
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void CustomInitialization(Role role)
        {
            editRoleInfoControl.Role = role;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            editRoleInfoControl.OnInfoSaved += InfoSaved;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            editRoleInfoControl.OnInfoSaved -= InfoSaved;
        }

        public Role Role
        {
            get => editRoleInfoControl.Role;
            set => editRoleInfoControl.Role = value;
        }

        private void InfoSaved()
        {
            Close();
        }

        public Role GetCopiedRoleFromServer()
        {
            // A null role or empty name returns null. Otherwise the last server role with that
            // name is returned, and Last throws if none matches.
            if (!string.IsNullOrEmpty(editRoleInfoControl.Role?.Name))
            {
                return JaldaLinContext.Client.Servers.Current
                    .LoadRoles()
                    .Last(x => x.Name == editRoleInfoControl.Role?.Name);
            }

            return null;
        }
    }
}
