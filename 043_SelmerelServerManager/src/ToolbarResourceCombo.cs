/*
 * Drop-down toolbar combo listing the descriptions of the role resource types. When the user picks
 * one, it sets the role resource editor's resource type filter and reapplies the grid filter. The
 * catalog artifacts type is left out when the current license package does not license "Catalog".
 * As in the permission combo, the first item is selected during construction with
 * _ModifiedByRefresh set, so it does not filter.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.ServerManager
{
    public class ToolbarResourceCombo : WPFBarComboBoxCommand
    {
        public ToolbarResourceCombo(EditRoleResourceControlWPF editRoleResource) : base("Resources",
            Localizable.Strings.ResourcesCombo, Localizable.Menu.Resources, true)
        {
            EditRoleResource = editRoleResource;

            Text = Localizable.Menu.Resources;
            Style = SelmerelBarComboBoxCommandStyle.DropDownList;
            SelectedIndexChanged += combo_SelectedIndexChanged;
                    
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.Resources;

            FillCombo();
        }

        EditRoleResourceControlWPF EditRoleResource { get; }

        void FillCombo()
        {
            // Items keep the order GetDescriptions returns, and index 0 is the entry the
            // clear-search button goes back to.
            foreach (var desc in EnumProcessor.GetDescriptions(typeof(RoleResourceContants.ResourceTypes)))
            {
                // The license is checked once, at construction, so a later license change neither
                // adds nor removes this entry.
                if (desc == EnumProcessor.GetDescription(RoleResourceContants.ResourceTypes.CatalogArtifacts)
                    && !JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Catalog"))
                    continue;

                Items.Add(desc);
            }
            _ModifiedByRefresh = true;
            SelectedIndex = 0;
            _ModifiedByRefresh = false;
        }

        void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_ModifiedByRefresh) return;
                var selector = (ISelmerelBarComboBoxCommand)sender;
                // The selected text is mapped back to its enum value and then to its description
                // again, so the filter always gets the description form. This is the same form the
                // clear-search button writes for All.
                var resourceValue = (RoleResourceContants.ResourceTypes)EnumProcessor.GetValueForDescription(typeof(RoleResourceContants.ResourceTypes), selector.SelectedItem.ToString());

                EditRoleResource.ResourceTypeFilter = EnumProcessor.GetDescription(resourceValue);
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
