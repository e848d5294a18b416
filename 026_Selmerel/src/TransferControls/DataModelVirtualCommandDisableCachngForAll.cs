/*
 * Turns caching off for every entity in the virtual diagram at once, regardless of the selection.
 * The command is enabled only when the base checks pass and at least one entity has caching on,
 * and the view carries out the whole change.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelVirtualCommandDisableCachngForAll : DataModelVirtualCommandBase
    {
        public DataModelVirtualCommandDisableCachngForAll()
        {
            Name = "DataModelVirtualCommandDisableCachngForAll";
            Descriptor = Selmerel.Localization.Localizable.Commands.DataModelVirtualCommandDisableCachingForAll;
            var icon = IconManager.GetImage(Localizable.Images.CachingForAllRemove);
            ToolbarImage = MenuImage = icon;
        }

        public override bool Enabled => base.Enabled && ((DiagramViewDataModelVirtualWpf)FlowView).IsCacheEnabledForAny();

        protected override void Perform()
        {
            ((DiagramViewDataModelVirtualWpf)FlowView).DisableCacheForAllEntities();
        }
    }
}
