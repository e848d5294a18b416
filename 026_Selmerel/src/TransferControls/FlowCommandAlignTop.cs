/*
 * Aligns the selected flow nodes along their top side, using the shared logic of
 * FlowCommandAlignBase.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls;

public class FlowCommandAlignTop : FlowCommandAlignBase
{
    public FlowCommandAlignTop()
    {
        Descriptor = Localizable.Commands.FlowCommandAlignTop;
    }

    public override NodeSide Side
    {
        get { return NodeSide.Top; }
    }
}
