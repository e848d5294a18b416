using Selmerel.Core;

using Microsoft.Data.SqlClient;

namespace Selmerel.Database
{
    /// <summary>
    /// Converts between DatabaseInfo and SqlClient connection strings for SQL Server.
    /// </summary>
    public class SqlServerConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            var connectionStr = new SqlConnectionStringBuilder();

            if (dbInfo.Server != null)
            {
                connectionStr.DataSource = $"{dbInfo.Server},{dbInfo.Port}";
            }

            if (dbInfo.Database != null)
            {
                connectionStr.InitialCatalog = dbInfo.Database;
            }

            // Windows authentication sends no user or password.
            if (dbInfo.UseWindowsAuthentication)
            {
                connectionStr.IntegratedSecurity = true;
            }
            else
            {
                if (!string.IsNullOrEmpty(dbInfo.User))
                {
                    connectionStr.UserID = dbInfo.User;
                }
                if (!string.IsNullOrEmpty(dbInfo.Password))
                {
                    connectionStr.Password = dbInfo.Password;
                }
            }

            connectionStr.PersistSecurityInfo = false;
            connectionStr.ConnectTimeout = dbInfo.ConnectionTimeOut;
            connectionStr.CommandTimeout = dbInfo.CommandTimeOut;

            return connectionStr.ConnectionString;
        }

        public override void BuildDatabaseInfo(DatabaseInfo dbInfo)
        {
            var connectionStr = new SqlConnectionStringBuilder(dbInfo.ConnectionString);

            dbInfo.Database = connectionStr.InitialCatalog;
            dbInfo.Server = connectionStr.DataSource;

            if (connectionStr.IntegratedSecurity)
            {
                dbInfo.UseWindowsAuthentication = true;
            }
            else
            {
                dbInfo.User = connectionStr.UserID;
                dbInfo.Password = connectionStr.Password;
            }

            dbInfo.ConnectionTimeOut = connectionStr.ConnectTimeout;
            dbInfo.CommandTimeOut = connectionStr.CommandTimeout;
        }
    }
}
