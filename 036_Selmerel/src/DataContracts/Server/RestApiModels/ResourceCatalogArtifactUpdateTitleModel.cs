/*
 * Request body for changing an artifact's business title; ArtifactPath must be present, while
 * BusinessTitle may be null.
 */
namespace Selmerel.DataContracts.Server.RestApiModels {
    public class ResourceCatalogArtifactUpdateTitleModel {
        [System.ComponentModel.DataAnnotations.Required]
        public string ArtifactPath { get; set; }
        public string? BusinessTitle { get; set; } // Optional: Allows for partial updates
    }

}
