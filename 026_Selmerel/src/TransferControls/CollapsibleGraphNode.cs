/*
 * Draws a GoDiagrams graph node with two half-handles: the right handle shows or hides the node's
 * children and the left handle shows or hides its parents. With ChildrenAreDestinations true,
 * children are destination nodes and parents are source nodes. Collapsing hides every node reached
 * on that side, along with its links. Expanding shows only the direct neighbours, and recurses
 * only into neighbours whose own side is still flagged expanded. Each side's state lives in a flag
 * that is recorded through Changed so undo and redo come back through ChangeValue, and every state
 * change calls UpdateHandles.
 */
namespace Selmerel.TransferControls
{
    using System;
    using System.Drawing;
    using Northwoods.Go;

    /// <summary>
    /// This graph node supports exanding and collapsing with handles.
    /// </summary>
    [Serializable]
    public class CollapsibleGraphNode : GoBasicNode, IDoubleCollapsible, IGoCollapsible
    {
        /// <summary>
        /// Static and shared by every node; it decides whether children are destinations (true) or
        /// sources (false), but GetParents always walks Sources whatever its value.
        /// </summary>
        private static bool ChildrenAreDestinations = true;

        /// <summary>
        /// Subhints passed to Changed and matched again in ChangeValue to restore state on undo or
        /// redo.
        /// </summary>
        public const int ChangedCollapsible = 1235;
        public const int ChangedExpanded = 1236;

        /// <summary>
        /// True only while the constructor runs, so LayoutChildren skips placing handles until both
        /// exist.
        /// </summary>
        private readonly bool _Initializing;
        private readonly GoCollapsibleHandle _LeftHandle;
        private readonly GoCollapsibleHandle _RightHandle;

        /// <summary>
        /// The _Mode and flag field initializers have already run here, so UpdateHandles at the end
        /// sees Mode Both and Collapsible true.
        /// </summary>
        public CollapsibleGraphNode()
        {
            _Initializing = true;

            // Observing the port lets OnObservedChanged react to its link changes.
            Port.AddObserver(this);

            LabelSpot = GoObject.Middle;

            Editable = true;
            Text = string.Empty;
            MiddleLabelMargin = new SizeF(30.0F, 15.0F);

            // Passing false makes this the children handle; the left handle passes true to act on
            // parents.
            _RightHandle = new HalfCollapsibleHandle(false);
            _RightHandle.Position = Position;
            Add(_RightHandle);

            _LeftHandle = new HalfCollapsibleHandle(true);
            _LeftHandle.Position = Position;

            Add(_LeftHandle);

            // UpdateHandles dereferences both handles, so it can run only after both are created.
            UpdateHandles();

            _Initializing = false;
        }

        protected GoCollapsibleHandle RightHandle => _RightHandle;

        protected GoCollapsibleHandle LeftHandle => _LeftHandle;

        /// <summary>
        /// Moves the observer registration from the old port to the new one, so only the current
        /// port's changes reach OnObservedChanged.
        /// </summary>
        public override GoPort Port
        {
            set
            {
                var p = Port;

                if (p != null)
                {
                    p.RemoveObserver(this);
                }

                base.Port = value;

                if (value != null)
                {
                    value.AddObserver(this);
                }
            }
        }

        /// <summary>
        /// Controls which handles may appear; the setter refreshes them at once.
        /// </summary>
        public CollapseMode Mode
        {
            get => _Mode; 
            set
            {
                _Mode = value;
                UpdateHandles();
            }
        }

        // General methods

        public virtual void Collapse()
        {
            // Collapse acts only on the children side, and only when the node is collapsible.
            if (Collapsible == false) return;
            CollapseChildren();
        }

        /// <summary>
        /// Clears the right flag, then hides every CollapsibleGraphNode in the collection that
        /// TreeDraggingTool.AddSubtrees fills starting from this node. Unlike Collapse, it does not
        /// check Collapsible.
        /// </summary>
        public void CollapseChildren()
        {
            SetRightExpanded(false);

            // The collection is seeded with this node, but the loop skips it, so the node itself
            // stays visible.
            var list = new GoCollection {this};
            TreeDraggingTool.AddSubtrees(list);
            foreach (GoObject child in list)
            {
                if (child != this)
                {
                    if (child is CollapsibleGraphNode node)
                    {
                        node.Visible = false;
                        node.Printable = false;
                        // Hiding each hidden node's incoming links also hides the links from this
                        // node to its direct children.
                        foreach (IGoLink link in node.SourceLinks)
                        {
                            IGoGraphPart glink = link;
                            glink.GoObject.Visible = false;
                            glink.GoObject.Printable = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors CollapseChildren toward ancestors, hiding each ancestor and its outgoing links,
        /// which include the links into this node.
        /// </summary>
        public void CollapseParents()
        {
            SetLeftExpanded(false);

            GoCollection parents = GetParents(this);

            parents.Add(this);

            foreach (GoObject parent in parents)
            {
                if (parent != this)
                {
                    if (parent is CollapsibleGraphNode node)
                    {
                        node.Visible = false;
                        node.Printable = false;
                        foreach (IGoLink link in node.DestinationLinks)
                        {
                            IGoGraphPart glink = link;
                            glink.GoObject.Visible = false;
                            glink.GoObject.Printable = false;
                        }
                    }
                }
            }
        }

        public virtual void Expand()
        {
            ExpandChildren();
        }

        /// <summary>
        /// Shows direct children and only the links that come from this node, then recurses into a
        /// child only if that child's own right flag is still true. Example: with A→B→C, if B was
        /// collapsed before A, expanding A shows B and the A→B link but leaves C hidden.
        /// </summary>
        public void ExpandChildren()
        {
            if (Collapsible == false) return;

            // Stops re-entry when a cycle leads back to this node while it is still expanding.
            if (_ExpandingChildren) return;
            SetRightExpanded(true);
            _ExpandingChildren = true;

            // Picks which neighbours count as children according to the static direction setting.
            var items = ChildrenAreDestinations ? Destinations : Sources;

            foreach (IGoNode node in items)
            {
                if (node != this)
                {
                    if (node is CollapsibleGraphNode chNode)
                    {
                        chNode.Visible = true;
                        chNode.Printable = true;
                        foreach (IGoLink l in chNode.SourceLinks)
                        {
                            if (l.FromNode == this)
                            {
                                IGoGraphPart glink = l;
                                glink.GoObject.Visible = true;
                                glink.GoObject.Printable = true;
                            }
                        }

                        if (chNode.AreChildrenExpanded) chNode.ExpandChildren();
                    }
                }
            }
            _ExpandingChildren = false;
        }

        /// <summary>
        /// Mirror of ExpandChildren toward parents: it shows sources and their links into this
        /// node, and recurses only into parents whose left flag is still true.
        /// </summary>
        public void ExpandParents()
        {
            if (Collapsible == false) return;

            if (_ExpandingParents) return;
            SetLeftExpanded(true);
            _ExpandingParents = true;
            var items = ChildrenAreDestinations ? Sources : Destinations;

            foreach (IGoNode node in items)
            {
                if (node != this)
                {
                    if (node is CollapsibleGraphNode chNode)
                    {
                        chNode.Visible = true;
                        chNode.Printable = true;
                        foreach (IGoLink l in chNode.DestinationLinks)
                        {
                            if (l.ToNode == this)
                            {
                                IGoGraphPart glink = l;
                                glink.GoObject.Visible = true;
                                glink.GoObject.Printable = true;
                            }
                        }

                        if (chNode.AreParentsExpanded) chNode.ExpandParents();
                    }
                }
            }
            _ExpandingParents = false;
        }

        /// <summary>
        /// True only when both sides are expanded.
        /// </summary>
        public bool IsExpanded => AreChildrenExpanded && AreParentsExpanded;

        public bool AreChildrenExpanded => myChildrenExpanded;

        public bool AreParentsExpanded => myParentsExpanded;

        /// <summary>
        /// Records a change only when the value actually differs. Setting it false makes
        /// HasChildren and HasParents return false, which hides both handles, and it makes the
        /// expand methods and the unseen checks return early.
        /// </summary>
        public virtual bool Collapsible
        {
            get => myCollapsible;
            set
            {
                var old = myCollapsible;

                if (old != value)
                {
                    myCollapsible = value;
                    Changed(ChangedCollapsible, 0, old, NullRect, 0, value, NullRect);

                    UpdateHandles();
                }
            }
        }

        /// <summary>
        /// The side flags start expanded and are serialized with the node.
        /// </summary>
        private bool myChildrenExpanded = true;

        private bool myCollapsible = true;

        private bool myParentsExpanded = true;

        /// <summary>
        /// The three recursion markers are transient, so they are not serialized.
        /// </summary>
        [NonSerialized]
        private bool _ExpandingChildren;

        [NonSerialized]
        private bool _ExpandingParents;

        [NonSerialized]
        private bool _CollectingParents;

        // Shape and Port methods

        protected override GoShape CreateShape(GoPort p)
        {
            var e = new GoEllipse();

            // Each colour channel is 63 times a number from 0 to 4, so it is one of 0, 63, 126,
            // 189 or 252, fading to white.
            e.FillEllipseGradient(Color.FromArgb(63 * myRandom.Next(5), 63 * myRandom.Next(5), 63 * myRandom.Next(5)),
                Color.White);

            e.BrushFocusScales = new SizeF(0.2F, 0.2F);
            e.Size = new SizeF(30, 26);

            // The shape cannot be selected, resized or reshaped on its own.
            e.Selectable = false;
            e.Resizable = false;
            e.Reshapable = false;

            return e;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            if (_Initializing) return;

            // Pins each handle to the matching middle edge of the shape, offset one unit outward.
            if (RightHandle != null)
                RightHandle.SetSpotLocation(GoObject.MiddleRight, Shape, GoObject.MiddleRight, 1F, 0F);
            if (LeftHandle != null) LeftHandle.SetSpotLocation(GoObject.MiddleLeft, Shape, GoObject.MiddleLeft, -1F, 0F);
        }

        protected override void OnObservedChanged(
            GoObject observed,
            int subhint,
            int oldI,
            object oldVal,
            RectangleF oldRect,
            int newI,
            object newVal,
            RectangleF newRect)
        {
            base.OnObservedChanged(observed, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);

            // On either of the two port subhints, the right flag becomes true only when every
            // child can be viewed, and then the handles refresh.
            if (observed == Port)
            {
                if (subhint == 1709 || subhint == 1710)
                {
                    SetRightExpanded(!HasAnyChildrenUnseen());
                    UpdateHandles();
                }
            }
        }

        /// <summary>
        /// A handle is visible and printable only when Mode allows its side and that side has
        /// links. Example: Mode Left with only outgoing links hides both handles.
        /// </summary>
        protected virtual void UpdateHandles()
        {
            RightHandle.Visible = RightHandle.Printable =
                (Mode == CollapseMode.Both || Mode == CollapseMode.Right) && HasChildren();
            LeftHandle.Visible = LeftHandle.Printable =
                (Mode == CollapseMode.Both || Mode == CollapseMode.Left) && HasParents();
        }

        /// <summary>
        /// Counts links on the port rather than nodes; returns false when the node is not
        /// collapsible.
        /// </summary>
        public virtual bool HasChildren()
        {
            if (Collapsible)
            {
                if (!ChildrenAreDestinations) return Port.SourceLinksCount > 0;
                return Port.DestinationLinksCount > 0;
            }

            return false;
        }

        public virtual bool HasParents()
        {
            if (Collapsible)
            {
                if (!ChildrenAreDestinations) return Port.DestinationLinksCount > 0;
                return Port.SourceLinksCount > 0;
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as any child cannot be viewed; returns false when there are no
        /// children.
        /// </summary>
        public virtual bool HasAnyChildrenUnseen()
        {
            if (!Collapsible) return false;

            var result = false;

            var items = ChildrenAreDestinations ? Destinations : Sources;

            foreach (IGoNode node in items)
            {
                if (!node.GoObject.CanView())
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        public virtual bool HasAnyParentUnseen()
        {
            if (!Collapsible) return false;

            var result = false;

            var items = ChildrenAreDestinations ? Sources : Destinations;

            foreach (IGoNode node in items)
            {
                if (!node.GoObject.CanView())
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Recursively gathers ancestors through Sources, adding each parent after its own
        /// ancestors. _CollectingParents marks the nodes on the current path so that cycles end.
        /// </summary>
        private GoCollection GetParents(CollapsibleGraphNode node)
        {
            var icoll = new GoCollection();

            node._CollectingParents = true;
            foreach (CollapsibleGraphNode child in node.Sources)
            {
                if (child._CollectingParents) continue;
                GoCollection parents = GetParents(child);
                icoll.AddRange(parents);

                icoll.Add(child);
            }
            node._CollectingParents = false;

            return icoll;
        }

        // new methods

        public virtual void ToggleRightPort()
        {
            if (HasAnyChildrenUnseen())
                ExpandChildren();
            else
                CollapseChildren();
        }

        public virtual void ToggleLeftPort()
        {
            if (HasAnyParentUnseen())
                ExpandParents();
            else
                CollapseParents();
        }

        /// <summary>
        /// A double-click toggles the children side, then the base call supplies the return value.
        /// </summary>
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            ToggleRightPort();

            return base.OnDoubleClick(evt, view);
        }

        /// <summary>
        /// Passes 0 as both ints to mark the right side; ChangeValue reads OldInt to route the
        /// value back.
        /// </summary>
        protected void SetRightExpanded(bool e)
        {
            var old = myChildrenExpanded;

            if (old != e)
            {
                myChildrenExpanded = e;
                Changed(ChangedExpanded, 0, old, NullRect, 0, e, NullRect);
                UpdateHandles();
            }
        }

        /// <summary>
        /// Passes 1 to mark the left side.
        /// </summary>
        protected void SetLeftExpanded(bool e)
        {
            var old = myParentsExpanded;

            if (old != e)
            {
                myParentsExpanded = e;
                Changed(ChangedExpanded, 1, old, NullRect, 1, e, NullRect);
                UpdateHandles();
            }
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case CollapsibleGraphNode.ChangedCollapsible:
                    Collapsible = (bool)e.GetValue(undo);
                    break;
                case CollapsibleGraphNode.ChangedExpanded:
                    // An OldInt of 1 means the left side; any other value goes to the right side.
                    if (e.OldInt == 1) SetLeftExpanded((bool)e.GetValue(undo));
                    else SetRightExpanded((bool)e.GetValue(undo));
                    break;
                default:
                    base.ChangeValue(e, undo);
                    break;
            }
        }
        
        /// <summary>
        /// Defaults to showing both handles.
        /// </summary>
        private CollapseMode _Mode = CollapseMode.Both;

        /// <summary>
        /// One Random instance is shared by every node.
        /// </summary>
        private static readonly Random myRandom = new Random();
    }

    /// <summary>
    /// A collapsible handle bound to one side of an IDoubleCollapsible node.
    /// </summary>
    public class HalfCollapsibleHandle : GoCollapsibleHandle
    {
        public HalfCollapsibleHandle(bool collapsesParents)
        {
            CollapseParents = collapsesParents;
        }

        public bool CollapseParents { get; set; }

        /// <summary>
        /// Toggles the side according to its flag and returns true to mark the click as handled;
        /// with any other parent it uses the base behaviour.
        /// </summary>
        public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            if (ParentNode is IDoubleCollapsible)
            {
                var c = ParentNode as IDoubleCollapsible;
                if (CollapseParents == false)
                {
                    if (c.AreChildrenExpanded)
                        c.CollapseChildren();
                    else
                        c.ExpandChildren();
                }
                else
                {
                    if (c.AreParentsExpanded)
                        c.CollapseParents();
                    else
                        c.ExpandParents();
                }

                return true;
            }

            return base.OnSingleClick(evt, view);
        }

        /// <summary>
        /// Always draws a horizontal bar, and adds a vertical bar (making a plus) when the side is
        /// collapsed or no IDoubleCollapsible is found. Bordered insets the bars by a quarter: an
        /// 8×8 handle at the origin draws its horizontal bar from x=2 to x=6 at y=4.
        /// </summary>
        protected override void PaintHandle(Graphics g, GoView view)
        {
            var c = FindCollapsible() as IDoubleCollapsible;
            var r = Bounds;
            float cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
            float x = Bordered ? r.Width / 4 : 0;
            float y = Bordered ? r.Height / 4 : 0;

            DrawLine(g, view, Pen, r.X + x, cy, r.X + r.Width - x, cy);

            if (c != null)
            {
                if ((CollapseParents && c.AreParentsExpanded)
                    || (!CollapseParents && c.AreChildrenExpanded))
                {
                    return;
                }
            }

            DrawLine(g, view, Pen, cx, r.Y + y, cx, r.Y + r.Height - y);
        }
    }
}
