/*
 * Sets up a thin orthogonal link for a relationship connector, labelled with the connector's
 * parent alias and drawn with hollow-flagged arrowheads at both ends, which does not route around
 * nodes.
 */
using System.Drawing.Drawing2D;
using Selmerel.Transfer;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class VirtualDataModelLink : DataModel2Link
    {
        public VirtualDataModelLink()
        {
            NormalColor = Normal;
            PenWidth = 1;
        }
        public VirtualDataModelLink(FlowDocumentItemRelationship connector) : this()
        {
            Init();
            // Init runs before the connector is assigned, and the label text is empty when the
            // connector is null.
            RelationshipConnector = connector;
            
            Label.Text = RelationshipConnector != null ? RelationshipConnector.ParentAlias : string.Empty;
        }

        protected override void Init ()
        {
            base.Init();

           
            MidLabelCentered = true;
            

            MidLabel = new GoText();
            Orthogonal = true;

            FromArrow = true;
            FromArrowFilled = false;
            ToArrow = true;
            ToArrowFilled = false;
            
            DrawDefaultArrows();
            PenWidth = 1;
            AvoidsNodes = false;
            RealLink.AvoidsNodes = false;
            NormalColor = Normal;
        }
        
        
        
        private void DrawDefaultArrows()
        {
            // The from end gets a 12-long, 16-wide head with no shaft; the to end gets a line head
            // of zero length on a 10-long shaft.
            FromArrowLength = 12;
            FromArrowShaftLength = 0;
            FromArrowStyle = GoStrokeArrowheadStyle.SolidRightArrow;
            FromArrowWidth = 16;
            ToArrowLength = 0;
            ToArrowShaftLength = 10;
            ToArrowStyle = GoStrokeArrowheadStyle.Line;
            ToArrowWidth = 16;
        }
        
    }
}
