/*
 * Walks a project tree and hands each flow document in it to overridable hooks. Traversal starts
 * at the top folder or at a given item and recurses through folder members, serially or with
 * Parallel.ForEach depending on IsParallel, keeping only members that pass ShouldVisit. Each file
 * goes through VisitDocument, which claims its path in a shared thread-safe set, loads the
 * document and runs the per-action hooks; a true result from them triggers DocumentModified. Load
 * or hook failures are reported through FireNotificationEvent and counted, and the walk carries
 * on.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

public abstract class ProjectVisitor
{
    protected bool IsParallel { get; set; }
    protected Project Project;
    /// <summary>
    /// Shared by all visits, including parallel ones; TryAdd lets exactly one caller claim a path,
    /// compared without case under the current culture.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> ItemsVisited = new(StringComparer.CurrentCultureIgnoreCase);
    protected int ErrorCount;
    protected int FilesModifiedCount;
    protected bool IsVisitDocument;

    protected ProjectVisitor()
    {
    }

    protected ProjectVisitor(Project project) => Project = project;

    public void Visit()
    {
        var top = Project.TopFolder;
        Visit(top);
    }

    protected void Visit(ProjectItem item)
    {
        // Folders are walked member by member, a file goes through VisitItem with its parent
        // folder, and any other item kind is ignored.
        if (item is ProjectItemFolder folder)
        {
            Visit(folder);
            return;
        }

        if (item is not ProjectItemFile file)
        {
            return;
        }

        VisitItem(file.Parent, file);
    }

    private void Visit(ProjectItemFolder folder)
    {
        ProjectItemFolder(folder);

        if (IsParallel)
        {
            ParallelVisit(folder);
        }
        else
        {
            SerialVisit(folder);
        }
    }
    
    protected void Visit(IEnumerable<string> filePaths)
    {
        filePaths
            .Select(filePath => Project.FindItem(filePath))
            .ForEach(Visit);
    }

    protected virtual bool ShouldVisit(ProjectItem item)
    {
        return true;
    }

    protected virtual bool ShouldVisit(string filePath)
    {
        // The path is claimed before the flow-document check, so a path that is not a flow
        // document is still marked visited and is refused on every later call.
        return ItemsVisited.TryAdd(filePath, filePath) && filePath.IsFlowDocument();
    }

    private void SerialVisit(ProjectItemFolder folder)
    {
        foreach (var item in folder.Members.Where(ShouldVisit))
        {
            VisitItem(folder, item);
        }
    }

    private void ParallelVisit(ProjectItemFolder folder)
    {
        // Iterations run concurrently, and nested folders are walked the same way, so hooks and
        // overrides can be called in parallel on this instance.
        Parallel.ForEach(folder.Members.Where(ShouldVisit), (item) => VisitItem(folder, item));
    }

    protected void VisitItem(ProjectItemFolder folder, ProjectItem item)
    {
        if (item is ProjectItemFolder subFolder)
        {
            // The containing folder's hook is raised again before descending, and visiting the
            // subfolder then raises it for the subfolder, so an override can see the same folder
            // several times.
            ProjectItemFolder(folder);
            Visit(subFolder);
            return;
        }

        var file = item as ProjectItemFile;
        Visit(file);
    }

    private void VisitDocument(ProjectItemFile projectItem)
    {
        var filePath = Project.GetPath(projectItem);

        if (!ShouldVisit(filePath))
        {
            return;
        }

        try
        {
            var document = FlowDocument.Load(filePath);
            document.Name = filePath;
            var saved = OnDocumentVisit(document, projectItem);

            if (saved)
            {
                DocumentModified(document, filePath);
            }
        }
        catch (Exception exception)
        {
            FireNotificationEvent(string.Format(Localizable.Strings.ThereWasAnErrorLoadingOrProcessingFileP0_P1, filePath, exception.Message));
            ErrorCount++;
        }
    }

    protected virtual bool OnDocumentVisit(FlowDocument document, ProjectItemFile projectItem)
    {
        // The flag carries across all actions of the document, so once any action reports a
        // change, the shared-resource and Action hooks of every later action are skipped.
        var isModified = false;
        foreach (FlowDocumentItemAction action in document.Actions)
        {
            foreach (FilePath filePath in action.FilePaths)
            {
                // Evaluated before the existing flag, so File is called for every file path even
                // after an earlier hook has reported a change.
                isModified = File(document, action, filePath) || isModified;
            }

            foreach (SharedResourceFilePath filePath in action.SharedResourcePaths)
            {
                isModified = isModified || SharedResource(document, action, filePath);
            }

            if (action.ItemData is IHasDbInfo hasDbInfo)
            {
                // Only item data exposing IHasDbInfo reaches this hook; like the file hook, it is
                // evaluated before the flag and so always runs.
                isModified = Dbinfo(document, action, hasDbInfo.DbInfo) || isModified;
            }

            // Like the shared-resource hook, Action is skipped once an earlier hook has
            // reported a change.
            isModified = isModified || Action(document, action);
        }

        return isModified;
    }

    protected virtual void FireNotificationEvent(string message)
    {
    }

    protected virtual void Visit(ProjectItemFile file)
    {
        ProjectItemFile(file);
        VisitDocument(file);
    }

    protected virtual void ProjectItemFolder(ProjectItemFolder folder)
    {
    }

    protected virtual void ProjectItemFile(ProjectItemFile file)
    {
    }

    protected virtual bool File(FlowDocument document, FlowDocumentItemAction action, FilePath filePath)
    {
        return false;
    }

    protected virtual bool Dbinfo(FlowDocument document, FlowDocumentItemAction action, DatabaseInfo dbInfo)
    {
        return false;
    }

    protected virtual bool SharedResource(FlowDocument document, FlowDocumentItemAction action, SharedResourceFilePath filePath)
    {
        return false;
    }

    protected virtual bool Action(FlowDocument document, FlowDocumentItemAction action)
    {
        return false;
    }

    protected virtual void DocumentModified(FlowDocument document, string filePath)
    {
    }
}
