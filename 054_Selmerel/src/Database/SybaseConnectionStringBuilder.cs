/*
 * Builds a Sybase connection string from the host, database, credentials, port and connection
 * timeout in a DatabaseInfo, using the client's own builder type.
 */
using DDTek.Sybase;
using Selmerel.Core;
using DatabaseInfo = Selmerel.Core.DatabaseInfo;
using DbType = Selmerel.Core.CoreDbType;

namespace Selmerel.Database
{
    public class SybaseConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            // The client builder is named by its full namespace because this class shares its
            // simple name, SybaseConnectionStringBuilder.
            var csb = new DDTek.Sybase.SybaseConnectionStringBuilder
            {
                Host = dbInfo.Server,
                DatabaseName = dbInfo.Database,
                UserID = dbInfo.User,
                Password = dbInfo.Password,
                Port = dbInfo.Port,
                ConnectionTimeout = dbInfo.ConnectionTimeOut,
            };

            return csb.ConnectionString;
        }
    }
}
