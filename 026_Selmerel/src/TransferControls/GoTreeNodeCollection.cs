/*
 * Shows one expandable tree node on a Go diagram. Child 0 is always the header GoTreeNode, and the
 * children after it are leaf element nodes or nested collections of the same kind. Expand fills
 * the children from Meta the first time it runs, then makes them visible and reopens any nested
 * collections recorded in WasExpanded. Collapse hides the children and records which nested ones
 * were open. Setters that touch the header set Initializing, so Changed and LayoutChildren return
 * at once while they run. Layout, truncation and scrolling then walk the same child order,
 * measuring heights in pixels and switching Visible on and off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A GoTreeNode is made up of 3 parts,
    /// the collection itself along with a Header
    /// which is a GoTreeNodeHeader, and a GoList
    /// containing all the child items for this collection.
    /// </summary>
    [Serializable()]
    [DebuggerDisplay("{GetHeaderText()} (collection)")]
    public class GoTreeNodeCollection : GoListGroup, IGoCollapsible, IGoCollapsibleRecursive, IGoTreeNode, IProvidesViewState
    {
        #region Constants. 
        /// <summary>
        /// Name under which Init registers the header with AddChildName.
        /// </summary>
        const string _HeaderName = "Header";
        /// <summary>
        /// Keys into the shared Images dictionary built by CreateImageList; element nodes use
        /// ELEMENT_NAME, and the "[New Element]" node uses NEW_ELEMENT_NAME.
        /// </summary>
        protected const string ELEMENT_NAME = "Column";
        protected const string NEW_ELEMENT_NAME = "NewColumn";
        protected const string OBJECT_NAME = "Table";
        protected const string REF_OBJECT_NAME = "Ref";
        protected const string CHILD_OBJECT_NAME = "Child";
        /// <summary>
        /// Positions inside the object[] that SaveViewState stores as the First part of the Pair,
        /// and that LoadViewState reads back.
        /// </summary>
        const int _PathNameStateIndex = 0;
        const int _ExpandedStateIndex = 1;

        /// <summary>
        /// Undo value index for the ChildIndentation.
        /// </summary>
        public const int ChangedChildIndentation = 13765;

        /// <summary>
        /// Undo value index for the IsExpanded value.
        /// </summary>
        public const int ChangedIsExpanded = 13766;

        /// <summary>
        /// Undo value index for the WasExpanded value.
        /// </summary>
        public const int ChangedWasExpanded = 13767;

        /// <summary>
        /// Undo value index for the Insertable value.
        /// </summary>
        public const int ChangedInsertable = 13768;

        /// <summary>
        /// Undo value index for the ShowLines value.
        /// </summary>
        public const int ChangedShowLines = 13769;

        /// <summary>
        /// Static cache shared by every instance. The static constructor fills it, so lookups by
        /// key in AddElements and AddItemsInSequencedOrder find their images.
        /// </summary>
        static readonly Dictionary<string, Image> Images = new Dictionary<string, Image>();

        /// <summary>
        /// Runs once before the type is first used, so Images is filled before any instance adds
        /// element nodes.
        /// </summary>
        static GoTreeNodeCollection()
        {
            CreateImageList();
        }

        #endregion

        #region Fields

        /// <summary>
        /// The setter copies this value onto the header. AddElements and
        /// AddReferencedAndChildrenAndMessages read it to decide whether to add the "[New Element]"
        /// node and the messages node.
        /// </summary>
        PortDirection _PortDirection;
        GoTree _Tree;
        /// <summary>
        /// While true, LayoutItem skips hidden nested collections and ForceLayoutChild skips the
        /// node's own LayoutChildren.
        /// </summary>
        protected bool _IsScrolling;
        Color _HeaderColor;
        Color _SecondaryColor;
        Font _HeaderFont;
        Font _SecondaryFont;
        bool _Insertable;
        bool _ShowLines;
        /// <summary>
        /// FindTotalIndentation adds this value once per nesting level. Paint draws no lines when
        /// it is zero or less.
        /// </summary>
        float _ChildIndentation = 12; // device units, so things will look the same no matter what the zoom factor is
        /// <summary>
        /// AddNode sets this to false on each nested collection it creates, so a later Expand on
        /// that collection goes on to fill it.
        /// </summary>
        protected bool _IsExpanded = true; //must initialize to 'true' so that initial Insert of Header will work
        /// <summary>
        /// Set by CollapseList when a parent collapses, and read by ExpandAllNodes to decide which
        /// nested collections to reopen.
        /// </summary>
        bool _WasExpanded;

        #endregion


        #region Constructor

        /// <summary>
        /// Meta is assigned before Init because Init copies Meta onto the new header.
        /// </summary>
        public GoTreeNodeCollection(IMetaObject meta)
        {
            this.Meta = meta;
            Init();
        }
        public GoTreeNodeCollection()
        {
            Init();
        }
        #endregion

        #region Properties

        /// <summary>
        /// FillNode sets this. Expand fills only while it is false, so children are built once.
        /// ExpandAllNodes returns 0 and CollapseAllNodes only clears the flag while it is false.
        /// </summary>
        public bool IsFilled { get; set; }
        /// <summary>
        /// AddNode copies these display flags to every nested collection it creates, so the
        /// settings reach each level as the tree is filled lazily.
        /// </summary>
        public bool ShowElements { get; set; }
        public bool ShowKeysOnly { get; set; }
        public bool ShowChildren { get; set; }
        public bool ShowParents { get; set; }
        public bool HideMappingPorts { get; set; }

        /// <summary>
        /// Source of the children that FillNode builds, and the name that view state is matched
        /// against.
        /// </summary>
        public IMetaObject Meta { get; set; }

        // Defines whether a node is an embedded object, a new node, a child, parent, or reference etc.
        public Selmerel.Core.MemberType MemberType { get;  set; }

        /// <summary>
        /// Display text, colours, fonts and images for new nodes come from here. Tree must be set
        /// before any node is added.
        /// </summary>
        ITreeRenderer TreeRenderer => Tree.TreeRenderer;

        /// <summary>
        /// Selection and dragging go to the header rather than to the whole group.
        /// </summary>
        public override GoObject SelectionObject => Header;

        public override GoObject DraggingObject => Header.DraggingObject;

        /// <summary>
        /// Write-only. Initializing is set around the header update, so this group's Changed
        /// returns without effect.
        /// </summary>
        public Image Image
        {
            set
            {
                Initializing = true;
                Header.Image = value;
                Initializing = false;
            }
        }

        public bool ShowMessages => Tree.ShowMessage;

        public bool HeaderVisible { get; set; }

        /// <summary>
        /// Gets/sets whether this node is not expanded because its parent was collapsed.
        /// </summary>
        public bool WasExpanded
        {
            get
            {
                return _WasExpanded;
            }
            // Raises Changed under ChangedWasExpanded only when the value actually changes.
            // ChangeValue assigns through this same setter when the change is undone or redone.
            set
            {
                var oldVal = _WasExpanded;
                if (oldVal != value)
                {
                    _WasExpanded = value;
                    Changed(ChangedWasExpanded, 0, oldVal, NullRect, 0, value, NullRect);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this node is a valid target for insert tooltips.
        /// </summary>
        public bool Insertable
        {
            get
            {
                return _Insertable;
            }
            // Same pattern as WasExpanded: a Changed record under ChangedInsertable only on a real
            // change.
            set
            {
                var oldVal = _Insertable;
                if (oldVal != value)
                {
                    _Insertable = value;
                    Changed(ChangedInsertable, 0, oldVal, NullRect, 0, value, NullRect);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Color of the text shown on this tree node collection's Header.
        /// </summary>
        public Color HeaderColor
        {
            get
            {
                return _HeaderColor;
            }
            // Stores the colour and pushes it to the header label. Because Initializing is set
            // around the push, no change is recorded here, unlike the flags above.
            set
            {
                _HeaderColor = value;
                Initializing = true;
                Header.Label.TextColor = value;
                Initializing = false;
            }
        }

        public Color SecondaryColor
        {
            get
            {
                return _SecondaryColor;
            }
            set
            {
                _SecondaryColor = value;
                Initializing = true;
                Header.SecondaryLabel.TextColor = value;
                Initializing = false;
            }
        }

        public Font HeaderFont
        {
            get
            {
                return _HeaderFont;
            }
            // Sets Initializing on both this group and the header while the label font changes.
            // Both flags are then set to false, not restored to their earlier values.
            set
            {
                _HeaderFont = value;
                Initializing = true;
                Header.Initializing = true;
                Header.Label.Font = value;
                Initializing = false;
                Header.Initializing = false;
            }
        }

        public Font SecondaryFont
        {
            get
            {
                return _SecondaryFont;
            }
            // Same bracketing as HeaderFont, applied to the secondary label.
            set
            {
                _SecondaryFont = value;
                Initializing = true;
                Header.Initializing = true;
                Header.SecondaryLabel.Font = value;
                Initializing = false;
                Header.Initializing = false;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Header.ToolTipText;
            }
            // Only the group's Initializing is bracketed here; the header's flag is left as it is.
            set
            {
                Initializing = true;
                Header.ToolTipText = value;
                Initializing = false;
            }
        }

        public bool ShowLines
        {
            get
            {
                return _ShowLines;
            }
            // Raises Changed under ChangedShowLines on a real change. Paint reads the value to
            // decide whether to draw connector lines.
            set
            {
                var oldVal = _ShowLines;
                if (oldVal != value)
                {
                    _ShowLines = value;
                    Changed(ChangedShowLines, 0, oldVal, NullRect, 0, value, NullRect);
                }
            }
        }

        /// <summary>
        /// Controls whether the header counts as a row in counting, indexing, truncation and
        /// layout. When Init runs from the constructors this is still false, so ShowLines starts
        /// out false.
        /// </summary>
        public bool ShowHeader { get; set; }

        public float ChildIndentation
        {
            get
            {
                return _ChildIndentation;
            }
            // Negative values and unchanged values are ignored. The old and new floats travel in
            // the rectangle slots through MakeRect, which is why ChangeValue reads them back with
            // GetFloat.
            set
            {
                var oldVal = _ChildIndentation;
                if (oldVal != value && value >= 0)
                {
                    _ChildIndentation = value;
                    Changed(ChangedChildIndentation, 0, null, MakeRect(oldVal), 0, null, MakeRect(value));
                }
            }
        }

        /// <summary>
        /// Init adds the header first and Clear keeps index 0, so the header stays at index 0. The
        /// as-cast gives null if another object ever sits there.
        /// </summary>
        public GoTreeNode Header
        {
            get
            {
                return this[0] as GoTreeNode;
            }
        }

        public GoText Label
        {
            get
            {
                return Header?.Label;
            }
        }

        public GoText SecondaryLabel
        {
            get
            {
                return Header?.SecondaryLabel;
            }
        }

        /// <summary>
        /// The getter returns an empty string when there is no label, and the setter does nothing.
        /// The header's previous Initializing value is restored rather than reset to false.
        /// </summary>
        public string Text
        {
            get
            {
                return Label == null ? "" : Label.Text;
            }
            set
            {
                if (Label == null) return;
                var init = Header.Initializing;
                Header.Initializing = true;
                Label.Text = value;
                Header.Initializing = init;
            }
        }

        public string SecondarText
        {
            get
            {
                return SecondaryLabel == null ? "" : SecondaryLabel.Text;
            }
            // Mirrors Text for the secondary label, with the same restoration of the header's
            // Initializing flag.
            set
            {
                if (SecondaryLabel == null) return;
                var init = Header.Initializing;
                Header.Initializing = true;
                SecondaryLabel.Text = value;
                Header.Initializing = init;
            }
        }

        /// <summary>
        /// Yields lazily in child order. Nested collections are walked recursively, and every
        /// GoTreeNode child, including the header, contributes its own Links.
        /// </summary>
        internal IEnumerable<IGoLink> AllLinks
        {
            get
            {
                foreach (GoObject obj in this)
                {
                    var e = obj as GoTreeNodeCollection;
                    if (e != null)
                    {
                        foreach (IGoLink link in e.AllLinks)
                            yield return link;
                    }

                    if (obj is GoTreeNode)
                    {
                        foreach (IGoLink link in ((GoTreeNode)obj).Links)
                            yield return link;
                    }
                }
            }
        }

        /// <summary>
        /// Null when there is no header. Paint stops when it gets null here.
        /// </summary>
        public GoCollapsibleHandle Handle { get { return Header?.Handle; } }

        /// <summary>
        /// Null at the top of the nesting or when the parent is of another type. FindTopNode and
        /// LayoutChildren walk upward through this.
        /// </summary>
        public GoTreeNodeCollection ParentList { get { return Parent as GoTreeNodeCollection; } }

        public virtual bool IsExpanded
        {
            get
            {
                return _IsExpanded;
            }
            // A plain assignment with no Changed record. ExpandAllNodes and CollapseAllNodes are
            // the paths that record ChangedIsExpanded.
            set
            {
                _IsExpanded = value;
            }
        }


        /// <summary>
        /// Always reports true, and assignments are ignored.
        /// </summary>
        public virtual bool Collapsible /*not to be confused with Expanded, this does not refer to how expanded the tree is*/
        {
            get
            {
                return true;
            }
            set
            {
                //do nothing
            }
        }


        /// <summary>
        /// Returns true if this node was collapsed not because this node has been collapsed, but rather because its parent was collapsed.
        /// </summary>
        public bool IsCollapsedUnderParent { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Draws the child lines of the collection node.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="view"></param>
        public override void Paint(Graphics g, GoView view)
        {
            // After the base paint, draws an elbow for each visible child node that has a
            // StoredGoImage. Each elbow runs from the handle's bottom middle down, then right to
            // the image's middle left. Example: handle spot (10,20) and image spot (22,40) give
            // the points (10,20), (10,40), (22,40).
            base.Paint(g, view);
            if (ShowLines)
            {
                var handle = Handle;
                if (handle == null) return;

                if (ChildIndentation <= 0)
                    return;
                var pen = new Pen(Color.LightBlue, 0.1f) { DashStyle = DashStyle.Solid };
                var pnts = new PointF[3];
                pnts[0] = handle.GetSpotLocation(GoObject.MiddleBottom);
                foreach (GoObject obj in this)
                {
                    GoTreeNode node = obj as GoTreeNode;
                    if (node != null && node.Visible)
                    {
                        if (node.StoredGoImage != null)
                        {
                            pnts[2] = node.StoredGoImage.GetSpotLocation(GoObject.MiddleLeft);
                            pnts[1] = new PointF(pnts[0].X, pnts[2].Y);

                            g.DrawLines(pen, pnts);
                            // The next elbow starts at this child's Y, so the segments for
                            // successive children form one continuous vertical trunk.
                            pnts[0].Y = pnts[2].Y;
                        }
                    }
                }
                pen.Dispose();
            }
        }

        /// <summary>
        /// Propagates to the children.
        /// </summary>
        /// <param name="subhint"></param>
        /// <param name="oldI"></param>
        /// <param name="oldVal"></param>
        /// <param name="oldRect"></param>
        /// <param name="newI"></param>
        /// <param name="newVal"></param>
        /// <param name="newRect"></param>
        public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            // Because of this check, setters and builders that set Initializing produce no change
            // notification through base.Changed.
            if (this.Initializing) // only handle changes after initialization
                return;
            base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
        }

        /// <summary>
        /// Walks children in order. A nested collection's result is used only if positive, a
        /// GoTreeNode gives its Background width, and any other object gives its Width. Because the
        /// header GoTreeNode sits at index 0, its background width is normally what is returned. An
        /// empty walk gives -1.
        /// </summary>
        internal float FindItemWidth()
        {
            foreach (GoObject obj in this)
            {
                var childList = obj as GoTreeNodeCollection;
                if (childList != null)
                {
                    var sub = childList.FindItemWidth();
                    if (sub > 0)
                        return sub;
                    continue;
                }
                var node = obj as GoTreeNode;
                if (node != null)
                    return node.Background.Width;
                return obj.Width;
            }
            return -1;
        }

        /// <summary>
        /// Sums ChildIndentation for obj and each collection above it, stopping before a GoTree
        /// parent and skipping collections whose Text is "Layout". Example: a node inside A (12)
        /// inside B (12) under the tree gives 0 + 12 + 12 = 24.
        /// </summary>
        internal float FindTotalIndentation(GoObject obj)
        {
            var indentation = 0f;
            if (obj != null)
            {
                var list = obj as GoTreeNodeCollection;
                if (list != null && list.Text != "Layout")
                    // we don't want the indentation of the layout folder
                    indentation += list.ChildIndentation;
                var parent = obj.Parent;
                if (!(parent is GoTree))
                    indentation += FindTotalIndentation(parent);
            }
            return indentation;
        }

        /// <summary>
        /// Handles any changed undo values ("2-side" changed subhint values).
        /// </summary>
        /// <param name="e"></param>
        /// <param name="undo"></param>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // undo selects the old value and redo the new one. IsExpanded is restored into the
            // field directly, so undo flips the flag without rerunning the show and hide work of
            // Expand or Collapse.
            switch (e.SubHint)
            {
                case ChangedChildIndentation:
                    this.ChildIndentation = e.GetFloat(undo);
                    return;
                case ChangedIsExpanded:
                    _IsExpanded = (bool)e.GetValue(undo);
                    return;
                case ChangedWasExpanded:
                    this.WasExpanded = (bool)e.GetValue(undo);
                    return;
                case ChangedInsertable:
                    this.Insertable = (bool)e.GetValue(undo);
                    return;
                case ChangedShowLines:
                    this.ShowLines = (bool)e.GetValue(undo);
                    return;
                default:
                    base.ChangeValue(e, undo);
                    return;
            }
        }

        public PortDirection PortDirection
        {
            get
            {
                return _PortDirection;
            }
            // Writes straight to Header, so the header must already exist; Init guarantees this
            // after construction.
            set
            {
                _PortDirection = value;
                Header.PortDirection = value;
            }
        }

        public GoTree Tree
        {
            get
            {
                return _Tree;
            }
            // Init gives the header the Tree value while _Tree is still null. Setting Tree
            // afterwards, as AddNode does, is what reaches the header.
            set
            {
                _Tree = value;
                if (Header != null)
                    Header.Tree = value;
            }
        }

        /// <summary>
        /// Reads the Pair written by SaveViewState. A name mismatch aborts this whole subtree,
        /// while a node without Meta accepts any saved name. The first Expand fills the node so
        /// that nested collections exist before their states are applied. The second Expand returns
        /// at once if the first already left the node expanded.
        /// </summary>
        public void LoadViewState(object state)
        {
            if (state == null)
                return;
            var viewState = (Pair)state;
            if (viewState.First == null)
                return;
            var metaState = viewState.First as object[];
            var pathname = (string)metaState[_PathNameStateIndex];
            var expanded = (bool)metaState[_ExpandedStateIndex];
            if (Meta != null && Meta.Name != pathname)
                return;

            if (expanded)
                Expand();

            var childStates = viewState.Second as object[];
            List<IProvidesViewState> children = new List<IProvidesViewState>();
            foreach (GoObject obj in this)
            {
                if (obj is IProvidesViewState)
                    children.Add((IProvidesViewState)obj);
            }
            // Child states are matched by position, so a different child count skips restoring
            // them all, but the expansion already applied stays in place.
            if (childStates.Length != children.Count)
                return;
            for (var i = 0; i < childStates.Length; ++i)
                children[i].LoadViewState(childStates[i]);

            if (expanded)
                Expand();
        }

        /// <summary>
        /// Builds Pair(First = [Meta name or empty string, IsExpanded], Second = child states in
        /// child order) from children implementing IProvidesViewState. Example: an expanded
        /// collection named "Orders" with two nested collections gives Pair(["Orders", true],
        /// [state1, state2]).
        /// </summary>
        public object SaveViewState()
        {
            Pair state = new Pair();
            object[] viewState = new object[2];
            var metaState = Meta == null ? string.Empty : Meta.Name;
            viewState[_PathNameStateIndex] = metaState;
            viewState[_ExpandedStateIndex] = IsExpanded;
            state.First = viewState;

            List<object> childStates = new List<object>();
            foreach (GoObject obj in this)
            {
                if (obj is IProvidesViewState)
                    childStates.Add(((IProvidesViewState)obj).SaveViewState());
            }
            object[] copy = new object[childStates.Count];
            childStates.CopyTo(copy);
            state.Second = copy;
            return state;
        }


        /// <summary>
        /// Everything runs with Initializing set, so no change records or layouts happen while the
        /// header is built. The header comes from the virtual CreateTreeNode and is added first,
        /// which is what makes Header resolve to index 0.
        /// </summary>
        protected virtual void Init()
        {
            Initializing = true;
            Copyable = false;
            Deletable = false;
            Selectable = true;
            this.PickableBackground = false;

            this.TopLeftMargin = new SizeF(0, 0);
            this.BottomRightMargin = new SizeF(0, 0);

            ShowLines = ShowHeader;

            GoTreeNode header = CreateTreeNode();

            header.Tree = Tree;
            header.HeaderColor = Color.Green;
            header.Meta = Meta;
            header.Init(null, "", true);
            this.Add(header);
            // Registers the header under _HeaderName in the group's name table.
            this.AddChildName(_HeaderName, header);

            Initializing = false;
        }

        /// <summary>
        /// Used by the DebuggerDisplay attribute; returns "null" when there is no header.
        /// </summary>
        public string GetHeaderText()
        {
            return Header != null ? Header.GetHeaderText() : "null";
        }

        /// <summary>
        /// Removes everything except index 0, so the header survives. The objects are gathered into
        /// a list first because removing by index while counting up would shift later items into
        /// skipped positions.
        /// </summary>
        public override void Clear()
        {
            var toRemove = new List<GoObject>(); // this is a list of objects we will remove
            for (int i = 1; i < Count; i++)
                toRemove.Add(this[i]);

            foreach (GoObject obj in toRemove)
                this.Remove(obj);
        }

        /// <summary>
        /// Clear runs before the Adds, so running this again does not fail on duplicate keys. The
        /// new-element image is a ghosted form of the element image.
        /// </summary>
        private static void CreateImageList()
        {
            Images.Clear();
            Images.Add(ELEMENT_NAME, IconManager.GetImage(Localization.Localizable.Images.RuleElement16));
            Images.Add(NEW_ELEMENT_NAME, IconManager.GetImage(Localization.Localizable.Images.RuleElement16, ImageMode.Ghosted));
            Images.Add(OBJECT_NAME, IconManager.GetImage(Localization.Localizable.Images.RuleObject16));
            Images.Add("__Parent", IconManager.GetImage(Localization.Localizable.Images.RuleParentObject16));
            Images.Add(REF_OBJECT_NAME, IconManager.GetImage(Localization.Localizable.Images.RuleReferencedObject16));
            Images.Add(CHILD_OBJECT_NAME, IconManager.GetImage(Localization.Localizable.Images.RuleObjectCollection16));
        }
        #endregion

        #region IGoCollapsible Members

        /// <summary>
        /// Returns at once if already expanded. Fills the children on first use, then makes them
        /// visible through ExpandAllNodes. Unless updates are suspended or the node is
        /// initializing, it notifies the owning tree and marks the top node's bounds invalid. The
        /// node must sit under a GoTreeTopNode.
        /// </summary>
        public virtual void Expand()
        {
            if (IsExpanded)
                return;

            if (!IsFilled)
                FillNode();

            ExpandAllNodes();

            if (SuspendsUpdates || Initializing) return;
            ((FindTopNode().Parent as GoTree)).RaiseNodeExpanded();
            FindTopNode().InvalidBounds = true;
        }

        /// <summary>
        /// Returns the number of objects it touched: plus one for each nested collection, plus one
        /// for each GoTreeNode child including the header, plus whatever the reopened nested
        /// collections report. Example: header, two elements and one closed nested collection give
        /// 4. Returns 0 without changes if already expanded or never filled.
        /// </summary>
        public int ExpandAllNodes()
        {
            if (IsExpanded)
                return 0;

            if (!IsFilled)
                return 0;

            var affectedNodes = 0;
            foreach (GoObject obj in this)
            {
                var list = obj as GoTreeNodeCollection;
                if (list != null)
                {
                    // Only nested collections that were open when their parent collapsed are
                    // reopened. The others stay collapsed with just their header shown.
                    if (list.WasExpanded)
                    {
                        affectedNodes += list.ExpandAllNodes();
                        list.IsExpanded = true;
                    }
                    list.IsCollapsedUnderParent = false;
                    ++affectedNodes;
                    list.Header.Visible = true;
                    list.Header.IsCollapsed = false;
                }

                obj.Visible = true;
                obj.Printable = true;
                var node = obj as GoTreeNode;
                if (node != null)
                {
                    node.IsCollapsed = false;
                    ++affectedNodes;
                }
            }
            _IsExpanded = true;
            // The ChangedIsExpanded record is skipped while updates are suspended.
            if (!SuspendsUpdates)
                Changed(ChangedIsExpanded, 0, false, NullRect, 0, true, NullRect);

            return affectedNodes;
        }

        /// <summary>
        /// Follows ParentList upward until a GoTreeTopNode is found. Called on a collection, it
        /// checks the parent first, never the collection itself, so every collection that calls it
        /// must sit somewhere below a GoTreeTopNode.
        /// </summary>
        private GoTreeTopNode FindTopNode()
        {
            if (ParentList is GoTreeTopNode)
            {
                return ParentList as GoTreeTopNode;
            }
            else
            {
                return ParentList.FindTopNode();
            }
        }

        public virtual void Collapse()
        {
            // Delegates to the overload below with a non-recursive collapse.
            Collapse(false);
        }
        /// <summary>
        /// Returns if already collapsed. Otherwise it hides the children, lays out the parent list
        /// and then the top node again, and raises NodeCollapsed on the tree. Unlike Expand, this
        /// path does not check SuspendsUpdates or Initializing.
        /// </summary>
        public virtual void Collapse(bool recursive = false)
        {
            if (!IsExpanded) return;
            CollapseAllNodes(recursive);
            if (ParentList != null)
                ParentList.LayoutChildren(null);

            var top = FindTopNode();
            top.LayoutChildren(null, true);
            ((top.Parent as GoTree)).RaiseNodeCollapsed();
            FindTopNode().InvalidBounds = true;
        }

        /// <summary>
        /// Not guarded against repeat calls, since a second run would add the children again.
        /// Expand avoids that by checking IsFilled. Metas implementing INeedsExpanding load their
        /// own content first. WasExpanded is set so the first expansion counts as open.
        /// </summary>
        public void FillNode()
        {
            if (Meta is INeedsExpanding)
                ((INeedsExpanding)Meta).Expand();

            Header.Meta = Meta;
            if (Meta is ISupportsNodeSequence)
            {
                AddItemsInSequencedOrder((ISupportsNodeSequence)Meta);
            }
            else
            {
                AddItemsInStandardOrder(Meta);
            }

            IsFilled = true;
            WasExpanded = true;
        }

        /// <summary>
        /// Adds the meta's items in the order of Elements THEN Children/Referenced/Messages
        /// </summary>
        /// <param name="meta"></param>
        private void AddItemsInStandardOrder(IMetaObject meta)
        {
            // Elements come first, and only when ShowElements is set. Referenced objects, children
            // and messages follow.
            if (ShowElements)
            {
                AddElements(meta.Elements, meta, Images[ELEMENT_NAME]);
            }
            AddReferencedAndChildrenAndMessages(meta);
        }

        /// <summary>
        /// Adds the meta's sub-items according to their sequence ID (if one exists)
        /// NOTE: this is used for XML meta or EDI meta.
        /// </summary>
        /// <param name="meta"></param>
        private void AddItemsInSequencedOrder(ISupportsNodeSequence meta)
        {
            // Walks the meta's nodes, in alphabetical order when the tree is sorted. Object metas
            // become nested collections: Child when MaxOccurs is not 1 (for example 5), otherwise
            // Embedded. Collection elements become Child collections of their MultiInstanceMeta,
            // and other elements become leaf nodes. ShowElements is not consulted here, and no
            // "[New Element]" node is added.
            IList nodesSortedBySequence;
            if (Tree.IsSorted)
            {
                nodesSortedBySequence = meta.GetNodesSortedAlphabetically();
            }
            else
            {
                nodesSortedBySequence = meta.Nodes;
            }
            foreach (object metaNode in nodesSortedBySequence)
            {
                if (metaNode is IMetaObject)
                {
                    var memberType = Selmerel.Core.MemberType.Embedded;
                    if (metaNode is ISupportsCardinality && ((ISupportsCardinality)metaNode).MaxOccurs != 1)
                    {
                        memberType = Selmerel.Core.MemberType.Child;
                    }
					// The cast of meta holds because FillNode passes Meta, which is an
					// IMetaObject.
					AddNode((IMetaObject)meta, (IMetaObject)metaNode, memberType);
                }
                else if (metaNode is IMetaElement)
                {
                    if (metaNode is IMultipleInstanceElement && ((IMultipleInstanceElement)metaNode).IsCollection)
                    {
                        //creates child node
                        var element = (IMultipleInstanceElement)metaNode;
                        AddNode((IMetaObject)meta, element.MultiInstanceMeta, Selmerel.Core.MemberType.Child);
                    }
                    else
                    {
                        AddElement((IMetaObject)meta, Images[ELEMENT_NAME], (IMetaElement)metaNode, this.PortDirection);
                    }
                }
                else
                {
                    // Any node that is neither an object meta nor an element meta stops the fill
                    // with this exception, and IsFilled stays false.
                    throw new InvalidOperationException(
                        $"{metaNode} was not of type IMetaElement nor IMetaObject.  Only those two types are allowed.");
                }
            }
        }

        /// <summary>
        /// Raised with this collection as sender whenever one of its element nodes raises
        /// RecordNodeSelected.
        /// </summary>
        public event EventHandler<RecordNodeArgs> NodeSelected;

        /// <summary>
        /// When the tree is sorted, the list passed in is ignored and ruleMeta's sorted elements
        /// are used instead. After the real elements, one "[New Element]" node may be appended,
        /// subject to the checks below.
        /// </summary>
        protected void AddElements(IMetaElementList iRuleMetaElementList, IMetaObject ruleMeta, Image image)
        {
            ICollection collection;
            if (Tree.IsSorted)
            {
                collection = ruleMeta.GetElementsSorted();
            }
            else
            {
                collection = iRuleMetaElementList;
            }

            foreach (IMetaElement element in collection)
            {
                AddElement(ruleMeta, image, element, PortDirection);
            }

            var itemData = GetItemData();

            // The extra node needs all of these: the tree allows it, the item data is not shared,
            // it has inbound meta, and it can add an element at the header's object path.
            if (Tree.ShowNewElement
                && !itemData.IsShared
                && itemData.HasInboundMeta()
                && itemData is ICanAddElement
                && ((ICanAddElement)itemData).CanAddElement(Header.ObjectPath))
            {
                if (PortDirection.HasFlag(PortDirection.InComing) || PortDirection.HasFlag(PortDirection.Both))
                {
                    // The messages meta never gets a "[New Element]" node.
                    if (!(ruleMeta is MessagesMetaObject) && itemData.IsValidNode(Tree.GetParentObjectPath(ruleMeta)))
                    {
                        // Add the "[New Element]" node
                        var newElement = new MetaElement(ParameterConstants.SurroundedNew, DataType.String);
                        // The placeholder is always inbound, whatever this collection's own
                        // direction is.
                        AddElement(ruleMeta, Images[NEW_ELEMENT_NAME], newElement, Selmerel.TransferControls.PortDirection.InComing);
                    }
                }
            }
        }

        /// <summary>
        /// The top-level object must be either an IFlowNode or an IGoTreeNode whose Tree is a
        /// FlowTree. The second cast throws if it is neither.
        /// </summary>
        private IFlowItemData GetItemData()
        {
            if (base.TopLevelObject is IFlowNode)
                return ((IFlowNode)base.TopLevelObject).Item.ItemData;
            return ((FlowTree)((IGoTreeNode)base.TopLevelObject).Tree).ItemData;
        }

        /// <summary>
        /// With ShowKeysOnly, an element is dropped only if it carries key data, is not a primary
        /// key, is a DbLayoutFieldBase, and is not a foreign key. Example: a table's primary key
        /// and foreign key are kept, and a plain column is dropped. Elements without key data are
        /// kept.
        /// </summary>
        private void AddElement(IMetaObject ruleMeta, Image image, IMetaElement element, PortDirection direction)
        {
            if (ShowKeysOnly)
            {
                if (element is IMetaElementWithKey)
                {
                    var elementWithKey = element as IMetaElementWithKey;
                    if (!elementWithKey.IsPrimaryKey)
                    {
                        var fieldBase = element as DbLayoutFieldBase;
                        if (fieldBase != null)
                        {
                            if (!fieldBase.IsForeignKey)
                                return;
                        }
                    }

                }
            }

            var elementNode = CreateTreeNode();
            elementNode.Tree = Tree;

            // All visual attributes of the new leaf come from the renderer's display text for the
            // element.
            var text = TreeRenderer.GetDisplayText(element);
            elementNode.HeaderColor = text.Color;
            elementNode.Label.TextColor = text.Color;
            elementNode.Image = text.Image;
            elementNode.Text = text.Text;
            elementNode.SecondaryLabel.Text = text.DescriptionText;
            elementNode.HeaderFont = text.Font;
            elementNode.SecondaryLabel.Font = text.DescriptionFont;
            elementNode.SecondaryLabel.TextColor = text.DescriptionColor;
            elementNode.ToolTipText = text.Tooltip;

            elementNode.IsCollapsed = false;
            elementNode.Visible = true;
            elementNode.MetaElement = element;
            elementNode.PortDirection = direction;
            elementNode.Meta = ruleMeta;
            elementNode.Brush = null;
            elementNode.Pen = null;

            // Setting Initializing makes this group's LayoutChildren and Changed return early
            // while the node is added.
            Initializing = true;
            this.Add(elementNode);
            Initializing = false;
            elementNode.RecordNodeSelected += elementNode_RecordNodeSelected;
        }

        /// <summary>
        /// Creates the node to be used in this group. This should be overriden by subclasses as necessary.
        /// </summary>
        /// <returns></returns>
        protected virtual GoTreeNode CreateTreeNode()
        {
            return new GoTreeNode();
        }

        /// <summary>
        /// Factory used by AddNode. Because it is virtual, a derived collection can nest its own
        /// type.
        /// </summary>
        protected virtual GoTreeNodeCollection CreateNodeCollection(IMetaObject meta)
        {
            return new GoTreeNodeCollection(meta);
        }

        /// <summary>
        /// Referenced objects are always added as Embedded when present. Children are added as
        /// Child only with ShowChildren. The messages node needs ShowMessages and a direction
        /// exactly equal to OutGoing or Both.
        /// </summary>
        private void AddReferencedAndChildrenAndMessages(IMetaObject meta)
        {
            if (meta.Referenced != null)
            {
                IList referencedAlphabetically;
                if (Tree.IsSorted)
                {
                    referencedAlphabetically = meta.GetReferencedSorted();
                }
                else
                {
                    referencedAlphabetically = meta.Referenced;
                }
                for (int i = 0; i < referencedAlphabetically.Count; i++)
                {
                    AddNode(meta, (IMetaObject)referencedAlphabetically[i], Selmerel.Core.MemberType.Embedded);
                }
            }

            if (ShowChildren && meta.Children != null)
            {
                IList childrenAlphabetically;
                if (Tree.IsSorted)
                {
                    childrenAlphabetically = meta.GetChildrenSorted();
                }
                else
                {
                    childrenAlphabetically = meta.Children;
                }
                for (int i = 0; i < childrenAlphabetically.Count; i++)
                {
                    AddNode(meta, (IMetaObject)childrenAlphabetically[i], Selmerel.Core.MemberType.Child);
                }
            }

            if (this.ShowMessages && meta is IMetaObjectWithMessages)
            {
                if (this.PortDirection == PortDirection.OutGoing || this.PortDirection == PortDirection.Both)
                {
                    AddNode(meta, ((IMetaObjectWithMessages)meta).Messages, Selmerel.Core.MemberType.Embedded);
                }
            }
        }

        /// <summary>
        /// Builds one nested collection with the Initializing state saved, set and then restored,
        /// so nothing lays out during the build. The new child starts collapsed and unfilled, with
        /// no expand handle, and is sized to the tree width.
        /// </summary>
        protected virtual void AddNode(IMetaObject meta, IMetaObject subObject, Selmerel.Core.MemberType memberType)
        {

            var isInitializingCached = Initializing;
            Initializing = true; // to prevent text overlaps
            var list = CreateNodeCollection(subObject);
            list.Tree = Tree;
            list.MemberType = memberType;
            var text = TreeRenderer.GetDisplayText(subObject, memberType);
            list.Image = text.Image;
            list.ShowChildren = this.ShowChildren;
            list.ShowElements = this.ShowElements;
            list.ShowKeysOnly = this.ShowKeysOnly;
            list.ShowParents = this.ShowParents;
            list.Handle.Style = GoCollapsibleHandleStyle.None; // default is not to show collapse/expand handles on headers
            list.Text = text.Text;
            list.SecondarText = text.DescriptionText;
            list.HeaderColor = text.Color;
            list.SecondaryColor = text.DescriptionColor;
            list.HeaderFont = text.Font;
            list.SecondaryFont = text.DescriptionFont;
            list.ToolTipText = text.Tooltip;
            // Because IsFilled is also still false, the first Expand on this child fills it.
            list.IsExpanded = false; // not visible initially
            list.Visible = true;
            list.ShowHeader = true;

            this.Add(list);
            // The width is set after Add, while Initializing is still true, so the resize does not
            // trigger layout.
            list.Width = Tree.TreeSize.Width;

            Initializing = isInitializingCached;

        }

        private void elementNode_RecordNodeSelected(object sender, RecordNodeArgs e)
        {
            // Forwards the element node's selection with this collection as the sender.
            if (NodeSelected != null) NodeSelected(this, e);
        }


        /// <summary>
        /// Collapses all the tree nodes recursively.
        /// </summary>
        /// <returns> Returns the number of affected nodes.</returns>
        public int CollapseAllNodes(bool recursiveCollapse = false)
        {
            // For a recursive collapse, an already closed collection still walks its children, so
            // deeper open collections close and get WasExpanded cleared. It still reports 0.
            if (!IsExpanded)
            {
                if (recursiveCollapse)
                    CollapseList(true, 0, Header);
                return 0;
            }

            // Before filling, only the header exists, so clearing the flag is enough.
            if (!IsFilled)
            {
                _IsExpanded = false;
                return 0;
            }

            var affectedNodes = 0;
            var hdr = (GoObject)Header;

            affectedNodes = CollapseList(recursiveCollapse, affectedNodes, hdr);

            _IsExpanded = false;
            // Recorded even while updates are suspended, unlike the ExpandAllNodes record.
            Changed(ChangedIsExpanded, 0, true, NullRect, 0, false, NullRect);

            return affectedNodes;
        }

        /// <summary>
        /// Hides every child except hdr and returns the running count passed in plus what it
        /// touched, counted the same way as ExpandAllNodes. Example: a non-recursive collapse over
        /// an open nested collection sets its WasExpanded to true, so the next expand reopens it. A
        /// recursive collapse sets it to false, so it stays closed.
        /// </summary>
        int CollapseList(bool recursiveCollapse, int affectedNodes, GoObject hdr)
        {
            foreach (GoObject obj in this)
            {
                if (obj != hdr)
                {
                    var list = obj as GoTreeNodeCollection;
                    if (list != null)
                    {
                        // WasExpanded is captured before the recursive call, which clears the
                        // nested collection's IsExpanded.
                        list.WasExpanded = !recursiveCollapse && list.IsExpanded;
                        affectedNodes += list.CollapseAllNodes(recursiveCollapse);
                        list.IsExpanded = false;
                        list.IsCollapsedUnderParent = true;
                        ++affectedNodes;
                        list.Header.Visible = false;
                        list.Header.IsCollapsed = true;
                    }
                    obj.Visible = false;
                    obj.Printable = false;
                    var node = obj as GoTreeNode;
                    if (node != null)
                    {
                        node.IsCollapsed = true;
                        ++affectedNodes;
                    }
                }
            }
            return affectedNodes;
        }
        /// <summary>
        /// Counts the nodes in the tree
        /// </summary>
        /// <returns>count of visible nodes</returns>
        public int GetFlattenedVisibleNodesCount(bool includeAll)
        {
            int flattenedCount = 0;
            foreach (GoObject obj in this)
            {
                if (obj is GoTreeNodeCollection && !((GoTreeNodeCollection)obj).IsExpanded)
                {
                    if ((includeAll || obj.Visible || !((GoTreeNodeCollection)obj).IsCollapsedUnderParent))
                        flattenedCount++;
                }
                else if (obj is GoTreeNode)
                {
                    if (!((GoTreeNode)obj).IsCollapsed && (includeAll || obj.Visible) && (ShowHeader || obj != this.Header))
                        flattenedCount++; // don't count this collection if it's collapsed
                }
                else if (obj is GoTreeNodeCollection)
                {
                    flattenedCount += ((GoTreeNodeCollection)obj).GetFlattenedVisibleNodesCount(includeAll);
                }
            }
            return flattenedCount;
        }

        /// <summary>
        /// Counts every GoTreeNode at every depth, headers included, regardless of visibility or
        /// collapse. Example: header and two elements, plus a nested header and one element, give
        /// 5.
        /// </summary>
        public int GetFlattenedNodesCount()
        {
            int flattenedCount = 0;
            foreach (GoObject obj in this)
            {
                if (obj is GoTreeNodeCollection)
                {
                    flattenedCount += ((GoTreeNodeCollection)obj).GetFlattenedNodesCount();
                }
                else if (obj is GoTreeNode)
                {
                    flattenedCount++;
                }
            }
            return flattenedCount;
        }

        /// <summary>
        /// Only ever sets Visible to true and never hides anything. The header is shown only with
        /// ShowHeader set and when its collection is not collapsed under a parent. Other nodes are
        /// shown only when not collapsed, unless includeCollapsed is set. Initializing is set to
        /// false at the end rather than restored.
        /// </summary>
        public void MakeAllNodesVisible(bool includeCollapsed)
        {
            this.Initializing = true;
            foreach (GoObject obj in this)
            {
                if (obj is GoTreeNode)
                {
                    if ((includeCollapsed || !((GoTreeNode)obj).IsCollapsed || obj == this.Header)
                        && (this.ShowHeader || obj != this.Header)
                        && (obj != this.Header || obj.Parent == null || !(obj.Parent is GoTreeNodeCollection) || !((GoTreeNodeCollection)obj.Parent).IsCollapsedUnderParent)
                        )
                        obj.Visible = true;
                }
                else if (obj is GoTreeNodeCollection)
                {
                    ((GoTreeNodeCollection)obj).MakeAllNodesVisible(includeCollapsed);
                    if (!((GoTreeNodeCollection)obj).IsCollapsedUnderParent)
                        obj.Visible = true;
                }
            }
            this.Initializing = false;
        }

        /// <summary>
        /// Hides every child at every depth, the header included, with Initializing set on each
        /// collection while it works.
        /// </summary>
        public void MakeAllNodesInvisible()
        {
            this.Initializing = true;
            foreach (GoObject obj in this)
            {
                obj.Visible = false;
                if (obj is GoTreeNodeCollection)
                {
                    ((GoTreeNodeCollection)obj).MakeAllNodesInvisible();
                }
            }
            this.Initializing = false;
        }


        #endregion

        #region Painting and Layout

        /// <summary>
        /// The most-derived layout capability that arranges the child objects.
        /// </summary>
        /// <param name="childchanged"></param>
        public override void LayoutChildren(GoObject childchanged)
        {
            // After the base layout, asks the parent list to lay out this collection's slot again.
            // _ItemHeight is an absolute bottom Y, so the height given is _ItemHeight minus
            // Location.Y. Example: with Location.Y at 100 and _ItemHeight at 180, the height is
            // 80.
            if (Initializing)
                return;

            base.LayoutChildren(childchanged);

            if (ParentList != null)
                ParentList.LayoutItem(ParentList.IndexOf(this),
                    new RectangleF(Location, new SizeF(Width, _ItemHeight - Location.Y)));
        }

        /// <summary>
        /// Returns the bottom Y of item i in document coordinates, and 0 for a cell with zero X or
        /// width, which counts as not yet placed. Tree nodes are positioned and then force-laid
        /// out. Nested collections are moved and sized to the cell, stacked through LayoutItems,
        /// then passed to the base with their measured height.
        /// </summary>
        public override float LayoutItem(int i, RectangleF cell)
        {
            if (cell.X == 0)
                return 0f;
            if (cell.Width == 0)
                return 0f;
            Initializing = true;

            var item = this[i];
            var itemY = 0f;
            if (item is GoTreeNode)
            {
                // A hidden node in a vertical list is parked just above the cell and takes no
                // space. Example: with cell.Y at 200 and height 16, it goes to Y 184 and 200 is
                // returned, so the next item starts at 200.
                if (item != null && Orientation == Orientation.Vertical && !item.Visible)
                {
                    item.Position = new PointF(cell.X, cell.Y - item.Height);
                    itemY = cell.Y;
                }
                else
                {
                    itemY = base.LayoutItem(i, cell);

                }
                ForceLayoutChild((GoTreeNode)item);
            }
            else
            {
                this[i].Initializing = true;
                this[i].Location = new PointF(cell.X, cell.Y);
                this[i].Width = cell.Width;
                this[i].Height = cell.Height;
                this[i].Initializing = false;
                // The condition reduces to not scrolling or visible. While scrolling, a hidden
                // nested collection is not stacked and itemY stays 0.
                if (!_IsScrolling || this[i].Visible && _IsScrolling)
                {
                    itemY = ((GoTreeNodeCollection)item).LayoutItems(cell);
                }
                base.LayoutItem(i, new RectangleF(this[i].Location, new SizeF(this[i].Width, itemY - cell.Y)));
            }
            Initializing = false;

            _ItemHeight = itemY;
            return itemY;
        }
        /// <summary>
        /// Enables layout on the node only for this call and disables it again, so the node lays
        /// out its parts only when its parent list places it. While scrolling, the node's own
        /// layout is skipped.
        /// </summary>
        private void ForceLayoutChild(GoTreeNode item)
        {
            item.CanLayout = true;
            if (!_IsScrolling)
            {
                item.LayoutChildren(null);
            }
            item.CanLayout = false;
        }

        /// <summary>
        /// Bottom Y of the item laid out most recently by LayoutItem, read by LayoutChildren.
        /// </summary>
        float _ItemHeight;

        /// <summary>
        /// Stacks the children vertically from the cell's top left plus margins. The width is the
        /// larger of the tree width and the widest visible node. Each item's height is its own
        /// height, or CalculateTotalHeight(false) for nested collections. Returns the final bottom
        /// Y, or 0 for a cell at X 0.
        /// </summary>
        public float LayoutItems(RectangleF cell)
        {
            if (cell.X == 0)
                return 0f;

            SizeF totalMargin = TopLeftMargin;

            float w = Spacing;
            float bottomY;
            if (LinePen != null)
                w = Math.Max(LinePenWidth, w);

            var xLeft = cell.Left;
            var yTop = cell.Top;
            var myWidth = (FindTopNode().Parent as GoTree).TreeSize.Width;
            if (LinePen != null)
                w = Math.Max(LinePenWidth, w);
            foreach (GoObject obj in this)
            {
                if (obj != null && obj is GoTreeNode && obj.Visible)
                    myWidth = Math.Max(myWidth, obj.Width);
            }
            xLeft = xLeft + totalMargin.Width;
            bottomY = yTop + totalMargin.Height;

            for (int i = 0; i < Count; i++)
            {

                // The header is hidden before its own placement when ShowHeader is false, so
                // LayoutItem parks it and it takes no room.
                if (ShowHeader == false && this[i] == this.Header)
                {
                    this[i].Visible = false;
                }
                var y = bottomY;
                var height = 0f;
                if (this[i] is GoTreeNode)
                    height = this[i].Height;
                else
                    height = ((GoTreeNodeCollection)this[i]).CalculateTotalHeight(false);

                if (height >= 0)
                    bottomY = Math.Max(bottomY, LayoutItem(i, new RectangleF(xLeft, bottomY, myWidth, height)));



                // The gap w is added only when an item pushed bottomY down. Example: a parked
                // hidden node returns the same Y, so no gap is added after it.
                if (bottomY > y)
                    bottomY += w;
            }

            // Marks the group's bounds for recalculation after moving its children.
            InvalidBounds = true;
            return bottomY;
        }

        #endregion


        /// <summary>
        /// Fits the children into height pixels, top down, and returns the height used. Nodes that
        /// do not fit are hidden, and nested collections that do not fit are truncated recursively
        /// into the space left. Later, smaller items can still fit. Example: ShowHeader set, header
        /// 16, then nodes of 16 against 40 give 16, 32, then the third node is hidden; the result
        /// is 32.
        /// </summary>
        public float SetTruncatedHeight(float height)
        {
            Initializing = true;
            var usedUpHeight = 0f;
            this.TopIndex = 0;

            // Initializing set at the top is cleared again at the end of MakeAllNodesInvisible, so
            // this early return does not leave it set.
            if (height <= 0)
            {
                // This means we have no room to display.
                MakeAllNodesInvisible();
                
                return 0;
            }

            Initializing = false;

            for (int i = 0; i < Count; i++)
            {
                GoObject groupobj = this[i];

                float groupheight = 0f;
                if (groupobj is GoTreeNode)
                {
                    // Parsed as (IsHeader and ShowHeader) or i > 0, so every non-header child uses
                    // its height. A header only does so when ShowHeader is set, otherwise it
                    // counts as 0.
                    if (((GoTreeNode) groupobj).IsHeader && ShowHeader || i > 0)
                        groupheight = groupobj.Height;
                }
                else
                    groupheight = (groupobj as GoTreeNodeCollection).CalculateTotalHeight(true);

                if (groupheight + usedUpHeight > height)
                {
                    if (groupobj is GoTreeNode)
                        groupobj.Visible = false;
                    else
                        usedUpHeight += (groupobj as GoTreeNodeCollection).SetTruncatedHeight(height - usedUpHeight);
                }
                else
                {
                    if (groupobj is GoTreeNode)
                        groupobj.Visible = true;
                    else
                        (groupobj as GoTreeNodeCollection).MakeAllNodesVisible(false);
                    usedUpHeight += groupheight;
                }
            }
            return usedUpHeight;
        }

        /// <summary>
        /// Sums the heights of the non-collapsed nodes; collapsed collections count with their header only.
        /// </summary>
        public float CalculateTotalHeight(bool includeAllNodes)
        {
            var totalHeight = 0f;
            for (int i = 0; i < Count; i++)
            {
                if (this[i] is GoTreeNode)
                {
                    var node = this[i] as GoTreeNode;
                    // With includeAllNodes, hidden nodes that are not collapsed still count.
                    // Collapsed nodes never count.
                    if (!node.IsCollapsed && (includeAllNodes || node.Visible))
                        totalHeight += this[i].Height;
                }
                else
                {
                    var list = this[i] as GoTreeNodeCollection;
                    // Collections hidden under a collapsed parent add nothing. Closed ones add
                    // their header height, and open ones add their contents recursively. Example:
                    // a closed 16-high header plus two 16-high element nodes gives 48.
                    if (!list.IsCollapsedUnderParent)
                    {
                        if (!list.IsExpanded)
                            totalHeight += list.Header.Height;
                        else
                            totalHeight += list.CalculateTotalHeight(includeAllNodes);
                    }
                }
            }
            return totalHeight;
        }

        /// <summary>
        /// Finds the row at a zero-based position in display order. The ref counter is decremented
        /// across the recursion, so after a nested list misses, the remaining count carries on to
        /// later siblings. Example: with a shown header and two elements, position 2 returns the
        /// second element. Returns null past the end.
        /// </summary>
        internal GoTreeNode GetviewableNode(ref int viewableNodeindex)
        {
            GoTreeNode found = null;
            for (int i = 0; i < Count; i++)
            {
                if (this[i] is GoTreeNode)
                {
                    var node = this[i] as GoTreeNode;
                    if ((this[i] != Header || ShowHeader) && !node.IsCollapsed)
                    {
                        if (viewableNodeindex == 0)
                            return node;
                        viewableNodeindex--;
                    }
                }
                else
                {
                    var list = this[i] as GoTreeNodeCollection;
                    if (!list.IsCollapsedUnderParent)
                    {
                        if (!list.IsExpanded)
                        {
                            if (viewableNodeindex == 0)
                                return list.Header;
                            viewableNodeindex--;
                        }
                        else
                        {
                            found = list.GetviewableNode(ref viewableNodeindex);
                            if (found != null)
                                return found;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Inverse of GetviewableNode: the number of rows before node in this collection. When
        /// found, the flag is set and the caller stops adding. When not found, the row count of the
        /// whole collection comes back, which the parent uses as an offset.
        /// </summary>
        internal int GetviewableNodeIndex(GoTreeNode node, ref bool found)
        {
            int index = 0;
            for (int i = 0; i < Count; i++)
            {
                if (this[i] is GoTreeNode)
                {
                    var treeNode = this[i] as GoTreeNode;
                    if ((this[i] != Header || ShowHeader) && !treeNode.IsCollapsed)
                    {
                        if (treeNode == node)
                        {
                            found = true;
                            return index;
                        }
                        index++;
                    }
                }
                else
                {
                    var list = this[i] as GoTreeNodeCollection;
                    if (!list.IsCollapsedUnderParent)
                    {
                        if (!list.IsExpanded)
                        {
                            if (list.Header == node)
                            {
                                found = true;
                                return index;
                            }
                            index++;
                        }
                        else
                        {
                            index += list.GetviewableNodeIndex(node, ref found);
                            if (found)
                                break;
                        }
                    }
                }
            }
            return index;
        }

        #region Scrolling

        /// <summary>
        /// Skips scrollUnits rows from the top, then fills up to max pixels with the rows after
        /// them, returning the pixels used. A negative max hides everything, this collection
        /// included. A negative scrollUnits skips the loop entirely and returns 0 with nothing
        /// changed. Hidden children are passed over without using units or space.
        /// </summary>
        public float ManageScroll(int scrollUnits, float max)
        {
            if (max < 0)
            {
                this.MakeAllNodesInvisible();
                this.Visible = false;
                return 0;
            }
            float spacing = Spacing;
            if (LinePen != null)
                spacing = Math.Max(LinePenWidth, spacing);
            var usedupwidth = 0f;
            if (scrollUnits >= 0) // forward
            {
                usedupwidth = 0;
                for (int index = 0; index < this.Count; index++)
                {
                    var obj = this[index];
                    float objheight = 0;
                    if (!obj.Visible) continue;
                    if (obj is GoTreeNode)
                        objheight = GetChildHeight((GoTreeNode)obj);
                    else
                        objheight = ((GoTreeNodeCollection)obj).CalculateTotalHeight(true);
                    // While units remain, each leaf hides one row and uses one unit. A nested
                    // collection scrolls recursively and uses as many units as its skipped height
                    // divided by its header height, rounded.
                    if (scrollUnits > 0) // forward, not max!
                    {
                        if (obj is GoTreeNode)
                        {
                            obj.Visible = false;
                            scrollUnits--;
                        }
                        else
                        {
                            var forwardHeight = 0f;
                            // Example: 3 units, header height 16 and a collection 80 high give 48
                            // < 80, so forwardHeight = min(80 - 48, room left) = 32. The nested
                            // call gets (3, 32), then units drop by round((80 - 32) / 16) = 3.
                            // When units cover the whole collection, forwardHeight stays 0.
                            if (scrollUnits * ((GoTreeNodeCollection)obj).Header.Height < objheight)
                                forwardHeight = Math.Min(objheight - (scrollUnits * 16), max - (usedupwidth + spacing));
                            var truncatedHeight = ((GoTreeNodeCollection)obj).ManageScroll(scrollUnits,
                                forwardHeight);
                            // If nothing was shown, the whole collection's height in rows is taken
                            // off the units, which may leave them negative. A negative count also
                            // moves the loop into the fill phase.
                            if (truncatedHeight == 0)
                                scrollUnits -=
                                    (int)
                                        Math.Round(((GoTreeNodeCollection)obj).CalculateTotalHeight(true) /
                                                   ((GoTreeNodeCollection)obj).Header.Height);
                            else
                                scrollUnits -=
                                    (int)
                                        Math.Round((((GoTreeNodeCollection)obj).CalculateTotalHeight(true) -
                                                    forwardHeight) /
                                                   ((GoTreeNodeCollection)obj).Header.Height);

                            usedupwidth += truncatedHeight;
                        }
                    }
                    else
                    {
                        // Fill phase after the skipped rows. This is the same fit-or-truncate rule
                        // as SetTruncatedHeight, with spacing counted in the fit test but not
                        // added to the height used.
                        if (usedupwidth + spacing + objheight > max)
                        {
                            if ((obj is GoTreeNode))
                                obj.Visible = false;
                            else
                                usedupwidth += ((GoTreeNodeCollection)obj).SetTruncatedHeight(max - (usedupwidth + spacing));
                        }
                        else
                        {
                            if ((obj is GoTreeNode))
                                obj.Visible = true;
                            else
                                ((GoTreeNodeCollection)obj).MakeAllNodesVisible(false);
                            usedupwidth += objheight;
                        }
                    }
                }
            }
            return usedupwidth;
        }

        /// <summary>
        /// Every leaf row is taken as 16 pixels, matching the literal 16 in the forward-scroll
        /// calculation.
        /// </summary>
        protected static float GetChildHeight(GoTreeNode node)
        {
            return 16;
        }
        #endregion
    }
}
