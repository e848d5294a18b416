/*
 * Builds a SQL Anywhere connection string from a DatabaseInfo. It copies each optional field only
 * when that field is set, then applies fixed pooling and timeout settings.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Sap.Data.SQLAnywhere;
using DatabaseInfo = Selmerel.Core.DatabaseInfo;

namespace Selmerel.Database2;

public class SqlAnywhereConnectionStringBuilder : ConnectionStringBuilder
{
    protected override string BuildString(DatabaseInfo dbInfo)
    {
        var csb = new SAConnectionStringBuilder();

        // Each check skips only null, so an empty string is still assigned; a null field leaves
        // the builder's own value in place.
        if (dbInfo.Server != null)
            csb.ServerName = dbInfo.Server;

        if (dbInfo.Database != null)
            csb.DatabaseName = dbInfo.Database;

        if (dbInfo.User != null)
            csb.UserID = dbInfo.User;

        if (dbInfo.Password != null)
            csb.Password = dbInfo.Password;

        if (dbInfo.HostName != null)
            csb.Host = dbInfo.HostName;

        if (dbInfo.DatabaseFileName != null)
            csb.DatabaseFile = dbInfo.DatabaseFileName;

        if (dbInfo.EncryptionKey != null)
            csb.DatabaseKey = dbInfo.EncryptionKey;

        if (dbInfo.StartLine != null)
            csb.StartLine = dbInfo.StartLine;

        // Pooling is always on, with between 1 and 100 pooled connections, whatever the
        // DatabaseInfo holds.
        csb.Pooling = true;
        csb.MinPoolSize = 1;
        csb.MaxPoolSize = 100;
        // Convert.ToInt32 turns the stored timeout, whatever its numeric type, into the int the
        // builder property takes.
        csb.ConnectionTimeout = Convert.ToInt32(dbInfo.ConnectionTimeOut);

        return csb.ConnectionString;
    }
}
