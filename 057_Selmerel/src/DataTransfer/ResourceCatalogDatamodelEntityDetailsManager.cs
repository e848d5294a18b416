/*
 * Derives from the data model manager, so it handles the same ADMDL files and inherits the
 * DataModelQuery parameter. It yields one DatamodelEntity artifact per entity in the
 * DataModelDocument instead of one for the whole model. Each artifact's path combines the entity
 * name with the catalog entry's name and namespace.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

/// <summary>
/// Manager class for Entity Tables
/// </summary>
class ResourceCatalogDatamodelEntityDetailsManager : ResourceCatalogDatamodelDetailsManager
{
    public ResourceCatalogDatamodelEntityDetailsManager(IServerComponentHost host) : base(host) { }

    protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId) => CatalogArtifactType.DatamodelEntity;

    /// <summary>
    /// As an iterator, nothing here runs until the result is enumerated, not even the cast to
    /// DataModelDocument. For example, a model with three entities yields three artifacts, all
    /// sharing the catalog entry's short description.
    /// </summary>
    protected override IEnumerable<ResourceCatalogArtifact> CreateArtifacts(FilePath filepath, ObservedDocument document, CatalogDocument catalogInfo, Deployment deployment)
    {
        var dataModelDocument = (DataModelDocument)document;
        var entities = dataModelDocument.Entities;

        // Cast throws InvalidCastException during enumeration if any entity's ItemData is not a
        // DataModelItemDataEntityTable.
        var responses = entities.Select(a => a.ItemData).Cast<DataModelItemDataEntityTable>();

        foreach (var entity in responses)
        {
            yield return new ResourceCatalogArtifact
            {
                Name = entity.Name,
                ArtifactPath = _ArtifactPathHandler.GetDatamodelEntityPath(entity.Name, catalogInfo.Name, catalogInfo.Namespace),
                ArtifactType = GetArtifactType(filepath.Path, deployment.Id),
                DeploymentId = deployment.Id,
                Description = catalogInfo.ShortDescription,
                FilePath = filepath,
                ProfileQualityInfo = new ProfileQualityInfo { DataQualityRuleList = Localizable.Strings.ShouldHaveXml },
                CreatedBy = deployment.CreatedBy,
                UpdatedBy = deployment.UpdatedBy,
                ProjectCatalogId = GetProjectCatalogId(deployment)
            };
        }
    }
}
