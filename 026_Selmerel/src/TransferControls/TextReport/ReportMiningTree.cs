/*
 * A Windows Forms tree that shows a report layout as region nodes (ObjectNode) and field nodes
 * (ElementNode). It keeps each region's IsExpanded flag in step with the tree and marks fields
 * that fail verification with error icons and tooltips. Renames, region moves and field reorders
 * are not applied to the layout here: the tree raises ItemRenamed, MetaMoved or FieldMoved and
 * relies on listeners to change the model. After a rename it looks the item up again by its new
 * name, so the handler must apply the rename before it returns. _OriginalLabel carries a node's
 * text from selection or edit start into RenameField.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferControls.TextReport
{
    /// <summary>
    /// Region nodes hold a ReportLayout in Meta and field nodes hold a ReportLayoutField; most
    /// casts below assume this pairing.
    /// </summary>
    public class ReportMiningTree : ObjectTree
    {
        /// <summary>
        /// Image keys for this list are added in CreateImageList and chosen in
        /// AssignImagesAndError.
        /// </summary>
        protected const string ExpressionKey = "ExpressionMapper";
        protected const string ExpressionWithErrorKey = "ExpressionMapperWithError";
        protected const string ElementKeyWithError = "ElementKeyWithError";

        #region Fields (2)

        private IContainer components;
        /// <summary>
        /// Holds the node text captured when a node is selected or a field edit starts; RenameField
        /// uses it as the field's old name when building the path it reports.
        /// </summary>
        private string _OriginalLabel = string.Empty;

        #endregion Fields

        #region Constructors (1)

        public ReportMiningTree()
        {
            InitializeComponent();

            SkipSort = true;
            AllowDrop = true;
            ItemDrag += ReportMiningTree_ItemDrag;
            DragOver += ReportMiningTree_DragOver;
            DragDrop += ReportMiningTree_DragDrop;
            KeyDown += ReportMiningTree_KeyDown;
            BeforeLabelEdit += ReportMiningTree_BeforeLabelEdit;
            AfterLabelEdit += ReportMiningTree_AfterLabelEdit;
            AfterCollapse += ReportMiningTree_AfterCollapse;
            AfterExpand += ReportMiningTree_AfterExpand;
            NodeFilled += ReportMiningTree_NodeFilled;
            ShowNodeToolTips = true;
        }

        #endregion Constructors
        #region Properties (2)

        public string MetaName { get; set; }

        public ReportMiningBrowser ReportMiningBrowser { get; set; }

        #endregion Properties
        #region Delegates and Events (3)

        // Events (3) 

        internal event EventHandler<MetaMoveArgs> MetaMoved;

        internal event EventHandler<ItemRenamedArgs> ItemRenamed;

        internal event EventHandler<FieldMovedArgs> FieldMoved;

        #endregion Delegates and Events
        #region Methods

        /// <summary>
        /// Reapplies each region's stored IsExpanded to the tree. It only recurses below expanded
        /// regions, so nodes under a collapsed region keep their current state. Calling Expand or
        /// Collapse raises AfterExpand or AfterCollapse, which write the same flag back.
        /// </summary>
        internal void RefreshTreeExpansions(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (!(node is ObjectNode)) continue;

                var layout = (node as ObjectNode).Meta as ReportLayout;

                if (layout.IsExpanded)
                {
                    node.Expand();
                    RefreshTreeExpansions(node.Nodes);
                    continue;
                }

                node.Collapse();
            }
        }

        /// <summary>
        /// With no argument it starts at the first root node and does nothing on an empty tree. A
        /// field node is verified alone. A region node verifies its direct fields and recurses into
        /// child regions. Each field gets a new LayoutVerificationContext built from its parent
        /// layout, so messages never carry over between fields. Verify receives the node's position
        /// among its siblings. Layout is suspended while icons change.
        /// </summary>
        internal void VerifyAndShowError(TreeNode node = null)
        {
            if (node == null && Nodes.Count > 0)
            {
                node = Nodes[0];
            }

            if (node == null) return;

            this.SuspendLayout();

            if (node is ElementNode)
            {
                var @field = (node as ElementNode).Meta as ReportLayoutField;
                var context = new LayoutVerificationContext((node.Parent as ObjectNode).Meta as ReportLayout);

                @field.Verify(context, node.Index);
                AssignImagesAndError(@field, context, node);
            }
            else
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    if (childNode is ObjectNode)
                    {
                        VerifyAndShowError(childNode as TreeNode);
                    }
                    else if (childNode is ElementNode)
                    {
                        var @field = (childNode as ElementNode).Meta as ReportLayoutField;
                        var context = new LayoutVerificationContext((childNode.Parent as ObjectNode).Meta as ReportLayout);

                        @field.Verify(context, childNode.Index);
                        AssignImagesAndError(@field, context, childNode);
                    }
                }
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Picks one of four looks. Calculated fields show the expression icon with the expression
        /// as tooltip, or its error variant with the first message. Plain fields show the error
        /// icon with the first message. Only the first message is shown. A clean plain field whose
        /// image key is nameof(CompositeFieldComponent) keeps its icon and tooltip; any other clean
        /// field gets the standard element icon and an empty tooltip.
        /// </summary>
        private void AssignImagesAndError(ReportLayoutField field, VerificationContext context, TreeNode internalNode)
        {
            if (field.IsCalculated)
            {
                if (context.Messages.Count > 0)
                {
                    internalNode.ImageKey = internalNode.SelectedImageKey = ExpressionWithErrorKey;
                    internalNode.ToolTipText = context.Messages[0].Message;
                }
                else
                {
                    internalNode.ImageKey = internalNode.SelectedImageKey = ExpressionKey;
                    internalNode.ToolTipText = field.Expression;
                }
            }
            else
            {
                if (context.Messages.Count > 0)
                {
                    internalNode.ImageKey = internalNode.SelectedImageKey = ElementKeyWithError;
                    internalNode.ToolTipText = context.Messages[0].Message;
                }
                else if(internalNode.ImageKey != nameof(CompositeFieldComponent))
                {
                    internalNode.ImageKey = internalNode.SelectedImageKey = Localizable.Strings.RuleElement16;
                    internalNode.ToolTipText = "";
                }
            }
        }

        /// <summary>
        /// Each error image is the normal icon rendered with ImageMode.Add, so the error and clean
        /// variants share a base picture.
        /// </summary>
        protected override void CreateImageList()
        {
            base.CreateImageList();
            ImageList.Images.Add(ElementKeyWithError,
                IconManager.GetImage(Localizable.Images.RuleElement16, Selmerel.WindowsControls.ImageMode.Add));
            ImageList.Images.Add(ExpressionKey, IconManager.GetImage(Localizable.Images.Expression16));
            ImageList.Images.Add(ExpressionWithErrorKey,
                IconManager.GetImage(Localizable.Images.Expression16, Selmerel.WindowsControls.ImageMode.Add));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Records the label on every selection, including the repeat selections raised from
        /// OnNodeMouseClick.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);

            _OriginalLabel = e.Node.Text;
        }

        /// <summary>
        /// The base class handling is skipped; edit vetoes are made in
        /// ReportMiningTree_BeforeLabelEdit, which is called from here.
        /// </summary>
        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            ReportMiningTree_BeforeLabelEdit(this, e);
        }

        /// <summary>
        /// TreeView raises no AfterSelect when the already selected node is clicked again, so this
        /// raises it by hand to refresh _OriginalLabel.
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);

            if (e.Node.IsSelected) OnAfterSelect(new TreeViewEventArgs(e.Node));
        }

        /// <summary>
        /// A null or empty label, which covers an edit the user abandoned, is refused. So is any
        /// node whose text contains "$", matching the grey drawing in PaintNode. Setting CancelEdit
        /// restores the old text, which also happens when the rename handler throws.
        /// </summary>
        private void ReportMiningTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Label) || e.Node.Text.Contains("$"))
            {
                e.CancelEdit = true;
                return;
            }

            if (!string.IsNullOrEmpty(e.Label))
            {
                bool success = true;
                if (e.Node is ObjectNode)
                {
                    success = RenameRegion(e.Node as ObjectNode, e.Label);
                }
                else
                {
                    success = RenameField(e.Node as ElementNode, e.Label);
                }

                if (!success)
                {
                    e.CancelEdit = true;
                }
            }
        }

        /// <summary>
        /// After the base class fills a node, its fields are verified so icons show errors right
        /// away.
        /// </summary>
        private void ReportMiningTree_NodeFilled(object sender, TreeViewEventArgs e)
        {
            VerifyAndShowError(e.Node);
        }

        /// <summary>
        /// Nodes whose text contains "$" are drawn as plain grey text at the node's bounds instead
        /// of the base styling.
        /// </summary>
        protected override void PaintNode(DrawTreeNodeEventArgs e, string dataType)
        {
            if (e.Node.Text.Contains("$"))
            {
                var size = e.Graphics.MeasureString(e.Node.Text, Font);
                e.Graphics.DrawString(e.Node.Text, Font, Brushes.Gray, new PointF(e.Bounds.Location.X, e.Bounds.Location.Y));
            }
            else base.PaintNode(e, dataType);
        }

        /// <summary>
        /// Stores the expanded state in the layout so RefreshTreeExpansions can restore it.
        /// </summary>
        private void ReportMiningTree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            var layout = (e.Node as ObjectNode).Meta as ReportLayout;

            layout.IsExpanded = true;
        }

        private void ReportMiningTree_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            var layout = (e.Node as ObjectNode).Meta as ReportLayout;

            layout.IsExpanded = false;
        }

        /// <summary>
        /// Builds the field's old path as the path from the root layout to the parent region plus
        /// _OriginalLabel, then raises ItemRenamed. A TransferException from a handler is shown as
        /// a validation message and returns false, which cancels the edit. On success the node's
        /// Meta is rebound to the field found under newLabel in the parent container.
        /// </summary>
        private bool RenameField(ElementNode elementNode, string newLabel)
        {
            try
            {
                var originalPath = new ObjectPath(ObjectPath.GetPathForObject((Nodes[0] as ObjectNode).Meta, (elementNode.Parent as ObjectNode).Meta), _OriginalLabel);
                RaiseItemRenamed(originalPath, newLabel);
            }
            catch (TransferException exception)
            {
                InfoBox.ShowValidation(this, exception.Message);
                return false;
            }


            var container = (elementNode.Parent as ObjectNode).Meta as ReportLayout;
            var field = container.Fields[newLabel, true] as ReportLayoutField;

            elementNode.Meta = field;

            return true;
        }

        /// <summary>
        /// Reports the region by its current path, which still holds the old name. After the
        /// handler runs, the renamed layout is looked up in the parent's Referenced list first,
        /// then in Children, and rebound to the node.
        /// </summary>
        private bool RenameRegion(ObjectNode objectNode, string newLabel)
        {
            try
            {
                var originalPath = ObjectPath.GetPathForObject((Nodes[0] as ObjectNode).Meta, objectNode.Meta);
                RaiseItemRenamed(originalPath, newLabel);
            }
            catch (TransferException exception)
            {
                InfoBox.ShowValidation(this, exception.Message);
                return false;
            }

            var parent = (objectNode.Parent as ObjectNode).Meta as ReportLayout;
            var renamedMeta = parent.Referenced.IndexOf(newLabel) >= 0 ? parent.Referenced[newLabel] : parent.Children[newLabel] as ReportLayout;

            objectNode.Meta = renamedMeta;
            return true;
        }

        /// <summary>
        /// The root region (no parent) cannot be renamed. Other regions are allowed without
        /// recording a label because RenameRegion works from the path. Field edits record their
        /// starting text.
        /// </summary>
        private void ReportMiningTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Node is ObjectNode)
            {
                if (e.Node.Parent == null) e.CancelEdit = true;
                return;
            }

            _OriginalLabel = e.Node.Text;
        }

        /// <summary>
        /// Return and F2 both start editing the selected node; Space toggles it open or closed.
        /// Keys are ignored when nothing is selected.
        /// </summary>
        private void ReportMiningTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (SelectedNode != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        BeginEdit();
                        break;
                    case Keys.F2:
                        BeginEdit();
                        break;
                    case Keys.Space:
                        SelectedNode.Toggle();
                        break;
                }
            }
        }

        /// <summary>
        /// The drop point arrives in screen coordinates and is converted before the hit test. A
        /// dragged field is handled as a reorder whatever lies under it. Any other drag is handled
        /// only when dropped on a region.
        /// </summary>
        private void ReportMiningTree_DragDrop(object sender, DragEventArgs e)
        {
            var point = (sender as TreeView).PointToClient(new Point(e.X, e.Y));
            var destinationNode = (sender as TreeView).GetNodeAt(point);
            var draggedNode = GetDraggedNode(e);

            if (draggedNode is ElementNode)
            {
                ProcessElementDragDrop(draggedNode as ElementNode, destinationNode);
            }
            else if (destinationNode is ObjectNode)
            {
                ProcessObjectDragDrop(draggedNode, destinationNode);
            }
        }

        /// <summary>
        /// ItemDrag passes the node itself to DoDragDrop, so its data format is the node's runtime
        /// type name. This probes the three node types in a fixed order (field, referenced region,
        /// child region) and returns null for data from any other source.
        /// </summary>
        private TreeNode GetDraggedNode(DragEventArgs e)
        {
            var referenceDragged = e.Data.GetDataPresent(typeof(ReferencedObjectNode).ToString());
            var childDragged = e.Data.GetDataPresent(typeof(ChildObjectNode).ToString());
            var elementDragged = e.Data.GetDataPresent(typeof(ElementNode).ToString());

            if (!referenceDragged && !childDragged && !elementDragged)
                return null;

            TreeNode draggedNode;
            if (elementDragged)
            {
                draggedNode = (TreeNode)e.Data.GetData(typeof(ElementNode).ToString());
            }
            else if (referenceDragged)
            {
                draggedNode = (TreeNode)e.Data.GetData(typeof(ReferencedObjectNode).ToString());
            }
            else
            {
                draggedNode = (TreeNode)e.Data.GetData(typeof(ChildObjectNode).ToString());
            }

            return draggedNode;
        }

        /// <summary>
        /// Nothing happens when no node was dragged or the dragged node is TopNode. The report's
        /// CanMoveRegion check runs again here because DragOver only set the cursor effect.
        /// </summary>
        private void ProcessObjectDragDrop(TreeNode draggedNode, TreeNode destinationNode)
        {
            if (draggedNode == null || draggedNode == TopNode) return;

            var destinationPath = GetPath(destinationNode);
            var sourcePath = GetPath(draggedNode);

            if (!ReportMiningBrowser.Report.CanMoveRegion(sourcePath, destinationPath)) return;

            try
            {
                RaiseMetaMoved(sourcePath, destinationPath);
            }
            catch (TransferException exception)
            {
                InfoBox.ShowValidation(this, exception.Message);
            }
        }

        /// <summary>
        /// Returns the path from the root region's layout to the given node's layout. It is used
        /// for source nodes too, and the node must be an ObjectNode.
        /// </summary>
        private ObjectPath GetPath(TreeNode destinationNode)
        {
            return ObjectPath.GetPathForObject((Nodes[0] as ObjectNode).Meta, (destinationNode as ObjectNode).Meta);
        }

        /// <summary>
        /// Both indexes come from the container's field list, not the tree. Example: with fields A,
        /// B, C, dropping C onto A gives index 0 and indexBefore 2, reported against the parent
        /// region's path.
        /// </summary>
        private void ProcessElementDragDrop(ElementNode draggedNode, TreeNode destinationNode)
        {
            if (!CanDropElement(draggedNode, destinationNode))
                return;

            var destination = (ElementNode)destinationNode;
            var field = draggedNode;
            var container = draggedNode.Container as ReportLayout;

            var index = container.Fields.IndexOf(destination.Meta.Name);
            var indexBefore = container.Fields.IndexOf(field.Meta.Name);
            var parent = draggedNode.Parent;

            RaiseFieldMovedEvent(GetPath(parent), index, indexBefore);
        }

        /// <summary>
        /// A field may only be dropped onto another field of the same layout container.
        /// </summary>
        private bool CanDropElement(ElementNode draggedNode, TreeNode destinationNode)
        {
            // check if fields are under the same layout
            return (destinationNode is ElementNode) && (destinationNode as ElementNode).Container == draggedNode.Container;
        }

        private void RaiseMetaMoved(ObjectPath source, ObjectPath destination)
        {
            MetaMoved?.Invoke(this, new MetaMoveArgs { Source = source, Destination = destination });
        }

        private void RaiseItemRenamed(ObjectPath item, string newName)
        {
            ItemRenamed?.Invoke(this, new ItemRenamedArgs { Item = item, NewName = newName });
        }

        private void RaiseFieldMovedEvent(ObjectPath container, int index, int indexBefore)
        {
            FieldMoved?.Invoke(
                this,
                new FieldMovedArgs() { Container = container, Index = index, IndexBefore = indexBefore });
        }

        /// <summary>
        /// Sets the cursor effect during a drag. Space outside any node gives None. Fields follow
        /// CanDropElement and regions follow CanMoveRegion. A drag whose data is not a tree node
        /// keeps Move over a node, but DragDrop ignores it.
        /// </summary>
        private void ReportMiningTree_DragOver(object sender, DragEventArgs e)
        {
            var point = (sender as TreeView).PointToClient(new Point(e.X, e.Y));
            TreeNode destinationNode = (sender as TreeView).GetNodeAt(point);

            if (!(destinationNode is ObjectNode || destinationNode is ElementNode))
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            e.Effect = DragDropEffects.Move;
            var draggedNode = GetDraggedNode(e);

            if (draggedNode is ElementNode)
            {
                e.Effect = CanDropElement(draggedNode as ElementNode, destinationNode) ? DragDropEffects.Move : DragDropEffects.None;
            }
            else if (draggedNode is ObjectNode)
            {
                e.Effect = CanMoveRegion(draggedNode, destinationNode) ? DragDropEffects.Move : DragDropEffects.None;
            }
        }

        /// <summary>
        /// A region can't be moved onto itself or onto a field. Otherwise the report decides from
        /// the two paths.
        /// </summary>
        private bool CanMoveRegion(TreeNode draggedNode, TreeNode destinationNode)
        {
            if (!(destinationNode is ObjectNode)) return false;
            if (draggedNode == destinationNode) return false;

            var sourcePath = GetPath(draggedNode);
            var destinationPath = GetPath(destinationNode);

            return ReportMiningBrowser.Report.CanMoveRegion(sourcePath, destinationPath);
        }

        /// <summary>
        /// Starts a move drag carrying the dragged node as data, which GetDraggedNode later reads
        /// back by type name.
        /// </summary>
        private void ReportMiningTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            AllowDrop = true;
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        /// <summary>
        /// The root layout (no parent) gets the top-level menu, other regions get the region menu,
        /// and every other node gets the field menu. Region menus switch to their delimited variant
        /// when the layout's content type is Delimited.
        /// </summary>
        protected override void ShowPopupMenu(TreeNode node)
        {
            var builder = new ReportTreeToolbarBuilder(this) { ReportMiningBrowser = ReportMiningBrowser };

            if (node is ObjectNode)
            {
                var layout = (node as ObjectNode).Meta as ReportLayout;
                var regionType = layout.RegionType;

                if (layout.Parent == null)
                {
                    ShowTopObjectMenu(layout, builder);
                    return;
                }
                else
                {
                    ShowObjectNodeMenu(layout, builder);
                    return;
                }
            }
            
            builder.BuildFieldNodeMenu().Show(this);
        }

        private void ShowObjectNodeMenu(ReportLayout layout, ReportTreeToolbarBuilder builder)
        {
            if (layout.ContentType == UdContentType.Delimited)
            {
                builder.BuildObjectNodeMenuDelimited(layout.RegionType).Show(this);
            }
            else
                builder.BuildObjectNodeMenu(layout.RegionType).Show(this);
        }

        private void ShowTopObjectMenu(ReportLayout layout, ReportTreeToolbarBuilder builder)
        {
            if (layout.ContentType == UdContentType.Delimited)
            {
                builder.BuildTopObjectMenuDelimited().Show(this);
            }
            else
                builder.BuildTopObjectNodeMenu().Show(this);
        }

        /// <summary>
        /// Creates the components container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion Methods
    }
}
