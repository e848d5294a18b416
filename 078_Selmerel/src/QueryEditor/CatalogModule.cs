/*
 * Registers the catalog editor with the diagram module framework. It supplies the command base
 * type, the name of the new-document command and the entry for the recent-files list. It also
 * registers the document window type and the template used for new catalogs.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;
using PackageSectionMru = Selmerel.IDE.FileMruInfo;

namespace Selmerel.QueryEditor
{
    public class CatalogModule : DiagramModuleBase
    {
        protected override System.Type CommandType => typeof(CatalogCommandBase);

        /// <summary>
        /// The name is rebuilt on each read and always comes out as
        /// "CatalogCommandBase.CatalogCommandNew", which is the category, a dot, then the command
        /// name.
        /// </summary>
        protected override string NewCommandName => BuildNewCommandName();

        protected override PackageSectionMru ModuleMruInfo => BuildFileMruInfo();

        protected override void AddDocumentWindowTypes()
        {
            // Only Catalog files are associated with this window, and new documents take the
            // prefix from the catalog file description.
            DocumentWindowTypes.Add(new(typeof(DocumentWindowCatalog), FileType.Catalog, DocDesc.CatalogFile.NewFilePrefix, "CatalogDocument")
                { AssociatedFileTypes = [FileType.Catalog] });
            DocumentTemplates.Add(new DocumentTemplateCatalog());
        }

        private string BuildNewCommandName()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append(nameof(CatalogCommandBase));
            builder.Append('.');
            builder.Append(nameof(CatalogCommandNew));
            return builder.ToString();
        }

        private PackageSectionMru BuildFileMruInfo()
        {
            // The same Mru.Catalog value is passed as both the first and the third argument.
            return new PackageSectionMru(Mru.Catalog, Images.Catalog, Mru.Catalog);
        }
    }
}
