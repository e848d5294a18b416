/*
 * Declares searches over a resource catalog that return artifacts, tool function definitions,
 * agents or templates, or a single artifact found by its path.
 */
using System.Collections.Generic;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.Server.Server_Interfaces;

public interface IResourceCatalogAi
{
    IEnumerable<ResourceCatalogArtifact> GetArtifacts(int? count = null, string? semanticSearchString = null, CatalogArtifactFilter? filter = null);


    /// <summary>
    /// Unlike GetArtifacts, count and search string have no defaults here, so callers must pass
    /// both.
    /// </summary>
    IEnumerable<FunctionDefinition> GetToolSignatures(int? count, string semanticSearchString, CatalogArtifactFilter? filter = null);


    ResourceCatalogArtifact GetArtifactByArtifactPath(string artifactPath);

    IEnumerable<ResourceCatalogArtifact> GetAgents(string semanticSearchString);
    IEnumerable<ResourceCatalogArtifact> GetTemplates(string semanticSearchString);

}
