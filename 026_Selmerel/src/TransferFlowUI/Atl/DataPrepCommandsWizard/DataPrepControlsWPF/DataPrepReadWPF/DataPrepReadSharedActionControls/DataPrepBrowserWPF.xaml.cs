/*
 * Shows the ObjectPath tree of a ReportLayout's Meta and keeps the tree's selection in step with
 * the current layout. SetLayout stores the layout and rebuilds the tree. The rebuild declares the
 * Meta into a NetInterpreter, whose context feeds the tree, then makes every node checkable and
 * unchecked, expands the tree and selects the layout's node. While that selection is made,
 * _ModifiedByRefresh stops ReportTreeOnAfterSelect from reacting. When the user selects a node,
 * SetCurrentItem may switch the current layout. F1 opens a help page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

#nullable enable
namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls;
using ElementNode = Selmerel.BaseControls.ElementNode;

public partial class DataPrepBrowserWPF : BaseUserControlWPF
{
    /// <summary>
    /// True only while ChangeTreeSelection assigns SelectedNode, so ReportTreeOnAfterSelect can
    /// skip selections made in code.
    /// </summary>
    private bool _ModifiedByRefresh;

    private ReportLayout? _ReportLayout { get; set; }

    /// <summary>
    /// The layout Meta's path resolved against itself, or null when no layout is set; every tree
    /// lookup builds on this path.
    /// </summary>
    private ObjectPath? NodePaths
    {
        get
        {
            if (_ReportLayout is not null)
                return ObjectPath.GetPathForObject(_ReportLayout.Meta, _ReportLayout.Meta);
            return null;
        }
    }

    private void SetEventsToControls()
    {
        if (ReportTree == null)
        {
            return;
        }

        ReportTree.AfterSelect += ReportTreeOnAfterSelect;
    }

    /// <summary>
    /// Any selected tree node, object or element, is passed on to SetCurrentItem.
    /// </summary>
    private void ReportTreeOnAfterSelect(object? sender, RoutedEventArgs e)
    {
        // Skips selections made by ChangeTreeSelection, so a refresh can't feed back into
        // SetCurrentItem.
        if (_ModifiedByRefresh)
        {
            return;
        }

        var selectedNode = ReportTree.SelectedNode;
        if (selectedNode == null)
        {
            return;
        }

        SetCurrentItem(selectedNode);
    }

    private void RefreshTree()
    {
        // Re-runs the whole refresh synchronously on the UI thread when called from another
        // thread.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(RefreshTree);
            return;
        }

        // Always null here, so ChangeTreeSelection selects the layout's own node rather than a
        // field node.
        ReportLayoutField? fieldBasedOnName = null;
        if (ReportTree == null)
        {
            return;
        }

        // FillTree sets the tree's context first; the expansion and selection steps then walk the
        // nodes it produces.
        FillTree();
        RefreshTreeExpansions();
        ChangeTreeSelection(fieldBasedOnName);
    }

    private void RefreshTreeExpansions()
    {
        ReportTree?.RefreshTreeExpansions(ReportTree.TreeItems);
        AddNodesAndCheckBoxes(ReportTree!.TreeItems);
        if (ReportTree?.TreeItems.Count <= 0) return;

        var topTreeNode = ReportTree!.TreeItems[0];

        ExpandAllNodes(topTreeNode);
    }

    private void ExpandAllNodes(TreeViewNodeViewModel node)
    {
        foreach (var childNode in node.TreeItems)
        {
            ReportTree.ExpandUptoNode(childNode.FullPath);
            ExpandAllNodes(childNode);
        }
    }

    private void AddNodesAndCheckBoxes(IReadOnlyList<TreeViewNodeViewModel> nodes)
    {
        if (nodes == null || nodes.Count == 0)
            return;

        // Starts from TopNode once the list is known to be non-empty, so every node under TopNode
        // is reset.
        AddCheckBoxResourceNode(ReportTree!.TopNode);
    }

    /// <summary>
    /// Recurses depth-first and leaves every visited node checkable and unchecked, which clears any
    /// check state left by an earlier layout.
    /// </summary>
    private void AddCheckBoxResourceNode(TreeViewNodeViewModel? resourceTreeNode, TreeViewNodeViewModel? parentNode = null)
    {
        void MakeNodeCheckable(bool isChecked)
        {
            resourceTreeNode!.IsCheckable = true;
            resourceTreeNode.IsChecked = isChecked;
        }

        if (resourceTreeNode == null)
        {
            return;
        }

        MakeNodeCheckable(isChecked: false);

        foreach (var childsNode in resourceTreeNode.TreeItems)
        {
            AddCheckBoxResourceNode(childsNode, resourceTreeNode);
        }
    }

    public event EventHandler<RoutedEventArgs>? AfterCheck;

    private void ChangeTreeSelection(INamed? field)
    {
        if (ReportTree == null)
        {
            return;
        }

        var currentNode = AddPathBasedOnFieldOrLayout(field);

        if (currentNode == null)
        {
            return;
        }

        // Invoke blocks until the assignment runs, so the flag also covers the cross-thread path
        // before it is cleared.
        _ModifiedByRefresh = true;

        if (!ReportTree.Dispatcher.CheckAccess())
        {
            ReportTree.Dispatcher.Invoke(() =>
            {
                ReportTree.SelectedNode = currentNode;
            });
        }
        else
        {
            ReportTree.SelectedNode = currentNode;
        }

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Looks up the node by path text: the layout path alone, or the path plus "." and the field
    /// name (for example "Orders" and "Total" give "Orders.Total"). If the first FindNode fails, it
    /// expands the whole tree and tries once more. It returns null when there is no layout or
    /// neither try finds the node.
    /// </summary>
    private TreeViewNodeViewModel? AddPathBasedOnFieldOrLayout(INamed? field)
    {
        if (_ReportLayout == null)
            return null;

        TreeViewNodeViewModel? node = null;
        var actualPath = NodePaths;

        if (field == null)
        {
            node = ReportTree!.FindNode(actualPath);

            if (node != null)
            {
                return node;
            }

            ReportTree.ExpandAll();

            node = ReportTree.FindNode(actualPath);
        }
        else
        {
            if (_ReportLayout != null)
            {
                var nodePath = $"{actualPath}.{field.Name}";

                node = ReportTree?.FindNode(nodePath);

                if (node != null)
                {
                    return node;
                }

                ReportTree?.ExpandAll();

                node = ReportTree?.FindNode(nodePath);
            }
        }

        return node;
    }

    private void FillTree()
    {
        if (ReportTree == null)
        {
            return;
        }

        if (_ReportLayout == null)
        {
            return;
        }

        // Declares the Meta under its Name; the interpreter's context is what the tree is built
        // from.
        var interpreter = new NetInterpreter(false);
        interpreter.Declare(_ReportLayout.Meta.Name, _ReportLayout.Meta, true);
        ReportTree.NetContext = interpreter.Context;
    }

    /// <summary>
    /// Replaces _ReportLayout only when the node resolves to a different layout and also yields a
    /// field. Object nodes yield no field, so selecting one never changes the layout, and the
    /// stored layout can't become null here.
    /// </summary>
    private void SetCurrentItem(TreeViewNodeViewModel node)
    {
        var layout = GetLayout(node);
        var field = GetField(node);

        if (_ReportLayout == layout)
            return;

        if (field is null)
            return;

        _ReportLayout = layout;
    }

    private ReportLayout? GetLayout(TreeViewNodeViewModel node)
    {
        // An element node takes the layout from its parent, which is cast to ObjectNode; an object
        // node takes the layout from its own Meta.
        return node switch
        {
            ElementNode => ((ObjectNode)node.ParentNode!).Meta as ReportLayout,
            ObjectNode objectNode => objectNode.Meta as ReportLayout,
            _ => null,
        };
    }

    private ReportLayoutField? GetField(TreeViewNodeViewModel node)
    {
        if (node is not ElementNode elemNode)
            return null;

        var fieldNode = GetFieldForMatchingText(elemNode);
        var layout = GetLayout(elemNode);

        var rootLayout = _ReportLayout?.Meta;

        if (layout is null || fieldNode is null)
            return null;

        // Prefers the field at the same index in the layout resolved from the root meta; falls
        // back to the node's own field when that layout is not found or has too few fields.
        if (ObjectPath.GetPathForObject(rootLayout, layout.Meta)?.Meta is ReportLayout layoutInMeta
            && layoutInMeta.Fields.Count > fieldNode.Index)
        {
            return (ReportLayoutField)layoutInMeta.GetElementAt(fieldNode.Index);
        }

        return fieldNode;
    }

    /// <summary>
    /// Text with a '$' is cut at the first '$' (for example "Amount$2" gives "Amount"), and the
    /// field is taken from the sibling whose Text matches that prefix exactly. When several
    /// siblings match, the last one wins; with no match the result is null. Text without a '$' uses
    /// the node's own Meta.
    /// </summary>
    private static ReportLayoutField? GetFieldForMatchingText(ElementNode elementNode)
    {
        ReportLayoutField? field = null;

        if (elementNode.Text.Contains('$'))
        {
            var startIndex = elementNode.Text.IndexOf('$');
            var subString = elementNode.Text.Substring(0, startIndex);

            foreach (var node in elementNode.ParentNode!.TreeItems)
            {
                if (node.Text == subString)
                {
                    field = ((ElementNode)node).Meta as ReportLayoutField;
                }
            }
        }
        else
        {
            field = elementNode.Meta as ReportLayoutField;
        }

        return field;
    }

    private void ShowHelp()
    {
        // Uses the "ReportMining" tag map and falls back to the generic help page when the map is
        // null. The chosen URL must be absolute, or the Uri constructor throws.
        var tagMap = HelpTagManager.Instance.HelpTagMaps["ReportMining"];

        var readMoreUrl = tagMap == null
            ? UserOptions.Instance.GenericHelpPage
            : tagMap.ReadMoreUrl;

        ((DocumentWindowBrowserBaseWPF)IdeManager.Instance.CreateDocument("DocumentWindowBrowserBaseWPF", true)).HomeUri = new Uri(readMoreUrl, UriKind.Absolute);
    }

    /// <summary>
    /// Public entry point: stores the layout, then rebuilds and reselects the tree on the UI
    /// thread.
    /// </summary>
    public void SetLayout(ReportLayout reportLayout)
    {
        _ReportLayout = reportLayout;
        RefreshTree();
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        if (ReportTree != null)
        {
            // Must match the "." used to build the lookup paths in AddPathBasedOnFieldOrLayout.
            ReportTree.PathSeparator = ".";
        }
    }

    protected override void OnKeyDown(KeyEventArgs evt)
    {
        base.OnKeyDown(evt);
        // The base handler runs for every key; only F1 goes on to open help.
        if (evt.Key != Key.F1)
            return;
        ShowHelp();
    }

    public DataPrepBrowserWPF()
    {
        InitializeComponent();
        // Runs after InitializeComponent so the tree exists; the handler is not attached if
        // ReportTree is null.
        SetEventsToControls();
    }

}
