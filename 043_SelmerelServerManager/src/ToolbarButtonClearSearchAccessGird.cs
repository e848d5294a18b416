/*
 * Toolbar button in the Resources group that clears the search and both filters on the role
 * resource editor. Its click handler clears the grid filter and empties the search box and the
 * editor's keyword. It then resets the permission filter to "All" and the resource type filter to
 * the description of All, and moves both combos back to their first item. The three public fields
 * must be set to the matching toolbar controls before the first click.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ToolbarButtonClearSearchAccessGird : WPFBarButtonCommand
    {
        public ToolbarButtonClearSearchAccessGird(EditRoleResourceControlWPF editRoleResource) : base("Resources",
            Localizable.Strings.ClearSearch, Localizable.Menu.Go)
        {
            Text = Localizable.Menu.ClearSearchResults;
            Image = IconManager.GetImage(Localizable.Images.clearSearch);
            Click += ToolbarButtonClearSearchAccessGrid_Click;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.ClearSearchResults;

            EditRoleResource = editRoleResource;
        }

        public ToolbarPermissionCombo _PermissionCombo;
        public ToolbarResourceCombo _ResourceCombo;
        public ToolbarSearchAccessControlGrid _SearchTextBox;

        EditRoleResourceControlWPF EditRoleResource { get; }

        private void ToolbarButtonClearSearchAccessGrid_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            try
            {
                var filter = new EditRoleResourceGridFilter(EditRoleResource);
                    filter.ClearSearch();

                // Any exception in these steps, including one from an unset field, is passed to
                // HandleServerException instead of escaping the click.
                _SearchTextBox.SetTextBoxControlValue(string.Empty);
                EditRoleResource.KeywordSearchForGrid = string.Empty;
                EditRoleResource.PermissionFilter = "All";
                EditRoleResource.ResourceTypeFilter = EnumProcessor.GetDescription(RoleResourceContants.ResourceTypes.All);

                // Index 0 is "All" in the permission combo, matching the PermissionFilter value
                // written just above.
                _PermissionCombo.SelectedIndex = 0;
                _ResourceCombo.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ServerCommandBase.HandleServerException(ex);
            }
        }
    }
}
