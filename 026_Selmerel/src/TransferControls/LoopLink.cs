/*
 * A loop link drawn as a 5-unit double line: the compound array {0, 0.3, 0.7, 1} paints a 1.5-unit
 * band on each side with a 2-unit gap. SetColor reapplies the array after recoloring, and the menu
 * offers only loop options.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class LoopLink : FlowLink
    {
        public LoopLink()
        {
            PenWidth = 5.0f;
            MakeLineDouble();
        }


        void MakeLineDouble()
        {
            Pen.CompoundArray = new float[] { 0, 0.3f, 0.7f, 1 };
        }

        protected override void SetColor(System.Drawing.Color color)
        {
            base.SetColor(color);
            MakeLineDouble();
        }

        public override List<ICommand> GetContextSpecificCommands()
        {
            return new List<ICommand>
            {
                new MapLinkCommandLoopOptions()
            };
        }
    }
}
