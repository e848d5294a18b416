/*
 * Base for flow diagram commands: it sets the category 'Flow' and exposes the view, its flow
 * document and the current selection in forms the commands need. Selection helpers read a model
 * browser tree when that is the context control, and otherwise the diagram selection. They turn
 * the picked flow nodes into their document actions. Other helpers change a node's source role,
 * run a dataflow preview for the selected action, attach the current project to the document, and
 * test whether the selected action is shared from a catalog path.
 */
using System.Data;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls;

public abstract class FlowCommandBase : DiagramCommandBase
{
    protected FlowCommandBase()
    {
        Category = "Flow";
    }

    /// <summary>
    /// Null when the diagram view is not a WPF flow view; Document and GetSelectedItems go through
    /// this property.
    /// </summary>
    public DiagramViewFlowBaseWpf? FlowView
    {
        get { return DiagramView as DiagramViewFlowBaseWpf; }
    }

    public override bool PopupEnabled
    {
        get
        {
            IDiagramSelection? selection = DiagramView?.Selection;
            // By default a command is offered in the popup only when exactly one flow node is
            // selected.
            return selection is { Count: 1 } && selection.First.TopLevelObject is IFlowNode;
        }
    }

    protected string[] SelectedActionNames
    {
        // Gives an empty array rather than null when there are no selected actions.
        get { return SelectedActions?.Select(item => item.Name).ToArray() ?? []; }
    }

    protected IFlowNode? SelectedFlowNode
    {
        get
        {
            // Reads the primary selection, which SelectedAction does not use; it reads First
            // instead.
            return DiagramView.Selection.Primary?.TopLevelObject as IFlowNode;
        }
    }

    protected FlowDocumentItemAction? SelectedAction
    {
        get
        {
            // An entity node selected in a model browser tree takes precedence over the diagram
            // selection.
            if (ContextControl is ModelBrowserBaseTreeWPF { SelectedNode: TransferFlowUI.EntityNode entityNode })
            {
                return entityNode.Action;
            }

            IDiagramSelection? selection = DiagramView?.Selection;

            if (selection?.First?.TopLevelObject is null)
            {
                return null;
            }

            // Only the first selected object is used, even when several are selected.
            if (selection.Count > 0
                && selection.First.TopLevelObject is IFlowNode selectedNode)
            {
                return selectedNode.Item;
            }

            return null;
        }
    }

    protected FlowDocumentItemAction[]? SelectedActions
    {
        get
        {
            // With no diagram view and no model browser tree as context, nothing counts as
            // selected.
            if (DiagramView is null && ContextControl is not ModelBrowserBaseTreeWPF)
            {
                return [];
            }

            if (ContextControl is ModelBrowserBaseTreeWPF modelBrowserTree)
            {
                var actions = new List<FlowDocumentItemAction>();

                // Tree items other than entity nodes are skipped.
                foreach (var item in modelBrowserTree.SelectedItems)
                {
                    if (item is TransferFlowUI.EntityNode entityNode)
                    {
                        actions.Add(entityNode.Action);
                    }
                }

                return actions.ToArray();
            }

            IDiagramSelection? selection = DiagramView.Selection;

            if (selection is null or { Count: > 0 }
                && selection?.First?.TopLevelObject != null)
            {
                // Keeps selected objects that are themselves flow nodes with a flow node as
                // top-level object, and maps each one to its document action.
                return selection
                    .Where(obj => obj?.TopLevelObject is IFlowNode && obj is IFlowNode)
                    .Select(obj => ((IFlowNode)obj).Item)
                    .ToArray();
            }

            return [];
        }
    }

    protected IFlowNode[] SelectedNodes
    {
        get
        {
            // Collects the top-level objects of the selection that are flow nodes, in selection
            // order.
            return DiagramView.Selection.Where(item => item.TopLevelObject is IFlowNode)
                .Select(item => item.TopLevelObject).Cast<IFlowNode>().ToArray();
        }
    }

    protected FlowDocument Document
    {
        get { return FlowView?.FlowDocument; }
    }

    protected FlowDocumentTransaction GetSelectedItems(TransactionActionType actionType)
    {
        return FlowView.GetSelectedItems(actionType, string.Empty);
    }

    protected void SetSourceActionRole(FlowActionRole role)
    {
        FlowDocumentItemAction selectedAction = SelectedAction;
        // Setting the role that is already set resets it to Normal.
        FlowActionRole sourceActionRole = role == selectedAction.SourceActionRole ? FlowActionRole.Normal : role;
        Document.ChangeSourceRole(selectedAction.Name, sourceActionRole);
    }

    protected DataTable GetInputDataTable(
        DataPreviewType previewType = DataPreviewType.AllData,
        int count = 10000)
    {
        // An unnamed document takes the text of the IDE's selected document before the preview
        // runs.
        if (string.IsNullOrWhiteSpace(Document.Name))
        {
            Document.Name = IdeManager.Instance.SelectedDocument.Text;
        }

        // Previews up to count rows (10000 by default) of the selected action; an empty result
        // gives null rather than an empty table.
        var engine = new DataflowPreviewEngine(Document as DataflowDocument, SelectedAction.Name, previewType, false, count);
        AObject result = engine.GetViewData();

        return result.rows.Count != 0 ? result.ToDataTable() : null;
    }

    protected AObject GetInputAObject(DataPreviewType previewType = DataPreviewType.AllData, int count = 10000)
    {
        // Previews the current document; the other overload accepts any flow document but still
        // previews the action named by the current selection.
        return GetInputAObject(Document, previewType, count);
    }

    protected AObject GetInputAObject(FlowDocument document, DataPreviewType previewType = DataPreviewType.AllData, int count = 10000)
    {
        if (string.IsNullOrWhiteSpace(document.Name))
        {
            document.Name = IdeManager.Instance.SelectedDocument.Text;
        }

        var engine = new DataflowPreviewEngine(document as DataflowDocument, SelectedAction.Name, previewType, false, count);
        return engine.GetViewData();
    }

    protected void SetDocumentArchive()
    {
        // Both values become null when no project controller exists.
        Document.Archive = JaldaLinContext.ProjectController?.GetProjectContext();
        Document.ArchivePath = JaldaLinContext.ProjectController?.CurrentProjectPath;
    }

    protected bool IsCatalogSharedAction()
    {
        // True only when the selected action has a shared item path whose UNC path is not blank
        // and is recognised as a catalog path.
        return SelectedAction.SharedItemPath is not null
            && !string.IsNullOrWhiteSpace(SelectedAction.SharedItemPath.UncPath)
            && CloudPath.IsCatalogPath(SelectedAction.SharedItemPath.UncPath);
    }
}
