/*
 * Tree control over a layout hierarchy of meta objects that adds in-place rename, keyboard
 * shortcuts, an object-node context menu and commands to add or delete child and referenced
 * layouts. A rename passes a read-only check before editing and goes to the parent layout
 * afterwards. Each structural change rebuilds the tree, re-expands it to a path saved beforehand
 * and raises OnTreeUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    public class MetaObjectTreeWPF : ObjectTreeWPF
    {
        /// <summary>
        /// Carries the renamed object, the parent after an add, or the removed object after a
        /// delete.
        /// </summary>
        public delegate void TreeUpdated(object sender, IMetaObject metaObject);
        public event TreeUpdated OnTreeUpdated;

        private string _OriginalLabel = string.Empty;
        public bool ShowContextMenu { get; set; } = true;

        public MetaObjectTreeWPF()
        {
            // Space toggles the selected node and F2 starts a rename; both act only while a node
            // is selected.
            KeyDown += MetaObjectTree_KeyDown;
            BeforeRenameEdit += MetaObjectTreeWPF_BeforeLabelEdit;
            AfterRenameEdit += MetaObjectTree_AfterLabelEdit;
        }

        private void MetaObjectTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (SelectedNode != null)
            {
                switch (e.Key)
                {
                    case Key.Space:
                        SelectedNode.Toggle();
                        break;

                    case Key.F2:
                        BeginEdit();
                        break;
                }
            }
        }

        private void MetaObjectTree_AfterLabelEdit(object sender, RenameNodeEventArgs e)
        {
            // Empty labels are rejected, as are renames of nodes whose current text contains a
            // dollar sign.
            if (string.IsNullOrEmpty(e.Label) || e.Node.Text.Contains("$"))
            {
                e.CancelEdit = true;
            }
            else
            {
                if (!string.IsNullOrEmpty(e.Label))
                {
                    var saved = true;

                    // Non-object nodes accept the new label without touching any layout.
                    if (e.Node is ObjectNode o)
                    {
                        saved = RenameMember(o, e.Label);
                    }

                    if (!saved)
                    {
                        e.CancelEdit = true; 
                    }
                }
            }
        }
        private void MetaObjectTreeWPF_BeforeLabelEdit(object sender, RenameNodeEventArgs e)
        {
            if (e.Node is ObjectNode on)
            {
                ObjectPath path = new ObjectPath(on.FullPath);
                path.Validate(TopLayout);
                var meta = (BaseLayout)path.Meta?.Parent;
                // Comparing with false cancels the edit when the parent is missing as well as when
                // it is read-only.
                if (meta?.IsReadOnly != false)
                    e.CancelEdit = true;
            }
            else
            {
                _OriginalLabel = e.Node.Text;
            }
        }
        
        private bool RenameMember(ObjectNode objectNode, string label)
        {
            try
            {
                // The member is found through SelectedNode; without a BaseLayout parent the rename
                // is refused.
                var meta = (SelectedNode as ObjectNode)?.Meta;
                var parent = meta?.Parent as BaseLayout;
                if(parent == null)
                    return false;
                parent.RenameMember(meta.Name, label);
                OnTreeUpdated?.Invoke(this, meta);
                return true;
            }
            catch (Exception e)
            {
                // Errors from the layout's rename are shown and count as a failed save, which
                // cancels the edit.
                InfoBoxWPF.ShowError(e.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Top-level items without a generated container are skipped, so the list can be shorter
        /// than Items.
        /// </summary>
        public List<TreeViewItem> GetFirstLevelTreeViewItems()
        {
            var entireTreeList = new List<TreeViewItem>();
            foreach (var item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem treeViewItem)
                {
                    entireTreeList.Add(treeViewItem);
                }
            }

            return entireTreeList;
        }

        private TreeViewItem GetTreeViewItemFromObject(object item)
        {
            return (TreeViewItem)ItemContainerGenerator.ContainerFromItem(item);
        }

        public IMetaObjectTreeToolbarBuilder MetaObjectTreeBuilder { get; set; }
        public IMetaObject TopLayout { get; set; }

        /// <summary>
        /// The menu is shown only when ShowContextMenu is on and the item's data is an object node;
        /// a missing builder or menu shows nothing.
        /// </summary>
        protected override void ShowPopupMenu(TreeViewItem node)
        {
            if (ShowContextMenu)
            {
                if (node?.DataContext is ObjectNode)
                {
                    MetaObjectTreeBuilder?.BuildObjectNodeMenu()?.Show(this);
                }
            }
        }

        /// <summary>
        /// Needs an object node with a BaseLayout selected; when the name dialog is confirmed, the
        /// new layout joins Referenced.
        /// </summary>
        public void AddReferenced()
        {
            var parentObject = ((ObjectNode)SelectedNode).Meta;
            var form = new TransferControls.FormObjectNameWPF {WindowStartupLocation = WindowStartupLocation.CenterOwner};

            form.ShowDialog();
            if (form.DialogResult)
            {
                var refObject = ((BaseLayout) parentObject).CreateLayout();
                refObject.Name = form.ObjectName;
                // Database layouts copy the parent's DbInfo, so in that case the parent must also
                // be a DbLayout.
                if (refObject is DbLayout dbl)
                {
                    dbl.DbInfo = ((DbLayout)parentObject).DbInfo;
                }

                parentObject.Referenced.Add(refObject);

                // The path is read before the rebuild so the same place can be re-expanded
                // afterwards.
                var fullPath = SelectedNode.FullPath;
                RefreshTree();

                ExpandUptoNode(fullPath);
                OnTreeUpdated?.Invoke(this, parentObject);
            }
               
        }

        /// <summary>
        /// Same flow as AddReferenced, but the new layout goes into Children.
        /// </summary>
        public void AddChild()
        {
            var parentObject = ((ObjectNode)SelectedNode).Meta;
            var form = new TransferControls.FormObjectNameWPF { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            form.ShowDialog();
            if (form.DialogResult)
            {
                var childObject = ((BaseLayout) parentObject).CreateLayout();
                childObject.Name = form.ObjectName;
                if (childObject is DbLayout dbl)
                {
                    dbl.DbInfo = ((DbLayout)parentObject).DbInfo;
                }

                parentObject.Children.Add(childObject);

                var fullPath = SelectedNode.FullPath;
                RefreshTree();

                ExpandUptoNode(fullPath);
                OnTreeUpdated?.Invoke(this, parentObject);
            }
        }

        /// <summary>
        /// Children is checked before Referenced. If neither holds the name, nothing is removed,
        /// but the tree is still rebuilt and the event still fires.
        /// </summary>
        public void DeleteObject()
        {
            var object2delete = ((ObjectNode) SelectedNode).Meta;
            var parentName = SelectedNode.ParentNode?.FullPath;
        
            if (object2delete.Parent.GetChildIndex(object2delete.Name) >= 0)
            {
                object2delete.Parent.Children.Remove(object2delete);
                SelectedNode = null;
            }
            else if(object2delete.Parent.GetReferencedIndex(object2delete.Name) >= 0)
            {
                object2delete.Parent.Referenced.Remove(object2delete);
                SelectedNode = null;
            }

            RefreshTree();
            
            ExpandUptoNode(parentName);

            OnTreeUpdated?.Invoke(this, object2delete);
        }
        
        public void RefreshTree()
        {
            BuildTree();
        }
    }
}
