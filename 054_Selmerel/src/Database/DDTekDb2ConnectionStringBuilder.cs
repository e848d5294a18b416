/*
 * Turns a DatabaseInfo into a DB2 connection string using the client's DB2ConnectionStringBuilder.
 */
using DDTek.DB2;
using Selmerel.Core;
using DatabaseInfo = Selmerel.Core.DatabaseInfo;
using DbType = Selmerel.Core.CoreDbType;

namespace Selmerel.Database
{
    public class DDTekDb2ConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            // Host and Port are set separately, and Server joins them: Server "db01" with Port
            // 50000 gives Server "db01:50000". ConnectionString then serializes all six values.
            var csb = new DB2ConnectionStringBuilder
            {
                Host = dbInfo.Server,
                Server = $"{dbInfo.Server}:{dbInfo.Port}",
                Port = dbInfo.Port,
                DatabaseName = dbInfo.Database,
                UserID = dbInfo.User,
                Password = dbInfo.Password
            };


            return csb.ConnectionString;
        }
    }
}
