/*
 * Extension helpers over a Project. The repair passes each hand their work to a visitor or fixer
 * object. GetDependents lazily gathers a flow document's dependency tree as ProjectItemInfo
 * records, and GetProjectItemInfos flattens the project tree into the same records. GetDependents
 * loads documents through LoadDocument, which stores a load failure as ErrorInfo on the record
 * instead of throwing, and it calls itself for each shared resource path. Every record produced
 * here is built by BuildProjectItemInfo, which fills in the absolute and relative paths.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Versioning;
using Selmerel.Visualization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.Transfer;

public static class ProjectExtensionMethods
{
    /// <summary>
    /// Goes over all the documents presence in project renames/link the
    /// shared resources that have been moved. It calls the document node rename method to update if any of the shared item has been renamed.
    /// </summary>
    internal static void RepairSharedItemPaths(this Project project)
    {
        var fixer = new SharedItemPathFixer(project);
        fixer.Visit();
    }

    public static void RepairFilePathsForLinux(this Project project)
    {
        var fixer = new ProjectFileCaseFixer(project);
        fixer.Fix();
    }

    /// <summary>
    /// Gets the project items (flows and shared items) making up to the dependency tree of the give document.
    /// </summary>
    /// <param name="includeContent">if this is true, returned project item info has documents instantiated with
    /// the object model. Otherwise, documents are null. </param>
    /// <param name="resolvedDocument">instantiated flow document which corresponds to the
    /// document whose dependents are being requested</param>
    /// <returns>The project items (flows and shared items)</returns>
    public static IEnumerable<ProjectItemInfo> GetDependents(
        this Project project, string absolutePath, bool includeContent,
        FlowDocument resolvedDocument = null)
    {
        // Case-insensitive set of shared paths already queued, so a resource listed twice by this
        // document, in any casing, is walked once. Each recursive call gets its own set.
        var itemsVisited = new ConcurrentDictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        FlowDocument document = null;

        var item = project.FindItem(absolutePath);

        //Since sample flows used by samples app are created from templates and not added to the project,
        // we need to simulate the item for this method to work.
        if (item == null)
        {
            item = new ProjectItemFile()
            {
                Name = absolutePath
            };
        }

        // A folder found at this path yields nothing.
        if (item is not ProjectItemFile file) yield break;

        // Non-flow files have no dependents, so only their own record is produced.
        if (!file.Name.IsFlowDocument())
        {
            yield return BuildProjectItemInfo(project, file);
            yield break;
        }

        var itemPath = project.GetPath(file);
        var projectItemInfo = BuildProjectItemInfo(project, file);

        // Reuses the caller's already loaded document when it matches by full path or by item
        // name, which avoids loading it a second time. Recursive calls never pass a document, so
        // shared items always go through LoadDocument.
        if (resolvedDocument is not null && IsResolvedDoc(resolvedDocument, file, itemPath))
        {
            document = resolvedDocument;
        }
        else
        {
            document = LoadDocument(projectItemInfo, itemPath);
        }

        // Contents is attached only on request. A failed load leaves it null, and ErrorInfo
        // carries the reason.
        if (includeContent)
            projectItemInfo.Contents = document;

        // The document's own record comes first, even when loading failed, followed by its
        // dependents in depth-first order.
        yield return projectItemInfo;

        if (document is null)
            yield break;

        // The filter is lazy: TryAdd runs only as the sequence is enumerated, and it drops paths
        // already seen in this document.
        var itemPaths = document.SharedResourcePaths.Select(item => item.UncPath)
            .Where(filePath => itemsVisited.TryAdd(filePath, filePath));

        Func<string, IEnumerable<ProjectItemInfo>> getDependentsFunc = item
            => GetDependents(project, item, includeContent);

        var sharedItems = itemPaths.SelectMany(getDependentsFunc);

        foreach (var sharedItem in sharedItems)
            yield return sharedItem;

        // Cloud file connections and shared connection names are combined and matched by exact,
        // case-sensitive string equality against .sact file names without their extension. Names
        // with no matching file are skipped. For example, Orders matches Orders.sact but not
        // orders.sact.
        string[] allConnections = document.CloudFileConnections.ToArray();

        allConnections = allConnections.Concat(document.SharedConnectionNames).ToArray();
        if (allConnections.Length > 0)
        {
            var projectConnections = project.TopFolder.FindFilesForExtension(".sact").ToArray();
            var connectionNames = projectConnections.Select(item => item.Name).Select(Path.GetFileNameWithoutExtension)
                .ToArray();

            foreach(var connectionName in allConnections)
            {
                // IndexOf takes the first match, so when two .sact files share a base name in
                // different folders, only the first one found is returned.
                var matchingConnectionIndex = Array.IndexOf(connectionNames, connectionName);
                if (matchingConnectionIndex < 0)
                    continue;

                yield return BuildProjectItemInfo(project, projectConnections[matchingConnectionIndex]);
            }
        }

        // Only the first file found with the configuration extension is appended, and only when
        // the document loaded.
        var config = project.TopFolder.FindFilesForExtension(Strings.cfg).FirstOrDefault();
        if (config is null)
            yield break;

        yield return BuildProjectItemInfo(project, config);
    }

    /// <summary>
    /// True when the document's name equals either the item's full project path or its bare item
    /// name.
    /// </summary>
    private static bool IsResolvedDoc(FlowDocument resolvedDocument, ProjectItemFile file, string itemPath)
    {
        return resolvedDocument.Name == itemPath || file.Name == resolvedDocument.Name;
    }

    public static ProjectItemInfo BuildProjectItemInfo(Project project, ProjectItemFile item, object contents = null)
    {
        var filePathInProject = project.GetPath(item);

        return new ProjectItemInfo
        {
            ProjectItem = item,
            Contents = contents,
            AbsolutePath = filePathInProject,
            RelativePath = project.GetRelativePath(filePathInProject)
        };
    }

    public static IEnumerable<ProjectItemInfo> GetProjectItemInfos(this Project project, ProjectItem topItem = null)
    {
        // With no item given, the whole project tree is walked.
        topItem ??= project.TopFolder;

        if (topItem is ProjectItemFile file)
        {
            yield return BuildProjectItemInfo(project, file);
            yield break;
        }

        // Items that are neither files nor folders contribute nothing. Folders are flattened
        // recursively, depth first, in member order.
        if (topItem is not ProjectItemFolder folder) yield break;

        foreach (var item in folder.Members.SelectMany(value => GetProjectItemInfos(project, value)))
        {
            yield return item;
        }
    }

    /// <summary>
    /// Writes the errors beside the archive, named with the archive's base name plus .log, and
    /// returns that path. For example, C:\x\proj.zip gives C:\x\proj.log. It returns null when
    /// there is no directory or no error.
    /// </summary>
    public static string WriteErrorLogFile(IEnumerable<ProjectErrorInfo> errors, string archiveFile)
    {
        var projectFolder = FilePath.GetDirectoryName(archiveFile, true);
        var fileName = FilePath.GetFileNameWithoutExtension(archiveFile);

        if (projectFolder == null) return null;
        string errorLogFilePath = FilePath.Combine(projectFolder, fileName + ".log");

        // Any old log is removed before the errors are counted, so a run with no errors leaves no
        // earlier log behind.
        if (FilePath.FileExists(errorLogFilePath, null))
            FilePath.DeleteFile(errorLogFilePath, null);

        // The errors sequence is read once into an array, which serves both the count check and
        // the writing.
        var errorInfos = errors.ToArray();

        if (errorInfos.Length == 0)
            return null;

        using var logFileStream = CPFileStream.CreateWrite(errorLogFilePath);
        using var writer = new StreamWriter(logFileStream);

        // A header row is written first, then one comma-separated line per error in MessageType,
        // ItemPath, Message order.
        writer.WriteLine(Messages.MessageTypeItemPathMessage.Text);

        foreach (var error in errorInfos)
        {
            writer.WriteLine("{0}, {1}, {2}", error.MessageType, error.ItemPath, error.Message);
        }

        return errorLogFilePath;
    }

    public static void RectifyMapsForApiFlows(this Project project)
    {
        var rectifier = new ApiMapRectifier(project);
        rectifier.Rectify();
    }

    /// <summary>
    /// Load failures are not thrown. The exception message is stored on info as an Error under its
    /// AbsolutePath, and null is returned, which GetDependents treats as nothing further to walk.
    /// </summary>
    internal static FlowDocument LoadDocument(ProjectItemInfo info, string documentPath)
    {
        FlowDocument document = null;

        try
        {
            document = FlowDocument.Load(documentPath);
        }
        catch (Exception ex)
        {
            info.ErrorInfo = new ProjectErrorInfo(info.AbsolutePath, ex.Message, MessageType.Error);
        }
        return document;
    }
}
