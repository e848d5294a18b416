/*
 * Named item with a settable layout, a tree-layout support flag, per-path layout lookup and a
 * BuildLayout step that takes a flow context, with mode defaulting to Default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IHasLayout : INamed
    {
        BaseLayout Layout { get; set; }
        bool SupportsTreeLayout { get; }
        BaseLayout GetLayout(string objectPath);
        void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default);
    }
}
