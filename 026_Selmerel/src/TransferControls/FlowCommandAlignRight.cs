/*
 * Aligns the selected flow nodes along their right side, using the shared logic of
 * FlowCommandAlignBase.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls;

public class FlowCommandAlignRight : FlowCommandAlignBase
{
    public FlowCommandAlignRight()
    {
        Descriptor = Localizable.Commands.FlowCommandAlignRight;
    }

    public override NodeSide Side
    {
        get { return NodeSide.Right; }
    }
}
