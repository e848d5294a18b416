/*
 * Loaders that open dataprep, report-model and flow documents from a project file's path within a
 * project context. Dataprep and flow documents also get the context as their archive.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

public static class SharedItemInfoExtensionMethods
{
    public static DataprepDocument LoadDataprepDocument(this ProjectItemFileInfo info, IProjectContext context)
    {
        var dataprep = new DataprepPersister(context).LoadXmlFromFile(info.Path, context);

        dataprep.ArchivePath = context.Path;
        dataprep.Archive = context;
            
        return dataprep;
    }

    public static UdDocument LoadReportModel(this ProjectItemFileInfo info, IProjectContext context)
    {
        return new UdDocumentPersister(context).LoadXmlFromFile(info.Path, context);
    }

    public static FlowDocument LoadFlowDocument(this ProjectItemFileInfo info, IProjectContext context)
    {
        var document = FlowDocument.Load(info.Path, context);

        document.ArchivePath = context.Path;
        document.Archive = context;
            
        return document;
    }

    public static FlowDocumentItemAction LoadSharedAction(this ProjectItemFileInfo info, IProjectContext archive)
    {
        // Unlike LoadFlowDocument, this method does not give the document an ArchivePath or
        // Archive.
        var document = FlowDocument.Load(info.Path, archive);
        return GetACtion(info, document, archive);
    }

    /// <summary>
    /// Takes the first action, renames it to the file name without extension and binds its shared
    /// resource paths to the archive. Returns null when the document has no actions.
    /// </summary>
    public static FlowDocumentItemAction GetACtion(this ProjectItemFileInfo info, FlowDocument doc, IProjectContext archive)
    {
        var action = doc.Actions.FirstOrDefault();
        if (action is not null)
        {
            action.Name = FilePath.GetFileNameWithoutExtension(info.Path);
            action.SharedResourcePaths.ForEach(item => item.Archive = archive);
        }

        return action;
    }
}
