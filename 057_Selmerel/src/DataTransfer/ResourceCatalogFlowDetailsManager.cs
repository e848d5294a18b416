/*
 * Catalogs flow documents: the file type read from the path picks the artifact type, and the tool
 * parameters are the flow's input parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{

    internal class ResourceCatalogFlowDetailsManager : ResourceCatalogDetailsManagerBase
    {
        public ResourceCatalogFlowDetailsManager(IServerComponentHost host) : base(host)
        {
        }

        /// <summary>
        /// The flow file types that GetArtifactType turns into artifacts.
        /// </summary>
        protected override IEnumerable<FileType> FileTypes =>
            [FileType.MapDefinition, FileType.WorkflowJob, FileType.ProcessFlow, FileType.Module];

        protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId)
        {
            // Any file type outside the four listed throws ResourceCatalogException with a
            // localized message naming that type.
            var fileType = FilePath.GetFileType(filePath);

            return fileType switch
            {
                FileType.MapDefinition => CatalogArtifactType.Dataflow,
                FileType.WorkflowJob => CatalogArtifactType.Workflow,
                FileType.ProcessFlow => CatalogArtifactType.ProcessFlow,
                FileType.Module => CatalogArtifactType.Module,
                _ => throw new ResourceCatalogException(string.Format(Localizable.Messages.CatalogArtifactNotSupported.Text, fileType))
            };
        }
        protected override List<FunctionParameter> BuildParameters(ObservedDocument document)
        {
            // The cast throws InvalidCastException when the document is not a FlowDocument.
            var flow = (FlowDocument)document;
            var inputParameters = flow.GetInputParameters();
            // Only name and lowercase type are copied; default value and description stay unset,
            // while the endpoint manager fills both.
            return inputParameters.Select(p => new FunctionParameter
            {
                Name = p.Name,
                Type = p.DataType.ToString().ToLower(),
            }).ToList();
        }
    }
}
