/*
 * Catalogs report model files: only the Rmd file type is handled, and it becomes a ReportModel
 * artifact.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Collections.Generic;

namespace Selmerel.DataTransfer
{
    internal class ResourceCatalogReportModelDetailsManager : ResourceCatalogDetailsManagerBase
    {
        public ResourceCatalogReportModelDetailsManager(IServerComponentHost host) : base(host)
        {
        }

        protected override IEnumerable<FileType> FileTypes => new[] { FileType.Rmd };

        protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId)
        {
            // The type is read again from the path, so a path whose type is not Rmd throws
            // ResourceCatalogException with a localized message.
            var fileType = FilePath.GetFileType(filePath);

            return fileType switch
            {
                FileType.Rmd => CatalogArtifactType.ReportModel,
                _ => throw new ResourceCatalogException(string.Format(Localizable.Messages.CatalogArtifactNotSupported.Text, fileType))
            };
        }
    }
}
