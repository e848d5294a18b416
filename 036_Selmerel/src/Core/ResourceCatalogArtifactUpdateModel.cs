using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Represents the model for updating a resource catalog artifact entry.
/// </summary>
public class ResourceCatalogArtifactUpdateModel
{
    /// <summary>
    /// The path of the artifact.
    /// </summary>
    [Required]
    public string ArtifactPath { get; set; }

    /// <summary>
    /// The description of the artifact.
    /// </summary>
    public string Description { get; set; }
}
