/*
 * Opens the cache editor for exactly one selected entity, and is enabled only when that single
 * entity already has caching enabled.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DataModelVirtualCommandCacheProperties : DataModelVirtualCommandCacheBase
    {
        public DataModelVirtualCommandCacheProperties()
        {
            this.Name = "DataModelVirtualCommandCacheProperties";
            this.Descriptor = Selmerel.Localization.Localizable.Commands.DataModelVirtualCommandCacheProperties;
            var icon = IconManager.GetImage(Localizable.Images.CacheProperty16);
            ToolbarImage = MenuImage = icon;
        }

        public override bool Enabled => SelectedItems.Count == 1 && ((DiagramViewDataModelVirtualWpf)FlowView).IsCacheEnabled(SelectedItems.First());

        protected override void Perform()
        {
            // Checks the count again because the selection is rebuilt on each read and may have
            // changed since Enabled was evaluated.
            if (SelectedItems.Count == 1)
            {
                ((DiagramViewDataModelVirtualWpf)FlowView).ShowCacheEditor(SelectedItems.First());
            }
        }
    }
}
