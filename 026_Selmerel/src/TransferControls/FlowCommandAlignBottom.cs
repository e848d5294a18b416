/*
 * Aligns the selected flow nodes along their bottom side, using the shared logic of
 * FlowCommandAlignBase.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls;

public class FlowCommandAlignBottom : FlowCommandAlignBase
{
    public FlowCommandAlignBottom()
    {
        Descriptor = Localizable.Commands.FlowCommandAlignBottom;
    }

    public override NodeSide Side
    {
        get { return NodeSide.Bottom; }
    }
}
