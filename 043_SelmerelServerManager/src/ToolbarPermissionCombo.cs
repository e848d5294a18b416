/*
 * Drop-down toolbar combo offering All, YES and NO for the role resource editor. When the user
 * changes the choice, it writes the chosen text to the editor's permission filter and reapplies
 * the grid filter. FillCombo selects the first item while _ModifiedByRefresh is true, so that
 * initial selection does not trigger filtering.
 */
using System;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;


namespace Selmerel.ServerManager
{
    public class ToolbarPermissionCombo : WPFBarComboBoxCommand
    {
        public ToolbarPermissionCombo(EditRoleResourceControlWPF editRoleResource) : base("Resources",
            Localizable.Strings.ResourcesCombo, Localizable.Menu.Permission, true)
        {
            EditRoleResource = editRoleResource;
            Text = Localizable.Menu.Permission;
            Style = SelmerelBarComboBoxCommandStyle.DropDownList;
            SelectedIndexChanged += combo_SelectedIndexChanged;
                    
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.Permission;

            FillCombo();
        }

        EditRoleResourceControlWPF EditRoleResource { get; }

        void FillCombo()
        {
            // The item text itself becomes PermissionFilter, so these strings are the filter
            // values; the clear-search button writes the same "All".
            Items.Add("All");
            Items.Add("YES");
            Items.Add("NO");
            // The flag is lowered straight after, so only this construction-time selection is
            // ignored.
            _ModifiedByRefresh = true;
            SelectedIndex = 0;
            _ModifiedByRefresh = false;
        }

        void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Selection changes made while _ModifiedByRefresh is true leave the filter
                // untouched.
                if (_ModifiedByRefresh) return;
                var selector = (ISelmerelBarComboBoxCommand)sender;
                var parameterValue = selector.SelectedItem.ToString();
                EditRoleResource.PermissionFilter = parameterValue;
                var filter = new EditRoleResourceGridFilter(EditRoleResource);
                filter.ApplyFilter();
            }
            catch (Exception ex)
            {
                ServerCommandBase.HandleServerException(ex);
            }
        }
    }
}
