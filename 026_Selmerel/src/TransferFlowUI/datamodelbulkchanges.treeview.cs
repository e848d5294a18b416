/*
 * Extends TreeViewWPF with checkbox headers, which may be the header itself or a CheckBox inside a
 * StackPanel nested in the header. It reads and writes checked state, finds nodes by FullPath, and
 * collects checked nodes. A user click on a checkbox cascades to all descendants and recomputes
 * ancestors from their children. CheckNodeRecursively instead forces a node and all its ancestors
 * on. _modifiedByRefresh makes the click handler return early while the class itself is changing
 * checkboxes.
 */
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI;

public class TreeViewWithCustomCheckBox : TreeViewWPF
{
    private bool _modifiedByRefresh;

    public TreeViewWithCustomCheckBox() : base()
    {
        // Catches Click bubbling from any button inside the tree; the handler keeps only CheckBox
        // sources.
        AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(TreeView_AfterCheck));
    }

    protected readonly Dictionary<string, bool> _showCheckBoxes = new Dictionary<string, bool>();

    private bool GetCheckedState(TreeViewItem item)
    {
        // Handles two header layouts: a bare CheckBox, or a StackPanel whose first child is a
        // StackPanel holding the CheckBox.
        var borderPanel = (item.Header as StackPanel)?.Children[0] as StackPanel;
        var checkBox = item.Header as CheckBox;

        if (borderPanel == null && checkBox == null)
            return false;

        if (checkBox != null)
        {
            return checkBox.IsChecked == true;
        }

        // The first CheckBox in the inner panel decides the state; with none, the node reads as
        // unchecked.
        foreach (var child in borderPanel.Children)
        {
            if (child is CheckBox checkbox)
            {
                return checkbox.IsChecked == true;
            }
        }

        return false;
    }

    private void SetCheckedState(TreeViewItem item, bool state)
    {
        var borderPanel = (item.Header as StackPanel)?.Children[0] as StackPanel;
        var checkBox = item.Header as CheckBox;

        if (borderPanel == null && checkBox == null)
            return;

        if (checkBox != null)
        {
            _modifiedByRefresh = true;
            checkBox.IsChecked = state;
            _modifiedByRefresh = false;

            return;
        }

        _modifiedByRefresh = true;

        // Writes every CheckBox in the inner panel, while GetCheckedState reads only the first.
        foreach (var child in borderPanel.Children)
        {
            if (child is CheckBox checkbox)
            {
                checkbox.IsChecked = state;
            }
        }

        _modifiedByRefresh = false;
    }

    /// <summary>
    /// Recomputed on every access as a fresh list, in depth-first pre-order.
    /// </summary>
    public IEnumerable<BaseNode> CheckedNodes => GetCheckedNodes(Nodes);

    protected TreeViewNode FindNode(string name) => FindNode(Nodes, name);

    /// <summary>
    /// Depth-first search using an exact, case-sensitive FullPath comparison; the first match in
    /// pre-order wins. A null or empty name returns null.
    /// </summary>
    private static TreeViewNode FindNode(IEnumerable<TreeViewNode> nodes, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        foreach (var node in nodes)
        {
            if (node.FullPath.Equals(name))
            {
                return node;
            }

            var matchedNode = FindNode(node.Nodes, name);

            if (matchedNode != null)
            {
                return matchedNode;
            }
        }

        return null;
    }

    private string GetName(BaseNode node)
    {
        if (node is EntityNode entityNode)
        {
            return entityNode.Name;
        }

        if (node is ElementNode elementNode)
        {
            // An element Id under entity Customer gives "Customer.Id"; with a non-entity parent
            // the result is ".Id".
            return (elementNode.Parent as EntityNode)?.Name + "." + elementNode.Name;
        }

        return null;
    }

    private IEnumerable<BaseNode> GetCheckedNodes(IReadOnlyList<TreeViewNode> nodes)
    {
        var checkedNodes = new List<BaseNode>();

        foreach (TreeViewNode node in nodes)
        {
            if (GetCheckedState(node))
            {
                checkedNodes.Add(node as BaseNode);
            }

            // Descendants are visited whatever the parent's own state.
            checkedNodes.AddRange(GetCheckedNodes(node.Nodes));
        }

        return checkedNodes;
    }

    private void TreeView_AfterCheck(object sender, RoutedEventArgs mouseEventArgs)
    {
        if (_modifiedByRefresh || !(mouseEventArgs.Source is CheckBox))
            return;

        // The node is found from the mouse position relative to the tree, not from the event
        // source.
        var selectedItem = GetNodeAt(Mouse.GetPosition(this));

        if (selectedItem is null)
        {
            return;
        }

        _modifiedByRefresh = true;

        if (selectedItem.Nodes.Count > 0)
        {
            // Children take the clicked node's new state.
            CheckAllChildNodes(selectedItem, GetCheckedState(selectedItem));
        }

        if (selectedItem.ParentNode is not null)
        {
            // The parent is checked only if every child is, so unchecking one of three fields
            // unchecks the entity.
            CheckParentNode(selectedItem.ParentNode);
        }

        _modifiedByRefresh = false;
    }

    public void CheckAllChildNodes(TreeViewNode parentNode, bool isChecked)
    {
        foreach (TreeViewNode node in parentNode.Nodes)
        {
            SetCheckedState(node, isChecked);

            if (node.Nodes.Count > 0)
                CheckAllChildNodes(node, isChecked);
        }
    }

    private void CheckParentNode(TreeViewNode parentNode)
    {
        // All returns true for a node with no children.
        bool allChildrenChecked = parentNode.Nodes.All(node => GetCheckedState(node));
        SetCheckedState(parentNode, allChildrenChecked);

        if (parentNode.Parent != null && parentNode.ParentNode is not null)
        {
            CheckParentNode(parentNode.ParentNode);
        }
    }

    public void CheckNodeRecursively(string name)
    {
        var nodeToCheck = FindNode(name);

        if (nodeToCheck is null)
        {
            return;
        }

        // Ancestors are forced on even if their other children are unchecked, unlike
        // CheckParentNode's all-children rule.
        SetCheckedState(nodeToCheck, true);

        var parent = nodeToCheck.ParentNode;

        while (parent is not null)
        {
            SetCheckedState(parent, true);
            parent = parent.ParentNode;
        }
    }

    public void CheckNode(string name, bool check = true)
    {
        var node = FindNode(name);

        if (node is null)
        {
            return;
        }

        SetCheckedState(node, check);
    }

    public void ClearCheckedNodes()
    {
        // CheckedNodes is built into a list before the loop, so unchecking nodes here does not
        // change what is iterated.
        foreach (var node in CheckedNodes)
        {
            SetCheckedState(node, false);
        }
    }

    /// <summary>
    /// Does nothing here; DataModelBulkChangesControlWPF.RefreshView calls it on the tree it hosts.
    /// </summary>
    public virtual void RefreshView()
    {

    }
}
