/*
 * Subclasses GoDiagram objects so that each one's Printable getter returns its Visible value,
 * leaving hidden objects out of printing. FlowImage also raises a DoubleClicked event, and
 * FlowTextNode adds a secondary text label and keeps its side ports on the shape's middle edges.
 */
using Northwoods.Go;
using Northwoods.Go.Layout;


namespace Selmerel.TransferControls
{
    // A Northwoods.Go.GoImage that raises an event when double clicked
    internal class FlowImage : GoImage
    {
        public override bool Printable { get { return Visible; } set { base.Printable = value; } }
           
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            // The base handling runs first and its result is returned unchanged; the event fires
            // after it, with null event data.
            bool result = base.OnDoubleClick(evt, view);
            if (DoubleClicked != null)
                DoubleClicked(this, null);
               
            return result;
        }

        public event GoChangedEventHandler DoubleClicked;
    }


    
    public class FlowButton : GoButton
    {
        public override bool Printable { get { return Visible; } set { base.Printable = value; } }
    }


    internal class FlowText : GoText
    {
        public override bool Printable { get { return Visible; } set { base.Printable = value; } }
    }


    // A Northwoods.Go.GoTextNode with a secondary label and its ports on the left and right of the shape
    public class FlowTextNode : GoTextNode
    {
        /// <summary>
        /// The secondary label is added as a child and cannot be selected, so clicks on it do not
        /// select the label by itself.
        /// </summary>
        public FlowTextNode()
       	{
            this.SecondaryLabel = new GoText();
            this.SecondaryLabel.Selectable = false;
            this.Add(this.SecondaryLabel);
        }

        public override bool Printable { get { return Visible; } set { base.Printable = value; } }
        public GoText SecondaryLabel { get; set; }

        public override void LayoutChildren(GoObject childchanged)
        {
            // Skipped during initialization; afterwards each existing port is placed at the middle
            // of the matching left or right edge of the shape.
            if (Initializing) return;
            if (LeftPort != null) LeftPort.SetSpotLocation(GoObject.MiddleLeft, Shape, GoObject.MiddleLeft);
            if (RightPort != null) RightPort.SetSpotLocation(GoObject.MiddleRight, Shape, GoObject.MiddleRight);
        }
    }

    public class SelmerelPort : GoPort
    {
        public override bool Printable { get { return Visible; } set { base.Printable = value; } }
    }



    internal class SelmerelSizingRectangle : GoSizingRectangle
    {
        public override bool Printable { get { return Visible; } set { base.Printable = value; } }
    }
    internal class SelmerelRectangle : Northwoods.Go.GoDrawing
    {               
        public SelmerelRectangle(GoFigure shape) : base(shape) { }
        public override bool Printable { get { return Visible; } set { base.Printable = value; } }

    }
}
