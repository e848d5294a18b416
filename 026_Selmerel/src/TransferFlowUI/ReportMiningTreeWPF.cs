/*
 * Shows a report layout as a WPF tree of region nodes and field nodes, and turns user edits
 * (renames, drag-and-drop moves, expand and collapse) into events or flags that the hosting
 * browser acts on. Renames and moves are not applied to the model here: the tree raises
 * ItemRenamed, MetaMoved or FieldMoved with ObjectPath values measured from the first root node,
 * and after a rename it rebinds the node to the model object found under the new name. Whenever a
 * node is filled, its fields are verified and given an image key built from data type, expression
 * and error suffixes. Those keys must match the ones registered in CreateImageList. Context menus
 * are chosen by node kind, by whether the region is top-level, and by delimited content.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.TransferControls.TextReport;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI
{
    public class ReportMiningTreeWPF : ObjectTreeWPF
    {
        protected const string ExpressionKey = "ExpressionMapper";
        protected const string ExpressionWithErrorKey = "ExpressionMapperWithError";
        protected const string ElementKeyWithError = "ElementKeyWithError";
        protected const string FieldVerificationError = "FieldVerificationError";
        protected const string RecordNodeWithWarning = nameof(RecordNodeWithWarning);

        protected const string APPEND_OBJECT_NAME = "Append";
        protected const string WIN_THEME = "Explorer::TreeView";
        protected const string INTEGER_NAME = "Integer";
        protected const string REAL_NAME = "Real";
        protected const string BOOLEAN_NAME = "Boolean";
        protected const string DATE_NAME = "Date";
        protected const string STRING_NAME = "String";

        /// <summary>
        /// These suffixes are appended to a data-type name to form image keys, so
        /// GetFieldDataTypeImage and CreateFieldImages must build the same strings, for example
        /// "Date" + "Fx" + "WithError".
        /// </summary>
        protected const string EXPRESSION_KEY_APPEND = "Fx";
        protected const string ERROR_KEY_APPEND = "WithError";
        protected const string WARN_KEY_APPEND = "WithWarning";

        /// <summary>
        /// The label a node had before the current rename. RenameField uses it to build the path of
        /// the field under its old name, because by then the node is being renamed to the new
        /// label.
        /// </summary>
        private string _OriginalLabel = string.Empty;
        /// <summary>
        /// Selects which context menu ShowPopupMenu builds: the per-node model layout menus when
        /// true, and the single dataset menu otherwise.
        /// </summary>
        public bool IsModelLayout = true;
        /// <summary>
        /// Fields that are shown with the warning image instead of their normal verification image
        /// while the report is in verification mode.
        /// </summary>
        public List<BaseField> FieldVerificationErrorFields { get; set; } = new();
        public ReportMiningTreeWPF()
        {
            // Sorting is skipped so that the tree order stays the same as the order of the
            // layout's fields and regions, which the drag-and-drop index arithmetic relies on.
            SkipSort = true;
            AllowDrop = true;

            MouseMove += ReportMiningTree_ItemDrag;
            DragOver += ReportMiningTree_DragOver;
            Drop += ReportMiningTree_DragDrop;
            KeyDown += ReportMiningTree_KeyDown;

            BeforeRenameEdit += ReportMiningTree_BeforeLabelEdit;
            AfterRenameEdit += ReportMiningTree_AfterLabelEdit;

            ShowDataTypes = false;

            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(ReportMiningTree_AfterExpand));
            AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(ReportMiningTree_AfterCollapse));
            AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnAfterSelect));

            NodeFilled += ReportMiningTree_NodeFilled;
        }

        public string MetaName { get; set; }
        public ReportMiningBrowserWPF ReportMiningBrowser { get; set; }

        /// <summary>
        /// Groups one data-type key with its plain and expression icons, so that CreateFieldImages
        /// can register all five image variants for that type from one value.
        /// </summary>
        private struct FieldImages
        {
            public readonly string FieldImageKey;
            public readonly string FieldImage;
            public readonly string ExpressionFieldImage;

            public FieldImages(string fieldImageKey, string fieldImage, string expressionFieldImage)
            {
                FieldImageKey = fieldImageKey;
                FieldImage = fieldImage;
                ExpressionFieldImage = expressionFieldImage;
            }
        }

        #region Events

        /// <summary>
        /// A rename is cancelled when the new label is empty or when the node's current text
        /// contains "$". Otherwise a region or a field is renamed through the ItemRenamed handlers,
        /// and the edit is cancelled if that fails. Focus is returned to the tree in every case.
        /// </summary>
        private void ReportMiningTree_AfterLabelEdit(object sender, RenameNodeEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Label) || e.Node.Text.Contains("$"))
            {
                e.CancelEdit = true;
            }

            else if (!string.IsNullOrEmpty(e.Label))
            {
                bool valid = true;
                if (e.Node is ObjectNode objectNode)
                {
                    valid = RenameRegion(objectNode, e.Label);
                }
                else
                {
                    valid = RenameField(e.Node as BaseControls.ElementNode, e.Label);
                }

                if (!valid)
                {
                    e.CancelEdit = true;
                }
            }

            Focus();
        }

        /// <summary>
        /// Clicking a node can select it without raising the routed Selected event, so the
        /// selection handler is called here too to keep _OriginalLabel current.
        /// </summary>
        protected override void HandleNodeClick(TreeViewNodeViewModel node)
        {
            base.HandleNodeClick(node);

            if (node.IsSelected)
            {
                OnAfterSelect(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Runs after a node's children are created. Composite field components are greyed, the
        /// subtree is verified, and in verification mode the listed failing fields are then given
        /// warning images over the ones set by verification.
        /// </summary>
        private void ReportMiningTree_NodeFilled(object sender, TreeViewNodeEventArgs e)
        {
            foreach (var item in e.Node.TreeItems)
            {
                if (item.ImageKey == Localizable.Images.CompositeFieldComponent)
                {
                    item.Foreground = new SolidColorBrush(Colors.Gray);
                }
            }

            VerifyAndShowError(e.Node);

            if (ReportMiningBrowser.Report.IsVerificationMode)
            {
                ShowFieldVerificationErrorFieldInTree(e.Node);
            }
        }

        /// <summary>
        /// The expansion state is stored on the ReportLayout so that RefreshTreeExpansions can
        /// restore it after the tree is rebuilt. The routed event comes from the TreeViewItem, so
        /// the item is found from the original source.
        /// </summary>
        private void ReportMiningTree_AfterExpand(object sender, RoutedEventArgs e)
        {
            // Getting the clicked node
            var clickedNode = TreeViewItemFromChild(e.OriginalSource as UIElement);

            if (clickedNode?.DataContext is not ObjectNode objectNode)
            {
                return;
            }

            (objectNode.Meta as ReportLayout).IsExpanded = true;
        }

        private void ReportMiningTree_AfterCollapse(object sender, RoutedEventArgs e)
        {
            // Getting the clicked node
            var clickedNode = TreeViewItemFromChild(e.OriginalSource as UIElement);

            if (clickedNode?.DataContext is not ObjectNode objectNode)
            {
                return;
            }

            (objectNode.Meta as ReportLayout).IsExpanded = false;
        }

        protected void OnAfterSelect(object sender, EventArgs e)
        {
            _OriginalLabel = SelectedNode.Text;
        }

        internal event EventHandler<MetaMoveArgs> MetaMoved;

        /// <summary>
        /// Builds the field's old path from its parent region's path plus _OriginalLabel and raises
        /// ItemRenamed. A TransferException from a handler is shown to the user and rejects the
        /// edit. On success the node is rebound to the parent layout's field looked up by the new
        /// name.
        /// </summary>
        private bool RenameField(BaseControls.ElementNode elementNode, string newLabel)
        {
            try
            {
                var oldPath = ObjectPath.GetPathForObject((TreeItems[0] as ObjectNode).Meta, (elementNode.ParentNode as ObjectNode).Meta);

                if (oldPath == null)
                {
                    return false;
                }

                var path = new ObjectPath(oldPath, _OriginalLabel);
                RaiseItemRenamed(path, newLabel);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowValidation(this, ex.Message);
                return false;
            }

            var layoutField = (ReportLayoutField)((ReportLayout)(elementNode.ParentNode as ObjectNode).Meta).Fields[newLabel, true];
            elementNode.Meta = layoutField;

            return true;
        }

        /// <summary>
        /// Renames a non-top region, since the before-edit handler cancels edits on root nodes and
        /// ParentNode is therefore set here. After the handlers run, the renamed layout is looked
        /// up by its new name among the parent's referenced regions first and then among its
        /// children, and the node is rebound to it.
        /// </summary>
        private bool RenameRegion(ObjectNode objectNode, string newLabel)
        {
            try
            {
                var oldPath = ObjectPath.GetPathForObject((TreeItems[0] as ObjectNode).Meta, objectNode.Meta);

                if (oldPath == null)
                {
                    return false;
                }

                RaiseItemRenamed(oldPath, newLabel);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowValidation(this, ex.Message);
                return false;
            }

            var parentObject = (ReportLayout)(objectNode.ParentNode as ObjectNode).Meta;
            var model = (ReportLayout)(parentObject.Referenced.IndexOf(newLabel) >= 0 ? parentObject.Referenced[newLabel] : parentObject.Children[newLabel]);
            objectNode.Meta = model;

            return true;
        }

        internal event EventHandler<ItemRenamedArgs> ItemRenamed;
        internal event EventHandler<ObjectPath> ItemEnabledDisabled;

        /// <summary>
        /// Handlers run synchronously, so a TransferException thrown by a handler reaches the
        /// rename methods, which catch it.
        /// </summary>
        private void RaiseItemRenamed(ObjectPath item, string newName)
        {
            ItemRenamed?.Invoke(this, new ItemRenamedArgs
            {
                Item = item,
                NewName = newName
            });
        }

        /// <summary>
        /// Root region nodes cannot be renamed. Region nodes return before _OriginalLabel is
        /// recorded because RenameRegion builds its path from the node's Meta and does not use the
        /// label.
        /// </summary>
        private void ReportMiningTree_BeforeLabelEdit(object sender, RenameNodeEventArgs e)
        {
            if (e.Node is ObjectNode node)
            {
                //edit only for non-top region:
                if (node.ParentNode == null)
                {
                    e.CancelEdit = true;
                }
                return;
            }

            _OriginalLabel = e.Node.Text;
        }

        private void ReportMiningTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (SelectedNode == null)
            {
                return;
            }

            // Enter and F2 both start a rename, and Space toggles the selected node's expansion.
            switch (e.Key)
            {
                case Key.Enter:
                    BeginEdit();
                    break;
                case Key.F2:
                    BeginEdit();
                    break;
                case Key.Space:
                    SelectedNode.IsExpanded = !SelectedNode.IsExpanded;
                    break;
            }
        }

        /// <summary>
        /// A dragged field goes to element reordering whatever the target is. A dragged region is
        /// handled only when it is dropped on a region node; drops elsewhere do nothing.
        /// </summary>
        private void ReportMiningTree_DragDrop(object sender, DragEventArgs e)
        {
            var parent = GetNodeAt(this, e.GetPosition(this));
            var draggedNode = GetDraggedNode(e);

            if (draggedNode is BaseControls.ElementNode elementNode)
            {
                ProcessElementDragDrop(elementNode, parent?.DataContext as TreeViewNodeViewModel);
                return;
            }

            if (parent?.DataContext is not ObjectNode)
            {
                return;
            }

            var parentAsTreeNodeViewModel = parent.DataContext as TreeViewNodeViewModel;
            ProcessObjectDragDrop(draggedNode, parentAsTreeNodeViewModel);
        }

        /// <summary>
        /// The format names checked here are the full type names under which the node object passed
        /// to DoDragDrop is stored. An element node takes priority over a referenced node, and a
        /// referenced node over a child node. Null is returned for foreign data.
        /// </summary>
        private TreeViewNodeViewModel GetDraggedNode(DragEventArgs e)
        {
            bool isReferencedNode = e.Data.GetDataPresent("Selmerel.BaseControls.ReferencedObjectNode");
            bool isChildNode = e.Data.GetDataPresent("Selmerel.BaseControls.ChildObjectNode");
            bool isElementNode = e.Data.GetDataPresent("Selmerel.BaseControls.ElementNode");

            if (!isReferencedNode && !isChildNode && !isElementNode)
            {
                return null;
            }

            TreeViewNodeViewModel draggedNode;

            if (isElementNode)
            {
                draggedNode = (TreeViewNodeViewModel)e.Data.GetData("Selmerel.BaseControls.ElementNode");
            }
            else if (isReferencedNode)
            {
                draggedNode = (TreeViewNodeViewModel)e.Data.GetData("Selmerel.BaseControls.ReferencedObjectNode");
            }
            else
            {
                draggedNode = (TreeViewNodeViewModel)e.Data.GetData("Selmerel.BaseControls.ChildObjectNode");
            }

            return draggedNode;
        }

        /// <summary>
        /// Ignores missing nodes, the top node and drops onto the node itself. Despite the local
        /// names, the dragged node's path is passed first, as the source, and the destination's
        /// path second, both to CanMoveRegion and to the MetaMoved event.
        /// </summary>
        private void ProcessObjectDragDrop(TreeViewNodeViewModel draggedNode, TreeViewNodeViewModel destinationNode)
        {
            if (draggedNode == null)
            {
                return;
            }

            if (draggedNode == TopNode)
            {
                return;
            }

            if (draggedNode == destinationNode)
            {
                return;
            }

            var sourcePath = GetPath(destinationNode);
            var destPath = GetPath(draggedNode);

            if (!ReportMiningBrowser.Report.CanMoveRegion(destPath, sourcePath))
            {
                return;
            }

            try
            {
                RaiseMetaMoved(destPath, sourcePath);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowValidation(this, ex.Message);
            }
        }

        /// <summary>
        /// Path from the first root's layout to the node's layout. The node must be an ObjectNode,
        /// since its Meta is read through that cast.
        /// </summary>
        private ObjectPath GetPath(TreeViewNodeViewModel destinationNode)
        {
            return ObjectPath.GetPathForObject((TreeItems[0] as ObjectNode).Meta, (destinationNode as ObjectNode).Meta);
        }

        /// <summary>
        /// Moves the node within its own parent only; root nodes and nodes not found are left
        /// alone. The index applies to the list after removal: with [A,B,C,D], moving D to 1
        /// removes it to give [A,B,C] and inserts it to give [A,D,B,C].
        /// </summary>
        public void MoveNode(TreeViewNodeViewModel node, int destinationIndex)
        {
            var parentNode = node.ParentNode;

            if (parentNode != null)
            {
                // Remove node from its current position
                var removeIndex = parentNode.TreeItems.IndexOf(node);
                if (removeIndex >= 0)
                {
                    parentNode.TreeItems.RemoveAt(removeIndex);

                    // Insert node into the same parent at specified index
                    parentNode.TreeItems.Insert(destinationIndex, node);
                }
            }
        }

        /// <summary>
        /// The field is dropped onto another field of the same layout and takes that field's
        /// position. It relies on the tree children being in the same order as report.Fields.
        /// Example: with fields A,B,C,D, dropping D on B gives sourceIndex 1 and destIndex 3. The
        /// UI becomes A,D,B,C, and FieldMoved carries Index 1 and IndexBefore 3.
        /// </summary>
        private void ProcessElementDragDrop(BaseControls.ElementNode draggedNode, TreeViewNodeViewModel destinationNode)
        {
            if (!CanDropElement(draggedNode, destinationNode))
            {
                return;
            }

            var sourceNode = (BaseControls.ElementNode)destinationNode;
            var destNode = draggedNode;

            var report = (ReportLayout)draggedNode.Container;
            var sourceIndex = report.Fields.IndexOf(sourceNode.Meta.Name);
            var destIndex = report.Fields.IndexOf(destNode.Meta.Name);

            // The parent is captured before the UI move so that the container path can be computed
            // for the event.
            var parentNode = draggedNode.ParentNode;

            // move the node in UI
            MoveNode(draggedNode, sourceIndex);

            RaiseFieldMovedEvent(GetPath(parentNode), sourceIndex, destIndex);
        }

        /// <summary>
        /// Fields can only be reordered within the layout that contains them. A drop on a region
        /// node or on a field of another layout is rejected.
        /// </summary>
        private bool CanDropElement(BaseControls.ElementNode draggedNode, TreeViewNodeViewModel destinationNode)
        {
            return destinationNode is BaseControls.ElementNode && ((BaseControls.ElementNode)destinationNode).Container == draggedNode.Container;
        }

        private void RaiseMetaMoved(ObjectPath source, ObjectPath destination)
        {
            MetaMoved?.Invoke(this, new MetaMoveArgs
            {
                Source = source,
                Destination = destination
            });
        }

        internal event EventHandler<FieldMovedArgs> FieldMoved;

        private void RaiseFieldMovedEvent(ObjectPath container, int index, int indexBefore)
        {
            FieldMoved?.Invoke(this, new FieldMovedArgs { Container = container, Index = index, IndexBefore = indexBefore });
        }

        /// <summary>
        /// Sets the cursor effect while dragging. When there is no node under the pointer the
        /// effects are left unchanged. Targets that are neither regions nor fields refuse the drop.
        /// Otherwise the same checks as the drop handlers decide between Move and None.
        /// </summary>
        private void ReportMiningTree_DragOver(object sender, DragEventArgs e)
        {
            var target = GetNodeAt(this, e.GetPosition(this));

            if (target == null)
            {
                return;
            }

            if (target.DataContext is not ObjectNode && target.DataContext is not BaseControls.ElementNode)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            e.Effects = DragDropEffects.Move;
            var draggedNode = GetDraggedNode(e);

            if (draggedNode is BaseControls.ElementNode elementNode)
            {
                e.Effects = CanDropElement(elementNode, target.DataContext as TreeViewNodeViewModel) ? DragDropEffects.Move : DragDropEffects.None;
            }
            else if (draggedNode is ObjectNode objectNode)
            {
                e.Effects = CanMoveRegion(objectNode, target.DataContext as TreeViewNodeViewModel) ? DragDropEffects.Move : DragDropEffects.None;
            }
        }

        /// <summary>
        /// Rejects non-region targets and the node itself. The report model then decides whether
        /// the region at the first path may move under the second.
        /// </summary>
        private bool CanMoveRegion(TreeViewNodeViewModel draggedNode, TreeViewNodeViewModel destinationNode)
        {
            if (destinationNode is not ObjectNode)
            {
                return false;
            }

            if (draggedNode == destinationNode)
            {
                return false;
            }

            var sourcePath = GetPath(draggedNode);
            var destPath = GetPath(destinationNode);

            return ReportMiningBrowser.Report.CanMoveRegion(sourcePath, destPath);
        }

        /// <summary>
        /// Starts a drag whenever the mouse moves with the left button held over a node. DoDragDrop
        /// blocks until the drop ends, so it is queued on the dispatcher to let this MouseMove
        /// handler return first.
        /// </summary>
        private void ReportMiningTree_ItemDrag(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var node = TreeViewItemFromChild(e.OriginalSource as UIElement);
            var draggedNode = node?.DataContext as TreeViewNodeViewModel;

            if (draggedNode == null)
            {
                return;
            }

            AllowDrop = true;

            node.Dispatcher.BeginInvoke((Action)delegate
            {
                DragDrop.DoDragDrop(node, draggedNode, DragDropEffects.All);
            });
        }

        #endregion Events

        #region Builders

        /// <summary>
        /// The menu is built synchronously at Render priority. Composite field components get no
        /// menu at all.
        /// </summary>
        protected override void ShowPopupMenu(TreeViewItem node)
        {
            Dispatcher.Invoke(DispatcherPriority.Render, () =>
            {
                var builder = new ReportTreeToolbarBuilder(this) { ReportMiningBrowser = ReportMiningBrowser };

                if (node.DataContext is BaseControls.ElementNode n && n.ImageKey == Localization.Localizable.Images.CompositeFieldComponent)
                {
                    return;
                }

                if (IsModelLayout)
                {
                    ShowModelLayoutMenu(node, builder);
                }
                else
                {
                    builder.BuildDatasetMenu().Show(this);
                }
            });
        }

        private void ShowModelLayoutMenu(TreeViewItem node, ReportTreeToolbarBuilder builder)
        {
            var objectNode = node.DataContext as ObjectNode;

            if (objectNode != null)
            {
                ShowObjectMenu(node, (ReportLayout)objectNode.Meta, builder);
                return;
            }

            builder.BuildFieldNodeMenu().Show(node);
        }

        /// <summary>
        /// A layout without a parent is the top region and gets the top-level menu. Delimited
        /// content types get the delimited variant of either menu.
        /// </summary>
        private void ShowObjectMenu(TreeViewItem node, ReportLayout meta, ReportTreeToolbarBuilder builder)
        {
            if (meta.Parent == null)
            {
                ShowTopObjectMenu(node, meta, builder);
                return;
            }

            ShowObjectNodeMenu(node, meta, builder);
        }

        private void ShowObjectNodeMenu(TreeViewItem node, ReportLayout layout, ReportTreeToolbarBuilder builder)
        {
            if (layout.ContentType == UdContentType.Delimited)
            {
                builder.BuildObjectNodeMenuDelimited(layout.RegionType).Show(node);
                return;
            }

            builder.BuildObjectNodeMenu(layout.RegionType).Show(node);
        }

        private void ShowTopObjectMenu(TreeViewItem node, ReportLayout layout, ReportTreeToolbarBuilder builder)
        {
            if (layout.ContentType == UdContentType.Delimited)
            {
                builder.BuildTopObjectMenuDelimited().Show(node);
                return;
            }

            builder.BuildTopObjectNodeMenu().Show(node);
        }

        #endregion Builders

        /// <summary>
        /// Applies the stored IsExpanded flags to region nodes. Only expanded regions are descended
        /// into, so the children of a collapsed region keep their current state, and field nodes
        /// are skipped.
        /// </summary>
        internal void RefreshTreeExpansions(IReadOnlyList<TreeViewNodeViewModel> nodes)
        {
            foreach (var node in nodes)
            {
                //Collapse treeview nodes for which meta isExpanded flag is set to false.
                if (node is ObjectNode objectNode)
                {
                    if ((objectNode.Meta as ReportLayout).IsExpanded)
                    {
                        objectNode.Expand();

                        //Retain collapse behavior to the child nodes.
                        RefreshTreeExpansions(objectNode.TreeItems);
                    }
                    else
                    {
                        objectNode.Collapse();
                    }
                }
            }
        }

        /// <summary>
        /// Verifies a single field, or every field in the subtree under a region, starting from the
        /// first root when no node is given. Each field is verified in a new context built from its
        /// parent layout, so messages are not carried between fields. The top node alone may also
        /// get a warning image from the PDF page-range filter.
        /// </summary>
        internal void VerifyAndShowError(TreeViewNodeViewModel node = null)
        {
            if (node == null)
            {
                if (TreeItems.Count > 0)
                {
                    node = TreeItems[0];
                }
                else
                {
                    return;
                }
            }
            //For Report Miner

            string warning = string.Empty;
            if (node == TreeItems[0])
            {
                //set the warning for the top node
                switch (ReportMiningBrowser.Report.Options.PdfOptions.Paginator.FilterPageRangeErrorType)
                {
                    case FilterErrorType.WarningFilterMatchingObjects:
                    case FilterErrorType.WarningRecordCountOutOfRange:
                        node.ImageKey = RecordNodeWithWarning;
                        node.ToolTip = ReportMiningBrowser.Report.Options.PdfOptions.Paginator.ErrorMessage;
                        break;
                }
            }

            if (node is BaseControls.ElementNode elemNode)
            {
                var meta = elemNode.Meta as ReportLayoutField;
                var context = new LayoutVerificationContext((ReportLayout)((ObjectNode)elemNode.ParentNode).Meta);
                meta.Verify(context, elemNode.Index);
                AssignImagesAndError(meta, context, elemNode);
            }
            else
            {
                // A child region is verified recursively first, and then the append-region image
                // is applied. The append image therefore replaces any image set for that region.
                foreach (var internalNode in node.TreeItems)
                {
                    if (internalNode is ObjectNode objectNode)
                    {
                        VerifyAndShowError(internalNode);
                        AssignImageToAppendRegion(objectNode);
                    }

                    else if (internalNode is BaseControls.ElementNode)
                    {
                        var meta = ((BaseControls.ElementNode)internalNode).Meta as ReportLayoutField;
                        var context = new LayoutVerificationContext((ReportLayout)((ObjectNode)((BaseControls.ElementNode)internalNode).ParentNode).Meta);
                        meta.Verify(context, internalNode.Index);
                        AssignImagesAndError(meta, context, internalNode);
                    }
                }
            }
        }

        /// <summary>
        /// Like VerifyAndShowError, but fields listed in FieldVerificationErrorFields get the plain
        /// warning image and keep their tooltip. For a region only its direct field children are
        /// handled, and child regions are not descended into.
        /// </summary>
        internal void ShowFieldVerificationErrorFieldInTree(TreeViewNodeViewModel node = null)
        {
            if (node == null)
            {
                if (TreeItems.Count > 0)
                {
                    node = TreeItems[0];
                }
                else
                {
                    return;
                }
            }

            if (node is BaseControls.ElementNode elemNode)
            {
                var meta = elemNode.Meta as ReportLayoutField;
                var context = new LayoutVerificationContext((ReportLayout)((ObjectNode)elemNode.ParentNode).Meta);
                meta.Verify(context, elemNode.Index);

                if (FieldVerificationErrorFields.Contains(meta))
                {
                    node.ImageKey = GetFieldDataTypeImage(meta.DataType, false, ErrorType.Warning);
                }
                else
                {
                    AssignImagesAndError(meta, context, node);
                }
            }
            else
            {
                foreach (var internalNode in node.TreeItems)
                {
                    if (internalNode is BaseControls.ElementNode elementNode)
                    {
                        var meta = elementNode.Meta as ReportLayoutField;
                        var context = new LayoutVerificationContext((ReportLayout)((ObjectNode)elementNode.ParentNode).Meta);
                        meta.Verify(context, elementNode.Index);
                        if (FieldVerificationErrorFields.Contains(meta))
                        {
                            internalNode.ImageKey = GetFieldDataTypeImage(meta.DataType, false, ErrorType.Warning);
                        }
                        else
                        {
                            AssignImagesAndError(meta, context, internalNode);
                        }
                    }
                }
            }
        }

        private void AssignImageToAppendRegion(ObjectNode node)
        {
            if (node.Meta is ReportLayout layout && layout.IsAppendRegion)
            {
                node.ImageKey = APPEND_OBJECT_NAME;
            }
        }

        /// <summary>
        /// Composes an image key from data type, expression flag and error suffix. For example,
        /// Real with an expression and an error gives "RealFxWithError". A data type outside the
        /// five handled throws ArgumentOutOfRangeException.
        /// </summary>
        private string GetFieldDataTypeImage(DataType dataType, bool isExpressionField = false, ErrorType errorType = ErrorType.None)
        {
            string dataTypeImage = dataType switch
            {
                DataType.Integer => INTEGER_NAME,
                DataType.Real => REAL_NAME,
                DataType.String => STRING_NAME,
                DataType.Boolean => BOOLEAN_NAME,
                DataType.Date => DATE_NAME,
                _ => throw new ArgumentOutOfRangeException(nameof(dataType), dataType, null)
            };

            return dataTypeImage + (isExpressionField ? EXPRESSION_KEY_APPEND : string.Empty) + GetErrorAppendKey(errorType);
        }

        private string GetErrorAppendKey(ErrorType errorType)
        {
            return errorType switch
            {
                ErrorType.None => string.Empty,
                ErrorType.Warning => WARN_KEY_APPEND,
                ErrorType.Error => ERROR_KEY_APPEND,
                _ => throw new ArgumentOutOfRangeException(nameof(errorType), errorType, null)
            };
        }

        private enum ErrorType
        {
            None,
            Warning,
            Error
        }

        /// <summary>
        /// Calculated fields use the Fx image, with the first verification message or the
        /// expression as tooltip. Other fields use the error image with the first message, or else
        /// the plain image with no tooltip. A composite field component keeps its own image and
        /// tooltip when it has no error.
        /// </summary>
        private void AssignImagesAndError(ReportLayoutField field, VerificationContext context, TreeViewNodeViewModel internalNode)
        {
            if (field.IsCalculated)
            {
                if (context.Messages.Count > 0)
                {
                    internalNode.ImageKey = GetFieldDataTypeImage(field.DataType, true, ErrorType.Error);
                    internalNode.ToolTip = context.Messages[0].Message;
                }
                else
                {
                    internalNode.ImageKey = GetFieldDataTypeImage(field.DataType, true);
                    internalNode.ToolTip = field.Expression;
                }
            }
            else
            {
                if (context.Messages.Count > 0)
                {
                    internalNode.ImageKey = GetFieldDataTypeImage(field.DataType, false, ErrorType.Error);
                    internalNode.ToolTip = context.Messages[0].Message;
                }
                else
                {
                    if (internalNode.ImageKey != "CompositeFieldComponent")
                    {
                        internalNode.ImageKey = GetFieldDataTypeImage(field.DataType);
                        internalNode.ToolTip = null;
                    }

                }
            }
        }

        /// <summary>
        /// Registers every image key that nodes may carry. ImageList is assigned before the later
        /// Add calls, which then add to the same list through the property.
        /// </summary>
        protected override void CreateImageList()
        {
            var imgList = new ImageListWPF(new Size(18, 16));
            imgList.Images.Add("CompositeFieldComponent", IconManager.GetImage(Images.RmCompositeField));
            imgList.Images.Add("Table", IconManager.GetImage(Images.RmRecordRegion));
            imgList.Images.Add("__Parent", IconManager.GetImage(Images.RuleParentObject16));
            imgList.Images.Add("Ref", IconManager.GetImage(Images.RmDataRegion));
            imgList.Images.Add("Child", IconManager.GetImage(Images.RmCollectionRegion));

            ImageList = imgList;

            ImageList.Images.Add(FieldVerificationError, IconManager.GetImage(Images.FieldVerificationError, ImageMode.Normal));
            ImageList.Images.Add(APPEND_OBJECT_NAME, IconManager.GetImage(Images.RmAppendRegion));
            ImageList.Images.Add(RecordNodeWithWarning, IconManager.GetImage(Images.RmRecordRegion, ImageMode.Warn));
            CreateDataTypeImageList(ImageList);
        }

        private void CreateDataTypeImageList(ImageListWPF imageList)
        {
            CreateFieldImages(imageList, new FieldImages(INTEGER_NAME, Images.RmInteger, Images.RmIntegerFx));
            CreateFieldImages(imageList, new FieldImages(STRING_NAME, Images.RmString, Images.RmStringFx));
            CreateFieldImages(imageList, new FieldImages(REAL_NAME, Images.RmReal, Images.RmRealFx));
            CreateFieldImages(imageList, new FieldImages(BOOLEAN_NAME, Images.RmBoolean, Images.RmBooleanFx));
            CreateFieldImages(imageList, new FieldImages(DATE_NAME, Images.RmDate, Images.RmDateFx));
        }

        /// <summary>
        /// Registers five keys per data type: plain, Fx, WithError, FxWithError and WithWarning.
        /// These are the combinations that GetFieldDataTypeImage produces in the calls shown.
        /// </summary>
        private void CreateFieldImages(ImageListWPF imageList, FieldImages fieldImages)
        {
            imageList.Images.Add(fieldImages.FieldImageKey, IconManager.GetImage(fieldImages.FieldImage));
            imageList.Images.Add(fieldImages.FieldImageKey + EXPRESSION_KEY_APPEND, IconManager.GetImage(fieldImages.ExpressionFieldImage));
            imageList.Images.Add(fieldImages.FieldImageKey + ERROR_KEY_APPEND, IconManager.GetImage(fieldImages.FieldImage, ImageMode.InError));
            imageList.Images.Add(fieldImages.FieldImageKey + "FxWithError", IconManager.GetImage(fieldImages.ExpressionFieldImage, ImageMode.InError));
            imageList.Images.Add(fieldImages.FieldImageKey + WARN_KEY_APPEND, IconManager.GetImage(fieldImages.FieldImage, ImageMode.Warn));
        }
    }
}
