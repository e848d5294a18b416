/*
 * Flags whether refresh is enabled and refreshes item layout from a flow context.
 */
namespace Selmerel.Transfer
{
    public interface IRefreshesLayout
    {
        bool RefreshEnabled { get; }

        void RefreshItemDataLayout(IFlowContext context);
    }
}
