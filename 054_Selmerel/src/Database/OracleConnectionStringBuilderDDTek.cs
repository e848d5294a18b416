/*
 * Builds an Oracle connection string, either through a TNS names file or through direct host, port
 * and service settings.
 */
using DDTek.Oracle;
using Selmerel.Core;
using DatabaseInfo = Selmerel.Core.DatabaseInfo;
using DbType = Selmerel.Core.CoreDbType;

namespace Selmerel.Database
{
    public class OracleConnectionStringBuilderDDTek : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo dbInfo)
        {
            var csb = new OracleConnectionStringBuilder();

            csb.UserID = dbInfo.User;
            csb.Password = dbInfo.Password;

            // Windows authentication only switches the method to NTLM; the UserID and Password set
            // above stay in the string.
            if (dbInfo.UseWindowsAuthentication)
            {
                csb.AuthenticationMethod = "NTLM";
            }

            // With a TNS file, the net service name becomes the data source and the method returns
            // early. Host, port, service name, connection timeout and the cursor cache setting are
            // therefore not applied on this path.
            if (!string.IsNullOrEmpty(dbInfo.TNSNamesFilePath))
            {
                csb.TNSNamesFile = dbInfo.TNSNamesFilePath;
                csb.DataSource = dbInfo.NetService;
                return csb.ConnectionString;
            }

            csb.Host = dbInfo.Server;
            csb.Port = dbInfo.Port;
            csb.ServiceName = dbInfo.ServiceName;
            csb.ConnectionTimeout = dbInfo.ConnectionTimeOut;
            csb.CursorDescriptionCache = false;

            return csb.ConnectionString;
        }
    }
}
