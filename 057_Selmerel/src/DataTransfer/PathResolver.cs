/*
 * Builds lineage keys for tables and columns: "Consolidated Data Source||" plus the table detail,
 * with "||" and the column name added for a column. ADM providers are resolved through their data
 * model, where the entity table's own connection details and the layout field's column name
 * replace the requested ones.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class PathResolver
{
    public string? GetColumnPath(DatabaseInfo dbInfoClone, TableColumn column)
    {
        // For ADM entities, different logic is used to get the Data Source path
        if (dbInfoClone.DataProvider == DataProviderType.Adm)
        {
            return this.ResolvePathForADMEntity(dbInfoClone, column);
        }

        return $"Consolidated Data Source||" +
               $"{dbInfoClone.GetDetailWithTableName()}||" +
               $"{column.Name}";
    }

    public string? GetTablePath(DatabaseInfo dbInfoClone)
    {
        // For ADM entities, different logic is used to get the Data Source path
        if (dbInfoClone.DataProvider == DataProviderType.Adm)
        {
            return this.ResolvePathForADMEntity(dbInfoClone);
        }

        return $"Consolidated Data Source||{dbInfoClone.GetDetailWithTableName()}";
    }

    public string? ResolvePathForADMEntity(DatabaseInfo dbInfoClone, TableColumn? column = null)
    {
        var dbInfoProvider = GetDataModelInfo(dbInfoClone);

        // Returns null when the model info is not a DataModelInfo or has no action named after the
        // table; TableInfo must be set.
        if (dbInfoProvider is DataModelInfo dataModel &&
            dataModel.ModelDocument.Actions.TryGet(dbInfoClone.TableInfo!.Name, out var action))
        {
            var admDbInfo = ((DataModelItemDataEntityTable)action.ItemData).DbInfo;
            // Assigns the entity's TableInfo onto the entity's own DbInfo before its table detail
            // is read.
            admDbInfo.TableInfo = ((DataModelItemDataEntityTable)action.ItemData).TableInfo;

            // When a column is given but the item has no database layout, the table path is
            // returned instead.
            if (column != null &&
                action.ItemData is IHasDbLayout dbLayoutItem)
            {
                // A column with no matching field in the layout has no path.
                if (!dbLayoutItem.DbLayout.Fields.TryGet(column.Name, out var field))
                {
                    return null;
                }

                return $"Consolidated Data Source||" +
                       $"{admDbInfo.GetDetailWithTableName()}||" +
                       $"{((DbLayoutField)field).ColumnName}";
            }

            return $"Consolidated Data Source||{admDbInfo.GetDetailWithTableName()}";
        }

        return null;
    }

    internal static IDataModelInfo GetDataModelInfo(DatabaseInfo dbInfo)
    {
        // The cast runs before the in-process check, so every caller needs a provider implementing
        // IAdmDbProvider, or InvalidCastException is thrown.
        var admProvider = (IAdmDbProvider)dbInfo.GetProvider();

        if (IsInprocServer(dbInfo.Server))
        {
            return JaldaLinContext.AdmDbServer.GetDataModelInfo(dbInfo.Database);
        }

        return admProvider.GetDataModelInfo(dbInfo);
    }

    internal static bool IsInprocServer(string url)
    {
        // Exact, case-sensitive comparison with ServerConstants.InprocServerName.
        return url == ServerConstants.InprocServerName;
    }
}
