/*
 * Turns caching on for every entity in the virtual diagram at once, regardless of the selection.
 * The command is enabled only when the base checks pass and at least one entity has caching off,
 * and the view carries out the whole change.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelVirtualCommandEnableCachngForAll : DataModelVirtualCommandBase
    {
        public DataModelVirtualCommandEnableCachngForAll()
        {
            Name = "DataModelVirtualCommandEnableCachngForAll";
            Descriptor = Selmerel.Localization.Localizable.Commands.DataModelVirtualCommandEnableCachingForAll;
            var icon = IconManager.GetImage(Localizable.Images.CachingForAllEnable);
            ToolbarImage = MenuImage = icon;
        }

        public override bool Enabled => base.Enabled && ((DiagramViewDataModelVirtualWpf)FlowView).IsCacheDisabledForAny();

        protected override void Perform()
        {
            ((DiagramViewDataModelVirtualWpf)FlowView).EnableCacheForAllEntities();
        }
    }
}
