/*
 * Adds three helpers to IDbProvider: table creation when the table is missing, running several
 * non-query commands over one connection, and a check for providers that store booleans as
 * integers. Both execution helpers open their own connection from DatabaseInfo and dispose it when
 * they return.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

public static class DbProviderExtensionMethods
{
    public static bool CreateTableIfDoesNotExist(this IDbProvider provider, DatabaseInfo dbInfo, Table table)
    {
        try
        {
            // The connection's schema overwrites any schema already on the table, before the
            // existence check runs.
            table.Schema = dbInfo.Schema;

            var tableExists = provider.DoesTableExist(dbInfo, table);

            // When the table exists, the method returns false without opening a connection; true
            // means the create statements were run.
            if (tableExists)
                return false;

            using var connection = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);

            if(table.Database == null && dbInfo.Database != null)
            {
                table.Database = dbInfo.Database;
            }

            // Blank script statements are skipped, and the rest run in order on the single open
            // connection.
            var createTableStatements = provider.GetCreateTableScript(table, false, true)
                .Where(statement => !string.IsNullOrWhiteSpace(statement));

            foreach (var statement in createTableStatements)
            {
                provider.ExecuteNonQuery(statement, connection);
            }

            return true;
        }
        catch (DbProviderException ex)
        {
            throw new DbProviderException(
                string.Format(Messages.ErrorCreatingTableP0_P1.Text, table.FullName, ex.Message), ex);
        }
    }

    public static void ExecuteNonQuery(this IDbProvider provider, IEnumerable<string> commands, DatabaseInfo dbInfo)
    {
        using var connection = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);

        // Commands run one at a time; the first failure ends the loop, and the commands before it
        // have already executed.
        foreach (var command in commands)
        {
            provider.ExecuteNonQuery(command, connection, dbInfo);
        }
    }

    /// <summary>
    /// Each key maps to itself and only key membership is read, so the dictionary works as a set.
    /// </summary>
    private static readonly Dictionary<DataProviderType, DataProviderType> BooleanAsInteger = new()
    {
        { DataProviderType.SqlServer, DataProviderType.SqlServer },
        { DataProviderType.AzureSql, DataProviderType.AzureSql },
        { DataProviderType.AzureSynapse, DataProviderType.AzureSynapse },
        { DataProviderType.DB2, DataProviderType.DB2 },
        { DataProviderType.Oracle, DataProviderType.Oracle },
        { DataProviderType.OracleODPNet, DataProviderType.OracleODPNet },
    };
    
    public static bool TreatsBooleanAsInteger(this IDbProvider provider) =>  BooleanAsInteger.ContainsKey(provider.ProviderType);
}
