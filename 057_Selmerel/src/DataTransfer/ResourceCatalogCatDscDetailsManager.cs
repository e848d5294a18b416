/*
 * Registers CatDsc files for the catalog as CatDsc artifacts; loading, artifact creation and
 * saving all come from the inherited base behaviour.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

/// <summary>
/// Manager class for Catalog Descriptor (.CatDsc) files
/// </summary>
class ResourceCatalogCatDscDetailsManager : ResourceCatalogDetailsManagerBase
{
    public ResourceCatalogCatDscDetailsManager(IServerComponentHost host) : base(host)
    {
    }

    protected override IEnumerable<FileType> FileTypes => new List<FileType>
    {
        FileType.Catdsc
    };

    /// <summary>
    /// The type is fixed, whatever the path or deployment.
    /// </summary>
    protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId) =>
        CatalogArtifactType.CatDsc;
}
