/*
 * Opens the document behind the selected lineage node and, when possible, moves to the node's item
 * inside it. The node name is parsed as a LineagePath. Its document name is resolved against the
 * directory of the currently open project and opened in the IDE.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;


namespace Selmerel.TransferControls;

internal class LineageDiagramCommandGoToItem : LineageDiagramNodeCommandBase
{
    public LineageDiagramCommandGoToItem()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandGoToItem;
        ToolbarImage = null;
        object imageSource = null;
        MenuImage = imageSource;
    }

    protected override void Perform()
    {
        var path = new LineagePath(SelectedLineageNode.Item.Name);
        var documentWindow = IdeManager.Instance.CreateFileDocumentAndOpen(GetFilePath(path.DocumentName), JaldaLinContext.Client.DataViewer.GetFileContext());
        // Stops after opening when there is no window, the window cannot go to items, or the path
        // names only a document.
        if (documentWindow == null || !(documentWindow is ISupportsGoToItem) || path.Mode == LineageMode.Document) { return; }

        // The path is rebuilt without its document part, so GoToItem gets only the action and
        // element.
        path = new LineagePath(null, path.ActionName, path.ElementName);
        (documentWindow as ISupportsGoToItem).GoToItem(path.ItemPath);
    }

    private string GetFilePath(string documentName)
    {
        // Joins the document name onto the directory of the open project file.
        return FilePath.Combine(FilePath.GetDirectoryName(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject, true), documentName);
    }
}
