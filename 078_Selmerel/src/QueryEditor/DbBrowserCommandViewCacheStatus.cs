/*
 * Shows cache details for the selected cached entity in a cache-info document window, offered only
 * when the provider supports caching and the selected cache's user status is Active.
 * PerformTableCommand gets the window through OpenDocument and passes it the table's database and
 * the cache name.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class DbBrowserCommandViewCacheStatus : DbBrowserVirtualEntityCommandBase
    {
        public DbBrowserCommandViewCacheStatus()
        {
            Name = "ViewCacheStatus";
            Descriptor = Localization.Localizable.Commands.DbBrowserCommandViewCacheStatus;
        }

        public override bool PopupEnabled =>
            DbInfo.GetProvider() is ISupportsCaching &&
            SelectedCacheInfo?.UserStatus == CacheUserStatus.Active;

        protected override void PerformTableCommand(TableInfo tableInfo)
        {
            try
            {
                var cacheDoc = OpenDocument();
                cacheDoc?.ShowCacheDetails(tableInfo.Database, SelectedCacheInfo.Name);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        private DocumentWindowEntityCacheInfo OpenDocument()
        {
            var doctype = typeof(DocumentWindowEntityCacheInfo);
            // Reuses the first open window whose exact type matches, so derived types are not
            // picked up; only when none is open is a new one created by type name.
            foreach (DocumentWindowBase document in IdeManager.DockManager.DocumentWindows)
            {
                if (document.GetType() != doctype)
                    continue;
                document.Activate(true);
                return document as DocumentWindowEntityCacheInfo;
            }

            DocumentWindowBase doc = IdeManager.CreateDocument(doctype.Name);
            doc.Activate(true);
            return doc as DocumentWindowEntityCacheInfo;
        }
    }
}
