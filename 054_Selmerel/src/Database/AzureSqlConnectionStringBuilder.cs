/*
 * Converts between DatabaseInfo and SQL Server connection strings for Azure SQL. BuildString
 * writes a string that requires encryption, and BuildDatabaseInfo parses an existing string back
 * into the DatabaseInfo fields.
 */
using System.Data.Common;
using Selmerel.Core;

using Microsoft.Data.SqlClient;

using CoreDbType = Selmerel.Core.CoreDbType;

namespace Selmerel.Database
{
    public class AzureSqlConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            var connectionStr = new SqlConnectionStringBuilder();

            if (dbInfo.Server != null)
            {
                // SQL Server takes the port after a comma in the data source, so Server "srv" with
                // Port 1433 becomes "srv,1433".
                connectionStr.DataSource = $"{dbInfo.Server}" + $",{dbInfo.Port}";
            }

            if (dbInfo.Database != null)
            {
                connectionStr.InitialCatalog = dbInfo.Database;
            }

            // Credentials are written only for SQL Server authentication and only when they are
            // non-empty. Any other AuthenticationType leaves them out of the string.
            if (dbInfo.AuthenticationType == AuthenticationType.SqlServerAuth)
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

            // With TrustServerCertificate false the client validates the server certificate.
            // PersistSecurityInfo false keeps the password out of the connection string that an
            // open connection reports.
            connectionStr.TrustServerCertificate = false;
            connectionStr.Encrypt = SqlConnectionEncryptOption.Mandatory;
            connectionStr.PersistSecurityInfo = false;
            connectionStr.ConnectTimeout = dbInfo.ConnectionTimeOut;
            connectionStr.CommandTimeout = dbInfo.CommandTimeOut;

            return connectionStr.ConnectionString;
        }

        public override void BuildDatabaseInfo(DatabaseInfo dbInfo)
        {
            var connectionStr = new SqlConnectionStringBuilder(dbInfo.ConnectionString);

            dbInfo.Database = connectionStr.InitialCatalog;
            // Server receives the whole data source as written, including any ",port" suffix, and
            // Port is not set here.
            dbInfo.Server = connectionStr.DataSource;

            // Under integrated security only the Windows flag is set, and User and Password keep
            // their previous values.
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
