/*
 * Represents one row of a tree-shaped diagram: a shape spanning the tree's width, with an optional
 * collapse handle, a 16×16 icon, a primary label and a secondary label, all shifted right by an
 * indentation derived from how deeply the node is nested in GoTreeNodeCollection parents. Setting
 * PortDirection creates a left and/or right port, and those ports decide everything about drag and
 * drop: whether a drop is rejected, whether it inserts before or after, and which way a link runs.
 * Dropping another tree node creates a link from a right port to a left port, while dropping a
 * flow node raises a flow action on the view with this node's dotted ObjectPath. Selection is
 * shown by saving and recoloring the label and handle and filling the row, then restoring them on
 * deselection. Layout only runs once construction has finished, outside Initializing blocks and
 * while CanLayout is true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.DataContracts.Interfaces;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Services;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A single row of a tree diagram. Fields marked NonSerialized, such as the saved selection
    /// appearance and the insertion-line flag, come back with their defaults after deserialization.
    /// </summary>
    [Serializable, DebuggerDisplay("{GetHeaderText()}")]
    public class GoTreeNode : FlowTextNode, IGoTreeNode
    {
        #region UI declarations

        /// <summary>
        /// Rebuilt from scratch on every context click, so it always reflects the current
        /// GetContextSpecificCommands result.
        /// </summary>
        private   PopupMenuBase       PopupMenu;
        /// <summary>
        /// Color.Empty marks "nothing saved yet"; RemoveSelectionHandles treats a still-empty value
        /// as black when restoring.
        /// </summary>
        [NonSerialized]
        private   Color               myOldTextColor            = Color.Empty;
        /// <summary>
        /// Gap kept between the end of the label text and the shape's right edge in LayoutChildren,
        /// e.g. 12 units with the default.
        /// </summary>
        private   float               _RightTextMargin          = 12f;
        private   float               _LeftDescriptionMargin    = 4f;
        /// <summary>
        /// Created lazily by ContextControl and used as the anchor for the popup menu.
        /// </summary>
        private   Control             _ContextControl;
        /// <summary>
        /// Overwritten with a new preview node every time DraggingObject is read.
        /// </summary>
        private   GoTreeNode          _DraggingObject;
        private   bool                _DrawAsSelected;
        private   Font                _HeaderFont;
        /// <summary>
        /// Assign through PortDirection rather than directly, because the property setter is what
        /// creates the ports.
        /// </summary>
        private   PortDirection       _PortDirection;

        /// <summary>
        /// Both sizes are 8×8, so in the old-color mode marking a port droppable changes only its
        /// pen colour, not its size.
        /// </summary>
        private readonly SizeF _DropPortSize = new SizeF(8, 8);
        private readonly SizeF _NormalPortSize = new SizeF(8, 8);
        /// <summary>
        /// The flatter 12×6 arrow used for both ports when FlowColors.USE_NEW_COLORS is on.
        /// </summary>
        private readonly SizeF _NormalPortSize2 = new SizeF(12, 6);

        private Font bubbleFont = new Font(FlowColors.MainFont1, 10);

        #endregion

        #region Public properties
        public float RightTextMargin
        {
            get { return _RightTextMargin; }
            set { _RightTextMargin = value; }
        }

        public float LeftDescriptionMargin
        {
            get { return _LeftDescriptionMargin; }
            set { _LeftDescriptionMargin = value; }
        }

        /// <summary>
        /// Supplies this node's segment of ObjectPath, the header text, and the payload of
        /// RecordNodeSelected.
        /// </summary>
        public IMetaElement MetaElement { get; set; }
        public IMetaObject Meta { get; set; }

        /// <summary>
        /// Dotted path built from the names of enclosing tree nodes and collections, root first.
        /// For example, a node whose MetaElement is "Street", inside a collection named "Address",
        /// inside one named "Customer", yields "Customer.Address.Street".
        /// </summary>
        public string ObjectPath => GetParentObjectPath(this);

        /// <summary>
        /// Null when the node's parent is not a GoTreeNodeCollection, which also makes MemberType
        /// fall back to Primitive and Depth compute as -1.
        /// </summary>
        public GoTreeNodeCollection ParentList => Parent as GoTreeNodeCollection;

        /// <summary>
        /// True only for nodes that own a collapsible handle, which Init adds when called with
        /// header set.
        /// </summary>
        public bool IsHeader => Handle != null;

        /// <summary>
        /// Inherits the member type of the enclosing list. A node outside any list counts as
        /// Primitive.
        /// </summary>
        public MemberType MemberType => ParentList == null ? MemberType.Primitive : ParentList.MemberType;

        /// <summary>
        /// returns the GoCollapsible handle item if the node has one.
        /// </summary>
        public GoCollapsibleHandle Handle
        {
            // Scans the children and returns the first collapsible handle, or null when there is
            // none.
            get
            {
                foreach (var go in this)
                {
                    if (go is GoCollapsibleHandle)
                    {
                        return go as GoCollapsibleHandle;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Sets the image of the node.
        /// </summary>
        public Image Image
        {
            set
            {
                // Initializing is raised while the child list changes so that LayoutChildren
                // returns early; the new image is fixed at 16×16 and does not rescale with the
                // view.
                Initializing = true;

                var imageObj = new FlowImage();
                imageObj.Selectable = false;
                imageObj.AutoResizes = false;
                imageObj.AutoRescales = false;
                imageObj.Size = new SizeF(16, 16);
                imageObj.Image = value;
                // The previous image is dropped first, so the node shows only the newly assigned
                // one.
                RemoveExistingImage();
                Add(imageObj);

                Initializing = false;
            }
        }

        /// <summary>
        /// returns the stored goimg if the node has one;
        /// </summary>
        public GoImage StoredGoImage
        {
            // Returns the first GoImage child, or null. LayoutChildren positions it, and
            // DraggingObject copies its image into the drag preview.
            get
            {
                foreach (var go in this)
                {
                    if (go is GoImage)
                    {
                        return go as GoImage;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Derived as Depth × 12 whenever Depth is assigned; it is never set directly from outside.
        /// </summary>
        public float Indentation
        {
            get { return _Indentation; }
            private set { _Indentation = value; }
        }

        /// <summary>
        /// Assignments are ignored; the row width is instead imposed by LayoutChildren from the
        /// tree's TreeSize.
        /// </summary>
        public new float Width
        {
            get{ return base.Width; }
            set{ }
        }

        /// <summary>
        /// An event used to raise the node selection.
        /// </summary>
        public event EventHandler<RecordNodeArgs> RecordNodeSelected;

        /// <summary>
        /// Gets the path of the meta object.
        /// </summary>
        /// <param name="meta"></param>
        /// <returns></returns>
        private string GetParentObjectPath(IMetaObject meta)
        {
            // Recurses up the meta parents, so names appear root first, separated by dots.
            if (meta.Parent == null) return meta.Name;
            else
            {
                return GetParentObjectPath(meta.Parent) + "." + meta.Name;
            }
        }

        private string GetParentObjectPath(GoObject goObj)
        {
            // Recursion stops at the first ancestor that is neither a tree node nor a collection,
            // which then contributes an empty segment.
            if (!(goObj is GoTreeNode) && !(goObj is GoTreeNodeCollection)) return String.Empty;

            // The parent is resolved before this object's own segment so that the path reads from
            // the root down.
            var currentPath = GetParentObjectPath(goObj.Parent as GoObject);
            var childPath = GetPath(goObj);

            // Empty segments are skipped rather than joined, so an unnamed level never produces
            // ".." or a leading dot.
            if (!String.IsNullOrEmpty(currentPath) && !String.IsNullOrEmpty(childPath))
            {
                return currentPath + "." + childPath;
            }

            else if (!String.IsNullOrEmpty(currentPath)) return currentPath;
            else return childPath;
        }

        /// <summary>
        /// Tree nodes are named by their MetaElement and collections by their Meta; anything
        /// lacking these contributes an empty segment.
        /// </summary>
        private string GetPath(GoObject goObj)
        {
            if (goObj is GoTreeNode  && (goObj as GoTreeNode).MetaElement != null)
            {
                return (goObj as GoTreeNode).MetaElement.Name;
            }
            else if (goObj is GoTreeNodeCollection && (goObj as GoTreeNodeCollection).Meta != null)
            {
                return (goObj as GoTreeNodeCollection).Meta.Name;
            }
            else return String.Empty;
        }

        /// <summary>
        /// removes an existing Gorimage node
        /// </summary>
        private void RemoveExistingImage()
        {
            // Clears image children so that the Image setter leaves just one image on the node.
            foreach (var go in this)
            {
                if (go is GoImage)
                {
                    Remove(go as GoImage);
                }
            }
        }
        /// <summary>
        /// Gets or sets the flag to mark the node which accepts incoming links.
        /// </summary>
        public bool DrawsInsertionLine
        {
            // Read by Paint to draw the drop border and the bubble tooltip while a compatible drag
            // hovers over this node.
            get { return myDrawsInsertionLine; }

            set
            {
                // Views are repainted only when the value actually changes, so repeated enter
                // events during a drag do not trigger repaints.
                if (myDrawsInsertionLine != value)
                {
                    myDrawsInsertionLine = value;
                    InvalidateViews();
                }
            }
        }

        /// <summary>
        /// Defaults to true; the drag preview built in DraggingObject switches it off.
        /// </summary>
        private bool _DrawElementSeparator = true;

        public bool DrawElementSeparator
        {
            get { return _DrawElementSeparator; }
            set { _DrawElementSeparator = value; }
        }

        /// <summary>
        /// Sets the visibility of the node.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }

            set { base.Visible = value; }
        }

        private Color _SelectionColor = Color.Empty;
        /// <summary>
        /// Read from the enclosing tree on first use and then cached, so later changes to the
        /// tree's colour do not reach Paint. While the tree's colour is Empty, the lookup repeats
        /// on every read.
        /// </summary>
        private Color SelectionColor
        {
            get
            {
                if (_SelectionColor == Color.Empty)
                {
                    _SelectionColor = GoTree.FindTree(this).SelectionColor;
                }

                return _SelectionColor;
            }
        }

        /// <summary>
        /// Makes a click on any child part select the whole row, which is also how
        /// GetDraggedTreeNode recognises a dragged tree node.
        /// </summary>
        public override GoObject SelectionObject => this;

        #endregion

        #region Ports implementation

        
        /// <summary>
        /// Returning null disables the base class's automatic ports; ports exist only as built by
        /// AddPorts.
        /// </summary>
        protected override GoPort CreatePort(int spot)
        {
            return null;
        }
        /// <summary>
        /// Creates a new port and by default, the port implements the style of having an
        /// arrow containing on the node's side.
        /// </summary>
        /// <param name="spot"></param>
        /// <returns></returns>
        protected virtual GoPort MakePort(int spot)
        {
            // Subclasses may return other port types; the spot passed in sets where links leave
            // the port.
            return new SelmerelPort { FromSpot = spot };
        }

        /// <summary>
        /// Ports are created only where PortDirection and the Is...MapAllowed hooks agree.
        /// RightPort or LeftPort is assigned only when a port is made, so a port created by an
        /// earlier assignment stays in place when the direction changes.
        /// </summary>
        private void AddPorts()
        {
            GoPort rightPort = null;
            GoPort leftPort = null;

            if (PortDirection == PortDirection.OutGoing && IsOutgoingMapAllowed())
            {
                rightPort = MakePort(64); // makes a port and sits it on the right of the node.
            }
            else if (PortDirection == PortDirection.InComing && IsIncomingMapAllowed())
            {
                leftPort = MakePort(256); // makes a port and sits it on the left of the node.
            }
            else if (PortDirection == PortDirection.Both)
            {
                if (IsOutgoingMapAllowed())
                {
                    rightPort = MakePort(64); // makes a port and sits it on the right of the node.
                }

                if (IsIncomingMapAllowed())
                {
                    leftPort = MakePort(256); // makes a port and sits it on the left of the node.
                }
            }

            if (rightPort != null)
            {
                rightPort.AutoRescales = false;
                // Prevents linking the node to itself.
                rightPort.IsValidSelfNode = false;

                if (FlowColors.USE_NEW_COLORS)
                {
                    rightPort.Style = GoPortStyle.RightArrow;
                    rightPort.Size = _NormalPortSize2;
                    rightPort.BrushColor = Color.White;
                }
                else
                {
                    rightPort.Style = GoPortStyle.Arrow;
                    rightPort.Size = _NormalPortSize;
                    rightPort.BrushColor = Color.White;
                }

                // The right port is a source only and may carry many outgoing links.
                rightPort.IsValidSingleLink = false;
                rightPort.IsValidTo = false;
                rightPort.IsValidFrom = true;
                RightPort = rightPort;
            }
            
            if (leftPort != null)
            {
                leftPort.AutoRescales = false;
                leftPort.IsValidSelfNode = false;
                if (FlowColors.USE_NEW_COLORS)
                {
                    leftPort.Style = GoPortStyle.LeftArrow;
                    leftPort.BrushColor = Color.White;
                    leftPort.Size = _NormalPortSize2;
                }
                else
                {
                    leftPort.Style = GoPortStyle.LeftArrow;
                    leftPort.BrushColor = Color.White;
                    leftPort.Size = _NormalPortSize;
                }
                // The left port is a target only and takes a single link, which
                // OnSelectionDroppedTreeNode also checks through LinksCount == 0.
                leftPort.IsValidSingleLink = true;
                leftPort.IsValidTo = true;
                leftPort.IsValidFrom = false;
                LeftPort = leftPort;
            }
        }

        /// <summary>
        /// Hook for subclasses to suppress the left port; the default allows it.
        /// </summary>
        protected virtual bool IsIncomingMapAllowed()
        {
            return true;
        }

        /// <summary>
        /// Hook for subclasses to suppress the right port; the default allows it.
        /// </summary>
        protected virtual bool IsOutgoingMapAllowed()
        {
            return true;
        }
        #endregion

        #region Important methods
        public override string Text {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        /// <summary>
        /// This is the main method of this class. It makes the node which is used in the diagram.
        /// The node has an image on the left and a label next to it for describing. It takes two input
        /// parameters the image path string and the label string.
        /// </summary>
        /// <param name="imgname"></param>
        /// <param name="s"></param>
        /// <param name="header"></param>
        public virtual void Init(string imgname, string s, bool header)
        {
            // Initializing keeps LayoutChildren from running while children are added. Clearing
            // Brush and Pen leaves the shape to draw the row's background.
            Initializing = true;
            Text = s;
            float indent = 0f;
            Brush = null;
            Pen = null;

            if (imgname != null)
            {
                var img = new FlowImage();
                img.Selectable = false;
                img.AutoResizes = false;
                img.AutoRescales = false;
                // This image is identified by name, unlike the Image setter, which assigns an
                // Image object.
                img.Name = imgname;
                img.Size = new SizeF(16, 16);
                Add(img);
                indent += img.Width + 2;
            }

            if (header)
            {
                // Header rows cannot be selected. Their handle is placed at (2, 2) for now and
                // moved to its indented spot by LayoutChildren.
                Selectable = false;
                var handle = new GoCollapsibleHandle();
                handle.Style = GoCollapsibleHandleStyle.Box;
                handle.Brush = null;
                handle.Position = new PointF(2, 2);
                Add(handle);
                indent += handle.Width + 2;
            }

            Initializing = false;
        }
        /// <summary>
        /// This method calculates the space used for the icon.
        /// </summary>
        /// <returns></returns>
        private float CalcIconSpace()
        {
            // Sums 2 plus each present icon's width plus 2. For example, a 10-wide handle and a
            // 16-wide image give 2 + 12 + 18 = 32.
            float indent = 2;
            GoObject _Handle = Handle;
            if (_Handle != null)
            {
                indent += _Handle.Width + 2;
            }

            _Handle = StoredGoImage;
            if (_Handle != null)
            {
                indent += _Handle.Width + 2;
            }
            return indent;
        }
        /// <summary>
        /// LayoutChildren does nothing while this is false. It is also cleared briefly while the
        /// shape is resized, so the nested layout triggered by that resize returns early.
        /// </summary>
        public bool CanLayout { get; set; }

        /// <summary>
        /// Values below 1 mean "not computed", so the getter recalculates them on each read.
        /// </summary>
        private int _Depth  = 0;
        public int Depth {
            get
            {
                if (_Depth < 1)
                {
                    CalculateDepth();
                }

                return _Depth;
            }
            // Assigning a depth also refreshes Indentation, e.g. Depth 2 gives 24.
            set { _Depth = value; CalculateIndentation(); }
        }

        private void CalculateDepth()
        {
            // GetDepth counts the enclosing collections, and subtracting 1 puts rows in the
            // outermost list at depth 0. For example, a node in a list nested inside the root list
            // gets 2 - 1 = 1, which means an indentation of 12.
            Depth = GetDepth(ParentList) - 1;
        }

        private void CalculateIndentation()
        {
            // 12 units of horizontal shift per nesting level.
            Indentation = _Depth * 12f;
        }

        private int GetDepth(GoTreeNodeCollection parentList)
        {
            // The top of the chain contributes nothing, so each collection above it adds exactly
            // one.
            if (parentList == null)
            {
                return 0;
            }

            return GetDepth(parentList.ParentList) + 1;
        }

        /// <summary>
        /// The base layout always runs first. The custom row layout follows only for whole-node
        /// requests (childchanged null) on a fully constructed node with a label, outside
        /// Initializing, and while CanLayout is true.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);
            if (Initializing)
            {
                return;
            }

            if (!IsConstructed)
            {
                return;
            }

            if (!CanLayout)
            {
                return;
            }

            if (childchanged != null)
            {
                return;
            }

            GoText label = Label;
            if (label == null)
            {
                return;
            }
            
            CanLayout = false;

            var _Depth = Depth; 
            float _Width;
            // A node attached to a tree takes the tree's width so that all rows line up; a
            // standalone node keeps its current width.
            if (Tree == null)
            {
                _Width = Width;
            }
            else
            {
                _Width = Tree.TreeSize.Width;
            }

            Shape.Bounds = new RectangleF(base.Left, base.Top, _Width, base.Height);

            CanLayout = true;

            GoObject _Handle = null;
            GoObject stored_Handle = null;
            // If several handles or images are present, the last of each wins.
            foreach (GoObject _goObj in this)
            {
                if (_goObj is GoCollapsibleHandle)
                {
                    _Handle = _goObj;
                }
                else if (_goObj is GoImage)
                {
                    stored_Handle = _goObj;
                }
            }

            // Offsets are measured from the shape's middle-left plus Indentation. With new colours
            // the handle sits at +8 and the image at +22; otherwise they sit at +4 and +18, or the
            // handle at +5 when there is no image.
            if (stored_Handle != null)
            {
                var _loc = Shape.GetSpotLocation(GoObject.MiddleLeft);
                if (FlowColors.USE_NEW_COLORS)
                {
                    _loc.X += 22f + (this.Indentation);
                }
                else
                {
                    _loc.X += 18f + (this.Indentation);
                }
                
                stored_Handle.SetSpotLocation(GoObject.MiddleLeft, _loc);
                if (_Handle != null)
                {
                    _loc = Shape.GetSpotLocation(GoObject.MiddleLeft);
                    if (FlowColors.USE_NEW_COLORS)
                    {
                        _loc.X += 8f + this.Indentation;
                    }
                    else
                    {
                        _loc.X += 4f + this.Indentation;
                    }
                    
                    _Handle.SetSpotLocation(GoObject.MiddleLeft, _loc);
                }
            }
            else
            {
                if (_Handle != null)
                {
                    var _loc = Shape.GetSpotLocation(GoObject.MiddleLeft);
                    if (FlowColors.USE_NEW_COLORS)
                    {
                        _loc.X += 8f + (this.Indentation);
                    }
                    else
                    {
                        _loc.X += 5f + (this.Indentation);
                    }
                    
                    _Handle.SetSpotLocation(GoObject.MiddleLeft, _loc);
                }
            }

            // The label starts at +42 with new colours or +36 otherwise. For example, at depth 1
            // with new colours it starts 54 units from the left edge.
            var indent = Shape.GetSpotLocation(GoObject.MiddleLeft);
            if (FlowColors.USE_NEW_COLORS)
            {
                indent.X += 42f + 
                    (this.Indentation);
            }
            else
            {
                indent.X += 36f + this.Indentation;
            }
            label.SetSpotLocation(GoObject.MiddleLeft, indent);
            var naturalLength = GetNaturalTextLength(label);
            // Width available to the label: from its start to the shape's right edge, less
            // RightTextMargin. For example, 300 - 54 - 12 = 234.
            var desiredWidth = Shape.Right - indent.X - RightTextMargin;

            // Text that is too long is clipped to the available width, where the ellipsis trimming
            // set in the constructor applies, and the secondary label is hidden because there is
            // no room left.
            if (naturalLength > desiredWidth)
            {
                Label.Bounds = new RectangleF(indent.X, Label.Bounds.Y, desiredWidth, Label.Bounds.Height);
                SecondaryLabel.Bounds = new RectangleF(Label.Bounds.X, Label.Bounds.Y, Label.Bounds.Width, Label.Bounds.Height);
                SecondaryLabel.Visible = false;
            }
            else
            {
                // Text that fits gets exactly its natural width, and the secondary label fills the
                // rest. For example, 100-wide text starting at 54 leaves the secondary label
                // starting at 155 with width 300 - 155 - 12 = 133.
                Label.Bounds = new RectangleF(indent.X, Label.Bounds.Y, naturalLength, Label.Bounds.Height);
                var secondaryTextX = indent.X + naturalLength + 1f ;
                var secondaryLabelWidth = Shape.Right - secondaryTextX - RightTextMargin;
                SecondaryLabel.Bounds = new RectangleF(secondaryTextX, Label.Bounds.Y, secondaryLabelWidth, Label.Bounds.Height);
                SecondaryLabel.Visible = true;
            }
        }

        private float GetNaturalTextLength(GoText text)
        {
            // Measures with a screen-based Graphics, so the result is independent of any view's
            // zoom.
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
            {
                var stringSize = g.MeasureString(text.Text, text.Font);
                return stringSize.Width;
            }
        }

        #endregion

        #region UI events handling
        /// <summary>
        /// For a header row, a double click toggles the collection that owns the handle and
        /// consumes the event; otherwise the base handles it.
        /// </summary>
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            var handle = Handle;
            if (handle != null)
            {
                var coll = handle.FindCollapsible();
                if (coll != null && coll.Collapsible)
                {
                    if (coll.IsExpanded)
                    {
                        coll.Collapse();
                    }
                    else
                    {
                        coll.Expand();
                    }

                    return true;
                }
            }

            return base.OnDoubleClick(evt, view);
        }

        /// <summary>
        /// This event is used to handle the node selection.
        /// </summary>
        /// <param name="sel"></param>
        public override void OnGotSelection(GoSelection sel)
        {
            // The event fires after the base selection work and carries this row's MetaElement,
            // which may be null.
            base.OnGotSelection(sel);

            RecordNodeSelected?.Invoke(this, new RecordNodeArgs(MetaElement));
        }

        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            // The menu is rebuilt on every click and the event is always reported as handled, so
            // the base context handling never runs.
            var commands = GetContextSpecificCommands();
            BuildPopupMenu(commands);
            PopupMenu.Show(ContextControl);
            return true;
        }

        private void BuildPopupMenu(List<ICommand> contextSpecificCommands)
        {
            var toolbarBuilder = new DiagramToolbarBuilder();
            PopupMenu = toolbarBuilder.BuildNodePopupMenu(contextSpecificCommands);
        }

        /// <summary>
        /// Subclasses can override this to anchor the menu to a real control; otherwise a bare
        /// Control is created once and reused.
        /// </summary>
        public virtual Control ContextControl
        {
            get
            {
                if (_ContextControl == null)
                {
                    _ContextControl = new global::System.Windows.Forms.Control();
                }

                return _ContextControl;
            }
        }

        /// <summary>
        /// Set from within the assembly. Gives LayoutChildren its row width and backs FlowTree.
        /// </summary>
        public GoTree Tree { get; internal set; }

        public PortDirection PortDirection
        {
            get { return _PortDirection; }
            // Each assignment re-runs AddPorts with the new direction.
            set { _PortDirection = value; AddPorts(); }
        }

        #endregion
        /// <summary>
        /// The default is an empty list, which yields a menu with no commands.
        /// </summary>
        protected virtual List<ICommand> GetContextSpecificCommands()
        {
            return new List<ICommand>();
        }

        #region Painting stuff
        public override void Paint(Graphics g, GoView view)
        {
            // The selection fill is painted before the base content so that the label and icons
            // draw on top. It is inset by the port widths: for example, old colours with both
            // ports give 6 + 6 = 12 units, and new colours always give 12 + 12.
            if (DrawAsSelected)
            {
                float leftPortWidth, rightPortWidth;
                if (FlowColors.USE_NEW_COLORS)
                {
                    leftPortWidth = 12f;
                    rightPortWidth = 12f;
                }
                else
                {
                    leftPortWidth = LeftPort != null ? 6f : 4f;
                    rightPortWidth = RightPort != null ? 6f : 0f;
                }

                float Margin = leftPortWidth + rightPortWidth;
                using (var boundingBrush = new SolidBrush(SelectionColor))
                {
                    g.FillRectangle(boundingBrush, new RectangleF(base.Left + leftPortWidth, base.Top, Width - Margin, base.Height));
                }
            }

            base.Paint(g, view);
            // While a compatible drag hovers, a 2-unit border is drawn and the shared bubble
            // tooltip is shown at the node's location offset by (50, Height + 50) in the view's
            // parent control.
            if (DrawsInsertionLine)
            {
                var targetNode = view.Selection.Primary;
                var pen1 = new Pen(FlowColors.Instance.DroppablePortBorderColor, 2f);
                g.DrawRectangle(pen1, base.Left + 5, base.Top, Width - 5, base.Height);
                var b = new RectangleF(base.Left - 5f, base.Top - base.Height, Width - 5, base.Height);
                _BubbleToolTip.Show(ToolTipText, view.Parent, (int)Location.X + 50, (int)Location.Y + (int)Height + 50);
                pen1.Dispose();
            }
        }
        #endregion
        
        /// <summary>
        /// Walks up through the enclosing lists to the first one that is both insertable and
        /// expanded; returns null if there is none.
        /// </summary>
        public virtual GoTreeNodeCollection FindInsertableList()
        {
            var parent = ParentList;
            while ((parent != null) && (!parent.Insertable || !parent.IsExpanded))
            {
                parent = parent.ParentList;
            }
            return parent;
        }

        public override bool OnEnterLeave(GoObject from, GoObject to, GoView view)
        {
            // The insertion line turns on only when the pointer enters this node with the dragging
            // tool active and the drop is not rejected. Any other transition turns it off and
            // hides the tooltip.
            if (to == this && view.Tool is GoToolDragging && !view.DoSelectionDropReject(view.LastInput))
            {
                DrawsInsertionLine = true;
            }
            else
            {
                DrawsInsertionLine = false;
                _BubbleToolTip.Hide(view.Parent);
            }

            return base.OnEnterLeave(from, to, view);
        }
        
        /// <summary>
        /// Clears every drop cue on this row: the insertion line and both port highlights.
        /// </summary>
        public void UnhighlightPorts()
        {
            DrawsInsertionLine = false;
            UnMarkPortDroppable(LeftPort);
            UnMarkPortDroppable(RightPort);
        }

        public void HighlightPort(GoView view)
        {
            // Both ports are reset before one is marked, so at most one port looks droppable at a
            // time.
            DrawsInsertionLine = true;

            UnMarkPortDroppable(LeftPort);
            UnMarkPortDroppable(RightPort);

            var port = GetDroppablePort(view);
            if (port == null)
            {
                return;
            }
            MarkPortDroppable(port);
        }
      
        /// <summary>
        /// A single tooltip shared by every node, so a hide call from any node removes the bubble
        /// shown by another.
        /// </summary>
        private static readonly ToolTip _BubbleToolTip = new ToolTip();

        public override bool OnHover(GoInputEventArgs evt, GoView view)
        {
            return base.OnHover(evt, view);
        }

        /// <summary>
        /// Accepts null so that callers can pass a missing port. With old colours it also resets
        /// the size.
        /// </summary>
        private void UnMarkPortDroppable(GoPort port)
        {
            if (port != null)
            {
                if (FlowColors.USE_NEW_COLORS)
                {
                    port.PenColor = FlowColors.Instance.DefaultPortBorderColor;
                    port.PenWidth = 1;
                }
                else
                {
                    port.Size = _NormalPortSize;
                    port.PenColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// Expects a non-null port; HighlightPort returns before calling this when none applies.
        /// </summary>
        private void MarkPortDroppable(GoPort port)
        {
            if (FlowColors.USE_NEW_COLORS)
            {
                port.PenColor = FlowColors.Instance.DroppablePortBorderColor;
                port.PenWidth = 2;
            }
            else
            {
                port.Size = _DropPortSize;
                port.PenColor = Color.Red;
            }
        }

        /// <summary>
        /// Passing the view lets a node with both ports choose the port nearer the pointer.
        /// </summary>
        private GoPort GetDroppablePort(GoView view)
        {
            // compute for new bounds
            var dropAction = GetDropAction(view);
            if (dropAction == DropAction.None) return null;

            return dropAction == DropAction.InsertBefore ? LeftPort : RightPort;
        }

        public override bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
        {
            // determines if dropping occured on the canvas, false means accept the drop.
            if (!view.CanInsertObjects())
            {
                return true;
            }

            GoTreeNode draggedNode = GetDraggedTreeNode(view, evt);
            if(draggedNode != null)
                return OnSelectionDropRejectTreeNode(draggedNode);

            IFlowNode draggedFlowNode = GetDraggedFlowNode(view, evt);
            return draggedFlowNode == null || OnSelectionDropRejectFlowNode(draggedFlowNode, view as DiagramViewFlowBase);
        }

        
        private bool OnSelectionDropRejectFlowNode(IFlowNode sourceNodeOfDragging, DiagramViewFlowBase view)
        {
            // GetDropAction is called here without a view, so a node with both ports is checked as
            // InsertBefore regardless of pointer position. The view then decides whether the item
            // may be inserted at ObjectPath.
            if (sourceNodeOfDragging == null) return true;

            DropAction dropAction = GetDropAction();

            return dropAction == DropAction.None || 
                   !view.CanInsertAction(sourceNodeOfDragging.Item, ObjectPath, dropAction);
        }
        
        
        private bool OnSelectionDropRejectTreeNode(GoTreeNode sourceOfDragging)
        {
            // A drop is rejected between parts of the same top-level object, and when the two
            // nodes cannot form a right-to-left pair. For example, a source with only a right port
            // onto a target with only a left port is accepted.
            if (sourceOfDragging == null)
            {
                return true;
            }

            // same top level object
            if (sourceOfDragging.TopLevelObject == TopLevelObject)
            {
                return true;
            }

            if (sourceOfDragging.LeftPort == null && LeftPort == null)
            {
                return true;
            }

            if (sourceOfDragging.RightPort == null && RightPort == null)
            {
                return true;
            }

            return false;
        }

        protected static GoTreeNode GetDraggedTreeNode(GoView view, GoObjectEventArgs evt)
        {
            // Because GoTreeNode.SelectionObject returns the node itself, a selected tree row is
            // returned directly; any other selection gives null.
            return view.Selection.Primary?.SelectionObject as GoTreeNode;
        }

        private static IFlowNode GetDraggedFlowNode(GoView view, GoObjectEventArgs evt)
        {
            // A flow node is recognised only through a selected sizing rectangle, via the
            // rectangle's ParentNode.
            if (view.Selection.Primary?.SelectionObject is SelmerelSizingRectangle)
            {
                return view.Selection.Primary.SelectionObject.ParentNode as IFlowNode;
            }

            return null;
        }

        public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
        {
            // The tooltip is hidden before anything else, so it does not linger after the drop.
            // Both drop kinds are checked independently before the base runs.
            HideBubbleToolTip(view);

            GoTreeNode draggedNode = GetDraggedTreeNode(view, evt);
            if (draggedNode != null)
            {
                OnSelectionDroppedTreeNode(draggedNode, view);
            }

            IFlowNode draggedFlowNode = GetDraggedFlowNode(view, evt);
            if (draggedFlowNode != null)
            {
	            OnSelectionDroppedFlowNode(draggedFlowNode, view as DiagramViewFlowBase);
            }

			return base.OnSelectionDropped(evt, view);
        }

        protected void HideBubbleToolTip(GoView goView)
        {
            _BubbleToolTip.Hide(goView.Parent);
        }

        private void OnSelectionDroppedFlowNode(IFlowNode selectingFlowNode, DiagramViewFlowBase view)
        {
            // The action is recomputed with the view, so the nearer port decides between before
            // and after. The dropped node is then taken out of the selection.
            if (selectingFlowNode == null) return;

            view.RaiseFlowActionDropped(selectingFlowNode, ObjectPath, GetDropAction(view));
            view.Selection.Remove(selectingFlowNode as GoObject);
        }
        
        public bool IsCollapsed { get; set; }

        internal DropAction GetDropAction(GoView view = null)
        {
            // Only a left port means InsertBefore, only a right port means InsertAfter, and no
            // ports means None. With both, the nearer port decides when a view is given; without a
            // view it is InsertBefore.
            var dropAction = DropAction.None;

            if (LeftPort != null && RightPort == null)
            {
                dropAction = DropAction.InsertBefore;
            }
            else if (LeftPort == null && RightPort != null)
            {
                dropAction = DropAction.InsertAfter;
            }
            else if (LeftPort != null && RightPort != null)
            {
                if (view != null)
                {
                    if (PickNearstPort(view.LastInput.DocPoint) == (IGoPort)LeftPort)
                    {
                        dropAction = DropAction.InsertBefore;
                    }
                    else
                    {
                        dropAction = DropAction.InsertAfter;
                    }
                }
                else
                    dropAction = DropAction.InsertBefore;
            }

            return dropAction;
        }

        /// <summary>
        /// Only horizontal distance counts, and ties go to the left port. For example, a pointer at
        /// x = 100 with ports at 90 and 110 picks the left. Both ports must exist, which
        /// GetDropAction ensures before calling this.
        /// </summary>
        private IGoPort PickNearstPort(PointF point)
        {
            var pointX = Math.Abs(point.X - LeftPort.Location.X);
            var altPointX = Math.Abs(point.X - RightPort.Location.X);

            return pointX <= altPointX ? LeftPort : RightPort;
        }

        /// <summary>
        /// The link runs from the dragged node's right port into this node's left port when
        /// possible, otherwise from this node's right port into the dragged node's left port.
        /// </summary>
        private void OnSelectionDroppedTreeNode(GoTreeNode selectingNode, GoView view)
        {
            GoTreeNode fromNode = null;
            GoTreeNode toNode = null;

            if (selectingNode.RightPort != null && LeftPort != null)
            {
                fromNode = selectingNode;
                toNode = this;
            }
            else if (selectingNode.LeftPort != null && RightPort != null)
            {
                fromNode = this;
                toNode = selectingNode;
            }
            
            // A link is created only if the target's left port has no links yet, keeping the
            // single-link rule. The view is then told about the link, and the dragged node is
            // deselected.
            if (fromNode != null && toNode != null && toNode.LeftPort.LinksCount == 0)
            {
                var link = view.CreateLink(fromNode.RightPort, toNode.LeftPort);
                view.RaiseLinkCreated(link as GoObject);
                view.Selection.Remove(selectingNode);
            }
        }

        #region Others

        #region Use of GoObject.Selected.
        public override void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
        {
            // Instead of drawing handles, selection recolours the row. The saved flag prevents a
            // second call from overwriting the original colours with the highlight colours.
            if (myAppearanceSaved)
            {
                return;
            }
            else
            {
                myAppearanceSaved = true;

                // choose the brushes and pens to use for the Selection to draw

                Color highlightColor = sel.View.PrimarySelectionColor;
                // The tree's colours override the view's primary selection colour and the default
                // black text, but only when they are not Empty.
                var tree = GoTree.FindTree(this);
                if (tree != null)
                {
                    if (tree.SelectionColor != Color.Empty)
                    {
                        highlightColor = tree.SelectionColor;
                    }
                }

                Color textColor = Color.Black;
                if (tree != null)
                {
                    if (tree.SelectionTextColor != Color.Empty)
                    {
                        textColor = tree.SelectionTextColor;
                    }
                }

                // save state from this instance!
                Background.SkipsUndoManager = true;
                myOldBackgroundBrush = Brush;
                Background.SkipsUndoManager = false;

                GoText _Label = Label;
                if (_Label != null)
                {
                    _Label.SkipsUndoManager = true;
                    myOldTextColor = _Label.TextColor;
                    _Label.TextColor = textColor;
                    _Label.SkipsUndoManager = false;
                }

                GoCollapsibleHandle _Handle = Handle;
                if (_Handle != null)
                {
                    _Handle.SkipsUndoManager = true;
                    myOldHandleBrush = _Handle.Brush;
                    myOldHandlePen = _Handle.Pen;
                    // The handle is filled with the highlight colour and outlined in the selection
                    // text colour.
                    _Handle.BrushColor = highlightColor;
                    _Handle.PenColor = textColor;
                    _Handle.SkipsUndoManager = false;
                }

                DrawAsSelected = true;
            }
        }

        public override void RemoveSelectionHandles(GoSelection sel)
        {
            // Restores only what AddSelectionHandles saved, so calls without a prior selection do
            // nothing.
            if (myAppearanceSaved)
            {
                myAppearanceSaved = false;

                Background.SkipsUndoManager = true;
                Brush = myOldBackgroundBrush;
                Background.SkipsUndoManager = false;

                DrawAsSelected = false;

                GoText _Label = Label;
                if (_Label != null)
                {
                    _Label.SkipsUndoManager = true;
                    // A text colour or handle pen that was never captured is restored as black.
                    if (myOldTextColor == Color.Empty)
                        myOldTextColor = Color.Black;
                    _Label.TextColor = myOldTextColor;
                    _Label.SkipsUndoManager = false;
                }

                GoCollapsibleHandle _Handle = Handle;
                if (_Handle != null)
                {
                    _Handle.SkipsUndoManager = true;
                    _Handle.Brush = myOldHandleBrush;
                    if (myOldHandlePen == null)
                        myOldHandlePen = Pens.Black;
                    _Handle.Pen = myOldHandlePen;
                    _Handle.SkipsUndoManager = false;
                }
            }
        }
        #endregion
        
        #region Private Variables

        /// <summary>
        /// Selection and drag state tied to the current session and not kept across serialization.
        /// </summary>
        [NonSerialized]
        private bool myAppearanceSaved;
        [NonSerialized]
        private bool myDrawsInsertionLine;
        [NonSerialized]
        private Brush myOldBackgroundBrush, myOldHandleBrush;
        [NonSerialized]
        private Pen myOldHandlePen;

        private float _Indentation = 0;

        #endregion
        #endregion

        public GoTreeNode()
        {
            // Labels are single-line with ellipsis trimming, which LayoutChildren relies on when
            // it narrows a long label. Rows cannot be resized, copied or deleted.
            Selectable = true;
            Resizable = false;
            AutoResizes = false; 
            Label.Multiline = false;
            Label.Wrapping = false;
            Label.StringTrimming = StringTrimming.EllipsisCharacter;
            Label.Clipping = false;

            SecondaryLabel.Multiline = false;
            SecondaryLabel.Wrapping = false;
            SecondaryLabel.StringTrimming = StringTrimming.EllipsisCharacter;
            SecondaryLabel.Clipping = false;

            PickableBackground = true;
            Copyable = false;
            Deletable = false;
          
            DragsNode = true;
            DragsNode = false;
            // Set last, so the layouts triggered by the property changes above return early.
            IsConstructed = true;
            this.Shape.BrushColor = SystemColors.GradientInactiveCaption;
            this.Shape.PenColor = SystemColors.ControlDark;
        }

        /// <summary>
        /// Null when Tree is unset or is not a FlowTree.
        /// </summary>
        public FlowTree FlowTree
        {
            get
            {
                return Tree as FlowTree;
            }
        }

        protected bool IsConstructed { get; set; }

        /// <summary>
        /// Gets and sets the flag to mark the selected node.
        /// </summary>
        private bool DrawAsSelected
        {
            get { return _DrawAsSelected; }
            set
            {
                _DrawAsSelected = value; InvalidateViews();
            }
        }



        /// <summary>
        /// Sets the dragging object when a node is dragged for inserting it as a child.
        /// </summary>
        public override GoObject DraggingObject
        {
            // Builds a fresh preview row on every read: it copies the image, text and location,
            // gives it depth 1 (indentation 12) and lays it out immediately. Any
            // NullReferenceException, such as one caused by a row without an image, is rethrown
            // with a localized message saying whether the preview or its label was missing, with
            // the original as the inner exception.
            get
            {
                try
                {
                    _DraggingObject = new GoTreeNode();
                    _DraggingObject.Image = StoredGoImage.Image;
                    _DraggingObject.Text = Text;

                    _DraggingObject.Location = Location;
                    _DraggingObject.AutoResizes = true;
                    _DraggingObject.Shape.BrushColor = SystemColors.GradientInactiveCaption;
                    _DraggingObject.Shape.PenColor = System.Drawing.SystemColors.HotTrack;
                    _DraggingObject.Depth = 1;
                    _DraggingObject.Tree = this.Tree;
                    _DraggingObject.CanLayout = true;
                    _DraggingObject.LayoutChildren(null);
                    _DraggingObject.DrawElementSeparator = false;
                    return _DraggingObject;
                } 
                catch(NullReferenceException nrExc)
                {
                    if (_DraggingObject == null)
                    {
                        throw new NullReferenceException(Localizable.Messages._DraggingObjectWasNotSetToAnInstanceOfAnObject.Text, nrExc);
                    }
                    else if (_DraggingObject.Label == null)
                    {
                        throw new NullReferenceException(Localizable.Messages.LabelNotSetToAnInstanceOfAnObject.Text, nrExc);
                    }
                    else
                    {
                        throw new NullReferenceException(Localizable.Messages.ObjectReferenceNotSetToAnInstanceOfAnObjectButItWasNeither_DragginObjectNorLabel.Text, nrExc);
                    }
                }
                

            }
        }

        /// <summary>
        /// Gets and Sets the color of the header
        /// </summary>
        public Color HeaderColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and Sets the Header font.
        /// </summary>
        public Font HeaderFont
        {
            // The font is applied under Initializing, so changing it does not start a full row
            // layout.
            get { return _HeaderFont; }
            set
            {
                _HeaderFont = value;
                Initializing = true;
                Label.Font = value;
                Initializing = false;
            }
        }

        public string GetHeaderText()
        {
            // Used by DebuggerDisplay. Prefers MetaElement's name, then Meta's, and otherwise
            // returns the literal text "null".
            if (MetaElement != null)
            {
                return MetaElement.Name;
            }
            else if (Meta != null)
            {
                return Meta.Name;
            }

            return "null";
        }
    }
}
