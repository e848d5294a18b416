/*
 * Turns a shared document file into a flow action according to its file type. A flow file
 * contributes its first action, while a report-mining or dataprep file gets a new action built
 * around it. GetDocumentAction then renames the item data after the catalog item name without
 * extension and binds every shared resource path to the project context.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;

namespace Selmerel.Transfer;

class DocumentActionLoader
{
    /// <summary>
    /// Returns null for unsupported file types and for flow files that fail to load or have no
    /// action.
    /// </summary>
    public static FlowDocumentItemAction GetDocumentAction(string documentFilePath, SharedItemInfo info,
        IProjectContext projectContext, IFileContext fileContext)
    {
        FlowDocumentItemAction sharedAction = documentFilePath.GetFileType() switch
        {
            FileType.AllFlow => LoadFlowAction(documentFilePath, projectContext, fileContext),
            FileType.Rmd => CreateReportMiningAction(documentFilePath, info),
            FileType.Dp => CreateDataprepAction(documentFilePath, info, projectContext),
            _ => null
        };

        if (sharedAction is null) return null;

        sharedAction.ItemData.Rename(sharedAction.ItemData.Name, FilePath.GetFileNameWithoutExtension(info.ItemName));
        sharedAction.SharedResourcePaths.ForEach(item => item.Archive = projectContext);
            
        return sharedAction;
    }

    static FlowDocumentItemAction LoadFlowAction(string documentFilePath, IProjectContext projectContext, IFileContext fileContext)
    {
        try
        {
            // Only the first action is used; a result that is not a FlowDocument, or has no
            // actions, gives null.
            var action = (LoadFlowDocument(documentFilePath, projectContext, fileContext) as FlowDocument)?.Actions?.FirstOrDefault();

            if (action is null) return null;

            action.Name = FilePath.GetFileNameWithoutExtension(documentFilePath);
            return action;
        }
        catch
        {
            return null;
        }
    }

    static FlowDocumentItemAction CreateReportMiningAction(string documentFilePath, SharedItemInfo info)
    {
        var action = new FlowDocumentItemAction("ReportMining", FilePath.GetFileNameWithoutExtension(documentFilePath) ?? "");
        var itemData = (DataflowItemDataUd)action.ItemData;

        itemData.ReportMiningDefinitionFilePath = new SharedResourceFilePath(documentFilePath)
        {
            CatalogItemName = info.ItemName
        };
        itemData.LoadLayout(null);

        var document = UdDocument.Load(documentFilePath, null, false, null);
        // UdDocument.Load reads the document from disk to take its sample file path. Failures here
        // are not caught and reach the caller.
        itemData.FilePath = document.SampleFilePath.UncPath;

        return action;
    }

    static FlowDocumentItemAction CreateDataprepAction(string documentFilePath, SharedItemInfo info, IProjectContext projectContext)
    {
        var action = new FlowDocumentItemAction("Dataprep", FilePath.GetFileNameWithoutExtension(documentFilePath) ?? "");
        var itemData = (DataflowItemDataDataprep)action.ItemData;

        itemData.FilePath = documentFilePath;
        itemData.FilePathResolved.Archive = projectContext;
        itemData.FilePathResolved.CatalogItemName = info.ItemName;
        itemData.LoadLayout();

        return action;
    }

    static object LoadFlowDocument(string path, IProjectContext archive, IFileContext context = null)
    {
        if (string.IsNullOrWhiteSpace(path))
            return null;

        // With a project context the document is loaded through it, otherwise directly; both paths
        // convert the path with FilePath.ToServer.
        return archive is not null ? archive.LoadFlowDocument(FilePath.ToServer(null, path))
            : FlowDocument.Load(FilePath.ToServer(null, path), archive);
    }
}
