using System.Drawing;
using System.Drawing.Drawing2D;
using Selmerel.Transfer;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class WorkflowLink : FlowLink
    {
        public const float NormalLinkWidth = 3;

        public WorkflowLink()
        {
        }

        public WorkflowLink(FlowDocumentItemLink connector)
        {
            Init();
            Connector = connector; 
            
        }

        private IFlowDocumentLink FlowConnector
        {
            get { return Connector; }
        }

        protected override void Init()
        {
            base.Init();

            MidLabel = new GoText();
            Orthogonal = true;
            ToArrow = false;
            PenWidth = NormalLinkWidth;
            AvoidsNodes = true;
            RealLink.AvoidsNodes = true;
        }

        private static readonly Color ErrorFlowColor = Color.Red;
        private static readonly Color NormalFlowColor = Color.Green;

        public override void Refresh()
        {
            // The colour is changed while Initializing is raised, and base.Refresh runs only after
            // it is lowered again.
            Initializing = true;
            // Connector must be set before Refresh, since it is read here without a null check.
            if (Connector.LinkType == FlowDocumentLinkType.ErrorSinkLink)
            {
                NormalColor = ErrorFlowColor;
            }
            else
            {
                NormalColor = NormalFlowColor;
            }
            Initializing = false;
            base.Refresh();
        }
    }
}
