/*
 * Extends the object tree for LLM generation templates with renaming, F2 editing and selection
 * reporting. While loaded, each selection change is turned into an ObjectPath and raised as
 * SelectedNodeChanged; the handler is attached on Loaded and detached on Unloaded. Renames of
 * object nodes are applied to the parent MetaObject before AfterRename fires, and any rule or
 * rename failure cancels the edit. Nodes headed Prompts, Input or Output and element nodes are
 * kept out of editing by EditNode and PreventEditAllNodes. ShowPopupMenu does not call the base
 * and only raises ShowPopUpMenuHandler.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.WPF;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System;

namespace Selmerel.WindowsControls;

public class LLMGenerationTree : ObjectTreeWPF
{
    public event EventHandler<ObjectPath> SelectedNodeChanged;
    public event EventHandler<TreeViewItem> ShowPopUpMenuHandler;
    public event EventHandler<RenameNodeEventArgs> AfterRename;
    public LLMGenerationTree()
    {
        Loaded += OnLoaded;
        KeyDown += LLMGenerationTree_KeyDown;
        AfterRenameEdit += LLMGenerationTree_AfterRenameEdit;
    }

    private void LLMGenerationTree_AfterRenameEdit(object sender, RenameNodeEventArgs e)
    {
        // Rejected labels set CancelEdit and raise no AfterRename.
        if (IsInvalidRename(e))
        {
            e.CancelEdit = true;
            return;
        }

        if (e.Node is ObjectNode objectNode)
        {
            if (!RenameMember(objectNode, e.Label))
            {
                e.CancelEdit = true;
                return;
            }
            AfterRename?.Invoke(this, e);
        }
        else
        {
            // Nodes that are not ObjectNode raise AfterRename without touching any meta object.
            AfterRename?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Rejects empty labels, nodes whose text contains a dollar sign, and base nodes whose position
    /// forbids renaming.
    /// </summary>
    private bool IsInvalidRename(RenameNodeEventArgs e) =>
        string.IsNullOrEmpty(e.Label) || e.Node.Text.Contains("$") ||
        (e.Node is BaseNode baseNode && !NodeSupportsRenaming(baseNode));

    /// <summary>
    /// False directly under a node headed LLMTemplate or two levels below one headed Prompts; with
    /// no parent the null comparisons make it true.
    /// </summary>
    private static bool NodeSupportsRenaming(BaseNode node) =>
        node.ParentNode?.HeaderText != "LLMTemplate" && node.ParentNode?.ParentNode?.HeaderText != "Prompts";

    private bool RenameMember(ObjectNode objectNode, string label)
    {
        try
        {
            // The member is taken from SelectedNode, not the objectNode argument; a selection that
            // is not an ObjectNode, or a meta object without a MetaObject parent, returns false.
            var metaObject = (SelectedNode as ObjectNode)?.Meta;
            var parent = metaObject?.Parent as MetaObject;

            if (parent == null)
            {
                return false;
            }

            parent.RenameMember(metaObject.Name, label);

            return true;
        }
        catch (Exception ex)
        {
            // Any exception is shown to the user and turned into a cancelled edit.
            InfoBoxWPF.ShowError(ex.Message);
            return false;
        }
    }

    private void LLMGenerationTree_KeyDown(object sender, KeyEventArgs e)
    {
        if (SelectedNode == null)
        {
            return;
        }

        if (e.Key == Key.F2)
        {
            EditNode();
        }
    }

    public void EditNode()
    {
        // Returns without editing when IsNodeEditable is true, that is for Prompts, Input, Output
        // and element nodes; all other nodes enter edit mode.
        if (IsNodeEditable(SelectedNode))
        {
            return;
        }

        BeginEdit();
    }

    private bool IsNodeEditable(TreeViewNodeViewModel selectedNode) => 
        selectedNode?.HeaderText == "Prompts" || 
        selectedNode?.HeaderText == "Input" || 
        selectedNode?.HeaderText == "Output" || selectedNode is ElementNode;

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        SelectedItemChanged += LLMGenerationTree_SelectedItemChanged;
        Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        SelectedItemChanged -= LLMGenerationTree_SelectedItemChanged;
        Unloaded -= OnUnloaded;
    }

    protected override void ShowPopupMenu(TreeViewItem node)
    {
        ShowPopUpMenuHandler?.Invoke(this, node);
    }

    private void LLMGenerationTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        var path = GetSelectedNodeObjectPath();
        SelectedNodeChanged?.Invoke(this, path);
    }

    public void PreventEditAllNodes(TreeViewNodeViewModel treeViewNode)
    {
        PreventEdit(treeViewNode);
        // Recurses depth-first through TreeItems, skipping null children, so the whole subtree
        // below the given node is covered.
        foreach(var node in treeViewNode.TreeItems)
        {
            if (node != null)
            {
                PreventEditAllNodes(node);
            }
        }
    }

    private void PreventEdit(TreeViewNodeViewModel treeViewNode)
    {
        if (!IsNodeEditable(treeViewNode))
        {
            return;
        }
        treeViewNode.CanEdit = false;
    }

    public ObjectPath GetSelectedNodeObjectPath()
    {
        if (SelectedItem is null)
        {
            return null;
        }

        // Retrieve the selected node from the view model
        var selectedNode = SelectedNode;

        // Ensure nodes names are available
        if (selectedNode is null || string.IsNullOrWhiteSpace(selectedNode.Text))
        {
            return null;
        }

        // Object nodes give their own meta object, element nodes their container; topMeta is the
        // top of that object's hierarchy.
        IMetaObject metaObject = null, topMeta = null;
        if (SelectedNode is ObjectNode objectNode)
        {
            metaObject = objectNode.Meta;
        }
        else if (SelectedNode is ElementNode elementNode)
        {
            metaObject = elementNode.Container;
        }
        topMeta = metaObject?.GetTop();

        if (selectedNode is null || topMeta is null)
        {
            return null;
        }

        // A root selection yields the top object's path to itself; otherwise the path is built
        // from the parent's path plus the node text, e.g. text Temperature under a parent at path
        // P gives ObjectPath(P, "Temperature"). The parent must be an ObjectNode or the cast
        // throws InvalidCastException.
        return selectedNode.ParentNode is null ? // In case of a root node there is no parent node
            ObjectPath.GetPathForObject(topMeta, topMeta) :
            new ObjectPath(
                ObjectPath.GetPathForObject(topMeta, 
                    ((ObjectNode) SelectedNode.ParentNode).Meta), // The object node of the parent
                    selectedNode.Text); // The selected node
    }
}
