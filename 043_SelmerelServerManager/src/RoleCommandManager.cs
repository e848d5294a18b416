/*
 * Runs the add, copy and delete role commands of the server browser against its selected tree
 * node, and opens the role-resource editing window. Add and copy show a modal dialog and insert a
 * node for any role the dialog reports as saved on the server. If the form's role has a name, they
 * then wait on the RoleMonitor for the insertion. Delete asks for confirmation, deletes on the
 * server by role id, notifies open edit windows, removes the node and waits on the monitor for the
 * deletion.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;
using System.Windows;

namespace Selmerel.ServerManager
{
    public class RoleCommandManager
    {
        private readonly ServerBrowserControlWPF _View;
        private readonly RoleMonitor _monitor = new RoleMonitor();

        public RoleCommandManager(ServerBrowserControlWPF control)
        {
            _View = control;
        }

        public void AddNewRole()
        {
            TreeViewNode selectedNode = _View.SelectedNode;

            FormAddNewRoleWPF formAddNewRoleWpf = new FormAddNewRoleWPF();
            formAddNewRoleWpf.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            formAddNewRoleWpf.ShowDialog();

            Role savedRoleFromServer = formAddNewRoleWpf.GetSavedRoleFromServer();
            if (savedRoleFromServer != null)
            {
                // The new role becomes a child of the node that was selected when the command
                // started, and that node is expanded even if nothing was saved.
                selectedNode.Items.Add(new TreeSubNodeRoles(savedRoleFromServer));
            }

            selectedNode.IsExpanded = true;
            Role newRoleFromForm = formAddNewRoleWpf.GetNewRoleFromForm();
            // With an empty name the method returns here and no insertion is monitored.
            if (string.IsNullOrEmpty(newRoleFromForm.Name))
            {
                return;
            }

            RefreshServerBrowser(newRoleFromForm);
        }

        public void DeleteRole()
        {
            TreeViewNode selectedNode = _View.SelectedNode;

            if (InfoBoxWPF.ShowYesNo(Localization.Localizable.Strings.DeleteRole) == MessageBoxResult.Yes)
            {
                JaldaLinContext.Client.Servers.Current.DeleteRole((selectedNode.Tag as Role).Id);
                EditResourceWindowNotifier.RoleRemoved(selectedNode.Tag as Role);
                _View.RemoveFromTree(selectedNode);
                // Passing true makes RefreshServerBrowser wait on the deletion instead of an
                // insertion.
                RefreshServerBrowser(selectedNode.Tag as Role, true);
            }
        }

        internal void CopyRole()
        {
            TreeViewNode selectedNode = _View.SelectedNode;

            // The clone gets Id 0 and an empty name, so the copy keeps neither the source role's
            // id nor its name; the dialog edits that copy.
            Role roleWithNewName = (selectedNode.Tag as Role).CloneWithXmlSerialization();
            roleWithNewName.Id = 0;
            roleWithNewName.Name = string.Empty;

            // open copy Role form
            FormEditRoleInfoWPF roleDialog = new FormEditRoleInfoWPF(roleWithNewName);
            roleDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            roleDialog.ShowDialog();

            Role savedRoleFromServer = roleDialog.GetCopiedRoleFromServer();
            if (savedRoleFromServer != null)
            {
                (selectedNode.Parent as TreeViewNode).Items.Add(new TreeSubNodeRoles(roleDialog.GetCopiedRoleFromServer()));
            }

            if (string.IsNullOrEmpty(roleDialog.Role.Name))
            {
                return;
            }

            RefreshServerBrowser(roleDialog.Role);
        }

        internal static void OpenDocumentWindowEditRoleResource(Role role)
        {
            var name = string.Format(Localization.Localizable.Strings.EditRoleResourceFor, role.Name);
            var control = (DocumentWindowEditResourceWPF)DocumentWindowsHelper.OpenWithType(typeof(DocumentWindowEditResourceWPF), name);
            if (control == null)
            {
                return;
            }
            control._CurrentRoleInformation = role;
        }
        /// <summary>
        /// This method is async void, so callers cannot await it or catch its errors. Every
        /// exception is shown as a toast here, and StopMonitoring runs whether the wait succeeds or
        /// fails.
        /// </summary>
        private async void RefreshServerBrowser(Role savedRole, bool deletion = false)
        {
            try
            {
                if (!deletion)
                {
                    await _monitor.MonitorRoleInsertion(savedRole);
                }
                else await _monitor.MonitorRoleDeletion(savedRole);
            }
            catch (System.Exception ex)
            {
                WindowsControls.ToastNotification.ShowError(ex);
            }
            finally
            {
                _monitor.StopMonitoring();
            }
        }
    }
}
