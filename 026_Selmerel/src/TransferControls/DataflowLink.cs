/*
 * A data-flow link drawn light sky blue, routed around nodes and relinkable at either end. The
 * base constructor calls Init, so these settings are in place before the connector constructor
 * assigns Connector, and Decorate applies the new color.
 */
using System.Drawing;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class DataflowLink : ControlFlowLinkBase
    {
        public DataflowLink()
        {
        }

        public DataflowLink(FlowDocumentItemLink connector) : base(connector)
        {
            
        }
        protected override void Init()
        {
            base.Init();

            NormalColor = Color.LightSkyBlue;
            Width = NormalLinkWidth;
            AvoidsNodes = true;
            Relinkable = true; // allow user to change ends of link for dataflow
            Decorate();
        }

        public const float NormalLinkWidth = 3;
    }
}
