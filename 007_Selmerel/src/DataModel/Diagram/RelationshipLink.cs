/*
 * Link types for relationship diagrams. RelationshipLink is an orthogonal link with arrowheads at
 * both ends and a custom position for its middle segment. Relationship1M, created by
 * LabeledRelationshipLink, can draw its end arrowhead as three strokes from a single point, for
 * the "many" side.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using Selmerel.Core;

namespace Selmerel.DataModel.Diagram
{
	[Serializable()]
	public class RelationshipLink : GoLink
    {
		public RelationshipLink()
            : base()
        {
			this.Orthogonal = true;
			this.FromArrow = true;
			this.FromArrowLength = 10;
			this.FromArrowShaftLength = 8;
			this.FromArrowFilled = true;
			this.FromArrowStyle = GoStrokeArrowheadStyle.Backward;
			this.ToArrow = true;
			this.ToArrowLength = 10;
			this.ToArrowShaftLength = 8;
		}

		protected override float GetMidOrthoPosition(float from, float to, bool vertical)
        {
			// When vertical is true, the bend sits 10 units past the start; otherwise it is
			// halfway. For example, from 100 to 300 gives 110 or 200.
			if (vertical)
				return from + 10;
			return (from + to) / 2.0F;
		}
    }

    public class LabeledRelationshipLink : GoLabeledLink
    {
        public override GoLink CreateRealLink()
        {
            return new Relationship1M();
        }
    }

    [Serializable()]
    public class Relationship1M : GoLink
    {
        public bool DrawMany = true;

        public Relationship1M()
            : base()
        {

        }

        protected override void DrawArrowhead(Graphics g, GoView view, Pen pen, Brush brush, bool atEnd, float offsetw,float offseth, PointF[] poly)
        {
            // While DrawMany is true, the end arrowhead is three lines from the first point to
            // each of the next three; the start and all other cases use the base drawing.
            if (atEnd && DrawMany)
            {
                GoShape.DrawLine(g, view, pen, poly[0].X, poly[0].Y, poly[1].X, poly[1].Y);
                GoShape.DrawLine(g, view, pen, poly[0].X, poly[0].Y, poly[2].X, poly[2].Y);
                GoShape.DrawLine(g, view, pen, poly[0].X, poly[0].Y, poly[3].X, poly[3].Y);
            }
            else
                base.DrawArrowhead(g, view, pen, brush, atEnd, offsetw, offseth, poly);
        }
    }
}
