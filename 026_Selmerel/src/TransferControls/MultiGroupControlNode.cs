/*
 * Draws a navigator for a MultiGroupDataflowNode on the diagram. It is a rounded box holding
 * previous and next arrow buttons, a "Group" label and an editable index text. Init builds these
 * parts and LayoutChildren lines them up inside the box. A button click calls NextMappingGroup or
 * PreviousMappingGroup on the node. A typed index is parsed and passed to the node's
 * SetMappingGroupIndex. The shared Initializing flag keeps text set by code, such as the Index
 * setter, from being sent back to the node.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class MultiGroupControlNode : ControlNode
    {
        /// <summary>
        /// Receives every navigation request from the buttons and the index text. It is set only by
        /// the constructor.
        /// </summary>
        public MultiGroupDataflowNode Node { get; private set; }

        private int _Index;

        private MultiGroupControlButton _ButtonNext;
        private MultiGroupControlButton _ButtonPrevious;
        private GoText _IndexText;
        private GoText _LabelGroupNumber;
        private GoDrawing _OuterBox;

        private enum Direction
        {
            Next,
            Previous,
        }

        public MultiGroupControlNode(MultiGroupDataflowNode node)
        {
            Node = node;
        }

        /// <summary>
        /// Stores the flag on the button and switches its icon between the two images that
        /// CreateButton loads.
        /// </summary>
        public bool NextEnabled 
        {
            get
            {
                return ButtonNext.ActionEnabled;
            }
            set
            {
                ButtonNext.ActionEnabled = value;
                SetButtonDisplay(ButtonNext, value);
            }
        }
        public bool PreviousEnabled
        {
            get
            {
                return ButtonPrevious.ActionEnabled;
            }
            set
            {
                ButtonPrevious.ActionEnabled = value;
                SetButtonDisplay(ButtonPrevious, value);
            }
        }

        /// <summary>
        /// Initializing is held true around the text change. That makes SetMappingGroupIndex ignore
        /// the ChangedText event it raises, so showing an index never sends that index back to
        /// Node.
        /// </summary>
        public int Index 
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
                Initializing = true;
                IndexText.Text = _Index.ToString();
                Initializing = false;
            }
        }

        public GoDrawing OuterBox
        {
            get
            {
                return _OuterBox;
            }
        }

        MultiGroupControlButton ButtonPrevious
        {
            get
            {
                return _ButtonPrevious;
            }
        }

        MultiGroupControlButton ButtonNext
        {
            get
            {
                return _ButtonNext;
            }
        }

        public GoText LabelGroupNumber
        {
            get
            {
                return _LabelGroupNumber;
            }
        }


        public GoText IndexText
        {
            get
            {
                return _IndexText;
            }
        }

        /// <summary>
        /// Enabled shows image 0 and disabled shows image 1. CreateButton adds the normal image
        /// first and the mouseover image second, so a disabled button shows the mouseover image.
        /// The cast holds because CreateButton always assigns a FlowImage as the icon.
        /// </summary>
        void SetButtonDisplay(MultiGroupControlButton multiGroupControlButton, bool value)
        {
            ((GoImage)multiGroupControlButton.Icon).Index = value ? 0 : 1;
        }

        /// <summary>
        /// While Initializing is true, LayoutChildren returns early, so nothing is placed until
        /// every part field has been assigned.
        /// </summary>
        protected override void Init()
        {
            Initializing = true;
            SuspendsUpdates = true;

            _OuterBox = new SelmerelRectangle(GoFigure.RoundedRectangle);
            _OuterBox.FillSimpleGradient(Color.White);
            _OuterBox.Selectable = false;
            Add(_OuterBox);

            _ButtonPrevious = CreateButton(Direction.Previous);
            _ButtonNext = CreateButton(Direction.Next);

            Add(_ButtonPrevious);
            Add(_ButtonNext);

            _LabelGroupNumber = new GoText();
            _LabelGroupNumber.Text = Localizable.Strings.Group;
            _LabelGroupNumber.Selectable = false;

            Add(_LabelGroupNumber);

            _IndexText = new MultiGroupControlIndexText(this);
            // Set while Initializing is still true, so the ChangedText event it raises does not
            // reach Node.
            _IndexText.Text = "0";
            _IndexText.Selectable = false;
            // Lets the user type an index in place. MultiGroupControlIndexText checks each change.
            _IndexText.Editable = true;
            _IndexText.EditableWhenSelected = true;

            Add(_IndexText);

            Initializing = false;
            SuspendsUpdates = false;
        }

        MultiGroupControlButton CreateButton(Direction buttonDirection)
        {
            MultiGroupControlButton button = new MultiGroupControlButton(this, buttonDirection);

            button.Selectable = false;
            button.AutoRescales = false;
            button.Background = null;
            button.Label = null;

            GoImage icon = new FlowImage();
            icon.AutoResizes = false;
            icon.AutoRescales = true;
            icon.Size = new SizeF(12, 9);
            icon.ImageList = new ImageList();


            // Each direction loads two images, normal then mouseover, at indices 0 and 1 as
            // SetButtonDisplay expects.
            if (buttonDirection == Direction.Next)
            {
                icon.ImageList.Images.Add(IconManager.GetImage("right12x9"));
                icon.ImageList.Images.Add(IconManager.GetImage("right12x9",Selmerel.WindowsControls.ImageMode.Mouseover));
            }
            else
            {
                icon.ImageList.Images.Add(IconManager.GetImage("left12x9"));
                icon.ImageList.Images.Add(IconManager.GetImage("left12x9", ImageMode.Mouseover));
            }
            
            button.Icon = icon;

            return button;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            // Skipped while Initializing or when the node has no children, because the part fields
            // are still null until Init has run.
            if (Initializing || Count == 0)
                return;

            // The box is matched to the node's bounds first, because the buttons are placed
            // against it and the texts against the buttons. For example, if the box's left edge is
            // at x=100, the previous button's middle-left lands at x=104. The label then starts 4
            // units past that button's right edge, and the index text sits flush against the
            // label.
            OuterBox.Bounds = Bounds;

            float spotOffset = 4;

            ButtonPrevious.SetSpotLocation(GoObject.MiddleLeft, OuterBox, GoObject.MiddleLeft, spotOffset, 0);
            ButtonNext.SetSpotLocation(GoObject.MiddleRight, OuterBox, GoObject.MiddleRight, -spotOffset, 0);
            LabelGroupNumber.SetSpotLocation(GoObject.MiddleLeft, ButtonPrevious, GoObject.MiddleRight, spotOffset, 0);
            IndexText.SetSpotLocation(GoObject.MiddleLeft, LabelGroupNumber, GoObject.MiddleRight);
        }

        /// <summary>
        /// Returns early while Initializing, so only text the user types reaches Node.
        /// </summary>
        public void SetMappingGroupIndex(int index)
        {
            if (Initializing)
                return;

            Node.SetMappingGroupIndex(index);
        }

        public void NextMappingGroup()
        {
            Node.NextMappingGroup();
        }

        public void PreviouMappingGroup()
        {
            Node.PreviousMappingGroup();
        }

        class MultiGroupControlButton : FlowButton
        {
            public MultiGroupControlButton()
            {

            }
            public MultiGroupControlButton(MultiGroupControlNode controlNode, Direction buttonDirection)
            {
                ControlNode = controlNode;
                ButtonDirection = buttonDirection;
                
            }

            public MultiGroupControlNode ControlNode { get; private set; }
            public Direction ButtonDirection { get; private set; }

            /// <summary>
            /// Calls the base action first, then sends the click to the node method for this
            /// button's direction.
            /// </summary>
            public override void OnAction(GoView view, GoInputEventArgs e)
            {
                base.OnAction(view, e);

                if (ButtonDirection == Direction.Next)
                    ControlNode.NextMappingGroup();
                else
                    ControlNode.PreviouMappingGroup();
            }
        }

        class MultiGroupControlIndexText : GoText
        {
            public MultiGroupControlIndexText(MultiGroupControlNode node)
            {
                ControlNode = node;
            }

            public MultiGroupControlNode ControlNode { get; private set; }

            /// <summary>
            /// Every change goes to the base class; text changes are also handled here.
            /// </summary>
            public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
            {
                // Only text changes are handled here. For non-numeric input such as "abc", the old
                // text is put back and nothing is sent to Node. Putting it back raises this
                // handler again with the old string, which then goes through the same parse. A
                // valid number is passed to SetMappingGroupIndex.
                base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
                if (subhint == GoText.ChangedText)
                {
                    int index;
                    if (!Int32.TryParse((string)newVal, out index))
                    {
                        this.Text = (string)oldVal;
                        return;
                    }

                    ControlNode.SetMappingGroupIndex(index);   
                }
            }
        }
    }
}
