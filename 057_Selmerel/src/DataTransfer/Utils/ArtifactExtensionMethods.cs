/*
 * Helpers for catalog artifacts: whether a type may share a path, the messages shown while
 * processing and after deployment, a trace severity from the active flag, and conversion to
 * endpoints. API endpoints get their own message wording, and every other type shares a generic
 * one.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.Localization;
using System.Collections.Generic;

namespace Selmerel.DataTransfer.Utils
{
    public static class ArtifactExtensionMethods
    {
        public static bool CanHaveMultipleWithSamePath(this CatalogArtifactType type)
        {
            // Only API endpoints may have several artifacts with the same path.
            return type == CatalogArtifactType.ApiEndpoint;
        }

        public static string GetProcessingMessage(this ResourceCatalogArtifact artifact)
        {
            return artifact.ArtifactType switch
            {
                CatalogArtifactType.ApiEndpoint => string.Format(Localizable.Messages.EndpointArtifactProcessing.Text, artifact.ArtifactPath),
                _ => string.Format(Localizable.Messages.ProcessingArtifactP0.Text, artifact.ArtifactPath)
            };
        }

        public static string GetDeployedMessage(this ResourceCatalogArtifact artifact)
        {
            return artifact.ArtifactType switch
            {
                CatalogArtifactType.ApiEndpoint => string.Format(Localizable.Messages.EndpointArtifactDeployed.Text, artifact.ArtifactPath, GetEndpointStateMsg(artifact.IsActive)),
                _ => string.Format(Localizable.Messages.ArtifactP0SavedToCatalog.Text, artifact.ArtifactPath)
            };
        }

        private static string GetEndpointStateMsg(bool isActive)
        {
            return isActive ? $"Active state" : "Inactive state because another API endpoint already exists.";
        }

        public static TraceSeverity GetDeployedServerity(this ResourceCatalogArtifact artifact)
        {
            // Inactive artifacts are traced as warnings, in line with the inactive state text.
            return artifact.IsActive ? TraceSeverity.Info : TraceSeverity.Warning;
        }

        public static Endpoint[] ToEndpointArray(this IEnumerable<ResourceCatalogArtifact> artifacts)
        {
            var endpoints = new List<Endpoint>();
            artifacts.ForEach(artifact =>
            {
                // Each artifact's AdditionalInfo string is parsed into an Endpoint, and the output
                // keeps the input order.
                var endpoint = StrToEndpointConverter.GetEndpoint(artifact.AdditionalInfo);
                endpoints.Add(endpoint);
            });

            return endpoints.ToArray();
        }
    }
}
