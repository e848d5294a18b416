/*
 * Maps a provider type to the matching editor subclass. Each subclass constructor sets its own
 * ProviderType, which loads that provider's snippets.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.QueryEditor
{
    class SqlCommandEditorFactory
    {
        public static SqlCommandEditorBase Create(DataProviderType providerType)
        {
            SqlCommandEditorBase editor;

            switch (providerType)
            {
                case DataProviderType.MSAccess:
                    editor = new SqlCommandEditorAccess();
                    break;

                case DataProviderType.DB2:
                    editor = new SqlCommandEditorDb2();
                    break;

                case DataProviderType.Oracle:
                    editor = new SqlCommandEditorOracle();
                    break;

                case DataProviderType.SqlServer:
                    editor = new SqlCommandEditorSqlServer();
                    break;

                // The combined SQL Server and Oracle value gets the SQL Server editor, so that
                // editor's ProviderType becomes SqlServer, not the combined value.
                case DataProviderType.MsSqlandOracle:
                    editor = new SqlCommandEditorSqlServer();
                    break;

                case DataProviderType.Sybase:
                    editor = new SqlCommandEditorSybase();
                    break;

                case DataProviderType.MySql:
                    editor = new SqlCommandEditorMySql();
                    break;

                default:
                    // Any other provider value throws a TransferException whose localized message
                    // includes the unsupported value.
                    throw new TransferException(string.Format(Localizable.Messages.InvalidDataProviderTypeP0.Text, providerType));
            }
            return editor;
        }
    }
}
