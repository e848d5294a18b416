/*
 * Links the LLM-call actions of an AI flow document to the catalog files that their tool functions
 * name. Each Process call builds one case-insensitive map from artifact path to file path over the
 * archive project's files and shares it across all actions. For every LLM call, each tool name is
 * parsed into an artifact path and looked up in that map, and the matching file paths are appended
 * to the call's FilePathReferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.AI.Tools;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

public class AiFlowDocumentProcessor : IDocumentProcessor
{
    public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline |
                                              DocumentEvents.RegressionCurrent | DocumentEvents.Preview;

    public bool IsApplicable(FlowDocument document, Job job = null)
    {
        return document is AiFlowDocument;
    }

    public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
    {
        // Process checks the document type again on its own, and it also returns when the job or
        // its project is null.
        if (document is not AiFlowDocument aiFlowDocument)
        {
            return;
        }

        var project = job?.Project;
        if (project == null)
        {
            return;
        }

        var catalogPathMap = BuildCatalogPathMap(project);
        foreach (FlowDocumentItemAction action in aiFlowDocument.Actions)
        {
            ProcessLlmAction(action, catalogPathMap);
        }
    }

    /// <summary>
    /// Maps artifact paths to catalog file paths, ignoring case, so tool names in templates can be
    /// resolved.
    /// </summary>
    private Dictionary<string, string> BuildCatalogPathMap(IProjectContext project)
    {
        var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Any other project type, or a project with no archive project, gives an empty map. No
        // tool name can then resolve, and no references are added.
        if (project is not LorlaviaArchiveProject cenProject || cenProject.ArchiveProject == null)
            return map;

        Project archiveProject = cenProject.ArchiveProject;
        var allCatalogFiles = archiveProject.GetFilePaths();

        var provider = new ResourceCatalogPathHandler();

        foreach (var filePath in allCatalogFiles)
        {
            // The bare catch drops any file whose artifact path cannot be computed, so one failing
            // file does not stop the others from being mapped.
            try
            {
                var artifactPath = GetArtifactPath(filePath, provider, archiveProject);

                // If two files give the same artifact path, the last file enumerated wins.
                map[artifactPath] = filePath;
            }
            catch
            {
                // Skip files that don't have catalog metadata
                continue;
            }
        }

        return map;
    }
    
    /// <summary>
    /// Builds the artifact path that a catalog file would have. The name comes from the file name,
    /// the namespace comes from the file's catalog path and the project name, and the provider
    /// joins the two.
    /// </summary>
    private static string GetArtifactPath(string filePath, ResourceCatalogPathHandler catalogPathHandler, Project underlyingProject)
    {
        var provider = new ResourceCatalogPathHandler();
        var catalogDocument = CatalogDocument.Create();
        string catalogPath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);
        
        catalogDocument.Name = provider.GetValidArtifactName(FilePath.GetFileName(filePath));
        catalogDocument.Namespace = provider.GetValidArtifactNamespace(catalogPath, underlyingProject.Name);
        catalogDocument.ArtifactFileType = FilePath.GetFileType(filePath);
        
        return provider.GetArtifactPath(catalogDocument.Name, catalogDocument.Namespace);
    }

    private void ProcessLlmAction(FlowDocumentItemAction action, Dictionary<string, string> catalogPathToFilepathMap)
    {
        // Only LLM-call items are touched; other actions, and calls whose template lists no
        // functions, return before any lookup.
        if (action.ItemData is not AiFlowItemDataLlmCall llmCall)
        {
            return;
        }

        var mcpTools = llmCall.Template.Functions;
        if (mcpTools.Count == 0)
        {
            return;
        }

        var referencedCatalogPaths = FindReferencedCatalogPaths(mcpTools, catalogPathToFilepathMap);

        AddCatalogPathsToAction(llmCall, referencedCatalogPaths);
    }

    /// <summary>
    /// Keeps the order of the tools. A tool that does not parse, or whose artifact path is not in
    /// the map, is dropped silently. Two tools naming the same file both add it here, and
    /// AddCatalogPathsToAction filters the repeat.
    /// </summary>
    private List<string> FindReferencedCatalogPaths(List<string> mcpTools, Dictionary<string, string> catalogPathToFilepathMap)
    {
        var referencedPaths = new List<string>();

        foreach (var toolName in mcpTools)
        {
            if (TryExtractArtifactPath(toolName, out var artifactPath) &&
                catalogPathToFilepathMap.TryGetValue(artifactPath, out var filePath))
            {
                referencedPaths.Add(filePath);
            }
        }

        return referencedPaths;
    }

    /// <summary>
    /// The function-name format is tried first; when it matches, its result stands even if blank,
    /// and the dotted fallback is not tried.
    /// </summary>
    private bool TryExtractArtifactPath(string toolName, out string artifactPath)
    {
        artifactPath = null;

        if (CatalogArtifactAiFunctionCallPathBuilder.TryGetArtifactNameFromFunctionName(toolName, out artifactPath))
        {
            return !string.IsNullOrWhiteSpace(artifactPath);
        }
        
        // In the fallback, the first segment must be a catalog category, matched ignoring case.
        // For example, "Dataflows.Sales.Load" splits into three parts, "Dataflows" is a category,
        // and the path becomes "Sales.Load". "Sales" alone has one part and fails.
        var parts = toolName.Split('.');
        if (parts.Length >= 2)
        {
            var category = parts[0];
        
            if (IsCatalogCategory(category))
            {
                artifactPath = string.Join(".", parts.Skip(1));
                return true;
            }
        }

        return false;
    }

    private bool IsCatalogCategory(string category)
    {
        string[] catalogCategories = ["Agents", "Dataflows", "Workflows", "API", "Sources", "Catalog"];
        return catalogCategories.Contains(category, StringComparer.OrdinalIgnoreCase);
    }    

    private void AddCatalogPathsToAction(AiFlowItemDataLlmCall llmCall, List<string> filePaths)
    {
        if (filePaths.Count == 0)
        {
            return;
        }

        // The list is created only when there is at least one path to add, so a call with no
        // resolved tools keeps a null list.
        llmCall.FilePathReferences ??= [];

        foreach (var filePath in filePaths)
        {
            var newPath = new SharedResourceFilePath(filePath);

            // The check ignores case, like the map's comparer, so paths that differ only in case
            // are not added twice.
            var alreadyReferenced = llmCall.FilePathReferences.Any(p =>
                string.Equals(p.Path, filePath, StringComparison.OrdinalIgnoreCase));

            if (!alreadyReferenced)
            {
                llmCall.FilePathReferences.Add(newPath);
            }
        }
    }
}
