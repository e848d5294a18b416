using Selmerel.Core;
using Selmerel.Database;
using Npgsql;

namespace Selmerel.Database2
{
	/// <summary>
	/// Builds Npgsql connection strings for PostgreSQL from a DatabaseInfo.
	/// </summary>
	public class PostgreSqlConnectionStringBuilder : ConnectionStringBuilder
	{
		protected override string BuildString(DatabaseInfo info)
		{
			var builder = new NpgsqlConnectionStringBuilder
			{
				Host           = info.Server,
				Port           = info.Port,
				Database       = info.Database,
				Timeout        = info.ConnectionTimeOut,
				CommandTimeout = info.CommandTimeOut,
				Username       = info.User,
				Password       = info.Password
			};
			return builder.ConnectionString;
		}
	}
}
