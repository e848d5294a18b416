/*
 * Rebuilds a provider's cache for one table from the database browser, and is offered only when
 * the current provider implements ISupportsCaching.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class DbBrowserCommandRepopulateCache : DbBrowserTableCommandBase
    {
        public DbBrowserCommandRepopulateCache()
        {
            Name = "RepopulateCache";
            Descriptor = Localization.Localizable.Commands.DbBrowserCommandRepopulateCache;
        }

        public override bool PopupEnabled =>
            DbInfo.GetProvider() is ISupportsCaching;

        protected override void PerformTableCommand(TableInfo tableInfo)
        {
            IDbProvider provider = DbInfo.GetProvider();
            try
            {
                // The connection is opened just for this call and disposed afterwards; if the
                // provider lacks ISupportsCaching the call is skipped. Only DbProviderException is
                // shown, and other exceptions propagate.
                using (var conn = DbInfo.CreateAndOpenConnection())
                    (provider as ISupportsCaching)?.RepopulateCache(conn, DbInfo.Database, tableInfo.Name);
            }
            catch (DbProviderException ex)
            {
                InfoBox.ShowError(ex);
            }
        }
    }
}
