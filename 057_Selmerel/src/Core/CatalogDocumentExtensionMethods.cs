using System.Collections.Generic;

namespace Selmerel.Core
{
    public static class CatalogDocumentExtensionMethods
    {
        /// <summary>
        /// The document types that a resource catalog details manager handles.
        /// </summary>
        private static readonly HashSet<FileType> AllowedCatalogFileTypes =
        [
            FileType.MapDefinition, FileType.WorkflowJob, FileType.ProcessFlow, FileType.Module,
            FileType.SDSA, FileType.Capi, FileType.Rmd, FileType.TaskFlowChart,
            FileType.Agnt, FileType.Catdsc, FileType.ADMDL, FileType.Flow,
            FileType.AgentFlow, FileType.AgentChat
        ];

        /// <summary>
        /// Whether the path names a document that can be enabled as a catalog artifact, by its file
        /// type.
        /// </summary>
        public static bool IsAllowedCatalogDocument(this string path)
        {
            return AllowedCatalogFileTypes.Contains(path.GetFileType());
        }
    }
}
