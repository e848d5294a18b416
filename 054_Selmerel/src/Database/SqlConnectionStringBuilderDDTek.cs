/*
 * Builds a SQL Server connection string from the server, database, credentials and connection
 * timeout in a DatabaseInfo.
 */
using DDTek.SQLServer;
using Selmerel.Core;
using DatabaseInfo = Selmerel.Core.DatabaseInfo;
using DbType = Selmerel.Core.CoreDbType;

namespace Selmerel.Database
{
    public class SqlConnectionStringBuilderDDTek : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            var csb = new SQLServerConnectionStringBuilder();

            csb.Server = dbInfo.Server;
            csb.DatabaseName = dbInfo.Database;
            csb.UserID = dbInfo.User;
            csb.Password = dbInfo.Password;
            // Integrated security is turned on only for Windows authentication. User and password
            // are written in either case and never cleared here.
            if (dbInfo.UseWindowsAuthentication)
            {
                csb.IntegratedSecurity = true;
            }
            csb.ConnectionTimeout = dbInfo.ConnectionTimeOut;

            return csb.ConnectionString;
        }
    }
}
