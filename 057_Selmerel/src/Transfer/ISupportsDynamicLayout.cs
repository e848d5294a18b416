/*
 * Flow item with a layout that can be switched to a dynamic layout, with options for it.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public interface ISupportsDynamicLayout: IHasLayout, INamed, ICanAddElement, IFlowItemData, IEntityNamed, ICloneable,IHasFilePaths, ISupportsLineage
    {
        bool IsDynamicLayout { get; set; }

        DynamicLayoutOptions DynamicLayoutOptions { get; set; }
    }
}
