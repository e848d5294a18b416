/*
 * Base for catalog commands: sets their shared category and exposes the selected IDE document as a
 * catalog window.
 */
using Selmerel.IDE;
using Selmerel.ServerManager;

namespace Selmerel.QueryEditor
{
    public abstract class CatalogCommandBase : CommandBaseWPF
    {
        public CatalogCommandBase()
        {
            Category = nameof(CatalogCommandBase);
        }

        /// <summary>
        /// Callers must only use this while a catalog document is selected, because any other
        /// document type makes the cast throw.
        /// </summary>
        protected DocumentWindowCatalog DocumentWindowCatalog => (DocumentWindowCatalog)IdeManager.Instance.SelectedDocument;
    }
}
