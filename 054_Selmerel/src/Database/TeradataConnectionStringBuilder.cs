using System;
using Selmerel.Core;
using Teradata.Client.Provider;

namespace Selmerel.Database;

/// <summary>
/// Builds a Teradata connection string; fields left null in the database info are not set.
/// </summary>
public class TeradataConnectionStringBuilder : ConnectionStringBuilder
{
    protected override string BuildString(DatabaseInfo dbInfo)
    {
        var csb = new TdConnectionStringBuilder();

        if (dbInfo.Server != null)
            csb.DataSource = dbInfo.Server;

        // A port of 0 leaves the provider's default port (1025).
        if (dbInfo.Port > 0)
            csb.PortNumber = dbInfo.Port;

        if (dbInfo.Database != null)
            csb.Database = dbInfo.Database;

        if (dbInfo.User != null)
            csb.UserId = dbInfo.User;

        if (dbInfo.Password != null)
            csb.Password = dbInfo.Password;

        csb.ConnectionTimeout = Convert.ToInt32(dbInfo.ConnectionTimeOut);

        return csb.ConnectionString;
    }
}
