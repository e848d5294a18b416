using Selmerel.Core;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public static class LinkExtensions
{
    /// <summary>
    /// The link type is derived from the source port id suffix. For example, a port id ending in
    /// "Yes" gives ConditionalTrue and one ending in "No" gives ConditionalFalse.
    /// </summary>
    public static FlowDocumentLinkType GetLinkType(this IDiagramLink link)
    {
        if (link is BaseLinkControl sourceLinkControl)
        {
            // EndsWith is case-sensitive and culture-aware here; "Yes" is checked first.
            if (sourceLinkControl.FromPortId.EndsWith("Yes"))
            {
                return FlowDocumentLinkType.ConditionalTrue;
            }

            if (sourceLinkControl.FromPortId.EndsWith("No"))
            {
                return FlowDocumentLinkType.ConditionalFalse;
            }
        }

        // Links that are not BaseLinkControl, and unmatched ports, give Normal.
        return FlowDocumentLinkType.Normal;
    }
}
