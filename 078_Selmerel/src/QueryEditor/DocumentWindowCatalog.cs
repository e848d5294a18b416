using System;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Document window of a catalog file: loads and saves the <see cref="CatalogDocument"/> and shows
    /// it in the catalog properties panel.
    /// </summary>
    public class DocumentWindowCatalog : DocumentWindowPersistableBaseWPF
    {
        private readonly DocumentWindowCatalogProperties _properties = new();

        public DocumentWindowCatalog(IDocumentWindow holder) : base(holder)
        {
            Content = _properties;
            FileTypes = [Selmerel.Core.FileType.Catalog];
            CurrentInstanceChanged += DocumentWindowCatalog_CurrentInstanceChanged;
        }

        private void DocumentWindowCatalog_CurrentInstanceChanged(object sender, EventArgs e)
        {
            _properties.Document = CurrentInstance as CatalogDocument;
        }

        protected override IObjectPersister CreatePersister() => new CatalogDocumentPersister();
    }
}
