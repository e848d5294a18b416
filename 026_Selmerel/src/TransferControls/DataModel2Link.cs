/*
 * Draws a relationship between data-model diagram items as a thin Bezier link in a fixed blue,
 * with a cross mark at its source end and the relationship's parent alias as a label at its
 * midpoint. Refresh reads the attached FlowDocumentItemRelationship to choose the line pattern and
 * the target-end mark. It also reads the owning diagram document to decide whether the label is
 * shown. The drawn stroke is a Relationship1M, and the context menu adds a relationship-edit
 * command to the base commands.
 */
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using System.Drawing.Drawing2D;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataModel.Diagram;
using Selmerel.IDE;


namespace Selmerel.TransferControls
{
    public class DataModel2Link : FlowLink
    {
        public const float NormalLinkWidth = 1;

        public DataModel2Link()
        {
            NormalColor = Normal;
            PenWidth = NormalLinkWidth;
        }
        /// <summary>
        /// A null connector gives an empty label, and Refresh later draws such a link as dash-dot
        /// with the many-style target end.
        /// </summary>
        public DataModel2Link(FlowDocumentItemRelationship connector) : this()
        {
            Init();
            RelationshipConnector = connector;
            Label.Text = (RelationshipConnector != null) ? RelationshipConnector.ParentAlias : string.Empty;
        }

        protected GoText Label => MidLabel as GoText;
        public bool ShowLabels
        {
            get { return Label.Visible; }
            set { Label.Visible = value; }
        }
        public FlowDocumentItemRelationship RelationshipConnector { get; set;  }

        /// <summary>
        /// The getter always returns Normal, so assigning NormalColor does not change the color
        /// that RestoreColor applies to an unselected, error-free link.
        /// </summary>
        public override Color NormalColor => Normal;


        /// <summary>
        /// base.Orthogonal sets a rounded or a straight style, and this setter then replaces it
        /// with Bezier, so the stroke is Bezier whichever value is set.
        /// </summary>
        public override bool Orthogonal
        {
            get { return base.Orthogonal; }
            set
            {
                base.Orthogonal = value;
                Style = GoStrokeStyle.Bezier;
            }
        }

        protected override void Init()
        {
            base.Init();
            // create a text object in the middle of the link
            MidLabelCentered = true;
            MidLabel = new GoText();
            Orthogonal = true;
            FromArrow = true; // inverting bullet on from port.
            FromArrowFilled = false;
            FromArrowLength = 12;
            FromArrowShaftLength = 0;
            FromArrowStyle = GoStrokeArrowheadStyle.Cross;
            FromArrowWidth = NormalLinkWidth+15;
            ToArrow = true; // open arrow on the to port. usually the port with flow after a node.
            ToArrowFilled = false;
            ToArrowLength = 0;
            ToArrowShaftLength = 10;
            ToArrowWidth = NormalLinkWidth + 15;

            PenWidth = NormalLinkWidth;

            AvoidsNodes = false; // allow links to pass through nodes if they are in the way

            // turn off avoidance on the real link, too.
            RealLink.AvoidsNodes = false;
            NormalColor = Normal;
        }

        public override List<ICommand> GetContextSpecificCommands()
        {
            var commands = base.GetContextSpecificCommands();

            var editMapProperty = new DataModel2CommandEditRelationship();
            commands.Add(editMapProperty);

            

            return commands;
        }

        /// <summary>
        /// Unlike the base version, this leaves port colors alone and only recolors the link's pen
        /// and brush.
        /// </summary>
        protected override void SetColor(Color color)
        {
            // save dash style because setting color resets it to Solid
            DashStyle savedDashStyle = Pen.DashStyle;

            // Set Pen and Brush Color Same.
            PenColor = color;
            BrushColor = color;

            // restore original dash style
            Pen.DashStyle = savedDashStyle;
        }

        public override void Refresh()
        {
            base.Refresh();
            // Inheritance is drawn solid; every other type, and a missing connector, is drawn
            // dash-dot.
            if (RelationshipConnector != null && RelationshipConnector.RelationshipType == Core.RelationshipType.Inherit)
            {
                Pen.DashStyle = DashStyle.Solid;
            }
            else
            {
                Pen.DashStyle = DashStyle.DashDot;
            }

            // One-to-one gets no arrowhead, only a 10-unit shaft; anything else gets a 12-long
            // cross mark at the target end.
            if (RelationshipConnector != null && RelationshipConnector.Cardinality == Core.RelationshipCardinality.OneToOne)
            {
                ToArrowLength = 0;
                ToArrowShaftLength = 10;
            }
            else
            {
                ToArrowLength = 12;
                ToArrowShaftLength = 0;
                ToArrowStyle = GoStrokeArrowheadStyle.Cross;
                // Set false back to default.
                var rel1M = RealLink as Relationship1M;
                if (rel1M != null) rel1M.DrawMany = false;
            }

            if (Document != null)
            {
                // Document must be a DiagramDocumentDataModelBase here, or the cast throws.
                ShowLabels = ((DiagramDocumentDataModelBase) Document).FlowDocument.ShowAliases;
            }

        }

        public override GoLink CreateRealLink()
        {
            return new Relationship1M();
        }

		protected static readonly Color Normal = Color.FromArgb(30,139,195);

    }
}
