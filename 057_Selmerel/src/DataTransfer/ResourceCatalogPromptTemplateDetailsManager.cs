/*
 * Catalogs prompt template files as PromptFlow artifacts, loading the deployed document to check
 * its template type; these artifacts are not offered as AI tools. The prompt agent manager derives
 * from this class and overrides the file type, the tool flag and the type mapping.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer
{

    internal class ResourceCatalogPromptTemplateDetailsManager : ResourceCatalogDetailsManagerBase
    {
        public ResourceCatalogPromptTemplateDetailsManager(IServerComponentHost host) : base(host)
        {
        }

        public override bool CanBeUsedAsAiTool => false;
        protected override IEnumerable<FileType> FileTypes => [FileType.Agnt];

        protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId)
        {
            var model = LoadAiTemplate(filePath, deploymentId);

            // Only prompt templates are accepted; any other template type throws
            // ArgumentOutOfRangeException.
            return model.TemplateType switch
            {
                AiTemplateType.Template => CatalogArtifactType.PromptFlow,
                _ => throw new ArgumentOutOfRangeException(),
            };
        }

        private AiTemplateDocument LoadAiTemplate(string filePath, long deploymentId)
        {
            // Null, from a missing archive or a document that is not an AiTemplateDocument,
            // becomes ResourceCatalogDeployedDocumentNotFoundException carrying the path and the
            // deployment id as text.
            var model = Host
                .GetArchive(deploymentId)
                ?.LoadObservedDocument(filePath) as AiTemplateDocument;

            if (model is null)
            {
                throw new ResourceCatalogDeployedDocumentNotFoundException(filePath, deploymentId.ToString());
            }

            return model;
        }
    }
}
