/*
 * Shows the FormConnectionCollWPF connection dialog set up from this object's options and returns
 * the DatabaseInfo the user confirms. There are three GetDbInfo overloads, and all of them end in
 * the tuple overload, which builds, configures and shows the form. The tag-based overload loads a
 * stored default for the tag before the dialog and saves the result back afterwards. In a cloud
 * deployment it also overrides the schema and host fields. Cancelling the dialog gives null, and
 * in that case nothing is saved.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.BaseControls.Common;
using Selmerel.Persistence;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class ConnectionInfoUIWPF
    {
        /// <summary>
        /// This and the next three settings are copied onto a new form on every call.
        /// </summary>
        public bool AskForDatabaseName { get; set; }

        public bool AskForSchema { get; set; }

        public IProvidesFileContext FileContextProvider { get; set; }

        public DbConnectionTesterWPF ConnectionTester { get; set; }

        public DatabaseInfo GetDbInfo(DatabaseInfo info, string defaultTag, bool restrictProvider = false,
            List<DataProviderType> filter = null)
        {
            if (!string.IsNullOrEmpty(defaultTag))
            {
                // A non-empty tag replaces the passed info with the stored default for that tag.
                info = DefaultManager.GetDefaultDbInfo(defaultTag);
            }
            // The shared-connection parts of the tuple result are dropped here.
            info = GetDbInfo(info, restrictProvider, filter).dbInfo;
            if (info == null)
                return null;

            var p = info.GetProvider();

            // In a cloud deployment the schema fields are reset to the provider's default
            // schema and the host name is set to the tenant name.
            if (JaldaLinContext.IsCloudDeployment)
            {
                info.Schema = info.TableSchema = p.GetDefaultSchema(null);
                info.HostName = JaldaLinContext.Client.TenantName;
            }

            if (!string.IsNullOrEmpty(defaultTag))
            {
                // Saving happens only after a confirmed dialog, because the null case returned
                // earlier.
                DefaultManager.SetDefaultDbInfo(defaultTag, info);
            }

            return info;
        }

        /// <summary>
        /// Opens the dialog with no starting info and the default provider filter.
        /// </summary>
        public DatabaseInfo GetDbInfo()
        {
            return GetDbInfo(null, false, null).dbInfo;
        }

        public (DatabaseInfo dbInfo, bool useSharedConn, string sharedConnectionName) GetDbInfo(DatabaseInfo info,
            bool restrictProvider = false, List<DataProviderType> filter = null, bool sharingConnection = false,string sharedConnection = "",bool showSharedConnections = true)
        {
            var form = new FormConnectionCollWPF();
            if (info != null)
            {
                // Info with no data-source name is copied into a new DataSource. A named one is
                // loaded by name. If that load throws CPException, the name is cleared and the
                // given info is wrapped instead.
                if (string.IsNullOrEmpty(info.DataSource))
                {
                    var ds = new DataSource { DatabaseInfo = new DatabaseInfo(info) };
                    form.CurrentInstance = ds;
                }
                else
                {
                    try
                    {
                        form.DataSourceName = info.DataSource;
                    }
                    catch (CPException)
                    {
                        info.DataSource = string.Empty;
                        form.CurrentInstance = new DataSource(info);
                    }
                    // The caller's table settings override the ones stored with the loaded data
                    // source.
                    form.CurrentInstance.DatabaseInfo.CreateNewTable = info.CreateNewTable;
                    form.CurrentInstance.DatabaseInfo.TableInfo = new TableInfo(info.TableInfo.Name, info.TableInfo.Schema);
                }
            }

            if (form.CurrentInstance == null)
            {
                form.CurrentInstance = new DataSource();
            }

            form.FileContextProvider = FileContextProvider;
            form.ConnectionTester = ConnectionTester;
            form.MruTag = DefaultManager.ConnectionMru;
            form.AskForDatabaseName = AskForDatabaseName;
            // The connection is tested before the dialog closes only when a database name is asked
            // for.
            form.TestConnectionBeforeClosing = AskForDatabaseName;
            form.ShowSharedConnections = showSharedConnections;
            form.SharingConnection = sharingConnection;
            form.SharedConnectionName = sharedConnection;
            // A null filter falls back to all supported providers.
            form.DataProviderTypeFilter = filter ?? Common.GetFilterForSupportedProviders();
            form.DisableProviderTypeCombo = restrictProvider;
            form.ShowSchema = AskForSchema;
            form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

            form.Width = 684;
            // Only an explicit true result counts as confirmation. False and null both give (null,
            // false, null).
            if (form.ShowDialog() == true)
                return (form.CurrentInstance.DatabaseInfo, form.SharingConnection, form.SharedConnectionName);
            else
                return (null, false, null);
        }
    }
}
