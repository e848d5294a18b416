/*
 * Base for data model templates that sets the DataModel category, the entity template type and a
 * default IconMissing16 image. Subclass constructors run afterwards and may overwrite that image.
 */
using System.ComponentModel;
using System.Drawing;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataModelTemplateBase : FlowActionTemplateBaseBuiltIn
    {
        protected DataModelTemplateBase()
        {
            Category = Localizable.TemplateCategories.DataModel;
            TemplateType = FlowActionTemplateType.DataModelEntity;
            Image = IconManager.GetImage(Localizable.Images.IconMissing16);
        }

        public override ITreeRenderer GetRenderer(IFlowItemData itemData)
        {
            // Builds a new renderer for each call, bound to the given item.
            return new DataModelTreeRenderer(itemData);
        }
    }
}
