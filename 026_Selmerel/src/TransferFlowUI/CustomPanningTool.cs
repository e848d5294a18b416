/*
 * Panning starts only while the Control key is held; after that check the base tool's own
 * conditions apply.
 */
using Northwoods.GoXam.Tool;

namespace Selmerel.TransferFlowUI
{
    class CustomPanningTool : PanningTool
    {
        public override bool CanStart()
        {
            if (!IsControlKeyDown())
                return false;

            return base.CanStart();
        }
    }
}
