/*
 * Dialog window that hosts the role editor and closes itself once the editor reports a successful
 * save. Afterwards the caller can read the edited Role from the form or look it up again on the
 * server.
 */
using System.Windows;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormAddNewRoleWPF:BaseWindowWpf
    {
        public FormAddNewRoleWPF()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public override bool ShowMaximizeButton => false;
        public override bool ShowMinimiseButton => false;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            editRoleInfoControl.OnInfoSaved += InfoSaved;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            editRoleInfoControl.OnInfoSaved -= InfoSaved;
        }

        private void InfoSaved()
        {
            Close();
        }

        public Role GetSavedRoleFromServer()
        {
            // Reloads the server's roles and returns the last one with the edited name; returns
            // null when no name was entered or when no role matches.
            if (!string.IsNullOrEmpty(editRoleInfoControl.Role?.Name))
                return Server.LoadRoles().LastOrDefault(x=>x.Name==editRoleInfoControl.Role?.Name);
            return null;
        }

        public Role GetNewRoleFromForm()
        {
            return editRoleInfoControl.Role;
        }
    }
}
