/*
 * Describes AI agent and chat agent flow files for the resource catalog by overriding the hooks of
 * the catalog details base class. The artifact type is chosen by loading the flow from the
 * deployment's archive. Parameters come from the flow's input layout, which is turned recursively
 * into a tree of function parameters: fields become required strings, referenced layouts become
 * nested objects, and child layouts become arrays of objects.
 */
#nullable enable
using Selmerel.Core;
using System.Collections.Generic;
using Selmerel.Core.AI.Tools;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using IArchive = Selmerel.Core.IArchive;

namespace Selmerel.DataTransfer
{
    internal class ResourceCatalogAiAgentDetailsManager : ResourceCatalogDetailsManagerBase
    {
        public ResourceCatalogAiAgentDetailsManager(IServerComponentHost host) : base(host) { }

        protected override IEnumerable<FileType> FileTypes => [FileType.AgentFlow, FileType.AgentChat];

        /// <summary>
        /// Loads the flow document from the archive of the given deployment and casts it, so the
        /// file must hold an AiFlowDocument. Chat agents are catalogued as ChatAgentFlow, and every
        /// other agent as AiAgentFlow.
        /// </summary>
        protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId)
        {
            IArchive archive = Host.GetArchive(deploymentId);
            AiFlowDocument aiFlowDocument = (AiFlowDocument)archive.LoadFlowDocument(filePath);

            if (aiFlowDocument.IsChatAgent)
                return CatalogArtifactType.ChatAgentFlow;

            return CatalogArtifactType.AiAgentFlow;
        }

        protected override List<FunctionParameter> BuildParameters(ObservedDocument document)
        {
            var aiFlowDocument = (AiFlowDocument)document;

            var stateItem = aiFlowDocument.StateItem;
            // If there is no state item or it has no input layout, the agent gets an empty
            // parameter list instead of an error.
            if (stateItem is null || stateItem.InputLayout is null)
            {
                return [];
            }

            var layout = stateItem.InputLayout;
            return BuildAllParameters(layout);
        }

        /// <summary>
        /// Every field becomes a required parameter of type string, whatever its data type. For
        /// example, a layout with field Query and child layout Lines holding field Sku gives
        /// Query:string and Lines:array, whose items are an object with Sku:string. A null layout
        /// yields an empty list.
        /// </summary>
        public List<FunctionParameter> BuildAllParameters(BaseLayout layout)
        {
            var functionParameters = new List<FunctionParameter>();
            if (layout is null)
            {
                return functionParameters;
            }

            foreach (var field in layout.Fields.OfType<BaseField>())
            {
                var fp = new FunctionParameter
                {
                    Name = field.Name,
                    Description = field.Description,
                    Type = "string",
                    IsRequired = true
                };
                functionParameters.Add(fp);
            }

            foreach (var refLayout in layout.Referenced.OfType<BaseLayout>())
            {
                var fp = new FunctionParameter
                {
                    Name = refLayout.Name,
                    Description = refLayout.Description,
                    Type = "object",
                    IsRequired = true
                };

                fp.Properties = BuildAllParameters(refLayout).ToArray();
                functionParameters.Add(fp);
            }

            foreach (var refLayout in layout.Children.OfType<BaseLayout>())
            {
                var fp = new FunctionParameter
                {
                    Name = refLayout.Name,
                    Description = refLayout.Description,
                    Type = "array",
                    IsRequired = true
                };

                // The item schema repeats the child layout's name and description, and its
                // properties are the child's own parameters built by the recursive call.
                var items = new FunctionParameter
                {
                    Name = refLayout.Name,
                    Description = refLayout.Description,
                    Type = "object",
                    IsRequired = true
                };

                items.Properties = BuildAllParameters(refLayout).ToArray();
                fp.Items = items;
                functionParameters.Add(fp);
            }

            return functionParameters;
        }
    }
}
