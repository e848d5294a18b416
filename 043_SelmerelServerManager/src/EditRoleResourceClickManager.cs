/*
 * Handles the add-parameter and save actions of the role resource editing control. AddParameter
 * takes the first selected grid row and opens a parameter dialog for that row's URI. If the dialog
 * returns true, the new URI goes into the grid cell, the row tooltip and the matching entry of the
 * view's resource list. SaveRole confirms with a yes/no box naming the role, then Save copies the
 * resources onto the role and stores it on the current server.
 */
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class EditRoleResourceClickManager
    {
        private readonly EditRoleResourceControlWPF _View;

        public EditRoleResourceClickManager(EditRoleResourceControlWPF resourceControl)
        {
            _View = resourceControl;
        }

        public void AddParameter()
        {
            // Only the first selected ResourceGridRow is used; with no such row the call returns
            // without showing anything.
            var selectedRow = _View.SelectedRows.OfType<ResourceGridRow>().FirstOrDefault();
            if (selectedRow == null) return;

            ShowParameterPopup(selectedRow);
        }

        void ShowParameterPopup(ResourceGridRow selectedRow)
        {
            var currentUri = RoleResourceHelper.GetCurrentUri(_View.currentDataGrid, selectedRow);

            var roleAuthPopup = new FormRoleAuthParamsWPF(new SecurableUriTemplate(currentUri, null, true, ""));
            // ShowDialog returns a nullable bool, so a cancelled or closed dialog (false or null)
            // leaves the URI untouched.
            if (roleAuthPopup.ShowDialog() == true) AddParameterToUri(selectedRow, currentUri, roleAuthPopup.RoleAuthUri.Uri);
        }

        void AddParameterToUri(ResourceGridRow selectedRow, string prevUri, string updateUri)
        {
            //update currentDataGrid cell data
            var index = _View._CurrentRoleResources.Where(x => x.Uri == prevUri).FirstOrDefault();
            // The position of the first resource whose Uri equals the old URI; when none matches
            // it is -1 and nothing is updated. The same position is then used to fetch the grid
            // item, so grid items and resources are expected to share one order.
            var itemIndex = _View._CurrentRoleResources.IndexOf(index);

            if (itemIndex > -1)
            {
                _View.currentDataGrid.SetCellValue(selectedRow, nameof(ResourceGridRow.URLComplete), updateUri);
                var gridRow = _View.currentDataGrid.Items.GetItemAt(itemIndex) as ResourceGridRow;
                if (gridRow != null) gridRow.ToolTip = updateUri;
                // Changing the resource object itself is what makes the new URI part of the list
                // that Save later copies onto the role.
                _View._CurrentRoleResources[itemIndex].Uri = updateUri;
            }
        }

        public void SaveRole()
        {
            var result = InfoBoxWPF.ShowYesNo(string.Format(Localizable.Strings.AssignResource,
                _View._CurrentRole?.Name));

            if (result == MessageBoxResult.Yes)
            {
                Save();
            }
        }

        public void Save()
        {
            _View._CurrentRole.SetResources(
                _View._CurrentRoleResources
                    .Select(r => r).ToList());

            JaldaLinContext.Client.Servers.Current.SaveRole(_View._CurrentRole);
        }
    }
}
