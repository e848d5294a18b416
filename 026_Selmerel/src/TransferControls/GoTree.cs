/*
 * Shows a collapsible, scrollable tree of meta objects and their elements as a single
 * Northwoods.Go node, built from the entries of a NetContext. Initialize must run first: it adds
 * the top node under the child name "TopNode" (which List looks up) and a hidden scroll bar
 * wrapped by a ScrollManager, and layout, building and scrolling all work through these. Setting
 * NetContext rebuilds the tree, one collection per context entry, or clears it when set to null.
 * Navigation moves by sibling index inside parent collections, and scrolling stores a row index
 * that is pushed to the top node inside a document transaction. Selection color changes are
 * recorded through Changed and replayed by ChangeValue for undo and redo.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    [Serializable]
    public class GoTree : GoNode, IScrollableTree, IProvidesViewState
    {
        private NetContext _NetContext;
        private SizeF _TreeSize;
        public float BorderMargin = 5;
        /// <summary>
        /// Null until Initialize runs; LayoutChildren dereferences it once Initializing is false,
        /// so layout must not happen before Initialize completes.
        /// </summary>
        internal ScrollManager scrollManager;
        private bool _ShowHeader = false;
        /// <summary>
        /// Keys under which CreateImageList stores icons; OBJECT_NAME and ELEMENT_NAME are also
        /// re-applied to image slots 1 and 0.
        /// </summary>
        protected const string ELEMENT_NAME = "Column";
        protected const string OBJECT_NAME = "Table";
        protected const string REF_OBJECT_NAME = "Ref";
        protected const string CHILD_OBJECT_NAME = "Child";
        private ImageList imageList;

        private int _topNodeIndex;
        /// <summary>
        /// Sub-hint identifiers passed to Changed by the color setters and matched again in
        /// ChangeValue, so each must stay distinct from other sub-hints this object reports.
        /// </summary>
        public const int ChangedSelectionTextColor = 13751;
        public const int ChangedSelectionColor = 13753;

        //Color Properties
        private Color _SelectionColor = SystemColors.Highlight;
        private Color _SelectionTextColor = SystemColors.HighlightText;

        /// <summary>
        /// The tree node itself is fixed in place: it cannot be selected, resized, moved or
        /// rescaled, and all four Show flags except ShowKeysOnly start true.
        /// </summary>
        public GoTree()
        {
            Selectable = false;
            Resizable = false;
            Movable = false;
            AutoRescales = false;

            ShowElements = true;
            ShowParents = true;
            ShowChildren = true;
            ShowNewElement = true;
        }

        public bool ShowMessage { get; set; }
        public ITreeRenderer TreeRenderer { get; set; }

        public SizeF TreeSize
        {
            get { return _TreeSize; }
            // Also resizes the top node when it exists, and ContainerHeight divides this height by
            // a row height, so a zero height yields zero visible rows.
            set
            {
                _TreeSize = value;
                if (List != null)
                    List.Size = value;
            }
        }

        public Image Image
        {
            // Requires Initialize to have created the top node, because List is null before then.
            set { (List as GoTreeTopNode).Image = value; }
        }

        public override GoObject SelectionObject
        {
            // Selection handles are drawn around the top node rather than around this outer node.
            get { return List; }
        }

        public virtual PortDirection PortDirection { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NetContext NetContext
        {
            get { return _NetContext; }
            // Assigning a context rebuilds all content and re-lays out immediately; assigning null
            // empties the top node. Both paths require Initialize to have run.
            set
            {
                _NetContext = value;
                if (value != null)
                {
                    BuildTree();
                    LayoutChildren(null);

                }
                else
                {
                    ClearTree();

                }
            }
        }

        public IMetaObject Meta { get; set; }

        public string HeaderText { get; set; }

        public GoTreeNodeCollection List
        {
            // Resolved by child name on each access, so it is null before Initialize adds any
            // child.
            get { return (Count > 0) ? this["TopNode"] as GoTreeNodeCollection : null; }
        }

        public Color SelectionColor
        {
            get { return _SelectionColor; }
            set
            {
                // The old value is captured before assignment so Changed can record both sides for
                // undo; assigning an equal color records nothing.
                Color current = _SelectionColor;

                if (current != value)
                {
                    _SelectionColor = value;
                    Changed(ChangedSelectionColor, 0, current, GoObject.NullRect, 0, value, GoObject.NullRect);
                }
            }
        }

        public Color SelectionTextColor
        {
            get { return _SelectionTextColor; }
            set
            {
                Color current = _SelectionTextColor;

                if (current != value)
                {
                    _SelectionTextColor = value;
                    Changed(ChangedSelectionTextColor, 0, current, GoObject.NullRect, 0, value, GoObject.NullRect);
                }
            }
        }

        public bool ShowElements { get; set; }

        public bool ShowKeysOnly { get; set; }

        public bool ShowNewElement { get; set; }

        public bool HideMappingPorts { get; set; }

        public bool ShowChildren { get; set; }

        public bool ShowParents { get; set; }

        public bool ShowHeader
        {
            get { return _ShowHeader; }
            set { _ShowHeader = value; }
        }

        public Color HeaderColor { get; set; }

        public void Initialize()
        {
            // Initializing stays true while children are added so LayoutChildren returns early,
            // since scrollManager does not exist until after the scroll bar is added.
            Initializing = true;
            GoObject tn = CreateTopNode();
            Add(tn);
            AddChildName("TopNode", tn);

            GoScrollBar sb = new GoScrollBar(this);
            sb.Selectable = false;
            sb.Visible = false;

            Add(sb);
            AddChildName("scrollBar", sb);

            scrollManager = new ScrollManager(this, sb);

            CreateImageList();

            Initializing = false;
        }

        public event EventHandler<RecordNodeArgs> NodeSelected;

        /// <summary>
        /// Builds five 32-bit icons keyed by name; SetKeyName then sets the names of slots 0 and 1
        /// to the keys they were already added with.
        /// </summary>
        protected virtual void CreateImageList()
        {
            imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.Images.Add(ELEMENT_NAME, IconManager.GetImage("RuleElement16"));
            imageList.Images.Add(OBJECT_NAME, IconManager.GetImage("RuleObject16"));
            imageList.Images.Add("__Parent", IconManager.GetImage("RuleParentObject16"));
            imageList.Images.Add(REF_OBJECT_NAME, IconManager.GetImage("RuleReferencedObject16"));
            imageList.Images.Add(CHILD_OBJECT_NAME, IconManager.GetImage("RuleObjectCollection16"));

            imageList.Images.SetKeyName(0, ELEMENT_NAME);
            imageList.Images.SetKeyName(1, OBJECT_NAME);
        }

        public GoTreeNode GetNode(IMetaElement metaElement, TreeSearchType searchType = TreeSearchType.NotSpecified)
        {
            return GetNode(metaElement.Name, List, searchType);
        }

        public GoTreeNode GetNode(string metaElementName, TreeSearchType searchType = TreeSearchType.NotSpecified)
        {
            return GetNode(metaElementName, List, searchType);
        }

        /// <summary>
        /// A null or empty path returns null without searching; otherwise the string is turned into
        /// an ObjectPath, which subclasses may shape by search type, and the search starts at its
        /// first segment.
        /// </summary>
        private GoTreeNode GetNode(string entityPath, GoTreeNodeCollection list, TreeSearchType searchType = TreeSearchType.NotSpecified)
        {
            if (string.IsNullOrEmpty(entityPath))
                return null;

            var objectPath = CreateObjectSearchPath(entityPath, searchType);

            return GetNode(objectPath, list, 0);
        }

        /// <summary>
        /// We need to have an ObjectPath created every time we search a node; but this depends on the search type.
        /// </summary>
        protected virtual ObjectPath CreateObjectSearchPath(string entityPath, TreeSearchType searchType = TreeSearchType.NotSpecified)
        {
            return new ObjectPath(entityPath);
        }

        /// <summary>
        /// Walks the path one segment per level. On each level before the last, it follows the
        /// first collection whose Meta.Name matches that segment, expanding it first if its
        /// children are not filled yet, and gives up with null if none matches. On the last
        /// segment, it returns an element whose MetaElement.Name matches, or, when getObject is
        /// set, a node whose Meta.Name matches. For example, "Order.Lines.Qty" goes through
        /// collection Order, then Lines, then returns element Qty.
        /// </summary>
        private GoTreeNode GetNode(ObjectPath objectPath, GoTreeNodeCollection list, int startAt = 0, bool getObject = false)
        {
            if (objectPath.Count == 0)
                return null;

            if (objectPath.Count - 1 == startAt)
            {
                foreach (var obj in list)
                {
                    var element = obj as GoTreeNode;
                    if (element != null)
                    {
                        if (element.MetaElement != null
                            && element.MetaElement.Name == objectPath[startAt].Name)
                        {
                            return element;
                        }

                        if (!getObject || element.Meta == null || element.Meta.Name != objectPath[startAt].Name)
                            continue;

                        return element;
                    }

                    // A collection named like the last segment is searched again at the same level
                    // with getObject set, so a node describing that object can be returned instead
                    // of the collection itself.
                    if (obj is GoTreeNodeCollection && ((GoTreeNodeCollection)obj).Meta.Name == objectPath[startAt].Name)
                    {
                        return GetNode(objectPath, obj as GoTreeNodeCollection, startAt, true);
                    }
                }
                return null;
            }


            foreach (var obj in list)
            {
                var node = obj as GoTreeNodeCollection;
                if (node == null)
                    continue;

                if (node.Meta.Name != objectPath[startAt].Name)
                    continue;

                // Expanding creates the missing child nodes. Updates are suspended and
                // Initializing is set during the expand so no redraw or layout happens in the
                // middle of a search, and both flags are restored afterwards.
                if (!node.IsFilled)
                {
                    bool oldUpdates = node.SuspendsUpdates;
                    bool oldInit = node.Initializing;
                    node.SuspendsUpdates = true;
                    node.Initializing = true;

                    node.Expand();

                    node.SuspendsUpdates = oldUpdates;
                    node.Initializing = oldInit;
                }

                return GetNode(objectPath, node, startAt + 1);

            }

            return null;
        }

        /// <summary>
        /// Builds a dotted path from the object chain plus the element name, e.g. object Lines
        /// under Order with element Qty gives "Order.Lines.Qty"; a null element gives an empty
        /// string.
        /// </summary>
        private string GetNodePath(IMetaElement metaElement, IMetaObject metaObject)
        {
            if (metaElement == null)
                return string.Empty;

            string metaObjectPath = GetNodePath(metaObject);

            if (!string.IsNullOrEmpty(metaObjectPath))
                metaObjectPath += ".";

            metaObjectPath += metaElement.Name;

            return metaObjectPath;
        }

        private string GetNodePath(IMetaObject metaObject)
        {
            string path = "";
            if (metaObject == null)
                return path;

            // Recurses to the root first, so parent names come before child names, and each level
            // appends exactly one separator.
            if (metaObject.Parent != null)
                path = GetNodePath(metaObject.Parent) + "." + path;

            path += metaObject.Name;
            return path;
        }

        /// <summary>
        /// Builds the ObjectPath from the root object down to meta by nesting each level's path
        /// inside its child's constructor.
        /// </summary>
        public ObjectPath GetParentObjectPath(IMetaObject meta)
        {
            if (meta.Parent == null)
                return new ObjectPath(meta);

            return new ObjectPath(GetParentObjectPath(meta.Parent), meta);
        }

        private void BuildTree()
        {
            // Initializing suppresses layout while the old entries are cleared and the new ones
            // added; a single UpdateLayout follows at the end.
            List.Initializing = true;
            List.Clear();

            foreach (NetContextEntry contextEntry in NetContext)
            {
                // Falls back to the meta object's own name when the entry has no explicit object
                // name.
                string objectName = string.IsNullOrEmpty(contextEntry.ObjectName) ? contextEntry.Meta.Name : contextEntry.ObjectName;

                AddObjectToNode(objectName, contextEntry.Meta, List);
            }

            List.Initializing = false;
            UpdateLayout();
        }

        private void AddObjectToNode(string objectName, IMetaObject meta, GoTreeNodeCollection parentNode)
        {
            var addedNode = CreateNodeCollection(meta);

            InitializeTopNode(objectName, parentNode, addedNode);
        }

        /// <summary>
        /// Copies the tree's display flags, port direction and renderer output onto the new
        /// collection before FillNode runs and before it is added to its parent. TreeRenderer must
        /// be set, or the GetDisplayText call fails.
        /// </summary>
        private void InitializeTopNode(string objectName, GoTreeNodeCollection parentNode, GoTreeNodeCollection node)
        {
            node.Tree = this;
            node.ShowChildren = ShowChildren;
            node.ShowKeysOnly = ShowKeysOnly;
            node.ShowElements = ShowElements;
            node.ShowParents = ShowParents;
            node.ShowHeader = ShowHeader;
            node.Handle.Style = GoCollapsibleHandleStyle.PlusMinus;

            InitializeTopNodePortDirection(node);
            var displayText = TreeRenderer.GetDisplayText(objectName);
            node.MemberType = Core.MemberType.List;
            node.Text = displayText.Text;
            node.HeaderColor = displayText.Color;
            node.HeaderFont = displayText.Font;
            node.Image = displayText.Image;
            node.ToolTipText = displayText.Tooltip;
            node.FillNode();

            // Selection events from every top-level collection are routed through one handler that
            // re-raises them from the tree.
            node.NodeSelected += node_NodeSelected;

            parentNode.Add(node);
        }

        protected virtual void InitializeTopNodePortDirection(GoTreeNodeCollection node)
        {
            node.PortDirection = PortDirection;
        }

        protected virtual GoTreeNodeCollection CreateNodeCollection(IMetaObject meta)
        {
            return new GoTreeNodeCollection(meta);
        }

        /// <summary>
        /// Re-raises a collection's selection with this tree as the sender.
        /// </summary>
        private void node_NodeSelected(object sender, RecordNodeArgs e)
        {
            if (NodeSelected != null)
                NodeSelected(this, e);
        }

        /// <summary>
        /// Configures the top node and its header with Initializing set so the individual property
        /// changes do not each trigger layout. It takes the tree's current Size, and the header
        /// styling and text apply only when ShowHeader is true at the time Initialize runs.
        /// </summary>
        private GoObject CreateTopNode()
        {
            GoTreeTopNode topNode = MakeTopNode();
            topNode.Tree = this;

            topNode.Initializing = true;
            topNode.Header.Initializing = true;

            topNode.PortDirection = PortDirection;
            topNode.Selectable = false;
            topNode.ChildIndentation = 12;
            if (ShowHeader)
            {
                topNode.Corner = new SizeF(4.0f, 4.0f);
                topNode.Handle.Style = GoCollapsibleHandleStyle.PlusMinus;
                topNode.Handle.Bordered = true;
                topNode.Handle.Size = new SizeF(1, 1);
                topNode.Handle.PenColor = Color.White;
                topNode.Handle.PenWidth = 0.1f;
                topNode.Handle.BrushColor = Color.White;
                topNode.Label.Text = HeaderText;
            }
            topNode.ShowLines = true;
            topNode.Size = Size;

            topNode.Header.Visible = ShowHeader;

            topNode.BottomRightMargin = new SizeF(0, 0);
            topNode.TopIndex = 0;

            topNode.AutoRescales = false;
            topNode.ResizesRealtime = true;
            topNode.Resizable = false;

            topNode.Header.Initializing = false;
            topNode.Initializing = false;

            return topNode;
        }

        protected virtual GoTreeTopNode MakeTopNode()
        {
            return new GoTreeTopNode();
        }


        /// <summary>
        /// Walks up the parent chain until it reaches a GoTree, but stops at the first collection
        /// and returns that collection's Tree reference; null input or a chain with neither gives
        /// null.
        /// </summary>
        public static GoTree FindTree(GoObject obj)
        {
            if (obj == null)
                return null;

            if (obj is GoTreeNodeCollection)
                return (obj as GoTreeNodeCollection).Tree;

            var tree = obj as GoTree;
            if (tree != null)
                return tree;

            return FindTree(obj.Parent);
        }

        /// <summary>
        /// An expanded collection moves into its own first child (position 1, since the helper
        /// returns index + 1). Anything else moves to its next sibling. When there is no next
        /// sibling, the search repeats from the parent collection without descending, which climbs
        /// out level by level; it returns null at the top.
        /// </summary>
        public IGoTreeNode GetNextNode(IGoTreeNode treeNode, bool searchElements = true)
        {
            EnsureTreeNode(treeNode);

            var collection = GetCollection(treeNode);
            if (collection == null)
                return null;

            var index = collection.IndexOf(treeNode);

            IGoTreeNode newNode = null;
            if (treeNode is GoTreeNodeCollection)
            {
                if (searchElements && (treeNode as GoTreeNodeCollection).IsExpanded)
                {
                    newNode = GetNextNode((GoTreeNodeCollection)treeNode, 0);
                }
                else
                {
                    newNode = GetNextNode(collection, index);
                }
            }
            else
            {
                newNode = GetNextNode(collection, index);
            }

            if (newNode == null)
                newNode = GetNextNode(collection, false);
            return newNode;

        }

        /// <summary>
        /// Stops with null inside the top node. Otherwise it takes the previous sibling, and for a
        /// collection it descends into an expanded previous sibling's last visible leaf. With no
        /// earlier sibling, the parent collection itself is returned.
        /// </summary>
        public IGoTreeNode GetPreviousNode(IGoTreeNode treeNode, bool searchElements = true)
        {
            EnsureTreeNode(treeNode);

            var collection = GetCollection(treeNode);
            if (collection == null || collection is GoTreeTopNode)
                return null;

            var index = collection.IndexOf(treeNode);

            IGoTreeNode newNode = null;
            if (treeNode is GoTreeNode)
            {
                newNode = GetPreviousNode(collection, index);
            }
            else
            {
                newNode = GetPreviousNode(collection, index);

                if (searchElements && newNode is GoTreeNodeCollection && (newNode as GoTreeNodeCollection).IsExpanded)
                    newNode = GetLeaf(newNode);
            }

            if (newNode == null)
                newNode = collection;

            return newNode;

        }

        /// <summary>
        /// Finds lowest visible leaf of the given node
        /// </summary>
        private IGoTreeNode GetLeaf(IGoTreeNode node)
        {
            if (node is GoTreeNode)
                return node;

            var nodeList = node as GoTreeNodeCollection;
            if (nodeList == null)
                return null;

            if (!nodeList.IsExpanded || nodeList.Count < 2)
                return nodeList;

            return GetLeaf(nodeList[nodeList.Count - 1] as IGoTreeNode);
        }

        /// <summary>
        /// Each node kind exposes its own ParentList, so the type test picks which property to
        /// read; neither kind is handled through the interface.
        /// </summary>
        private static GoTreeNodeCollection GetCollection(IGoTreeNode treeNode)
        {
            GoTreeNodeCollection collection;
            if (treeNode is GoTreeNode)
            {
                collection = (treeNode as GoTreeNode).ParentList;
            }
            else
            {
                collection = (treeNode as GoTreeNodeCollection).ParentList;
            }
            return collection;
        }

        private IGoTreeNode GetNextNode(GoTreeNodeCollection collection, int index)
        {
            // Returns null for the last entry; e.g. with 4 entries, index 2 gives entry 3 and
            // index 3 gives null. A negative index, meaning not found, also gives null.
            if (index < 0 || index >= collection.Count - 1)
                return null;

            return collection[index + 1] as IGoTreeNode;
        }

        private IGoTreeNode GetPreviousNode(GoTreeNodeCollection collection, int index)
        {
            // Position 0 is never returned, so index 1 has no previous sibling; e.g. index 3 gives
            // entry 2 and index 1 gives null.
            if (index < 2 || index > collection.Count)
                return null;

            return collection[index - 1] as IGoTreeNode;
        }

        private void EnsureTreeNode(IGoTreeNode treeNode)
        {
            if (!(treeNode is GoTreeNode) && !(treeNode is GoTreeNodeCollection))
                throw new InvalidOperationException("parameter was not a GoTreeNode nor a GoTreeNodeCollection");
        }

        /// <summary>
        /// Recursively takes the widest leaf under obj, ignoring leaves that rescale automatically;
        /// a collection with no such leaves measures 0.
        /// </summary>
        private float MaxWidth(GoObject obj)
        {
            float width = 0;
            var list = obj as GoTreeNodeCollection;
            if (list != null)
            {
                foreach (GoObject o in list)
                {
                    width = Math.Max(width, MaxWidth(o));
                }
            }
            else
            {
                if (!obj.AutoRescales)
                    width = Math.Max(width, obj.Width);
            }

            return width;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // Replays the color changes recorded by the setters using the old or new value
            // depending on undo, and passes every other sub-hint to the base node.
            switch (e.SubHint)
            {
                case ChangedSelectionColor:
                    SelectionColor = (Color)e.GetValue(undo);
                    break;
                case ChangedSelectionTextColor:
                    SelectionTextColor = (Color)e.GetValue(undo);
                    break;
                default:
                    base.ChangeValue(e, undo);
                    break;
            }
        }

        /// <summary>
        /// Makes the top node selectable and lays out its children directly rather than through
        /// this node's LayoutChildren.
        /// </summary>
        protected void UpdateLayout()
        {
            List.Selectable = true;
            List.LayoutChildren(null);
        }

        private void ClearTree()
        {
            List.Clear();
            UpdateLayout();
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            // Skipped while initializing, which covers Initialize, construction of the top node
            // and the scroll refresh below.
            if (Initializing)
                return;

            base.LayoutChildren(childchanged);

            // Initializing is set around the scroll refresh so any layout it triggers on this node
            // returns early instead of recursing.
            Initializing = true;
            scrollManager.RefreshScroll();
            Initializing = false;
        }

        public void Collapse()
        {
            var topNode = List as GoTreeTopNode;
            topNode.Collapse();
        }

        public void Expand()
        {
            var topNode = List as GoTreeTopNode;
            topNode.Expand();
        }

        private int topNodeIndex
        {
            get { return _topNodeIndex; }
            set { _topNodeIndex = value; }
        }

        // IScrollableTree
        public int ViewableTreeHeight
        {
            get
            {
                // Counted in rows of visible nodes rather than in pixels, matching
                // ContainerHeight's units for the scroll manager.
                var list = List as GoTreeTopNode;
                return list.GetFlattenedVisibleNodesCount(true);

            }
        }

        // IScrollableTree
        public int ContainerHeight
        {
            get
            {
                // Number of whole rows that fit, using the current top row's height; e.g. a height
                // of 200 with 18-high rows gives 11. It returns 0 when there is no top visible
                // node.
                var node = TopVisibleNode;
                if (node == null)
                    return 0;

                return (int)(TreeSize.Height / node.Height);
            }
        }

        public GoTreeNode GetviewableNode(int viewableNodeindex)
        {
            // need to find node at and return as a GoTreeNode
            var list = List as GoTreeTopNode;
            // The index is passed by reference and is consumed by the top node as it walks its
            // visible rows.
            return list.GetviewableNode(ref viewableNodeindex);
        }

        public static bool IsNodeVisible(IGoTreeNode node)
        {
            // A collection's visibility is taken from its header; any other node type fails the
            // cast.
            if (node is GoTreeNode)
                return ((GoTreeNode)node).Visible;

            return ((GoTreeNodeCollection)node).Header.Visible;
        }

        public int GetviewableNodeIndex(GoTreeNode node)
        {
            var list = List as GoTreeTopNode;
            bool complete = false;
            var index = list.GetviewableNodeIndex(node, ref complete);

            return index;
        }

        public GoTreeNode TopVisibleNode
        {
            get
            {
                return GetviewableNode(this.topNodeIndex);
            }
            set
            {
                this.topNodeIndex = GetviewableNodeIndex(value);
                DoScroll(this.topNodeIndex);
            }
        }

        public event System.EventHandler NodeCollapsed;
        public event System.EventHandler NodeExpanded;
        public event EventHandler Resized;

        /// <summary>
        /// Negative indexes are ignored. When the tree belongs to a document, the scroll is wrapped
        /// in one transaction named "scrolled tree" so it is recorded as a single step.
        /// </summary>
        private void DoScroll(int topNodeIndex)
        {
            var list = List as GoTreeTopNode;
            var doc = Document;
            if (topNodeIndex >= 0)
            {
                if (doc != null)
                    doc.StartTransaction();

                list.ScrollIndex = topNodeIndex;

                if (doc != null)
                    doc.FinishTransaction("scrolled tree");
            }
        }

        public void ScrollDown()
        {
            scrollManager.ScrollDown();
        }

        public void ScrollUp()
        {
            scrollManager.ScrollUp();
        }

        /// <summary>
        /// Expands every collection above the element, then this tree's own parent if it can
        /// collapse, and scrolls only when the element is still not visible afterwards.
        /// </summary>
        internal void FocusNode(GoTreeNode elementNode)
        {
            ExpandParents(elementNode);
            var parent = ParentNode as IGoCollapsible;
            if (parent != null && !parent.IsExpanded)
            {
                parent.Expand();
            }
            if (!elementNode.Visible)
            {
                var index = GetviewableNodeIndex(elementNode);
                scrollManager.ScrollToNode(index);
            }
        }

        private static void ExpandParents(GoTreeNode elementNode)
        {
            ExpandList(elementNode.ParentList);
        }

        /// <summary>
        /// Recurses toward the root, expanding each collapsed ancestor collection on the way.
        /// </summary>
        private static void ExpandList(GoTreeNodeCollection nodeList)
        {
            if (nodeList == null)
                return;

            if (!nodeList.IsExpanded)
                nodeList.Expand();

            ExpandList(nodeList.ParentList);
        }

        /// <summary>
        /// These events carry null event arguments, so handlers must not read them.
        /// </summary>
        internal void RaiseNodeCollapsed()
        {
            if (NodeCollapsed != null)
                NodeCollapsed(this, null);
        }

        internal void RaiseNodeExpanded()
        {
            if (NodeExpanded != null)
                NodeExpanded(this, null);
        }

        internal void RaiseResized()
        {
            if (Resized != null)
                Resized(this, null);
        }

        public bool IsSorted { get; set; }

        /// <summary>
        /// Does nothing before Initialize, because the top node does not exist yet.
        /// </summary>
        public void LoadViewState(object state)
        {
            var topNode = this["TopNode"] as GoTreeTopNode;
            if (topNode == null)
                return;

            topNode.LoadViewState(state);
        }

        public object SaveViewState()
        {
            // Returns null before Initialize; otherwise the top node supplies the whole saved
            // state.
            var topNode = this["TopNode"] as GoTreeTopNode;
            if (topNode == null)
                return null;

            return topNode.SaveViewState();
        }
    }
}
