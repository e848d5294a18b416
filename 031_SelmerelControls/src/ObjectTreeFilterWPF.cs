/*
 * A tree view of a meta object that selects nodes by dotted path and raises a parameterless event
 * on each non-null selection. BuildTree declares the meta object in a new interpreter and hands
 * its context to the base tree, then expands the root if any items exist.
 */
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    public class ObjectTreeFilterWPF : ObjectTreeWPF
    {
        public ObjectTreeFilterWPF()
        {
            SelectedItemChanged += ObjectTreeSource_AfterSelect;
        }

        public MetaObjectNodeTransformList Transforms { get; set; }

        public event System.Action OnSelectedChanged;

        public void SelectPath(string path)
        {
            // For example "Root.Orders.Id" becomes three segments; the first names the root and is
            // not compared.
            var paths = path.Split('.').ToList();
            if (Items.Count == 0)
            {
                return;
            }

            var node = ExpandPath(TreeItems[0], paths);
            if (node != null)
            {
                node.IsSelected = true;
            }
            else if (paths.Count > 0)
            {
                // The first attempt has already removed the matched segments from the list, so
                // this retry starts at the root with only what remains.
                node = ExpandPath(TreeItems[0], paths);
                if (node != null)
                {
                    node.IsSelected = true;
                }
            }
        }

        private TreeViewNodeViewModel ExpandPath(TreeViewNodeViewModel node, IList<string> path)
        {
            // Drops the segment for the current node, expands it, and follows the child whose
            // header text matches the next segment; null if no child matches.
            path.RemoveAt(0);
            node.ExpandAll();
            if (path.Count == 0)
            {
                return node;
            }

            foreach (var item in node.TreeItems)
            {
                if (item.HeaderText == path[0])
                {
                    return ExpandPath(item, path);
                }
            }

            return null;
        }

        private void ObjectTreeSource_AfterSelect(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            OnSelectedChanged?.Invoke();
        }

        public void BuildTree(IMetaObject meta)
        {
            var interpreter = new NetInterpreter(false);
            // The meta object is declared under its own name, which becomes the root node's
            // header.
            interpreter.Declare(meta.Name, meta, true);
            NetContext = interpreter.Context;
            if (TreeItems.Count > 0)
            {
                TreeItems[0].IsExpanded = true;
            }
        }

        public void BuildTree(IMetaObject meta, MetaObjectNodeTransformList transforms)
        {
            BuildTree(meta);
            Transforms = transforms;
        }
    }
}
