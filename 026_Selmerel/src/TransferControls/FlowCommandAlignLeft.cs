/*
 * Aligns the selected flow nodes along their left side, using the shared logic of
 * FlowCommandAlignBase.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls;

public class FlowCommandAlignLeft : FlowCommandAlignBase
{
    public FlowCommandAlignLeft()
    {
        Descriptor = Localizable.Commands.FlowCommandAlignLeft;
    }

    public override NodeSide Side
    {
        get { return NodeSide.Left; }
    }
}
