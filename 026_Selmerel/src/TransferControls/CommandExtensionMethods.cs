/*
 * An extension on any command that shows the connection dialog. It returns the chosen database
 * info, or null when the dialog is not accepted.
 */
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System.Linq;
using System.Windows;
using DataTransfer = Selmerel.Transfer;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.TransferControls
{
    public static class CommandExtensionMethods
    {
        public static DatabaseInfo GetDbInfo(
            this ICommand command,
            string defaultTag,
            DatabaseInfo dbInfo = null,
            bool sharingConnection = false,
            bool showSchema = false,
            bool useTransaction = false)
        {
            // The provider filter set here is replaced further down by a list that excludes the
            // Antlr provider.
            var form = new FormConnectionCollWPF
            {
                DataProviderTypeFilter = Common.GetFilterForSupportedProviders(),
                MruTag = DefaultManager.ConnectionMru
            };

            form.LoadRecentItems();
            form.AskForDatabaseName = true;
            form.SharingConnection = sharingConnection;
            form.UseTransaction = useTransaction;
            form.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // A null dbInfo starts the dialog with a new, empty DatabaseInfo.
            form.CurrentInstance = new DataSource(dbInfo ?? new DatabaseInfo());
            form.ShowSchema = showSchema;
            form.DataProviderTypeFilter = Common.GetFilterForSupportedProviders().Where(provider => provider != DataProviderType.Antlr).ToList();

            var result = form.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true counts as acceptance;
            // closing the window falls through to return null.
            if (result != null && result.Value)
            {
                // A null tag falls back to GetDbInfo as the key. The choice is stored as the
                // default, and a new DatabaseInfo built from it is returned.
                DefaultManager.SetDefaultDbInfo(defaultTag ?? "GetDbInfo", form.CurrentInstance.DatabaseInfo);
                return new DatabaseInfo(form.CurrentInstance.DatabaseInfo);
            }

            return null;
        }
    }
}
