/*
 * Provides a tree editor for an EDI node hierarchy, in which each tree item wraps a meta object
 * and each edit works on the parent's `Nodes` list. Edits come from three places: drag and drop,
 * the context menus built by `EdiMenuBuilder`, and public add, delete and move methods. Every edit
 * changes the meta model first and then calls `RefreshTree`, which rebuilds the whole tree. The
 * add and move methods then reopen the tree to a path saved before the rebuild. Delete reopens it
 * to the parent's path. `EdiPersister` and `ExcludeCustom` must be set before any add method opens
 * its picker, since both are passed to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.TransferControls.Edi;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class NodeMetaTreeWpf : ObjectTreeWPF
    {
        /// <summary>
        /// Passed with `ExcludeCustom` to `FormPickEdiItemWPF.Init` by `AddSegment`,
        /// `AddCompositeElement` and `AddElement`, so it must be set before those pickers open.
        /// </summary>
        public EdiPersister EdiPersister;
        public bool ExcludeCustom;

        public NodeMetaTreeWpf()
        {
            // Wires the full drag cycle on the tree itself: `MouseMove` starts a drag, `DragOver`
            // gives feedback and `Drop` applies the move.
            AllowDrop = true;
            MouseMove += Tree_ItemDrag;
            Drop += Tree_DragDrop;
            DragOver += Tree_DragOver;
        }

        #region DragDrop handlers

        /// <summary>
        /// Handles the MouseMove event to perform drag and drop.
        /// </summary>
        /// <param name="sender">Object sending event</param>
        /// <param name="mouseEventArgs">Information about the event</param>
        private void Tree_ItemDrag(object sender, MouseEventArgs mouseEventArgs)
        {
            // Without this guard, any mouse movement over the tree would start a drag.
            if (mouseEventArgs.LeftButton != MouseButtonState.Pressed)
                return;

            // Walks up from the element under the mouse to its enclosing `TreeViewItem`, using the
            // visual tree for `Visual`s and the logical tree otherwise. This lets a drag begun on
            // a text run inside an item still find that item.
            var source = mouseEventArgs.OriginalSource as DependencyObject;
            while (source != null && !(source is TreeViewItem))
                source = source is Visual ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
            var treeViewItem = source as TreeViewItem;

            if (treeViewItem == null)
                return;

            // In WPF `DoDragDrop` blocks until the drop or cancel finishes, so the item is
            // selected only after the drag ends.
            DragDrop.DoDragDrop(treeViewItem, treeViewItem.DataContext, DragDropEffects.Move);

            treeViewItem.IsSelected = true;
        }

        /// <summary>
        /// Handles the <see cref="UIElement.DragOver"/>  event to perform drag and drop.
        /// </summary>
        /// <param name="sender">Object sending event</param>
        /// <param name="dragEventArgs">Information about the event</param>
        private void Tree_DragOver(object sender, DragEventArgs dragEventArgs)
        {
            // `sender` is cast to `ObjectTreeWPF`, so this handler assumes it is attached only to
            // such a tree.
            var treeView = (ObjectTreeWPF)sender;

            var hitPoint = dragEventArgs.GetPosition(treeView);

            var hitNode = VisualTreeHelper.HitTest(treeView, hitPoint);

            if (hitNode != null)
            {
                var hitTreeViewItem = hitNode.VisualHit as FrameworkElement;

                // Only items whose data is an `ElementNode` count as valid targets, and `Drop`
                // uses the same test.
                if (hitTreeViewItem?.DataContext is BaseControls.ElementNode)
                {
                    treeView.Effect = null;
                    return;
                }
            }

            // No drop is possible
            treeView.Effect = new DropShadowEffect();
        }

        /// <summary>
        /// Handles the <see cref="UIElement.Drop"/>  event to perform drag and drop.
        /// </summary>
        /// <param name="sender">Object sending event</param>
        /// <param name="dragEventArgs">Information about the event</param>
        private void Tree_DragDrop(object sender, DragEventArgs dragEventArgs)
        {
            var treeView = (ObjectTreeWPF)sender;

            var hitPoint = dragEventArgs.GetPosition(treeView);

            var hitNode = VisualTreeHelper.HitTest(treeView, hitPoint);

            if (hitNode != null)
            {
                var hitTreeViewItem = hitNode.VisualHit as FrameworkElement;

                if (hitTreeViewItem?.DataContext is BaseControls.ElementNode)
                {
                    // The dragged node is read from the drag data, not from the current selection.
                    var draggedNode = GetDraggedNode(dragEventArgs);
                    ProcessObjectDragDrop(draggedNode, hitTreeViewItem.DataContext as TreeViewNodeViewModel);
                }
            }
        }

        /// <summary>
        /// Does the actual DragDrop processing, including any validation. If invalid, it will show an error message.
        /// </summary>
        /// <param name="draggedNode">Node being dragged</param>
        /// <param name="destinationNode">Destination node</param>
        private void ProcessObjectDragDrop(TreeViewNodeViewModel draggedNode, TreeViewNodeViewModel destinationNode)
        {
            // Both nodes are turned into `ObjectPath`s so that their meta objects can be reached.
            // The dragged item's meta is moved between the parents' `Nodes` lists.
            var destinationPath = GetPath(destinationNode);

            // nothing moved
            if (destinationNode == draggedNode.ParentNode)
                return;

            var draggedPath = GetPath(draggedNode);
            var draggedParentPath = GetPath(draggedNode.ParentNode);

            try
            {
                ((EdiNodeMeta)draggedParentPath.Meta).Nodes.Remove((EdiBase)draggedPath.Meta);
                ((EdiNodeMeta)destinationPath.Meta).Nodes.Add((EdiBase)draggedPath.Meta);
                RefreshTree();
            }
            catch (TransferException ex)
            {
                // A `TransferException` from the model is shown to the user as a validation
                // message instead of ending the drop with an error.
                InfoBoxWPF.ShowValidation(this, ex.Message);
            }
        }

        /// <summary>
        /// Gets ObjectPath for destination node
        /// </summary>
        /// <param name="destinationNode">desination node</param>
        /// <returns>object path for destination node</returns>
        private ObjectPath GetPath(TreeViewNodeViewModel destinationNode)
        {
            // Resolves the path from the root item's meta (`TreeItems[0]`) down to the node's
            // meta. Both must be `ObjectNode`s for the `Meta` accesses to work.
            return ObjectPath.GetPathForObject(
                (TreeItems[0] as ObjectNode).Meta,
                (destinationNode as ObjectNode).Meta);
        }

        /// <summary>
        /// Gets the node being dragged in the DragEventArgs into a TreeNode
        /// </summary>
        /// <param name="e">Args passed in the dragdrop event</param>
        /// <returns>TreeNode containing the data in the event, or null if no node data is available</returns>
        private TreeViewNodeViewModel GetDraggedNode(DragEventArgs e)
        {
            // Three named data formats are tested. If none is present the result is null.
            var draggedObjectPresent = e.Data.GetDataPresent("Selmerel.WindowsControls.ObjectTree+ReferencedObjectNode");
            var draggedPropertyPresent = e.Data.GetDataPresent("Selmerel.WindowsControls.ObjectTree+ChildObjectNode");
            var draggedElementPresent = e.Data.GetDataPresent("Selmerel.WindowsControls.ObjectTree+ElementNode");

            if (!draggedObjectPresent && !draggedPropertyPresent && !draggedElementPresent)
                return null;

            TreeViewNodeViewModel draggedNode;

            // If several formats are present, the element format wins, then the referenced object
            // format, then the child object format.
            if (draggedElementPresent)
            {
                draggedNode = (TreeViewNodeViewModel)e.Data.GetData("Selmerel.WindowsControls.ObjectTree+ElementNode");
            }
            else if (draggedObjectPresent)
            {
                draggedNode = (TreeViewNodeViewModel)e.Data.GetData("Selmerel.WindowsControls.ObjectTree+ReferencedObjectNode");
            }
            else
            {
                draggedNode = (TreeViewNodeViewModel)e.Data.GetData("Selmerel.WindowsControls.ObjectTree+ChildObjectNode");
            }

            return draggedNode;
        }

        #endregion


        protected override void ShowPopupMenu(TreeViewItem treeItem)
        {
            var node = treeItem.DataContext as TreeViewNodeViewModel;

            // Only `ObjectNode`s are told apart by their meta type. Any other node gets the
            // element menu.
            if (node is ObjectNode objNode)
            {
                IMetaObject meta = objNode.Meta;
                if (meta is EdiMessage)
                {
                    new EdiMenuBuilder(this).BuildMessageNodeMenu().Show(this);
                }
                else if (meta is EdiGroup)
                {
                    new EdiMenuBuilder(this).BuildGroupNodeMenu().Show(this);
                }
                else if (meta is EdiSegmentRef)
                {
                    new EdiMenuBuilder(this).BuildSegmentRefNodeMenu().Show(this);
                }
                else if (meta is EdiSegment)
                {
                    new EdiMenuBuilder(this).BuildSegmentNodeMenu().Show(this);
                }
                else if (meta is EdiCompositeElementRef)
                {
                    new EdiMenuBuilder(this).BuildCompositeElementRefNodeMenu().Show(this);
                }
                else if (meta is EdiCompositeElement)
                {
                    new EdiMenuBuilder(this).BuildCompositeElementNodeMenu().Show(this);
                }
                else
                {
                    new EdiMenuBuilder(this).BuildElementNodeMenu().Show(this);
                }
                return;
            }

            new EdiMenuBuilder(this).BuildElementNodeMenu().Show(this);

        }


        public void AddSegment()
        {
            // Direct casts are used here, so a selected node that is not an `ObjectNode`, or whose
            // meta is not an `EdiNodeMeta`, throws before the picker opens. `nodeMeta` is null
            // only when `Meta` itself is null.
            var nodeMeta = (EdiNodeMeta)((ObjectNode)SelectedNode).Meta;

            var formPickEdi = new FormPickEdiItemWPF();
            formPickEdi.Init(EdiPersister, ExcludeCustom, "Segment");
            formPickEdi.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (formPickEdi.ShowDialog() != true)
                return;

            if (nodeMeta != null)
            {
                var nodes = nodeMeta.Nodes;
                // The new reference points at the picked dictionary segment and keeps its name and
                // repository. `Name` is the name the user typed in the picker.
                var obj = new EdiSegmentRef { Segment = (EdiSegment)formPickEdi.EdiItem, DictionaryItemName = formPickEdi.EdiItem.Name, Name = formPickEdi.UserProvidedName, Repository = formPickEdi.EdiItem.Repository };
                nodes.Add(obj);
            }

            // The selected node's path is read before `RefreshTree`, and after the rebuild the
            // tree is expanded back down to that node.
            var nodePath = SelectedNode.FullPath;
            RefreshTree();
            ExpandUptoNode(nodePath);
        }

        public void AddEdiGroup()
        {
            // With `as`, a non-`EdiNodeMeta` meta gives null, which fails only after the user
            // confirms the dialog.
            var nodeMeta = ((ObjectNode)SelectedNode).Meta as EdiNodeMeta;

            var form = new FormGroupNameWPF();
            form.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (form.ShowDialog() == true)
            {
                var nodes = nodeMeta.Nodes;
                var obj = new EdiGroup { Name = form.ObjectName };
                nodes.Add(obj);
                var nodePath = SelectedNode.FullPath;
                RefreshTree();
                ExpandUptoNode(nodePath);
            }
        }

        public void AddCompositeElement()
        {
            var nodeMeta = ((ObjectNode)SelectedNode).Meta as EdiNodeMeta;

            var formPickEdi = new FormPickEdiItemWPF();
            formPickEdi.Init(EdiPersister, ExcludeCustom, "Composite Element");
            formPickEdi.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (formPickEdi.ShowDialog() == true)
            {
                var nodes = nodeMeta.Nodes;
                // The same pattern as the segment reference, but it wraps a picked composite
                // element.
                var obj = new EdiCompositeElementRef { CompositeElement = (EdiCompositeElement)formPickEdi.EdiItem, DictionaryItemName = formPickEdi.EdiItem.Name, Name = formPickEdi.UserProvidedName, Repository = formPickEdi.EdiItem.Repository };
                nodes.Add(obj);
                var nodePath = SelectedNode.FullPath;
                RefreshTree();
                ExpandUptoNode(nodePath);
            }
        }

        public void AddElement()
        {
            var nodeMeta = ((ObjectNode)SelectedNode).Meta as EdiNodeMeta;

            var formPickEdi = new FormPickEdiItemWPF();
            formPickEdi.Init(EdiPersister, ExcludeCustom, "Element");
            formPickEdi.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (formPickEdi.ShowDialog() == true)
            {
                var nodes = nodeMeta.Nodes;
                // The same pattern again for a single element reference.
                var obj = new EdiElementRef { Element = (EdiElement)formPickEdi.EdiItem, DictionaryItemName = formPickEdi.EdiItem.Name, Name = formPickEdi.UserProvidedName, Repository = formPickEdi.EdiItem.Repository };

                nodes.Add(obj);
                var nodePath = SelectedNode.FullPath;
                RefreshTree();
                ExpandUptoNode(nodePath);
            }
        }

        public void DeleteObject()
        {
            // The parent's path is saved first, because the selected node will be gone after the
            // rebuild. The parent is then expanded and selected instead.
            var nodePath = SelectedNode.ParentNode.FullPath;

            // Both branches remove the selected meta from the parent's `Nodes`. A node that is not
            // an `ObjectNode` is expected to be a `BaseControls.ElementNode`, whose parent must be
            // an `ObjectNode`.
            if (SelectedNode is ObjectNode)
            {
                var nodeMeta = ((ObjectNode)SelectedNode.ParentNode).Meta as EdiNodeMeta;
                var node = (EdiBase)((ObjectNode)SelectedNode).Meta;
                nodeMeta.Nodes.Remove(node);
            }
            else
            {
                var element = (EdiBase)((BaseControls.ElementNode)SelectedNode).Meta;
                var nodeMeta = ((ObjectNode)SelectedNode.ParentNode).Meta as EdiNodeMeta;
                nodeMeta.Nodes.Remove(element);
            }

            RefreshTree();

            ExpandUptoNode(nodePath);
            var n = FindNode(nodePath);
            if (n != null)
                SelectedNode = n;
        }

        public bool CanMoveUp()
        {
            return CanMove(-1);
        }

        public bool CanMoveDown()
        {
            return CanMove(1);
        }

        private bool CanMove(int moveBy)
        {
            if (SelectedNode is ObjectNode)
            {
                var nodeMeta = ((ObjectNode)SelectedNode).Meta as EdiNodeMeta;
                var parentNodeMeta = (SelectedNode.ParentNode as ObjectNode)?.Meta as EdiNodeMeta;
                // When the parent is not an `ObjectNode`, `n` is null. The first lifted comparison
                // is then false, `&&` stops before `parentNodeMeta.Nodes` is read, and the method
                // returns false.
                var n = parentNodeMeta?.Nodes.IndexOf(nodeMeta);

                // The target index must stay within the parent's list. For example, with 3
                // siblings, index 0 cannot move up (0 - 1 < 0) and index 2 cannot move down (2 + 1
                // = 3, which is not below 3).
                if (n + moveBy >= 0 && n + moveBy < parentNodeMeta.Nodes.Count)
                    return true;
                return false;
            }

            var elementForMove = ((BaseControls.ElementNode)SelectedNode).Meta;
            var parentMeta = ((ObjectNode)SelectedNode.ParentNode).Meta as EdiNodeMeta;
            var index = parentMeta.Nodes.IndexOf((EdiBase) elementForMove);

            return index + moveBy >= 0 && index + moveBy < parentMeta.Nodes.Count;
        }

        public void MoveUp()
        {
            MoveNode(-1);
        }

        public void MoveDown()
        {
            MoveNode(1);
        }

        private void MoveNode(int moveBy)
        {
            var objectPath = string.Empty;
            int n = 0;

            if (SelectedNode is ObjectNode)
            {
                var nodeMeta = ((ObjectNode)SelectedNode).Meta as EdiNodeMeta;
                var parentNodeMeta = ((ObjectNode)SelectedNode.ParentNode).Meta as EdiNodeMeta;
                n = parentNodeMeta.Nodes.IndexOf(nodeMeta);
                // This repeats the `CanMove` bounds test, so a call that is out of range does
                // nothing.
                if (n + moveBy < 0 || n + moveBy >= parentNodeMeta.Nodes.Count)
                    return;

                // Removing the item and inserting it at `n + moveBy` swaps it with its neighbour.
                // For example, in [A,B,C,D], moving C (index 2) up removes it to give [A,B,D],
                // then inserts it at 1 to give [A,C,B,D]. Moving it down inserts it at 3 to give
                // [A,B,D,C]. The bounds test keeps the insert index no larger than the shortened
                // list's count.
                parentNodeMeta.Nodes.Remove(nodeMeta);
                parentNodeMeta.Nodes.Insert(n + moveBy, nodeMeta);
                // The path is taken after the reorder and then used to find and reselect the same
                // item in the rebuilt tree.
                objectPath = SelectedNode.FullPath;
            }
            else
            {
                var element = (EdiBase)((BaseControls.ElementNode)SelectedNode).Meta;
                var parentNodeMeta = ((ObjectNode)SelectedNode.ParentNode).Meta as EdiNodeMeta;
                // In this branch the index is looked up with `element.Name`, while `Remove` and
                // `Insert` use the element itself.
                n = parentNodeMeta.Nodes.IndexOf(element.Name);

                if (n + moveBy < 0 || n + moveBy >= parentNodeMeta.Nodes.Count)
                    return;

                parentNodeMeta.Nodes.Remove(element);
                parentNodeMeta.Nodes.Insert(n + moveBy, element);
                objectPath = SelectedNode.FullPath;
            }

            RefreshTree();
            ExpandUptoNode(objectPath);
            var o = FindNode(objectPath);
            // The moved item is selected only if a node with the saved path is found after the
            // rebuild.
            if (o != null) o.IsSelected = true;
        }

        public void RefreshTree()
        {
            // This public entry point is what every edit in this class calls after changing the
            // meta model.
            BuildTree();
        }
    }
}
