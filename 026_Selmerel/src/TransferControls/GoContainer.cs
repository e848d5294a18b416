/*
 * Builds and lays out a diagram node that draws a titled box holding up to two trees of metadata
 * fields, an optional control strip, and status images, and that can collapse to just its header.
 * Init creates every child and registers it under a name, and the accessor properties find those
 * children again by name. LayoutChildren then sizes the outer box, header, panels and trees from
 * the stored expanded or collapsed size, with the Initializing flag keeping nested layout calls
 * from re-entering. RefreshTree refills the trees from InboundMeta and OutboundMeta while saving
 * and restoring their view state. Collapse and Expand reroute links between tree ports and the
 * header's collapsed ports, keeping the original ports in each link's UserObject, and report
 * changes to the document through custom change hints.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Services;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Northwoods.Go.Layout;
using Color = System.Drawing.Color;  

namespace Selmerel.TransferControls
{
    public class GoContainer : GoNode, IGoCollapsible, ISupportsEffectiveBounds, IProvidesViewState
    {
        //HACK: Custom events used to avoid using document changed listener in rendering controller class
        public const int ChangedCollapsed = 777;
        /// <summary>
        /// Passed as the subhint of Document.RaiseChanged by RaiseSizeChanged; the collapse and
        /// sort hints next to it are used the same way by their own Raise methods.
        /// </summary>
        public const int SizedChanged = 778;
        public const int SortChanged = 779;

        /// <summary>
        /// Height of one tree row, used by GetDynamicHeight to turn a count of visible rows into a
        /// pixel height.
        /// </summary>
        private const float ChildElementHeight = 17f;
        /// <summary>
        /// Optional strip set through ControlNode; when expanded it sits directly below the header
        /// and pushes the trees down by its height.
        /// </summary>
        private ControlNode _ControlNode;

        #region names
        /// <summary>
        /// Child names registered by Init through AddChildName; the accessor properties below look
        /// children up by these strings, so renaming one breaks the lookups.
        /// </summary>
        private const string _FirstTreeName = "left tree";
        private const string _HeaderName = "Header";
        private bool _HideMappingPorts;
        private Image _Image;
        private bool _IsExpanded;
        private bool _IsSorted;
        private const string _LeftPanel = "LeftPanel";
        private const string _OuterBoxName = "OuterBox";
        private const string _OuterBoxShadowName = "OuterBoxShadow";
        private const string _RightPanel = "RightPanel";
        private const string _SecondTreeName = "right tree";
        /// <summary>
        /// Copied onto both trees by the ShowHeader setter and again when Init creates them.
        /// </summary>
        private bool _ShowHeader;
        private bool _ShowIncomingPorts = true;
        private bool _ShowOutgoingPorts = true;
        private const string _StatusImageName = "status image";
        private const string _NodeTypeImageName = "node type image name";
        private const string _NodeIsDynamicImageName = "node is dynamic image name";
        private const string _HighlightBoxName = "hightlightbox";
        private string _Text;
        #endregion
        private bool _AllowExpand = true;
        /// <summary>
        /// Sizes for a container that shows two trees side by side; Init picks these when
        /// IsDoubleTree is set.
        /// </summary>
        private readonly SizeF _DoubleHeaderSize = new SizeF(180, 25);
        private readonly SizeF _DoubleNodeSize = new SizeF(200, 220);
        private readonly SizeF _DoubleTreeSize = new SizeF(90, 80);
        /// <summary>
        /// Header fill colours chosen by AssignHeaderColor according to ShapeType.
        /// </summary>
        public static Color _TreeHeaderColorLightGreen = Color.FromArgb(185, 235, 220);
        public static Color _TreeHeaderColorLightPurple = Color.FromArgb(200, 185, 230);
        public static Color _TreeHeaderColorLightYellow = Color.FromArgb(220, 220, 40);
        public static Color _TreeHeaderColorLightBlue = Color.LightBlue;

        public static Color _TreeHeaderColorLightOrange = Color.LightSalmon;
        public static Color _TreeHeaderColorNoteYellow = Color.FromArgb(255, 242, 171);
        private readonly SizeF _SingleNodeSize = new SizeF(180, 220);
        /// <summary>
        /// Not readonly, unlike its neighbours; its height of 35 is also the header height used in
        /// the expanded layout and in GetDynamicHeight.
        /// </summary>
        private SizeF _SingleHeaderSize = new SizeF(180, 35);
        private readonly SizeF _SingleTreeSize = new SizeF(180, 200);
        private readonly SizeF _AnnotationNodeSize = new SizeF(240,60);
        #region properties

        /// <summary>
        /// Only sets defaults; no children exist until Init runs, so the child accessors return
        /// null until then.
        /// </summary>
        public GoContainer()
        {
            ShowTree = true;
            Resizable = true;
            AllowSorting = true;
            UseDynamicDefaultHeight = true;
            TreeRenderer = TreeRenderer.DefaultRenderer;
        }

        public bool ShowTree { get; set; }

        public virtual bool ShowNewElement { get; set; }

        public virtual bool ShowKeysOnly { get; set; }

        public FlowActionTemplateType ShapeType { get; set; }

        public ITreeRenderer TreeRenderer { get; set; }

        /// <summary>
        /// Each tree and panel accessor returns null before Init or when the named child is not of
        /// the expected type.
        /// </summary>
        public GoTree LeftTree => this[_FirstTreeName] as GoTree;

        public GoTree RightTree => this[_SecondTreeName] as GoTree;

        public GoRoundedRectangle LeftPanel => this[_LeftPanel] as GoRoundedRectangle;

        public GoRoundedRectangle RightPanel => this[_RightPanel] as GoRoundedRectangle;

        /// <summary>
        /// Header and the accessors below use FindChild with the registered names, so all of them
        /// depend on Init having run.
        /// </summary>
        protected HeaderNodeBase Header => FindChild(_HeaderName) as HeaderNodeBase;

        protected GoRoundedRectangle OuterBox => FindChild(_OuterBoxName) as GoRoundedRectangle;
            
        protected GoRoundedRectangle OuterBoxShadow => FindChild(_OuterBoxShadowName) as GoRoundedRectangle;

        protected GoRectangle HighlightBox => FindChild(_HighlightBoxName) as GoRectangle;

        protected GoImage StatusImage => FindChild(_StatusImageName) as GoImage;

        protected GoImage NodeTypeImage => FindChild(_NodeTypeImageName) as GoImage;
        
        protected GoImage NodeIsDynamicImage => FindChild(_NodeIsDynamicImageName) as GoImage;

        /// <summary>
        /// Replacing the strip removes the old one from the children, adds the new one as
        /// non-selectable, and lays everything out again so the trees move to make room.
        /// </summary>
        internal virtual ControlNode ControlNode
        {
            get { return _ControlNode; }
            set
            {
                if(_ControlNode != null)
                    Remove(_ControlNode);

                _ControlNode = value;

                if (_ControlNode != null)
                {
                    _ControlNode.Selectable = false;
                    Add(_ControlNode);
                }
                LayoutChildren(null);
            }
        }

        /// <summary>
        /// The text is stored even when no header exists yet; Init copies it into the header it
        /// creates.
        /// </summary>
        public override string Text
        {
            get => _Text;
            set
            {
                _Text = value;
                var hdr = GetHeader();
                if (hdr is null) return;

                hdr.LabelText = value;
            }
        }

        /// <summary>
        /// Both colour properties rely on the header existing, so they are usable only after Init.
        /// </summary>
        public Color HeaderColor
        {
            get { return GetHeader().HeaderColor; }
            set { GetHeader().HeaderColor = value; }
        }

        public Color HeaderBorderColor
        {
            get { return GetHeader().HeaderBorderColor; }
            set { GetHeader().HeaderBorderColor = value; }
        }

        public string Description { get; set; }

        protected bool IsDoubleTree { get; set; }

        /// <summary>
        /// Read by LayoutExpanded to decide between the side-by-side and single tree layouts.
        /// </summary>
        protected bool ShowDoubleTree => IsDoubleTree;

        public bool ShowsOutputTreeInParameterMode { get; set; }
        public bool AttachParameterTree { get; set; }

        public IMetaObject InboundMeta { get; set; }

        public IMetaObject OutboundMeta { get; set; }

        protected virtual IMetaObject LeftMeta => InboundMeta;

        /// <summary>
        /// In parameter mode the right tree shows OutboundMeta only when
        /// ShowsOutputTreeInParameterMode is set, otherwise nothing; outside parameter mode it
        /// always shows OutboundMeta.
        /// </summary>
        protected virtual IMetaObject RightMeta
        {
            get
            {
                if (AttachParameterTree)
                {
                    return ShowsOutputTreeInParameterMode ? OutboundMeta : null;
                }
                return OutboundMeta;
            }
        }

        /// <summary>
        /// Stored locally so Init can hand it to the header; pushed to the header straight away
        /// only when one already exists.
        /// </summary>
        public Image Image
        {
            get => this._Image;
            set
            {
                this._Image = value;
                if (Header != null)
                {
                    Header.Image = value;
                }
            }
        }

        public bool ShowHeader
        {
            get { return _ShowHeader; }
            set
            {
                _ShowHeader = value;
                if (LeftTree != null) LeftTree.ShowHeader = value;
                if (RightTree != null) RightTree.ShowHeader = value;
            }
        }

        public bool ShowOutgoingPorts
        {
            get { return _ShowOutgoingPorts; }
            set
            {
                _ShowOutgoingPorts = value;
                RefreshLinkPortVisibility();
            }
        }

        public bool ShowMessages { get; set; }

        public bool ShowIncomingPorts
        {
            get { return _ShowIncomingPorts; }
            set
            {
                _ShowIncomingPorts = value;
                RefreshLinkPortVisibility();
            }
        }

        /// <summary>
        /// Selection handles go around the child registered as OuterBox rather than around the
        /// whole group with its shadow and images.
        /// </summary>
        public override GoObject SelectionObject
        {
            get { return OuterBox; }
        }

        /// <summary>
        /// Rows counted by RefreshItemCounts, zero when the matching meta is null; GetDynamicHeight
        /// turns them into a height.
        /// </summary>
        protected virtual int LeftTreeItemCount { get; set; }

        protected virtual int RightTreeItemCount { get; set; }

        public SizeF DefaultExpandedSize { get; set; }

        public SizeF DefaultCollapsedSize { get; set; }

        public SizeF AnnotationNodeSize { get; set; }

        public SizeF MinimumExpandedSize { get; set; }

        public SizeF MinimumCollapsedSize { get; set; }

        public SizeF MaximumExpandedSize { get; set; }

        public SizeF MaximumCollapsedSize { get; set; }

        public bool UseDynamicDefaultHeight { get; set; }

        public bool AllowExpand
        {
            get => _AllowExpand;
            set => _AllowExpand = value;
        }


        /// <summary>
        /// The trees are re-sorted and the change reported only when the value actually changes
        /// outside initialisation; during Init the flag is just stored and copied onto the new
        /// trees.
        /// </summary>
        public bool IsSorted
        {
            get => _IsSorted;
            set
            {
                var raiseSortEvent = !Initializing && !(_IsSorted == value);
                _IsSorted = value;
                if (raiseSortEvent)
                {
                    Sort(value);
                    RaiseSortChanged();
                }
            }
        }

        public bool AllowSorting { get; set; }

        /// <summary>
        /// Port visibility is refreshed only when the value changes, because the refresh touches
        /// the header and both trees.
        /// </summary>
        public bool HideMappingPorts
        {
            get => _HideMappingPorts;
            set
            {
                var refreshExplicitlyRequired = value != _HideMappingPorts;
                _HideMappingPorts = value;
                if (refreshExplicitlyRequired)
                {
                    RefreshLinkPortVisibility();
                }
            }
        }

        public SizeF ExpandedContainerSize { get; set; }

        public SizeF CollapsedContainerSize { get; set; }

        /// <summary>
        /// The getter always reports ExpandedContainerSize, whatever the current state.
        /// </summary>
        public virtual RectangleF ContainerBounds
        {
            get { return new RectangleF(Bounds.Location, ExpandedContainerSize); }
            // Expanded, both stored sizes take the new size. Collapsed, the width comes from the
            // value and the height from the stored expanded height, so expanding later restores
            // the old height; for example, collapsed with a value width of 250 and no expanded
            // height yet gives (250, 220) for a single-tree node via DefaultExpandedSize.
            set
            {
                Location = value.Location;
                if (IsExpanded)
                {
                    ExpandedContainerSize = value.Size;
                    CollapsedContainerSize = value.Size;
                }
                else
                {
                    var size = new SizeF();
                    // A zero or negative stored height means no expanded size has been recorded
                    // yet, so the default is used.
                    if (ExpandedContainerSize.Height <= 0)
                    {
                        size.Height = DefaultExpandedSize.Height;
                    }
                    else
                    {
                        size.Height = ExpandedContainerSize.Height;
                    }

                    if (value.Width <= 0)
                    {
                        size.Width = DefaultCollapsedSize.Width;
                    }
                    else
                    {
                        size.Width = value.Width;
                    }

                    CollapsedContainerSize = size;
                    ExpandedContainerSize = size;
                }

                // Re-layout runs before the size event so listeners see the children already in
                // their new positions.
                LayoutChildren(null);
                RaiseSizeChanged();
            }
        }

        #endregion

        #region methods

        protected Color HightlightColor { get; set; }

        /// <summary>
        /// Holds the trees' saved expand and scroll state between refills; StoreViewState puts an
        /// object array in Second and leaves First null.
        /// </summary>
        public Pair ViewState { get; set; }

        /// <summary>
        /// Setting children's bounds raises LayoutChildren again on this group; the Initializing
        /// flag set below makes those nested calls return right after the base call.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            if (Initializing) return;

            Initializing = true;

            // Fewer than two children means Init has not built the container, so only the base
            // layout runs.
            if (Count > 1)
            {
                //size
                if (childchanged == OuterBox) // grow the container
                {
                    SetContainerBounds();
                }
                else if (childchanged == null)
                {
                    SetOuterBoxBounds();
                }

                var outerBoxBounds = OuterBox.Bounds;

                // The status image sits just above the top-right corner of the box and the type
                // image above the top-left; the dynamic image moves 18 pixels further right when
                // the type image is shown, so the two do not overlap.
                StatusImage.SetSpotLocation(BottomRight, OuterBox, TopRight, 2, -4);

                NodeTypeImage.SetSpotLocation(BottomLeft, OuterBox, TopLeft, 2, -4);

                if (NodeTypeImage.Visible)
                {
                    NodeIsDynamicImage.SetSpotLocation(BottomLeft, OuterBox, TopLeft, 20, -4);
                }
                else
                {
                    NodeIsDynamicImage.SetSpotLocation(BottomLeft, OuterBox, TopLeft, 2, -4);
                }

                // Expanded, the header is a fixed 35-pixel strip; collapsed, it fills the whole
                // box, which then consists of nothing but the header.
                var headerHeight = IsExpanded ? _SingleHeaderSize.Height : OuterBox.Size.Height;
                Header.VisibleBounds = new RectangleF(outerBoxBounds.X, outerBoxBounds.Y, outerBoxBounds.Width,
                                                      headerHeight - 1);

                // position children and parent ports               
                var treeMargin = -5f;
                var treeVerticalOffset = headerHeight;

                if (IsExpanded)
                {
                    LayoutExpanded(ref outerBoxBounds, headerHeight, treeMargin, ref treeVerticalOffset);
                }
                else
                {
                    outerBoxBounds = LayoutCollapsed(outerBoxBounds, treeVerticalOffset);
                }

                // Bounds were changed while Initializing suppressed the usual updates, so the
                // group's cached bounds are marked for recalculation.
                InvalidBounds = true;

                // The shadow copies the box's bounds and is then moved five pixels right and down.
                OuterBoxShadow.Bounds = OuterBox.Bounds;
                OuterBoxShadow.Position =
                    new PointF(OuterBox.Position.X + 5f, OuterBox.Position.Y + 5f);
            }

            Initializing = false;

            // After a drag resize the trees are told they changed size, outside the Initializing
            // block so their handlers may lay out again.
            if (childchanged is GoSizingRectangle)
            {
                if (LeftTree != null) LeftTree.RaiseResized();
                if (RightTree != null) RightTree.RaiseResized();
            }
        }

        /// <summary>
        /// Collapsed, both trees and panels are hidden and shrunk to a five-pixel strip under the
        /// header; the control strip is hidden too, and the bounds come back unchanged.
        /// </summary>
        private RectangleF LayoutCollapsed(RectangleF outerBoxBounds, float treeVerticalOffset)
        {
            var treeWidth = outerBoxBounds.Width + 1;
            var treeMargin = 5f;

            // layout left tree
            if (LeftTree != null)
            {
                RightTree.TreeSize = new SizeF(treeWidth, treeMargin);
                LeftTree.Location = new PointF(outerBoxBounds.X, outerBoxBounds.Y + treeVerticalOffset + treeMargin);
                LeftTree.Visible = false;
                LeftPanel.Visible = false;
            }

            // layout right tree
            if (RightTree != null)
            {
                RightTree.TreeSize = new SizeF(treeWidth, treeMargin);
                RightTree.Location = new PointF(outerBoxBounds.X, outerBoxBounds.Y + treeVerticalOffset + treeMargin);
                RightTree.Visible = false;
                RightPanel.Visible = false;
            }

            SetVisible(false, ControlNode);
            return outerBoxBounds;
        }

        /// <summary>
        /// Splits the area below the header and control strip between the trees. With a single tree
        /// of width 180 and treeMargin -5, treeWidth becomes 185 and then 190 in the right-only
        /// branch, while the right panel gets 190 + 2 * -5 = 180, the full box width. The tree
        /// height is the box height minus the header, e.g. 220 - 35 = 185, less the control strip's
        /// height.
        /// </summary>
        private void LayoutExpanded(ref RectangleF outerBoxBounds, float headerHeight, float treeMargin,
                                    ref float treeVerticalOffset)
        {
            // In double mode each half starts at half the box width; with a box 200 wide that is
            // 100, plus 5 from the negative margin, giving 105.
            var treeWidth = ShowDoubleTree ? outerBoxBounds.Width / 2 : outerBoxBounds.Width;
            treeWidth -= treeMargin;
            var treeHeight = outerBoxBounds.Height - headerHeight;

            // The control strip is laid out across the full width right under the header, and
            // treeVerticalOffset is increased so the trees start below it.
            if (ControlNode != null)
            {
                treeHeight -= ControlNode.Height;
                treeVerticalOffset += ControlNode.Height;
                SetVisible(true, ControlNode);
                ControlNode.Width = outerBoxBounds.Width;
                ControlNode.LayoutChildren(null);
                ControlNode.Location = new PointF(outerBoxBounds.X, outerBoxBounds.Y + headerHeight);
            }

            // With a 200-wide box the right tree starts at x + 105 - 5 = x + 100 and each panel is
            // 105 - 5 = 100 wide, so the two panels split the box exactly in half.
            if (ShowDoubleTree)
            {
                // Layout right tree
                RightTree.Location = new PointF(outerBoxBounds.X + treeWidth + treeMargin,
                                                   outerBoxBounds.Y + treeVerticalOffset);
                RightTree.TreeSize = new SizeF(treeWidth, treeHeight);
                RightPanel.Bounds = new RectangleF(RightTree.Location.X, outerBoxBounds.Y + treeVerticalOffset,
                                                      treeWidth + treeMargin, treeHeight);
                RightPanel.Width = treeWidth + treeMargin;
                RightPanel.Left = RightTree.Location.X;

                // Layout left tree
                LeftTree.Location = new PointF(outerBoxBounds.X + treeMargin, outerBoxBounds.Y + treeVerticalOffset);
                LeftTree.TreeSize = new SizeF(treeWidth, treeHeight);
                LeftPanel.Bounds = new RectangleF(outerBoxBounds.X, outerBoxBounds.Y + treeVerticalOffset,
                                                     treeWidth + treeMargin, treeHeight);
                LeftPanel.Width = treeWidth + treeMargin;
                SetVisible(true, RightPanel, LeftPanel, RightTree, LeftTree);
            }
            else if(RightMeta != null)
            {
                //Hide Left containers since only right should show
                SetVisible(false, LeftPanel, LeftTree);
                treeWidth -=treeMargin;
                // Layout right tree
                if (FlowColors.USE_NEW_COLORS)
                {
                    RightTree.Location = new PointF(outerBoxBounds.X + treeMargin - 8,
                    outerBoxBounds.Y + treeVerticalOffset);

                    RightTree.TreeSize = new SizeF(treeWidth + 16, treeHeight);
                }
                else
                {
                    RightTree.Location = new PointF(outerBoxBounds.X + treeMargin,
                        outerBoxBounds.Y + treeVerticalOffset);

                    RightTree.TreeSize = new SizeF(treeWidth, treeHeight);
                }
                
                RightTree.Visible = true;                
                RightPanel.Bounds = new RectangleF(outerBoxBounds.X, outerBoxBounds.Y + treeVerticalOffset,
                                                      treeWidth + treeMargin * 2, treeHeight);
             
                RightPanel.Visible = true;
                                                  
            }
            else if(LeftMeta != null)
            {
                SetVisible(false, RightPanel, RightTree);
                treeWidth -= treeMargin;
                LeftTree.Location = new PointF(outerBoxBounds.X + treeMargin, outerBoxBounds.Y + treeVerticalOffset);
                LeftTree.TreeSize = new SizeF(treeWidth, treeHeight);
                LeftPanel.Bounds = new RectangleF(outerBoxBounds.X, outerBoxBounds.Y + headerHeight,
                                                     treeWidth + treeMargin*2, treeHeight);
                SetVisible(true, LeftTree, LeftPanel);
            }
            else
            {
                SetVisible(false, RightTree, LeftPanel, LeftTree);
                RightPanel.Bounds = new RectangleF(outerBoxBounds.X, outerBoxBounds.Y + treeVerticalOffset,
                                                      outerBoxBounds.Width, treeHeight);
                SetVisible(true, RightPanel);
            }
        }

        /// <summary>
        /// Sizes OuterBox from the stored size for the current state, using the default size when
        /// nothing has been stored. Collapsed, it keeps the stored width but always takes the
        /// default collapsed height, so the header height stays fixed.
        /// </summary>
        protected virtual void SetOuterBoxBounds()
        {
            if (IsExpanded)
            {
                if (ExpandedContainerSize == SizeF.Empty)
                {
                    OuterBox.Bounds = new RectangleF(OuterBox.Bounds.Location, GetDefaultSize());
                }
                else
                {
                    OuterBox.Bounds = new RectangleF(OuterBox.Bounds.Location, ExpandedContainerSize);
                }
            }
            else
            {
                if (CollapsedContainerSize == SizeF.Empty)
                {
                    OuterBox.Bounds = new RectangleF(OuterBox.Bounds.Location, GetDefaultSize());
                }
                else
                {
                    OuterBox.Bounds = new RectangleF(OuterBox.Bounds.Location,
                                                        new SizeF(CollapsedContainerSize.Width,
                                                                  DefaultCollapsedSize.Height));
                }
            }
        }

        /// <summary>
        /// Called while Initializing is set, so the ContainerBounds setter's own LayoutChildren
        /// call returns early and only the stored sizes and the size event take effect.
        /// </summary>
        private void SetContainerBounds()
        {
            var itemBox = new RectangleF(Location, OuterBox.Bounds.Size);
            ContainerBounds = itemBox;
        }

        #region IGoCollapsible Members

        /// <summary>
        /// Hides and collapses every tree child, then moves each of its links onto the header's
        /// collapsed ports so they stay attached to the visible header; the sizing limits are
        /// switched before the layout so the box uses the collapsed bounds.
        /// </summary>
        public void Collapse()
        {
            if (!IsExpanded) return;

            _IsExpanded = !_IsExpanded;

            if (Header != null)
            {
                Header.IsExpanded = _IsExpanded;
            }

            foreach (GoObject obj in this)
            {
                if (obj is GoTree)
                {
                    (obj as GoTree).Visible = false;
                    (obj as GoTree).Collapse();
                    CollapseLinks(obj as GoTree);
                }
            }

            SetSizingBoundries();

            LayoutChildren(null);
            RaiseCollapseChanged();
        }

        /// <summary>
        /// Does nothing when expanding is disallowed or already expanded. Each tree is shown and
        /// expanded, and the links parked on the header's collapsed ports are moved back to their
        /// original ports, outgoing ones as sources and incoming ones as targets.
        /// </summary>
        public void Expand()
        {
            if (!AllowExpand) return;

            if (IsExpanded) return;

            _IsExpanded = !_IsExpanded;

            if (Header != null)
            {
                Header.IsExpanded = _IsExpanded;
            }

            foreach (GoObject obj in this)
            {
                if (obj is GoTree)
                {
                    (obj as GoTree).Visible = true;
                    (obj as GoTree).Expand();
                    LayoutChildren(null);
                }
            }

            if (Header != null)
            {
                ExpandCollapsedLinks(Header.CollapsedOutgoingPort, true);
                ExpandCollapsedLinks(Header.CollapsedIncomingPort, false);
            }

            SetSizingBoundries();
            RaiseCollapseChanged();
        }

        /// <summary>
        /// Always reports true; assignments are ignored.
        /// </summary>
        public bool Collapsible
        {
            get { return true; }
            set { }
        }

        public bool IsExpanded
        {
            get { return _IsExpanded; }
        }

        #endregion

        #region ISupportsEffectiveBounds Members

        /// <summary>
        /// Uses the visible box rather than the group bounds, which also include the offset shadow
        /// and images; it falls back to Bounds before Init.
        /// </summary>
        public RectangleF EffectiveBounds => OuterBox == null ? Bounds : OuterBox.Bounds;

        #endregion

        /// <summary>
        /// Rebuilds every child from scratch, so calling it again discards the old trees, header
        /// and images. Initializing stays set until the end so LayoutChildren does nothing while
        /// children are added.
        /// </summary>
        public virtual void Init()
        {
            Initializing = true;
            Clear();
            Size = AttachParameterTree ? _DoubleNodeSize : _SingleNodeSize;
            Selectable = true;
            // This white-filled rectangle carries the double-click handler that triggers SizeToFit
            // and is registered under the OuterBox name below.
            var shadow = new SelmerelSizingRectangle(); // add resizer suport 
            shadow.DoubledClicked += goRectangle_DoubledClicked;
            shadow.PenWidth = 5;
            shadow.PenColor = Color.Empty;
            shadow.FillSimpleGradient(Color.White);
            shadow.Selectable = false;
            AnnotationNodeSize = _AnnotationNodeSize;
            DefaultExpandedSize = IsDoubleTree ? _DoubleNodeSize : _SingleNodeSize;
            DefaultCollapsedSize = IsDoubleTree ? _DoubleHeaderSize : _SingleHeaderSize;
            shadow.Size = DefaultExpandedSize;

            // This black-filled rectangle is registered under the shadow name; LayoutChildren
            // later offsets it five pixels from OuterBox.
            var outerBox = new SelmerelSizingRectangle(); // add resizer suport 
            outerBox.PenWidth = 5;
            outerBox.PenColor = Color.Empty;
            outerBox.FillSimpleGradient(Color.Black);
            outerBox.Selectable = false;
            DefaultExpandedSize = IsDoubleTree ? _DoubleNodeSize : _SingleNodeSize;
            DefaultCollapsedSize = IsDoubleTree ? _DoubleHeaderSize : _SingleHeaderSize;
            outerBox.Size = DefaultExpandedSize;

            // Children added first are painted first, so the black rectangle lies beneath the
            // white one, and each panel is added before its tree so the tree is drawn over it.
            Add(outerBox);
            Add(shadow);

            AddChildName(_OuterBoxShadowName, outerBox);
            AddChildName(_OuterBoxName, shadow);

            // CreateHeader is virtual so subclasses can supply their own header; it receives the
            // image, text and colour held so far before Initialize is called.
            var header = CreateHeader();
            header.Image = Image;
            header.LabelText = Text;
            header.Selectable = false;
            header.Size = IsDoubleTree ? _DoubleHeaderSize : _SingleHeaderSize;
            AssignHeaderColor(header);
            header.Initialize();
            Add(header);
            AddChildName(_HeaderName, header);
            // Runs now that the header exists, so the stored port flags reach it; the trees do not
            // exist yet and receive HideMappingPorts directly when created.
            RefreshLinkPortVisibility();

            #region right tree

            var rightTree = CreateTree();
            rightTree.HideMappingPorts = HideMappingPorts;
            rightTree.IsSorted = IsSorted;

            rightTree.TreeRenderer = this.TreeRenderer;
            rightTree.ShowMessage = ShowMessages;

            // Initializing is held on the tree while its properties are set and cleared before
            // Initialize.
            rightTree.Initializing = true;
            rightTree.Selectable = false;
            rightTree.Movable = false;
            rightTree.Resizable = false;

            rightTree.ShowHeader = ShowHeader;

            rightTree.Size = IsDoubleTree ? _DoubleTreeSize : _SingleTreeSize;
            rightTree.TreeSize = IsDoubleTree ? _DoubleTreeSize : _SingleTreeSize;
            rightTree.HeaderText = Localizable.Strings.Layout;
            rightTree.Initializing = false;
            rightTree.Initialize();

            var panel2 = new GoRoundedRectangle
            {
                Corner = new SizeF(10, 10),
                Size = rightTree.TreeSize,
                AutoRescales = false,
                Selectable = false,
                PenWidth = 0.5f
            };

            Add(panel2);
            AddChildName(_RightPanel, panel2);
            Add(rightTree);
            AddChildName(_SecondTreeName, rightTree);
            #endregion

            #region left tree
            // The same local variable is reused to build the left tree, which always takes the
            // double-tree size and receives incoming ports.
            rightTree = CreateTree();
            rightTree.HideMappingPorts = HideMappingPorts;
            rightTree.IsSorted = IsSorted;

            rightTree.TreeRenderer = this.TreeRenderer;
            rightTree.Initializing = true;
            rightTree.Selectable = false;
            rightTree.Movable = false;
            rightTree.Resizable = false;
            rightTree.Size = _DoubleTreeSize;
            rightTree.TreeSize = _DoubleTreeSize;
            rightTree.ShowHeader = ShowHeader;
            rightTree.PortDirection = PortDirection.InComing;
            rightTree.HeaderText = Localizable.Strings.Layout;

            rightTree.Initializing = false;
            rightTree.Initialize();

            panel2 = new GoRoundedRectangle
            {
                Corner = new SizeF(10, 10),
                Size = rightTree.Size,
                AutoRescales = false,
                Selectable = false,
                PenWidth = 0.5f
            };

            Add(panel2);
            AddChildName(_LeftPanel, panel2);
            Add(rightTree);
            AddChildName(_FirstTreeName, rightTree);
            #endregion

            // Hidden until something makes it visible; double-clicking it calls PopUpMessage,
            // which does nothing unless a subclass overrides it.
            var statusImage = new FlowImage
            {
                Image = IconManager.GetImage(Localizable.Images.Execute16),
                Visible = false,
                Selectable = false,
                Resizable = false,
            };

            statusImage.DoubleClicked += image_DoubleClicked;
            Add(statusImage);
            AddChildName(_StatusImageName, statusImage);

            var nodeTypeImage = new FlowImage
            {
                Image = IconManager.MissingIconImage,
                Visible = false,
                Selectable = false,
                Resizable = false,
            };

            Add(nodeTypeImage);
            AddChildName(_NodeTypeImageName, nodeTypeImage);

            var nodeIsDynamicImage = new FlowImage
            {
                Image = IconManager.MissingIconImage,
                Visible = false,
                Selectable = false,
                Resizable = false,
            };

            Add(nodeIsDynamicImage);
            AddChildName(_NodeIsDynamicImageName, nodeIsDynamicImage);

            // Applies the min and max limits for the current state to the newly created sizing
            // rectangle.
            SetSizingBoundries();
            Initializing = false;
        }

        private void image_DoubleClicked(object sender, GoChangedEventArgs e)
        {
            PopUpMessage();
        }

        protected virtual void PopUpMessage()
        {
            
        }

        /// <summary>
        /// Draws a two-pixel frame in the highlight colour around OuterBox after the normal
        /// painting; an empty colour means no frame.
        /// </summary>
        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);

            if (HightlightColor != Color.Empty)
            {
                var pen = new Pen(HightlightColor);
                pen.Width = 2;
                g.DrawRectangle(pen, OuterBox.Bounds.X, OuterBox.Bounds.Y, OuterBox.Bounds.Width, OuterBox.Bounds.Height);
                pen.Dispose();
            }
        }

        protected virtual GoTree CreateTree()
        {
            return new GoTree();
        }

        /// <summary>
        /// Only a GoSizingRectangle carries limits, so this does nothing before Init. Which pair
        /// applies depends on IsExpanded, so it must run after every state change.
        /// </summary>
        private void SetSizingBoundries()
        {
            var outer = OuterBox as GoSizingRectangle;
            if (outer == null) return;

            if (IsExpanded)
            {
                outer.MinimumSize = MinimumExpandedSize;
                outer.MaxiumSize = MaximumExpandedSize;
            }
            else
            {
                outer.MinimumSize = MinimumCollapsedSize;
                outer.MaxiumSize = MaximumCollapsedSize;
            }
        }

        /// <summary>
        /// Annotation nodes get the note yellow, and every type not listed, including the two XML
        /// transformations, gets light orange.
        /// </summary>
        private void AssignHeaderColor(HeaderNodeBase hdr)
        {
            {
                switch (ShapeType) 
                {
                    case FlowActionTemplateType.Aggregate:
                    case FlowActionTemplateType.ClusterAggregate:
                        hdr.HeaderColor = _TreeHeaderColorLightGreen;
                        break;
                    case FlowActionTemplateType.Group:
                        hdr.HeaderColor = _TreeHeaderColorLightYellow;
                        break;
                    case FlowActionTemplateType.Sort:
                        hdr.HeaderColor = _TreeHeaderColorLightPurple;
                        break;
                    case FlowActionTemplateType.DBTransaction:
                        hdr.HeaderColor = _TreeHeaderColorLightBlue;
                        break;
                    case FlowActionTemplateType.XmlFlatteningTransformation:
                    case FlowActionTemplateType.XmlDenormalizationTransformation:
                        hdr.HeaderColor = _TreeHeaderColorLightOrange;
                        break;
                    case FlowActionTemplateType.Annotation:
                        hdr.HeaderColor = _TreeHeaderColorNoteYellow;
                        break;
                    default:
                        hdr.HeaderColor = _TreeHeaderColorLightOrange;
                        break;
                }
            }
        }

        protected virtual HeaderNodeBase CreateHeader()
        {
            return new HeaderNodeBase();
        }

        protected HeaderNodeBase GetHeader()
        {
            return FindChild(_HeaderName) as HeaderNodeBase;
        }

        /// <summary>
        /// Returns null rather than throwing when the header has not been created yet.
        /// </summary>
        public IGoPort[] GetOutGoingPorts()
        {
            var hdr = Header;
            if (hdr is null) return null;

            return hdr.GetOutgoingPorts();
        }

        public virtual IGoPort GetIncomingPort()
        {
            var hdr = Header;
            if (hdr is null) return null;

            return hdr.IncomingPort;
        }

        protected virtual Image CreateImage()
        {
            return Image;
        }

        protected virtual void CreateLink(GoPort portSource, GoPort portDestination)
        {
        }

        protected virtual void RemoveLink(GoLabeledLink link)
        {
        }

        /// <summary>
        /// Only the primary selection is moved, and only when it sits on the document's default
        /// layer.
        /// </summary>
        public override void OnGotSelection(GoSelection sel)
        {
            // make sure selection's frame is not behind the connection nodes
            base.OnGotSelection(sel);
            if (sel.Primary == this)
            {
                if (sel.Primary.Layer == Document.DefaultLayer)
                {
                    Document.DefaultLayer.MoveAfter(null, this);
                }
            }
        }

        /// <summary>
        /// Null entries are skipped, so trees or panels that do not exist can be passed in safely.
        /// </summary>
        private void SetVisible(bool visible, params GoObject[] objects)
        {
            foreach (var obj in objects)
            {
                SetVisible(obj, visible);
            }
        }

        private void SetVisible(GoObject obj, bool visible)
        {
            if (obj == null) return;
            obj.Visible = visible;
        }

        private SizeF GetMinSize()
        {
            if (MinimumExpandedSize == SizeF.Empty)
            {
                return GetDefaultSize();
            }

            return MinimumExpandedSize;
        }

        private SizeF GetMaxSize()
        {
            return MaximumExpandedSize;
        }

        /// <summary>
        /// Expanded with dynamic height, the height follows the row count but is capped at the node
        /// default; for a single tree with 10 left rows the height is max(10, 1) * 17 + 35 = 205,
        /// which is below the 220 cap. Collapsed, DefaultCollapsedSize is used, or the 180 by 35
        /// header size when that is empty.
        /// </summary>
        private SizeF GetDefaultSize()
        {
            if (IsExpanded)
            {
                if (UseDynamicDefaultHeight)
                {
                    var width = (IsDoubleTree) ? _DoubleNodeSize : _SingleNodeSize;
                    var treeHeight = GetDynamicHeight(false);

                    if (treeHeight > width.Height) treeHeight = width.Height;

                    return new SizeF(width.Width, treeHeight);
                }
                return DefaultExpandedSize;
            }
            else
            {
                if (DefaultCollapsedSize != SizeF.Empty)
                {
                    return DefaultCollapsedSize;
                }
                return _SingleHeaderSize;
            }
        }

        /// <summary>
        /// The right side counts one extra row; with 4 left rows and 6 right rows the result is
        /// max(4, 7) * 17 + 35 = 154. A false argument reuses the counts from the last refresh.
        /// </summary>
        private float GetDynamicHeight(bool refresh)
        {
            if (refresh) RefreshItemCounts();

            return Math.Max(LeftTreeItemCount, RightTreeItemCount + 1) * ChildElementHeight + _SingleHeaderSize.Height;
        }

        /// <summary>
        /// The colour is kept only when OuterBox exists; otherwise the highlight is cleared. Paint
        /// draws it on the next repaint.
        /// </summary>
        public void Highlight(Color color)
        {
            if (OuterBox != null)
            {
                HightlightColor = color;
            }
            else
            {
                HightlightColor = Color.Empty;
            }
        }

        /// <summary>
        /// Returns before Init, when there are no children. The current view state is saved before
        /// the trees are refilled, because refilling rebuilds their contents, and reapplied
        /// afterwards; a reset clears it so the trees start fresh, as Sort does.
        /// </summary>
        public virtual void RefreshTree(bool resetViewState = false, bool requiresExpanding = false)
        {
            if (!ShowTree) return;
            if (Count == 0) return;

            if (resetViewState)
            {
                ViewState = Pair.Empty;
            }
            else
            {
                StoreViewState();
            }

            if (LeftTree != null)
            {
                FillTree(LeftTree, LeftMeta);
            }

            if (RightTree != null)
            {
                FillTree(RightTree, RightMeta);
                // The right tree is always expanded after filling; the left tree keeps whatever
                // state RestoreViewState gives it.
                RightTree.Expand();
            }

            RestoreViewState();
            // The counts are taken after restoring view state because they count only visible
            // rows, and GetDynamicHeight depends on them.
            RefreshItemCounts();
            LayoutChildren(null);
        }

        private void RefreshItemCounts()
        {
            LeftTreeItemCount = LeftMeta != null ? GetFlattenedVisibleNodesCount(LeftTree) : 0;
            RightTreeItemCount = RightMeta != null ? GetFlattenedVisibleNodesCount(RightTree) : 0;
        }

        /// <summary>
        /// A tree with metadata gets a fresh NetInterpreter context with the meta object declared
        /// under its own name; without metadata the context is cleared so the tree shows nothing.
        /// </summary>
        private void FillTree(GoTree tree, IMetaObject meta)
        {
            tree.Meta = meta;
            if (meta != null)
            {
                var nextGen = new NetInterpreter(false);
                tree.ShowNewElement = ShowNewElement;
                tree.ShowKeysOnly = ShowKeysOnly;

                nextGen.Declare(meta.Name, meta, true);
                tree.NetContext = nextGen.Context;
            }
            else
            {
                tree.NetContext = null;
            }
        }

        private int GetFlattenedVisibleNodesCount(GoTree tree)
        {
            return tree.List.GetFlattenedVisibleNodesCount(true);
        }

        /// <summary>
        /// Pushes the port flags to the header and the mapping-port flag to both trees; any child
        /// not yet created is skipped.
        /// </summary>
        protected virtual void RefreshLinkPortVisibility()
        {
            if (Header != null)
            {
                Header.ShowIncomingPorts = ShowIncomingPorts;
                Header.ShowOutgoingPorts = ShowOutgoingPorts;
            }

            if (LeftTree != null)
            {
                LeftTree.HideMappingPorts = HideMappingPorts;
            }

            if (RightTree != null)
            {
                RightTree.HideMappingPorts = HideMappingPorts;
            }
        }

        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle,
                                      GoInputState evttype, SizeF min, SizeF max)
        {
            base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, max);
        }

        /// <summary>
        /// Reports the collapse state as the custom ChangedCollapsed hint, with the old value being
        /// the inverse of the new one; nothing is raised when the node has no document or updates
        /// are suspended.
        /// </summary>
        private void RaiseCollapseChanged()
        {
            if (Document != null && !SuspendsUpdates)
            {
                Document.RaiseChanged(GoLayer.ChangedObject, ChangedCollapsed, this, 0, !IsExpanded, Bounds, 0,
                                      IsExpanded, Bounds);
            }
        }

        private void RaiseSortChanged()
        {
            if (Document != null && !SuspendsUpdates)
            {
                Document.RaiseChanged(GoLayer.ChangedObject, SortChanged, this, 0,
                                      !IsSorted, Bounds, 0,
                                      IsSorted, Bounds);
            }
        }

        private void goRectangle_DoubledClicked(object sender, EventArgs e)
        {
            SizeToFit();
        }

        /// <summary>
        /// Grows or shrinks the box to fit the current row counts, which are refreshed first. The
        /// height is set under Initializing so no layout runs mid-change; the later
        /// LayoutChildren(OuterBox) then stores the size and raises SizedChanged.
        /// </summary>
        public void SizeToFit()
        {
            if (!IsExpanded) return;
            Initializing = true;
            OuterBox.Height = GetDynamicHeight(true);
            Initializing = false;
            LayoutChildren(OuterBox);
        }

        /// <summary>
        /// Like SizeToFit, but keeps the box bottom 40 pixels above the bottom of the default view;
        /// with a view bottom of 600 and a box top at 450, a wanted height of 200 is cut to 600 -
        /// 450 - 40 = 110.
        /// </summary>
        public void SizeToFitScreen()
        {
            if (!IsExpanded) return;
            Initializing = true;
            OuterBox.Height = GetDynamicHeight(true);
            GoView g = (Document as DiagramDocumentFlowBase)?.DefaultView;
            if (g != null)
            {
                if (OuterBox.Bottom > g.Bounds.Bottom - 40)
                {
                    OuterBox.Height = g.Bounds.Bottom - OuterBox.Top - 40;
                }
            }

            Initializing = false;
            LayoutChildren(OuterBox);
        }

        /// <summary>
        /// Sends ContainerBounds as the new value and the current bounds as the old one, under the
        /// custom SizedChanged hint.
        /// </summary>
        protected void RaiseSizeChanged()
        {
            if (Document != null && !SuspendsUpdates)
            {
                Document.RaiseChanged(GoLayer.ChangedObject, SizedChanged, this, 0, null,
                                      Bounds, 0, ContainerBounds, Bounds);
            }
        }

        /// <summary>
        /// The links are copied into an array first, because reassigning a link's port detaches it
        /// from collapsedPort while the loop is still going through them.
        /// </summary>
        private void ExpandCollapsedLinks(GoPort collapsedPort, bool isSource)
        {
            IGoLink[] colLinks = new IGoLink[collapsedPort.LinksCount];

            // Add all the collapsed link to an array.
            int i = 0;
            foreach (IGoLink link in collapsedPort.Links)
            {
                colLinks[i++] = link;
            }

            Point upperLeftMostPort = Point.Empty, bottomRightMostPoint = Point.Empty;

            foreach (IGoLink clink in colLinks)
            {
                try
                {
                    // Only links whose UserObject is exactly a Pair were parked by CollapseLink;
                    // the rest are skipped.
                    if (clink.UserObject == null || clink.UserObject.GetType() != typeof(Pair)) continue;

                    var pair = (Pair)clink.UserObject;
                    if (pair != Pair.Empty)
                    {
                        // As a source, the original from-port is taken from First; as a target,
                        // the original to-port from Second. The slot used is then cleared so the
                        // pair no longer holds that port.
                        if (isSource)
                        {
                            clink.FromPort = (IGoPort)pair.First;
                            pair.First = null;
                        }
                        else
                        {
                            clink.ToPort = (IGoPort)pair.Second;
                            pair.Second = null;
                        }

                    }

                    // Each restored link is cast to ControlFlowLinkBase and refreshed, then its
                    // end points widen the area repainted below.
                    var port = (ControlFlowLinkBase)clink;
                    port.Refresh();
                    StorePoints(clink, ref upperLeftMostPort, ref bottomRightMostPoint);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // Repaints the rectangle spanned by the tracked corners in the document's default
            // view; nothing is repainted when the document is not a DiagramDocumentFlowBase.
            var doc = Document as DiagramDocumentFlowBase;
            doc?.DefaultView.Invalidate(new Rectangle(upperLeftMostPort, new Size(bottomRightMostPoint.X - upperLeftMostPort.X,bottomRightMostPoint.Y - upperLeftMostPort.Y)));
        }

        /// <summary>
        /// The first link with both ports sets the corners from its from-port and to-port; a later
        /// from-port replaces the top-left corner only when both its X and Y are smaller, and a
        /// later to-port replaces the bottom-right only when both are larger.
        /// </summary>
        private void StorePoints(IGoLink link, ref Point upperLeftMostPort, ref Point bottomRightMostPoint)
        {
            GoPort fromPort = (GoPort)link.FromPort;
            GoPort toPort = (GoPort)link.ToPort;
            if (fromPort != null && toPort != null)
            {
                if (upperLeftMostPort.IsEmpty)
                    upperLeftMostPort = Point.Round(fromPort.Location);
                else
                {
                    if (fromPort.Location.X < upperLeftMostPort.X)
                    {
                        if (fromPort.Location.Y < upperLeftMostPort.Y)
                        {
                            upperLeftMostPort = Point.Round(fromPort.Location);
                        }
                    }


                }
                if (bottomRightMostPoint.IsEmpty)
                    bottomRightMostPoint = Point.Round(toPort.Location);
                else
                {
                    if (toPort.Location.X > bottomRightMostPoint.X)
                    {
                        if (toPort.Location.Y > bottomRightMostPoint.Y)
                        {
                            bottomRightMostPoint = Point.Round(toPort.Location);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Parks every link in the tree's list on the header's collapsed ports.
        /// </summary>
        private void CollapseLinks(GoTree tree)
        {
            foreach (IGoLink link in tree.List.AllLinks)
            {
                CollapseLink(link);
            }
        }

        /// <summary>
        /// Remembers the original ports in a Pair stored in UserObject, First for the source and
        /// Second for the target. A port is saved only when it is not already the collapsed port,
        /// so collapsing twice keeps the originals. When the link starts in this container the
        /// source end moves to the header; otherwise, when it ends here, the target end moves.
        /// </summary>
        internal void CollapseLink(IGoLink link)
        {
            if (link.UserObject == null)
            {
                link.UserObject = new Pair(link.FromPort, link.ToPort);
            }
            var userObj = (Pair)link.UserObject;

            // if source part of this container then
            if (link.FromNode?.GoObject.TopLevelObject == this)
            {
                if (link.FromPort != Header.CollapsedOutgoingPort)
                    userObj.First = link.FromPort;
                link.FromPort = Header.CollapsedOutgoingPort;
            }
            else
            if (link.ToNode?.GoObject.TopLevelObject == this)
            {
                if (link.ToPort != Header.CollapsedIncomingPort)
                    userObj.Second = link.ToPort;
                link.ToPort = Header.CollapsedIncomingPort;
            }
        }

        internal GoPort CollapsedOutgoingPort
        {
            get { return Header.CollapsedOutgoingPort; }
        }

        internal GoPort CollapsedIncomingPort
        {
            get { return Header.CollapsedIncomingPort; }
        }

        /// <summary>
        /// Refills with a view-state reset, so the trees rebuild in the new order instead of
        /// reapplying the state saved for the old order.
        /// </summary>
        public virtual void Sort(bool sorted)
        {
            if (LeftTree != null) LeftTree.IsSorted = sorted;
            if (RightTree != null) RightTree.IsSorted = sorted;

            RefreshTree(true, false);
        }

        /// <summary>
        /// Index 0 holds the left tree's state and index 1 the right's, matching StoreViewState; a
        /// tree without metadata is skipped, as it was when saving.
        /// </summary>
        protected void RestoreViewState()
        {
            var state = ViewState.Second as object[];
            if (state == null) return;

            if (LeftTree != null && LeftMeta != null)
            {
                LeftTree.LoadViewState(state[0]);
            }

            if (RightTree != null && RightMeta != null)
            {
                RightTree.LoadViewState(state[1]);
            }
        }

        protected void StoreViewState()
        {
            var state = new object[2];

            if (LeftTree != null && LeftMeta != null)
            {
                state[0] = LeftTree.SaveViewState();
            }
            if (RightTree != null && RightMeta != null)
            {
                state[1] = RightTree.SaveViewState();
            }

            ViewState = new Pair(null, state);
        }

        #endregion
    }
}
