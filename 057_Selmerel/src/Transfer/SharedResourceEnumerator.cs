/*
 * Finds the shared resources that a project's flow documents depend on. The two
 * GetSharedResourcePaths overloads that take a context or a project item seed a case-insensitive
 * dictionary of path to container and call ProcessItem. ProcessItem normalizes each path to UNC,
 * stops if the path is already present, and otherwise loads flow, data-model or catalog documents
 * and recurses into the paths each one names and its matching connection configs. The dictionary
 * doubles as the visited set, which ends cycles, and its entries become the ResourceUsage results.
 * Load failures are collected in ErrorInfos instead of being thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Versioning;
#nullable disable

namespace Selmerel.Transfer;

/// <summary>
/// This class is used to enumerate shared resources
/// for Dataflows and Workflows.
/// </summary>
internal class SharedResourceEnumerator 
{
    private readonly Project Project;
    /// <summary>
    /// Accumulates across calls on the same instance; nothing here clears it.
    /// </summary>
    private readonly List<ProjectErrorInfo> _ErrorInfos = new List<ProjectErrorInfo>();

    public SharedResourceEnumerator(Project project) { Project = project; }

    /// <summary>
    /// Exposes the live list, so entries added by later calls appear through an earlier reference
    /// too.
    /// </summary>
    public IEnumerable<ProjectErrorInfo> ErrorInfos => _ErrorInfos;

    /// <summary>
    /// This method is used to get shared resource paths for all dependent documents (including nested documents)
    /// It is used for downloading analysis
    /// </summary>
    /// <param name="filePaths">Dependent documents</param>
    public IEnumerable<ResourceUsage> GetSharedResourcePaths(IProjectContext context, string[]filePaths)
    {
        // A case-insensitive key comparer lets the same path written with different casing be
        // visited once.
        ConcurrentDictionary<string, string> dictionary = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);
        var items = GetPathItems(filePaths);

        foreach (var item in items)
        {
            string path = Project.GetPath(item.Value);
            ProcessItem(new ResourceUsage(){Resource = path}, dictionary, context);
        }

        // Each dictionary entry becomes one ResourceUsage, keyed by path with its recorded
        // container.
        return dictionary.Select(item => new ResourceUsage(item));
    }

    private Dictionary<string, ProjectItem> GetPathItems(string[] dependedFiles)
    {
        var items = Project.GetPathItems();

        // A null or empty list means every project item is a root.
        if (dependedFiles == null || dependedFiles.Length == 0)
        {
            return items;
        }

        // Keeps only keys that appear in dependedFiles, compared case-sensitively. For example,
        // with items a.flow and b.flow and dependedFiles ["a.flow"], only a.flow remains.
        items.Keys.ForEach(key =>
        {
            if (dependedFiles.Contains(key))
            {
                return;
            }

            items.Remove(key);
        });

        return items;
    }

    /// <summary>
    /// This method is used in migration when a project item is provided and its shared resources
    /// are required to be determined
    /// </summary>
    public IEnumerable<ResourceUsage> GetSharedResourcePaths(string projectItemPath, IProjectContext context,
        FlowDocument doc, List<string> dependedFiles)
    {
        ConcurrentDictionary<string, string> dictionary = new(StringComparer.CurrentCultureIgnoreCase);
        // The path is converted to UNC first so that FindItem sees the same form that the project
        // stores.
        projectItemPath = new FilePath(projectItemPath, true).UncPath;
        var item = Project.FindItem(projectItemPath);
        // The config and the .sact files are seeded before traversal, so if ProcessItem meets them
        // later, TryAdd fails and they are not processed again.
        AddConfig(dictionary);
        AddSharedConnections(dictionary);
        // Passing doc lets the caller's in-memory document stand in for the file, so unsaved
        // changes are analysed.
        ProcessItem(new ResourceUsage(){Resource = Project.GetPath(item)}, dictionary, context, doc);
        dependedFiles?.ForEach(dependedFile =>
        {
            ProcessItem(new ResourceUsage(){Resource = dependedFile}, dictionary, context);
        });

        return dictionary.Select(item => new ResourceUsage(item));
    }

    private void AddConfig(ConcurrentDictionary<string, string> concurrentDictionary)
    {
        // Takes only the first .cfg file under the top folder; a missing project or top folder
        // leaves config null and adds nothing.
        string config = Project?.TopFolder?.FindFilesForExtension(".cfg")
            .Select(item => new SharedResourceFilePath(new FilePath(Project.GetPath(item), true)))
            .Select(s => s.Path).FirstOrDefault();

        if (config is not null)
        {
            concurrentDictionary.TryAdd(config, config);
        }
    }

    private void AddSharedConnections(ConcurrentDictionary<string, string> concurrentDictionary)
    {
        // Collects every .sact file under the top folder. Unlike the config path, these FilePath
        // objects are built without the true flag.
        var sActs = Project?.TopFolder
            ?.FindFilesForExtension(".sact")
            .Select(item =>
                new SharedResourceFilePath(new FilePath(Project.GetPath(item))))
            .Select(s => s.Path);
        sActs?.ForEach(fl => { concurrentDictionary.TryAdd(fl, fl); });
    }

    public void AddMessage(string itemPath, string message, MessageType messageType = MessageType.Warning)
    {
        var info = new ProjectErrorInfo(itemPath, message, messageType);
        _ErrorInfos.Add(info);
    }

    /// <summary>
    /// Use this method to add <see cref="ProjectErrorInfo"/> directly to a list. Prompt for shared resources that
    /// use this method to add their errors to the list instead of using the AddMessage method.
    /// </summary>
    public void AddMessage(ProjectErrorInfo info) { _ErrorInfos.Add(info); }

    /// <summary>
    /// This method is uased for preparing downloaded files for analysis
    /// </summary>
    public IEnumerable<ResourceUsage> GetSharedResourcePaths(FlowDocument document, IProjectContext context)
    {
        // Built with the default comparer, so keys here are case-sensitive, unlike the traversal
        // dictionaries.
        ConcurrentDictionary<string, string> dictionary = new();

        foreach (string path in document.SharedResourcePaths.Select(item => item.UncPath))
        {
            // Each path is recorded once, with this document as its container. The caller's
            // ProcessItem recurses into it with its own visited set, which stops cycles.
            dictionary.TryAdd(path, document.Name);
        }

        // Adds, for each shared connection the document names, the matching config file path.
        GetSharedConnectionPaths(document, dictionary);
        
        return dictionary.Select(item => new ResourceUsage(item));
    }

    private void GetSharedConnectionPaths(FlowDocument document, ConcurrentDictionary<string, string> dictionary)
    {
        var items = Project.GetPathItems();

        foreach (var sc in document.SharedConnectionNames)
        {
            var config = items.Where(item => IsConfigItem(item, sc))
                .Select(item => item.Key).FirstOrDefault();

            if (config != null)
            {
                dictionary.TryAdd(config, config);
            }
        }
    }

    private void ProcessItem(ResourceUsage itemPath, ConcurrentDictionary<string, string> dict, IProjectContext context,
        FlowDocument doc = null)
    {
        // Normalizing before the lookup makes a mapped-drive path and its UNC form share one key.
        itemPath.Resource = FilePath.ConvertMappedPathToUnc(itemPath.Resource);

        // A path already present, including a seeded config or .sact file, is not expanded again,
        // and the first container recorded for it is kept.
        if (!dict.TryAdd(itemPath.Resource, itemPath.Container))
            return;

        // Only flow documents, data-model documents and catalog paths are opened; any other
        // resource is recorded but not expanded.
        if (!itemPath.Resource.IsFlowDocument() && !itemPath.Resource.IsDataModelDocument() &&
            !IsCatalogPath(itemPath.Resource))
            return;

        FlowDocument document = null;

        // Matches by full name or by file name alone, so \\a\x.flow counts as the provided
        // document when doc.Name is \\b\x.flow.
        if (IsProvidedDoc(itemPath.Resource, doc))
            document = doc;
        else
            document = LoadDocument(itemPath.Resource);

        // LoadDocument has already logged the error, so a failed load simply ends this branch.
        if (document is null)
            return;

        // Direct dependencies come back with this document as their container, and each is then
        // traversed in turn.
        foreach (ResourceUsage path in GetSharedResourcePaths(document, context))
        {
            ProcessItem(path, dict, context);
        }
    }

    private bool IsCatalogPath(string itemPath) 
    {
        if (!CloudPath.IsCatalogPath(itemPath)) 
        {
            return false;
        }

        return true;
    }

    private bool IsProvidedDoc(string itemPath, FlowDocument doc)
    {
        if(doc == null)
            return false;

        if(doc.Name == itemPath || FilePath.GetFileName(doc.Name) == FilePath.GetFileName(itemPath))
            return true;

        return false;
    }

    private FlowDocument LoadDocument(string itemPath)
    {
        try
        {
            // A catalog path is first resolved to the artifact's file on the current server, then
            // loaded with the file type taken from that file's path.
            if (IsCatalogPath(itemPath))
            {
                var filePath = GetCatalogDocumentFilePath(itemPath);
                return FlowDocument.Load(filePath.UncPath, FilePath.GetFileType(filePath.UncPath), null);
            }
            else
            {
                return FlowDocument.Load(itemPath);
            }
        }
        catch (Exception ex)
        {

            // Any load failure, including a failed catalog lookup, is recorded as an Error and
            // turned into a null result.
            var info = new ProjectErrorInfo(itemPath, ex.Message, MessageType.Error);

            _ErrorInfos.Add(info);
            return null;
        }
    }

    private FilePath GetCatalogDocumentFilePath(string itemPath) 
    {
        // Requires a current server connection, since the artifact is looked up there by path.
        var server = JaldaLinContext.Client.Servers.Current;
        var catalogArtifact = server.GetArtifactByPath(itemPath);

        return catalogArtifact.FilePath;
    }

    static bool IsConfigItem(KeyValuePair<string, ProjectItem> item, string name)
    {
        string itemName = FilePath.GetFileNameWithoutExtension(item.Key);
        string ext = FilePath.GetFileExtension(item.Key);

        // Both parts must match exactly. Connection name Orders matches a key whose file name
        // without extension is Orders and whose extension is a dot followed by FileType.Cfg's
        // description.
        return itemName == name && ext == $".{FileType.Cfg.GetDescription()}";
    }
}
