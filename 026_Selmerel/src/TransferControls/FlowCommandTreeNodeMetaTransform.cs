using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

/// <summary>
///     Serves as the base for meta-transformation commands.
/// </summary>
internal abstract class FlowCommandTreeNodeMetaTransform : FlowCommandTreeNodeBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FlowCommandTreeNodeMetaTransform"/> class.
    /// </summary>
    /// <param name="flowTreeNode">The tree node representing the flow.</param>
    protected FlowCommandTreeNodeMetaTransform(IFlowTreeNode flowTreeNode) : base(flowTreeNode)
    {
        // Subclasses replace this descriptor with their own.
        Descriptor = Localizable.Commands.FlowCommandTreeNodeRemoveAllMaps;

        FlowTreeNode = flowTreeNode;
    }

    /// <summary>
    /// Gets the meta transform of the current item data, or null when it supports neither
    /// direction. Inbound wins when the item data supports both.
    /// </summary>
    protected ActionMetaTransform Transform
    {
        get
        {
            var data = ItemData;

            if (data is ISupportsInboundMetaTransform inbound)
            {
                return inbound.InboundTransform;
            }

            if (data is ISupportsOutboundMetaTransform outbound)
            {
                return outbound.OutboundTransform;
            }

            return null;
        }
    }

    /// <summary>
    ///     Performs no action by default.
    /// </summary>
    protected override void Perform()
    {
    }
}
