/*
 * Confirms and saves a role's resource assignments from a user role control. SaveRole asks a
 * yes/no question naming the edit client control and calls Save only when the answer is Yes. Save
 * copies the edited resource list onto the role and sends the role to the current server.
 */
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class EditClientResourceClickManager
    {
        private readonly UserRoleControlWPF _View;

        public EditClientResourceClickManager(UserRoleControlWPF userRoleControl)
        {
            _View = userRoleControl;
        }

        public void SaveRole()
        {
            // The owner is the view's Parent cast with as, so a parent that is not a Window passes
            // null as the owner.
            var result = InfoBoxWPF.ShowYesNo(_View.Parent as Window,
                string.Format(Localizable.Strings.AssignResource, _View.editClientControl1?.Name));

            if (result == MessageBoxResult.Yes)
            {
                Save();
            }
        }

        public void Save()
        {
            // Select(r => r).ToList() gives SetResources a new list holding the same resource
            // objects, not the view's own list instance.
            _View.editClientControl1._CurrentRole.SetResources(
                _View.editClientControl1._CurrentRoleResources
                    .Select(r => r).ToList());

            JaldaLinContext.Client.Servers.Current.SaveRole(_View.editClientControl1._CurrentRole);
        }
    }
}
