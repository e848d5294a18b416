/*
 * Supplies commands for element nodes in the project tree, deriving the element's owning action
 * and a qualified name from the node's chain of parents. The base class walks up to the nearest
 * ActionNodeWPF to get the action's file path and text, and builds a dotted path from the action
 * down to the element. The go-to command reuses the action's file if it is already open, or opens
 * it, and asks the document to navigate to that qualified name.
 */
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal abstract class ProjectExplorerElementCommandBase : ProjectExplorerCommandBase
{
    protected BaseControls.ElementNode ElementNode => ProjectTree.SelectedNode as BaseControls.ElementNode;
    /// <summary>
    /// Looked up again on each use, so the value follows the element that is currently
    /// selected.
    /// </summary>
    protected ActionNodeWPF ActionNode => GetActionNode(ElementNode);
    protected string FilePath => ActionNode.FilePath;
    protected string ActionName => ActionNode.Text;
    /// <summary>
    /// The format is "ActionName||dotted.path". For example, element C under B under action X gives
    /// "X||B.C". Like ActionNode, this value is recomputed each time.
    /// </summary>
    protected string ElementName => $"{GetActionNode(ElementNode).Text}||{BuildPath(ElementNode)}";

    /// <summary>
    /// The entry is offered only when the selected tree node is an ElementNode.
    /// </summary>
    public override bool PopupEnabled => ElementNode != null;

    /// <summary>
    /// The search starts at the parent, not at the node itself, and stops at the nearest
    /// ActionNodeWPF. With no such ancestor the result is null.
    /// </summary>
    private ActionNodeWPF GetActionNode(BaseControls.ElementNode elementNode)
    {
        TreeViewNodeViewModel parent = elementNode.ParentNode;
        ActionNodeWPF actionNode = default;

        while (parent != null)
        {
            if (parent is ActionNodeWPF action)
            {
                actionNode = action;
                break;
            }

            parent = parent.ParentNode;
        }

        return actionNode;
    }

    /// <summary>
    /// Recurses upward until the parent is an action node, so the path starts at the action's
    /// direct child. For element C under B under action X, the call for C recurses to B, which
    /// returns "B" because its parent is X, and C then gives "B.C".
    /// </summary>
    private string BuildPath(TreeViewNodeViewModel node)
    {
        var parent = node.ParentNode;

        if (parent is ActionNodeWPF)
        {
            return node.Text;
        }

        return JoinItemNames(BuildPath(parent), node.Text);
    }

    private string JoinItemNames(params string[] items) => string.Join(".", items);
}

internal class ProjectExplorerElementCommandGoTo : ProjectExplorerElementCommandBase
{
    public ProjectExplorerElementCommandGoTo()
    {
        Descriptor = Localizable.Commands.ProjectExplorerElementCommandGoTo;

        ImageSource image = IconManager.GetImage(Localizable.Images.GoToElement);
        ToolbarImage = image;
        MenuImage = image;
    }

    protected override void Perform()
    {
        var path = ElementName;

        // An open document for the action's file is reused. Otherwise the file is opened first.
        IDocumentWindowContentControl existentDoc = IdeManager.Instance.GetDocumentIfAlreadyOpen(FilePath);
        IDocumentWindowContentControl doc = existentDoc ?? IdeManager.Instance.CreateFileDocumentAndOpen(FilePath);

        // Documents that do not implement ISupportsGoToItem stay open but are not navigated.
        if (doc is null || doc is not ISupportsGoToItem) return;

        ((ISupportsGoToItem)doc).GoToItem(path);
    }
}
