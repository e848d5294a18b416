/*
 * Builds an ODP.NET connection string. User and password are always set, and Windows
 * authentication adds Integrated Security=SSPI. A net service is used as is when it is already a
 * parenthesised descriptor, or looked up by alias in the tnsnames file. Otherwise a TCP descriptor
 * is built from server, port and database.
 */
using Selmerel.Core;
using Oracle.ManagedDataAccess.Client;

namespace Selmerel.Database;

public class OracleConnectionStringBuilderOdpManaged : ConnectionStringBuilder
{
	protected override string BuildString(DatabaseInfo dbInfo)
	{
		OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder
		{
			UserID = dbInfo.User,
			Password = dbInfo.Password
		};
		if (dbInfo.UseWindowsAuthentication)
		{
			builder.Add("Integrated Security", "SSPI");
		}
		if (!string.IsNullOrWhiteSpace(dbInfo.NetService))
		{
			if (TNSFileHelper.IsAliasDescription(dbInfo.NetService))
			{
				builder.DataSource = dbInfo.NetService;
			}
			else
			{
				builder.DataSource = TNSFileHelper.GetAliasDescription(dbInfo.TNSNamesFilePath, dbInfo.NetService);
			}
			// Returning here means ConnectionTimeout is applied only on the server and port path
			// below.
			return builder.ConnectionString;
		}
		// Database fills SERVICE_NAME: server "h", port 1521 and database "orcl" give HOST=h,
		// PORT=1521, SERVICE_NAME=orcl.
		builder.DataSource = "(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=tcp)" + $"(HOST={dbInfo.Server})(PORT={dbInfo.Port})))(CONNECT_DATA=(SERVER=DEDICATED)" + "(SERVICE_NAME=" + dbInfo.Database + ")))";
		builder.ConnectionTimeout = dbInfo.ConnectionTimeOut;
		return builder.ConnectionString;
	}
}
