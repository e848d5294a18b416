/*
 * Catalogs prompt agent files as artifacts that can be used as AI tools. It reuses the prompt
 * template manager but replaces the accepted file type, turns the AI tool flag on, and picks the
 * artifact type by loading the deployed agent document. Each agent exposes one required string
 * parameter named Input.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer
{

    internal class ResourceCatalogPromptAgentDetailsManager : ResourceCatalogPromptTemplateDetailsManager
    {
        public ResourceCatalogPromptAgentDetailsManager(IServerComponentHost host) : base(host)
        {
        }

        public override bool CanBeUsedAsAiTool => true;
        protected override IEnumerable<FileType> FileTypes => [FileType.PromptAgent];

        /// <summary>
        /// The deployed document is loaded to decide the type. Agent maps to TemplateAgent,
        /// HelperAgent and DefaultAgent map to HelperAgent, and any other template type
        /// throws.
        /// </summary>
        protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId)
        {
            // The document is loaded from the deployment archive on every call, so a missing one
            // surfaces here as an exception.
            var model = LoadAiTemplate(filePath, deploymentId);

            return model.TemplateType switch
            {
                AiTemplateType.Agent => CatalogArtifactType.TemplateAgent,
                AiTemplateType.HelperAgent or AiTemplateType.DefaultAgent => CatalogArtifactType.HelperAgent,
                _ => throw new ArgumentOutOfRangeException(),
            };
        }

        private PromptAgentDocument LoadAiTemplate(string filePath, long deploymentId)
        {
            // A deployment with no archive, or a document that is not a PromptAgentDocument, gives
            // null here and throws below.
            var model = Host
                .GetArchive(deploymentId)
                ?.LoadObservedDocument(filePath) as PromptAgentDocument;

            if (model is null)
            {
                throw new ResourceCatalogDeployedDocumentNotFoundException(filePath, deploymentId.ToString());
            }

            return model;
        }


        protected override List<FunctionParameter> BuildParameters(ObservedDocument document)
        {
            var result = new List<FunctionParameter>();
            // Only the document's type is checked; nothing in the template changes the single
            // parameter added below.
            if (document is not AiTemplateDocument template)
            {
                throw new InvalidOperationException($"Expected {nameof(AiTemplateDocument)}, but got {document.GetType().Name} in the details manager.");
            }

            result.Add(new FunctionParameter
            {
                Name = "Input",
                Type = "string",
                IsRequired = true
            });
            return result;
        }
    }
}
