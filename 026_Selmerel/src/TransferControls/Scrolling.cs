/*
 * Scrolls a Northwoods Go tree by rows. GoTreeTopNode lays out its children so that, from
 * ScrollIndex on, earlier rows are hidden or trimmed and later ones stack downward until the
 * available height runs out. ScrollManager listens to scroll bar and tree events, computes a new
 * top row as a viewable index, clamps it so the view never runs past the tree's end, then sets the
 * tree's TopVisibleNode and updates the scroll bar. Expand and Collapse resize the top node, relay
 * its children and then notify the parent GoTree.
 */
using System;
using System.Drawing;
using Selmerel.Core;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Children are either GoTreeNode rows or nested GoTreeNodeCollection groups; the layout code
    /// casts every non-row child to GoTreeNodeCollection, so any other child type would throw.
    /// </summary>
    public class GoTreeTopNode : GoTreeNodeCollection
    {
        public GoTreeTopNode()
        {
            this.MemberType = MemberType.DocumentObjectNode;
        }

        private int _ScrollIndex = 0;

        public override GoObject SelectionObject => Header;

        public int ScrollIndex
        {
            get
            {
                return _ScrollIndex;
            }
            // Each assignment relays the children at once, with _IsScrolling set only while that
            // layout runs.
            set
            {
                _ScrollIndex = value;
                _IsScrolling = true;
                LayoutChildren(null);
                _IsScrolling = false;
            }
        }

        protected override void Init()
        {
            base.Init();

            BorderPen = null;
            Brush = null;
        }

        /// <summary>
        /// Builds an indented text dump of an object tree, one space per level, skipping ports and
        /// adding text content and bounds; groups are walked recursively, and depth must stay
        /// within the twenty spaces Substring can take.
        /// </summary>
        private string DumpObject(GoObject o, int level)
        {
            var sb = new System.Text.StringBuilder();

            //exclude ports
            if (o is GoPort) return sb.ToString();

            var spaces = "                    ";
            sb.Append(spaces.Substring(0, level));
            string objName = o.ToString();
            objName = objName
                .Replace("Selmerel.TransferControls.", "")
                .Replace("Northwoods.Go", "");
            sb.Append(objName);
            if (o is GoText)
            {
                sb.Append("  '" + (o as GoText).Text + "'  visible: " + o.Visible.ToString() + "' ");
            }
            sb.Append("  b=" + o.Bounds.ToString());
            sb.AppendLine();

            var og = o as GoGroup;
            if (og != null)
            {
                foreach (GoObject ob in og)
                {
                    sb.AppendLine();
                    sb.Append(DumpObject(ob, level + 1));
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs the base layout first and then lays the children out again with scrolling, so the
        /// scrolled positions are the ones that remain.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            LayoutChildren(childchanged, true);
        }

        /// <summary>
        /// Stacks the children top to bottom. With scroll set, Scroll first decides which rows are
        /// visible and supplies margins and spacing; without it the margin is zero and the spacing
        /// is only the line pen width, if any.
        /// </summary>
        public void LayoutChildren(GoObject childchanged, bool scroll)
        {
            if (Initializing) return;

            float x;
            SizeF topleft = new SizeF(0f, 0f);
            float sep = 0f;
            float h;

            if (scroll)
            {
                Scroll(out topleft, out sep, out h);
            }

            float left = this.Left;
            float y = this.Top;
            // Every row gets the same width: the parent tree's width, widened to the widest
            // visible GoTreeNode; the parent must be a GoTree.
            float w = (Parent as GoTree).TreeSize.Width;
            if (LinePen != null) sep = Math.Max(LinePenWidth, sep); // assume horizontal lines

            foreach (GoObject goObject in this)
            {
                if (goObject is TransferControls.GoTreeNode && goObject.Visible)
                {
                    // if not a tree node, dont bother to check
                    w = Math.Max(w, goObject.Width);
                }
            }

            x = left + topleft.Width;
            h = y + topleft.Height;
            for (var i = 0; i < this.Count; i++)
            {
                // Without a header the first child stays hidden and takes no vertical space.
                if (!ShowHeader && i == 0)
                {
                    this[i].Visible = false;
                    continue;
                }

                var hOld = h;
                var hDepth = 0f;
                if (this[i] is GoTreeNode)
                {
                    // dont expand tree node for void collapse
                    hDepth = this[i].Height;
                }
                else
                {
                    // compute the total height
                    hDepth = ((GoTreeNodeCollection)this[i]).CalculateTotalHeight(true);
                }

                // The slot is clipped at the node's bottom: with h = 50, hDepth = 80 and Bottom =
                // 100, 130 is not below 100, so the slot is 50 high. h only moves forward to what
                // LayoutItem returns, never back.
                h = Math.Max(h, LayoutItem(i, new RectangleF(x, h, w, (h + hDepth) < base.Bottom ? hDepth : (base.Bottom - h))));
                // Spacing follows only an item that advanced h, so hidden or zero-height items
                // leave no gaps.
                if (h > hOld) h += sep; // assume vertical lines
            }

            base.InvalidBounds = true;
        }

        /// <summary>
        /// cur counts rows still to skip, starting from ScrollIndex, and h accumulates height used
        /// inside hview, the node's height minus top and bottom margins. The header is handled
        /// first, skipped rows are hidden or trimmed until cur reaches zero, and the remaining rows
        /// are shown while they fit; a negative ScrollIndex skips the per-item pass entirely.
        /// </summary>
        private void Scroll(out SizeF topleft, out float sep, out float h)
        {
            topleft = this.TopLeftMargin;
            var bottomright = this.BottomRightMargin;
            sep = this.Spacing;
            if (this.LinePen != null) sep = Math.Max(this.LinePenWidth, sep); // assume horizontal lines
            var cur = ScrollIndex;
            h = 0f;
            MakeAllNodesVisible(false);
            // now offset if scrolling
            if (cur >= 0)
            {
                var hview = this.Height - topleft.Height - bottomright.Height;

                for (var i = 0; i < this.Count; i++)
                {
                    var go = this[i];
                    var hDepth = 0f;

                    if (go is GoTreeNode)
                    {
                        hDepth = GetChildHeight((GoTreeNode)go);
                    }
                    else
                    {
                        hDepth = ((GoTreeNodeCollection)go).CalculateTotalHeight(true);
                    }

                    if (i == 0)
                    {
                        if (ShowHeader)
                        {
                            go.Visible = true;
                            h += hDepth;
                        }
                        continue;
                    }

                    // Still skipping: a plain row uses up one unit of cur and is hidden.
                    if (cur > 0)
                    {
                        // negative scroll
                        if (go is TransferControls.GoTreeNode)
                        {
                            go.Visible = false;
                            cur--;
                        }
                        else
                        {
                            float truncatedHeight = 0.0f;

                            // A group is partly shown when its height exceeds the skipped rows
                            // times its header height. Example: cur = 3, i = 1, header 20, group
                            // 100: 60 < 100, so with hview = 200, h = 20 and sep = 0 the kept part
                            // is min(40, 180) = 40.
                            if ((cur - (i - 1)) * ((GoTreeNodeCollection)go).Header.Height < hDepth)
                            {
                                truncatedHeight = Math.Min(hDepth - (cur - (i - 1)) * ((GoTreeNodeCollection)go).Header.Height, hview - (h + sep));
                            }

                            float offsetHeight = (go as GoTreeNodeCollection).ManageScroll(cur, truncatedHeight);


                            // With a zero result cur drops by all the group's rows, total height
                            // over header height; otherwise by the rows above the kept part,
                            // capped at cur. In the example above (100 − 40) / 20 = 3 and min(3,
                            // 3) leaves cur at 0.
                            if (offsetHeight == 0)
                            {
                                cur -= (int)(((GoTreeNodeCollection)(go)).CalculateTotalHeight(true) / ((GoTreeNodeCollection)(go)).Header.Height);
                            }
                            else
                            {
                                cur -= Math.Min((int)((((GoTreeNodeCollection)(go)).CalculateTotalHeight(true) - truncatedHeight) / ((GoTreeNodeCollection)(go)).Header.Height), cur);
                            }
                            h += offsetHeight;
                        }
                    }
                    else
                    {
                        if (go is GoTreeNode)
                        {
                            // After skipping, a row is shown only if it fits fully, with spacing,
                            // inside hview; a collapsed row that fits neither changes visibility
                            // nor adds height.
                            if (h + sep + hDepth >= hview)
                            {
                                go.Visible = false;
                            }
                            else if (!(((GoTreeNode)go).IsCollapsed))
                            {
                                go.Visible = true;
                                h += hDepth;
                            }
                        } // if it is a truncated group
                        else if (go is GoTreeNodeCollection)
                        {
                            // A group that would overflow is cut to the height left and only
                            // SetTruncatedHeight's return counts toward h; a group that fits adds
                            // its full height.
                            if (h + sep + hDepth >= hview)
                            {
                                h += ((GoTreeNodeCollection)go).SetTruncatedHeight(hview - (h + sep));
                            }
                            else
                            {
                                ((GoTreeNodeCollection)go).MakeAllNodesVisible(false);
                                h += hDepth;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Otherwise shows and uncollapses every child, re-expands nested groups flagged by the
        /// last Collapse, raises the change unless updates are suspended, then grows the node to
        /// the parent tree's height and relays with scrolling.
        /// </summary>
        public override void Expand()
        {
            if (IsExpanded) return;
            foreach (GoObject o in this)
            {
                var g = o as GoTreeNodeCollection;
                if (g != null)
                {
                    if (g.WasExpanded)
                    {
                        g.ExpandAllNodes();
                        // Cleared so that the next Expand does not re-expand the group unless
                        // another Collapse sets the flag again.
                        g.WasExpanded = false;
                    }
                    if (this.ShowHeader)
                    {
                        g.Header.Visible = true;
                        g.Header.IsCollapsed = false;
                    }
                }
                o.Visible = true;
                o.Printable = true;
                if (o is TransferControls.GoTreeNode)
                {
                    var node = o as TransferControls.GoTreeNode;
                    node.IsCollapsed = false;
                }
            }

            _IsExpanded = true;
            if (!SuspendsUpdates)
            {
                Changed(
                    ChangedIsExpanded,
                    0,
                    false,
                    GoObject.NullRect,
                    0,
                    true,
                    GoObject.NullRect);
            }

            // Force the layout to consider the new bounds
            Initializing = true;
            // While Initializing is set, LayoutChildren(GoObject, bool) returns immediately, so
            // the real layout runs only after the full tree height is in place.
            Height = (Parent as GoTree).TreeSize.Height;
            Initializing = false;
            LayoutChildren(null, true);

            if (!SuspendsUpdates)
                (Parent as GoTree).RaiseNodeExpanded();
        }

        /// <summary>
        /// Every child except the header is hidden and made unprintable; nested groups record their
        /// expanded state in WasExpanded for Expand before collapsing, and the node shrinks to the
        /// header's height before relaying without scrolling.
        /// </summary>
        public override void Collapse(bool recursive = false)
        {
            if (!IsExpanded) return;

            GoObject head = Header;
            foreach (GoObject o in this)
            {
                if (o != head)
                {
                    var g = o as GoTreeNodeCollection;
                    if (g != null)
                    {
                        g.WasExpanded = g.IsExpanded;
                        g.CollapseAllNodes(false);

                        if (this.ShowHeader)
                        {
                            g.Header.Visible = false;
                            g.Header.IsCollapsed = true;
                        }
                    }
                    o.Visible = false;
                    o.Printable = false;
                    if (o is TransferControls.GoTreeNode)
                    {
                        var node = o as TransferControls.GoTreeNode;
                        node.IsCollapsed = true;
                    }
                }
            }
            _IsExpanded = false;

            // Force the layout
            Initializing = true;
            Height = head.Height;
            Initializing = false;
            Changed(
                ChangedIsExpanded,
                0,
                true,
                GoObject.NullRect,
                0,
                false,
                GoObject.NullRect);


            LayoutChildren(null, false);
            (Parent as GoTree).RaiseNodeCollapsed();
        }

        /// <summary>
        /// Recursively collapses the groups two levels down, leaving the direct child groups and
        /// this node's own expanded state unchanged, then relays without scrolling.
        /// </summary>
        public void CollapseSubNodes()
        {
            GoObject head = Header;
            foreach (GoObject o in this)
            {
                if (o != head)
                {
                    var g = o as GoTreeNodeCollection;
                    if (g != null)
                    {
                        foreach (GoObject child in g)
                        {
                            var node = child as GoTreeNodeCollection;
                            if (node != null)
                            {
                                node.Collapse(recursive: true);
                            }
                        }
                    }
                }
            }
            LayoutChildren(null, false);
        }
    }

    /// <summary>
    /// scroll manager
    /// </summary>
    class ScrollManager
    {
        /// <summary>
        /// Both are set once by the constructor; if either is null, Init wires nothing and no event
        /// ever reaches this manager.
        /// </summary>
        private readonly IGoScrollBar _ScrollBar;
        private readonly IScrollableTree _Tree;

        public ScrollManager(IScrollableTree tree,
            IGoScrollBar scrollBar)
        {
            _Tree = tree;
            _ScrollBar = scrollBar;

            Init();
        }

        /// <summary>
        /// Calling this again subscribes every handler a second time, so each event would then be
        /// handled twice.
        /// </summary>
        public void Init()
        {
            if (_Tree == null || _ScrollBar == null) return;

            this._Tree.NodeCollapsed += Tree_NodeCollapsed;
            this._Tree.NodeExpanded += Tree_NodeExpanded;
            this._Tree.Resized += _Tree_Resized;
            this._ScrollBar.ScrollUp += ScrollBar_ScrolledUp;
            this._ScrollBar.ScrollDown += ScrollBar_ScrolledDown;
            this._ScrollBar.PageUp += _ScrollBar_PageUp;
            this._ScrollBar.PageDown += ScrollBar_PageDown;
            this._ScrollBar.GoTo += ScrollBar_GoTo;
        }
        internal void ScrollUp()
        {
            ScrollToNode(_Tree.GetviewableNodeIndex(_Tree.TopVisibleNode) - 1);
        }

        internal void ScrollDown()
        {
            ScrollToNode(_Tree.GetviewableNodeIndex(_Tree.TopVisibleNode) + 1);
        }

        /// <summary>
        /// Moves up by one container height: top index 25 with ContainerHeight 10 gives 15, while
        /// from 5 it gives −5, which ScrollToNode raises to 0.
        /// </summary>
        private void PageUp()
        {
            var topNode = _Tree.TopVisibleNode;
            var indexTop = _Tree.GetviewableNodeIndex(topNode);

            var newTopIndex = indexTop - _Tree.ContainerHeight;

            ScrollToNode(newTopIndex);
        }

        private void PageDown()
        {
            var topNode = _Tree.TopVisibleNode;
            var indexTop = _Tree.GetviewableNodeIndex(topNode);

            var newTopIndex = indexTop + _Tree.ContainerHeight;

            ScrollToNode(newTopIndex);
        }

        /// <summary>
        /// pct is a fraction of the viewable height, truncated toward zero: 0.5 of 81 rows gives
        /// 40, which ScrollToNode still clamps.
        /// </summary>
        private void GoTo(double pct)
        {
            var newTopIndex = (int)(_Tree.ViewableTreeHeight * pct);

            ScrollToNode(newTopIndex);
        }

        /// <summary>
        /// Clamps the requested top row so the view ends at the last row and never starts before 0,
        /// then moves the tree before the scroll bar. With ViewableTreeHeight 50 and
        /// ContainerHeight 20, a request of 40 becomes 30; with a 10-row tree, 10 − 20 = −10
        /// becomes 0.
        /// </summary>
        internal void ScrollToNode(int newTopNodeViewableIndex)
        {
            if (newTopNodeViewableIndex + _Tree.ContainerHeight > _Tree.ViewableTreeHeight)
                newTopNodeViewableIndex = _Tree.ViewableTreeHeight - _Tree.ContainerHeight;

            newTopNodeViewableIndex = Math.Max(0, newTopNodeViewableIndex);

            RefreshTree(newTopNodeViewableIndex);

            RefreshScrollbar(newTopNodeViewableIndex);
        }

        private void RefreshTree(int newTopNodeViewableIndex)
        {
            var topNode = _Tree.GetviewableNode(newTopNodeViewableIndex);

            _Tree.TopVisibleNode = topNode;
        }

        /// <summary>
        /// Hides the bar when the container has no height or the whole tree fits; equal heights
        /// still show it. The casts here require the bar to be a GoScrollBar and the tree a GoTree.
        /// </summary>
        private void RefreshScrollbar(int newTopNodeViewableIndex)
        {
            if (_Tree.ContainerHeight == 0
                || _Tree.ContainerHeight > _Tree.ViewableTreeHeight)
            {
                (_ScrollBar as GoScrollBar).Visible = false;
                return;
            }

            (_ScrollBar as GoScrollBar).Visible = true;

            _ScrollBar.ShowScrollbar((GoTree)_Tree,
                newTopNodeViewableIndex,
                _Tree.ViewableTreeHeight,
                _Tree.ContainerHeight);
        }

        /// <summary>
        /// Expanding, collapsing or resizing changes the viewable height, so the current top row
        /// passes through ScrollToNode again to be clamped and redrawn; nothing happens while there
        /// is no top node.
        /// </summary>
        private void Reposition()
        {
            if (_Tree.TopVisibleNode == null) return;
            var newIndex = _Tree.GetviewableNodeIndex(_Tree.TopVisibleNode);

            ScrollToNode(newIndex);
        }

        /// <summary>
        /// Updates only the scroll bar from the current top row and leaves the tree's position
        /// unchanged.
        /// </summary>
        public void RefreshScroll()
        {
            if (_Tree.TopVisibleNode == null) return;

            var newIndex = _Tree.GetviewableNodeIndex(_Tree.TopVisibleNode);

            RefreshScrollbar(newIndex);
        }

        private void ScrollBar_GoTo(object sender, GoScrollEventArgs e)
        {
            GoTo(e.percent);
        }

        private void ScrollBar_PageDown(object sender, EventArgs e)
        {
            PageDown();
        }

        private void _ScrollBar_PageUp(object sender, EventArgs e)
        {
            PageUp();
        }

        private void ScrollBar_ScrolledDown(object sender, EventArgs e)
        {
            ScrollDown();
        }

        private void ScrollBar_ScrolledUp(object sender, EventArgs e)
        {
            ScrollUp();
        }

        private void Tree_NodeExpanded(object sender, EventArgs e)
        {
            Reposition();
        }

        private void Tree_NodeCollapsed(object sender, EventArgs e)
        {
            Reposition();
        }

        private void _Tree_Resized(object sender, EventArgs e)
        {
            Reposition();
        }
    }

    /// <summary>
    /// ScrollManager reads percent as a fraction that multiplies ViewableTreeHeight.
    /// </summary>
    public class GoScrollEventArgs : EventArgs
    {
        public double percent;
    }
}
