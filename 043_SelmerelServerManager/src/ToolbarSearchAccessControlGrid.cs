/*
 * Search text box for the role resource editor. Every change to its value is copied to the
 * editor's KeywordSearchForGrid, and pressing Enter applies the grid filter when that keyword is
 * not empty. The Go button filters from the same stored keyword, and the clear-search button
 * empties both this box and the keyword.
 */
using System;
using System.Windows.Input;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.ServerManager
{
    public class ToolbarSearchAccessControlGrid : WPFBarTextBoxCommand
    {
        public ToolbarSearchAccessControlGrid(EditRoleResourceControlWPF editRoleResource) : base("Resources",
            Localizable.Strings.RoleResourceSearchBox, Localizable.Menu.SearchRoleResource, true)
        {
            EditRoleResource = editRoleResource;
            Text = Localizable.Menu.SearchRoleResource;
            ControlValueChanged += ToolbarSearchTextBoxForAccessGrid_ControlValueChanged;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.SearchRoleResource;
        }

        EditRoleResourceControlWPF EditRoleResource { get; }
       
        public override void HandleEnterKey(KeyEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(EditRoleResource.KeywordSearchForGrid))
                    return;

                var filter = new EditRoleResourceGridFilter(EditRoleResource);
                    filter.ApplyFilter();
            }
            catch (Exception ex)
            {
                ServerCommandBase.HandleServerException(ex);
            }
            // The base Enter handling runs after the filtering step even when the keyword is empty
            // or the filter threw.
            base.HandleEnterKey(e);
        }

        private void ToolbarSearchTextBoxForAccessGrid_ControlValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Storing the keyword on the editor lets the Go button and Enter filter without
                // reading this box directly.
                EditRoleResource.KeywordSearchForGrid = ControlValue;
            }
            catch (Exception ex)
            {
                ServerCommandBase.HandleServerException(ex);
            }
        }
    }
}
