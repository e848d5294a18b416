/*
 * Builds a diagram header node out of child shapes: a rounded outer box with a square bottom
 * strip, an icon, a title label, a dropdown image, a collapse handle, one incoming port, a
 * vertical list of outgoing ports and two hidden ports at the bottom corners. Initialize must be
 * called after construction; it creates every child, adds them to the node and then lets
 * subclasses fill the outgoing list. LayoutChildren places everything relative to VisibleBounds
 * rather than Bounds, and changes the outer box height with IsExpanded. Selection swaps the box,
 * label and handle colors to system highlight colors and restores the saved ones when selection
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Selmerel.WindowsControls;
using Selmerel.UserInterface;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Subclasses customize the node through the virtual Create, Initialize and Layout hooks; the
    /// base supplies one incoming port and an empty outgoing list.
    /// </summary>
    public class HeaderNodeBase : GoNode
    {
        #region Fields

        /// <summary>
        /// Unstyled port that accepts no links in either direction, pinned by LayoutPorts to the
        /// bottom-left corner of the outer box.
        /// </summary>
        private GoPort _CollapsedIncomingPort;
        /// <summary>
        /// Same as the collapsed incoming port, but pinned to the bottom-right corner.
        /// </summary>
        private GoPort _CollapsedOutgoingPort;
        private GoCollapsibleHandle _Handle;
        private Color _HeaderColor;
        private Color _HeaderBorderColor;
        private Image _Image;
        private GoPort _IncomingPort;
        /// <summary>
        /// Icon loaded once in the constructor and handed to NodeDropdown in InitializeImage.
        /// </summary>
        private Image Dropdown;
        
        private GoImage NodeDropdown;
        private string _LabelText;
        private GoImage _NodeImage;
        private GoRoundedRectangle _Outerbox;
        /// <summary>
        /// Square-cornered rectangle laid over the bottom 10 units of the box while expanded; its
        /// height matches the 10-unit corner radius, so it covers the rounded bottom corners.
        /// </summary>
        private GoRectangle _OuterboxBottom;
        /// <summary>
        /// Vertical list of outgoing ports, 5 units apart and aligned middle-right; subclasses fill
        /// it through AddOutgoingPort.
        /// </summary>
        private GoListGroup _OutgoingPorts;
        /// <summary>
        /// A plain field, so assigning it does not re-lay out the node; a later LayoutChildren
        /// call, such as the one the VisibleBounds setter makes, applies it.
        /// </summary>
        public bool IsExpanded;
        private GoText _TitleLabel;
        /// <summary>
        /// Rectangle the layout draws into; the outer box takes these bounds, not the node's own
        /// Bounds.
        /// </summary>
        private RectangleF _VisibleBounds;
        private bool _ShowCollapseButton = true;
        private bool _ShowIncomingPorts = true;
        private bool _ShowOutgoingPorts = true;

        #region Fields from X2 to fix selection colors
        [NonSerialized]
        private Brush myOldBackgroundBrush;
        [NonSerialized]
        private Color myOldTextColor = Color.Empty;
        [NonSerialized]
        private Brush myOldHandleBrush;
        [NonSerialized]
        private Pen myOldHandlePen;
        /// <summary>
        /// Keeps a second AddSelectionHandles without a removal in between from overwriting the
        /// saved colors with the highlight colors.
        /// </summary>
        [NonSerialized]
        private bool myAppearanceSaved = false;
        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Only sets flags and loads the dropdown icon; children are created later by Initialize,
        /// so property setters used before that only store their values.
        /// </summary>
        public HeaderNodeBase()
        {
            Selectable = false;
            DragsNode = true;
            Dropdown = WinFormsIconManager.GetImage("Dropdown");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Can be set before Initialize: the value is stored, and SetTextProperties later copies it
        /// into the label.
        /// </summary>
        public string LabelText
        {
            get { return _LabelText; }
            set
            {
                _LabelText = value;
                if (_TitleLabel != null)
                    _TitleLabel.Text = value;
            }
        }

        /// <summary>
        /// Once the handle exists, hides or shows the handle and the dropdown image together;
        /// before that only the flag is stored.
        /// </summary>
        internal bool ShowCollapseButton
        {
            get { return _ShowCollapseButton; }
            set
            {
                _ShowCollapseButton = value;
                if (_Handle != null)
                {
                    _Handle.Visible = value;
                    if (NodeDropdown != null)
                    {
                        NodeDropdown.Visible = value;
                    }
                }
            }
        }

        /// <summary>
        /// The null checks in RefreshPortVisability let this be set before the ports exist;
        /// Initialize applies the stored value again.
        /// </summary>
        public bool ShowOutgoingPorts
        {
            get { return _ShowOutgoingPorts; }
            set
            {
                _ShowOutgoingPorts = value;
                RefreshPortVisability();
            }
        }

        public bool ShowIncomingPorts
        {
            get { return _ShowIncomingPorts; }
            set
            {
                _ShowIncomingPorts = value;
                RefreshPortVisability();
            }
        }

        /// <summary>
        /// Repaints the fill at once if the outer box exists; before Initialize the color is kept
        /// for InitializeOuterBox.
        /// </summary>
        public Color HeaderColor
        {
            get { return _HeaderColor; }
            set
            {
                _HeaderColor = value;
                SetHeaderColor();
            }
        }

        /// <summary>
        /// Takes effect only with the new color scheme and after Initialize; Initialize does not
        /// call SetHeaderBorderColor, so this setter must run afterwards for the pens to change.
        /// </summary>
        public Color HeaderBorderColor
        {
            get { return _HeaderBorderColor; }
            set
            {
                _HeaderBorderColor = value;
                SetHeaderBorderColor();
            }
        }

        /// <summary>
        /// Stored for InitializeImage, which copies it into the icon; after Initialize the icon
        /// updates immediately.
        /// </summary>
        public Image Image
        {
            get { return _Image; }
            set
            {
                _Image = value;
                if (NodeImage != null)
                {
                    NodeImage.Image = value;
                }
            }
        }

        protected GoRoundedRectangle Outerbox
        {
            get { return _Outerbox; }
        }

        protected GoText TitleLabel
        {
            get { return _TitleLabel; }
        }

        protected GoImage NodeImage
        {
            get { return _NodeImage; }
        }

        protected GoCollapsibleHandle Handle
        {
            get { return _Handle; }
        }

        internal GoPort IncomingPort
        {
            get { return _IncomingPort; }
        }

        internal GoPort CollapsedOutgoingPort
        {
            get { return _CollapsedOutgoingPort; }
        }

        internal GoPort CollapsedIncomingPort
        {
            get { return _CollapsedIncomingPort; }
        }

        protected GoListGroup OutgoingPorts
        {
            get { return _OutgoingPorts; }
        }

        /// <summary>
        /// The setter lays out all children at once, so changing these bounds moves and resizes the
        /// whole header.
        /// </summary>
        public RectangleF VisibleBounds
        {
            get { return _VisibleBounds; }
            set
            {
                _VisibleBounds = value;
                LayoutChildren(null);
            }
        }

        public override RectangleF Bounds
        {
            get { return base.Bounds; }
            set { base.Bounds = value; }
        }

        #endregion

        #region Initializers

        /// <summary>
        /// The 10 by 10 corner matches the 10-unit height of the bottom strip; both shapes drag the
        /// whole node and cannot be selected or resized on their own.
        /// </summary>
        private void InitializeOuterBox()
        {
            _Outerbox = new GoRoundedRectangle();
            _Outerbox.Corner = new SizeF(10, 10);

            _Outerbox.DragsNode = true;
            _Outerbox.Selectable = false;
            _Outerbox.Shadowed = false;
            _Outerbox.Resizable = false;

            _OuterboxBottom = new GoRectangle();
            _OuterboxBottom.DragsNode = true;
            _OuterboxBottom.Selectable = false;
            _OuterboxBottom.Shadowed = false;
            _OuterboxBottom.Resizable = false;

            // Applies HeaderColor now that both boxes exist.
            SetHeaderColor();
        }

        /// <summary>
        /// With the new scheme both boxes get a flat fill, a gradient from the color to itself;
        /// otherwise only the outer box fades toward white and the strip's fill is left unset here.
        /// </summary>
        private void SetHeaderColor()
        {
            if (_Outerbox != null)
            {
                if (FlowColors.USE_NEW_COLORS)
                {
                    _Outerbox.FillSimpleGradient(HeaderColor, HeaderColor, 32);
                    _OuterboxBottom.FillSimpleGradient(HeaderColor, HeaderColor, 32);
                }
                else
                {
                    _Outerbox.FillSimpleGradient(HeaderColor, Color.White, 32);
                }
            }
        }

        /// <summary>
        /// Relies on _Handle existing whenever _Outerbox does, which holds after Initialize because
        /// both are created there.
        /// </summary>
        private void SetHeaderBorderColor()
        {
            if (_Outerbox != null)
            {
                if (FlowColors.USE_NEW_COLORS)
                {
                    _Outerbox.PenColor = HeaderColor;
                    _OuterboxBottom.PenColor = HeaderColor;
                    _Handle.PenColor = Color.White;
                }
            }
        }

        /// <summary>
        /// Requires Initialize first, since SetTextProperties dereferences the title label.
        /// </summary>
        public virtual void RefreshHeaderRendering()
        {
            SetLabelProperties();
        }

        /// <summary>
        /// The returned object's color, font, editing and wrapping are then overwritten by
        /// SetLabelProperties in InitializeLabel.
        /// </summary>
        protected virtual GoText CreateLabel()
        {
            return new FlowText
            {
                Selectable = false,
                Wrapping = false,
                Alignment = GoObject.Middle,
                AutoResizes = false,
                StringTrimming = StringTrimming.EllipsisCharacter,
                Editable = false
            };
        }

        public virtual void Initialize()
        {
            // Makes LayoutChildren return early while children are created and added, so no layout
            // runs against half-built state.
            Initializing = true;

            InitializeOuterBox();
            InitializeLabel();
            InitializeImage();
            InitializeHandle();
            InitializePorts();

            // Children are added in this order, so the outer box and strip come first and the
            // other children are added over them.
            Add(_Outerbox);
            Add(_OuterboxBottom);
            Add(_NodeImage);
            Add(_TitleLabel);
            Add(NodeDropdown);
            Add(_Handle);
            Add(_IncomingPort);
            Add(_OutgoingPorts);
            // Runs after the list is in the node, so AddOutgoingPort can be used here.
            AddOutgoingPorts();

            Add(_CollapsedIncomingPort);
            Add(_CollapsedOutgoingPort);

            // Applies ShowIncomingPorts and ShowOutgoingPorts values that were set before the
            // ports existed.
            RefreshPortVisability();

            Initializing = false;
        }

        /// <summary>
        /// Only works after InitializePorts created the list; the cast throws if the port is not a
        /// GoObject.
        /// </summary>
        protected void AddOutgoingPort(IGoPort port)
        {
            OutgoingPorts.Add((GoObject)port);
        }

        private void InitializePorts()
        {
            _IncomingPort = CreateIncomingPort();
            _IncomingPort.AutoRescales = false;
            _IncomingPort.Style = GoPortStyle.Rectangle;
            // The incoming port accepts links only as a destination and rejects a duplicate link.
            _IncomingPort.IsValidFrom = false;
            _IncomingPort.IsValidDuplicateLinks = false;

            _OutgoingPorts = new GoListGroup();
            _OutgoingPorts.AutoRescales = false;
            _OutgoingPorts.Selectable = false;
            _OutgoingPorts.Spacing = 5;
            _OutgoingPorts.Orientation = Orientation.Vertical;
            _OutgoingPorts.Alignment = GoObject.MiddleRight;
            // Subclass hook that runs while the list exists but before it is added to the node.
            InitializeOutgoingPorts();

            _CollapsedIncomingPort = new SelmerelPort();
            _CollapsedIncomingPort.AutoRescales = false;
            _CollapsedIncomingPort.Selectable = false;
            _CollapsedIncomingPort.Style = GoPortStyle.None;
            // Both directions are invalid and the style is None, so these ports draw nothing and
            // interactive linking rejects them.
            _CollapsedIncomingPort.IsValidFrom = _CollapsedIncomingPort.IsValidTo = false;

            _CollapsedOutgoingPort = new SelmerelPort();
            _CollapsedOutgoingPort.AutoRescales = false;
            _CollapsedOutgoingPort.Selectable = false;
            _CollapsedOutgoingPort.Style = GoPortStyle.None;
            _CollapsedOutgoingPort.IsValidFrom = _CollapsedOutgoingPort.IsValidTo = false;
        }

        /// <summary>
        /// Override to supply another port type; InitializePorts then forces its rescaling, style
        /// and link rules.
        /// </summary>
        protected virtual GoPort CreateIncomingPort()
        {
            return new SelmerelPort();
        }

        private void RefreshPortVisability()
        {
            if (OutgoingPorts != null)
            {
                OutgoingPorts.Visible = ShowOutgoingPorts;
            }
            if (IncomingPort != null)
            {
                IncomingPort.Visible = ShowIncomingPorts;
            }
        }

        protected virtual void InitializeOutgoingPorts()
        {
        }

        protected virtual void AddOutgoingPorts()
        {
        }

        /// <summary>
        /// Handle points right under the new scheme and up under the old one; 12 by 10, with no
        /// fill or border.
        /// </summary>
        private void InitializeHandle()
        {
            _Handle = new GoCollapsibleHandle();
            if (FlowColors.USE_NEW_COLORS)
            {
                _Handle.Style = GoCollapsibleHandleStyle.TriangleRight;
            }
            else
            {
                _Handle.Style = GoCollapsibleHandleStyle.TriangleUp;
            }

            _Handle.Size = new SizeF(12, 10);
            _Handle.Brush = null;
            _Handle.Bordered = false;
            _Handle.Visible = ShowCollapseButton;
        }

        /// <summary>
        /// Both images have fixed sizes and do not resize: the icon is 16 by 16 and the dropdown 20
        /// by 20.
        /// </summary>
        protected virtual void InitializeImage()
        {
            var imageToUse = Image;
            _NodeImage = new FlowImage();
            _NodeImage.AutoRescales = false;
            _NodeImage.AutoResizes = false;
            _NodeImage.Image = imageToUse;
            _NodeImage.Selectable = false;
            _NodeImage.Height = _NodeImage.Width = 16;
            NodeDropdown = new FlowImage();
            NodeDropdown.AutoRescales = false;
            NodeDropdown.AutoResizes = false;
            NodeDropdown.Image = Dropdown;
            NodeDropdown.Selectable = false;
            NodeDropdown.Height = 20;
            NodeDropdown.Width = 20;

        }

        private void InitializeLabel()
        {
            _TitleLabel = CreateLabel();
            SetLabelProperties();
        }

        protected virtual void SetLabelProperties()
        {
            SetTextProperties(_TitleLabel);
        }

        /// <summary>
        /// New scheme: bold 10 point Arial in the scheme's header text color; old scheme: black at
        /// size 9. Direct editing is off, while EditableWhenSelected is set to true.
        /// </summary>
        protected virtual void SetTextProperties(GoText textObj)
        {
            if (FlowColors.USE_NEW_COLORS)
            {
                textObj.TextColor = FlowColors.Instance.HeaderDefaultTextColor.ColorToColor();
                textObj.Font = new Font("Arial", 10, FontStyle.Bold);
            }
            else
            {
                textObj.TextColor = Color.Black;
                textObj.FontSize = 9;
            }

            textObj.EditableWhenSelected = true;
            textObj.Editable = false;
            textObj.Wrapping = false;
            textObj.Text = LabelText;
            textObj.Italic = false;
        }

        public void StartEditLabel(GoView view)
        {
            DoBeginEdit(view);
        }

        #endregion

        #region Layout
        /// <summary>
        /// Returns early while initializing or before any children exist, since the code below
        /// dereferences children made in Initialize.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            if (Initializing || Count == 0)
                return;

            base.LayoutChildren(childchanged);
            var bounds = VisibleBounds;

            // Example: VisibleBounds (0,0,200,30) expanded gives a box of (0,0,200,30) and a strip
            // of (0,20,200,10); collapsed gives a box of (0,0,200,32) and hides the strip.
            _Outerbox.Bounds = bounds;

            if (IsExpanded)
            {
                _OuterboxBottom.Visible = true;
                _OuterboxBottom.Bounds = new RectangleF(VisibleBounds.X,
                                       VisibleBounds.Y + VisibleBounds.Height - 10,
                                       VisibleBounds.Width,
                                       10);
            }
            else
            {
                _Outerbox.Bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height + 2);

                _OuterboxBottom.Visible = false;
            }

            LayoutTitle();
            LayoutCollapseButton();
            // Places the dropdown's left middle 26 units left of the box's right middle, raised 1
            // unit when collapsed.
            NodeDropdown?.SetSpotLocation(GoObject.MiddleLeft, _Outerbox, GoObject.MiddleRight, -26, IsExpanded ? 0 : -1);
            LayoutPorts();
            LayoutImages();
        }

        protected virtual void LayoutPorts()
        {
            // The incoming port's right middle sits 5 units inside the box's left edge, so 5 units
            // of it overlap the box; the outgoing list mirrors this on the right edge.
            _IncomingPort.SetSpotLocation(GoObject.MiddleRight, _Outerbox, GoObject.MiddleLeft, 5, 0);
            _OutgoingPorts.SetSpotLocation(GoObject.MiddleLeft, _Outerbox, GoObject.MiddleRight, -5, 0);

            _CollapsedIncomingPort.SetSpotLocation(GoObject.BottomLeft, _Outerbox, GoObject.BottomLeft);
            _CollapsedOutgoingPort.SetSpotLocation(GoObject.BottomRight, _Outerbox, GoObject.BottomRight);
        }

        protected virtual void LayoutTitle()
        {
            // Shrinking by 5 on each side gives an inner height of H minus 10, so the new-scheme
            // vertical offset H/2 minus (H-10)/2 is always 5.
            var outerBounds = _Outerbox.Bounds;
            outerBounds.Inflate(-5, -5);

            // Example: a 200 by 30 box gives a 158 by 20 label, leaving 42 units for the icon,
            // handle and dropdown.
            _TitleLabel.Bounds = new RectangleF(outerBounds.X, outerBounds.Y, _Outerbox.Bounds.Width - 42, outerBounds.Height);
            _TitleLabel.Alignment = GoObject.BottomLeft;

            if (FlowColors.USE_NEW_COLORS)
            {
                _TitleLabel.SetSpotLocation(GoObject.MiddleLeft, _Outerbox, GoObject.MiddleLeft, 32, (_Outerbox.Bounds.Height / 2) - (outerBounds.Height / 2));
            }
            else
            {
                _TitleLabel.SetSpotLocation(GoObject.MiddleLeft, _Outerbox, GoObject.MiddleLeft, 21, 0);
            }
        }

        protected virtual void LayoutCollapseButton()
        {
            // Handle's left middle sits 22 units left of the box's right middle, so its 12-unit
            // width lies within the span of the 20-unit dropdown placed at minus 26.
            _Handle.SetSpotLocation(GoObject.MiddleLeft, _Outerbox, GoObject.MiddleRight, -22, IsExpanded ? -1 : 0);
        }

        protected virtual void LayoutImages()
        {
            // This first placement is replaced below by a vertically centered one.
            _NodeImage.Location = new PointF(_Outerbox.Bounds.X + 2,
                                             _Outerbox.Bounds.Y + 4);
            // Centers the icon vertically and floors the result: a box at Y 0 with height 31 and a
            // 16-unit icon gives 15.5 minus 8, or 7.5, floored to 7.
            var boxCenter = _Outerbox.Bounds.Y + (_Outerbox.Bounds.Height / 2) - (_NodeImage.Height / 2);
            boxCenter = (float)Math.Floor(boxCenter);
            if (FlowColors.USE_NEW_COLORS)
            {
                _NodeImage.Location = new PointF(_Outerbox.Bounds.X + 8,
                                                      boxCenter);
            }
            else
            {
                _NodeImage.Location = new PointF(_Outerbox.Bounds.X + 2,
                                                      boxCenter);
            }
        }
        #endregion

        #region Selection
        /// <summary>
        /// Does not call the base, so selection is shown only by recoloring; SkipsUndoManager keeps
        /// each color swap out of undo history.
        /// </summary>
        public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
        {
            if (!myAppearanceSaved)
            {
                myAppearanceSaved = true;
                Color c = System.Drawing.SystemColors.Highlight;
                Color t = System.Drawing.SystemColors.HighlightText;

                SkipsUndoManager = true;
                myOldBackgroundBrush = _Outerbox.Brush;
                _Outerbox.BrushColor = c;
                SkipsUndoManager = false;

                GoText tl = _TitleLabel;
                if (tl != null)
                {
                    tl.SkipsUndoManager = true;
                    myOldTextColor = tl.TextColor;
                    tl.TextColor = t;
                    tl.SkipsUndoManager = false;
                }

                GoCollapsibleHandle h = _Handle;
                if (h != null)
                {
                    h.SkipsUndoManager = true;
                    myOldHandleBrush = h.Brush;
                    myOldHandlePen = h.Pen;
                    h.BrushColor = c;
                    h.PenColor = t;
                    h.SkipsUndoManager = false;
                }
            }
        }

        /// <summary>
        /// Restores the saved brushes and colors, falling back to black when the saved text color
        /// was Empty or the saved pen was null.
        /// </summary>
        public override void RemoveSelectionHandles(GoSelection sel)
        {
            if (myAppearanceSaved)
            {
                myAppearanceSaved = false;

                SkipsUndoManager = true;
                _Outerbox.Brush = myOldBackgroundBrush;
                SkipsUndoManager = false;

                GoText tl = _TitleLabel;
                if (tl != null)
                {
                    tl.SkipsUndoManager = true;
                    if (myOldTextColor == Color.Empty) myOldTextColor = Color.Black;
                    tl.TextColor = myOldTextColor;
                    tl.SkipsUndoManager = false;
                }

                GoCollapsibleHandle h = _Handle;
                if (h != null)
                {
                    h.SkipsUndoManager = true;
                    h.Brush = myOldHandleBrush;
                    if (myOldHandlePen == null) myOldHandlePen = Pens.Black;
                    h.Pen = myOldHandlePen;
                    h.SkipsUndoManager = false;
                }
            }
        }
        #endregion

        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            // Overwrites the event's key with Shift, so the view's double-click handlers always
            // see Shift whatever key was pressed.
            evt.Key = Keys.Shift;
            view.RaiseObjectDoubleClicked(this, evt);
            return base.OnDoubleClick(evt, view);
        }

        /// <summary>
        /// Returns a snapshot array; the foreach cast throws if any child of the list does not
        /// implement IGoPort.
        /// </summary>
        internal IGoPort[] GetOutgoingPorts()
        {
            var ports = new List<IGoPort>();
            foreach (IGoPort p in OutgoingPorts)
            {
                ports.Add(p);
            }

            return ports.ToArray();
        }
    }
}
