using Selmerel.Core;
using Selmerel.Database;
using Npgsql;

namespace Selmerel.Database2
{
	/// <summary>
	/// Builds Npgsql connection strings for Amazon Redshift from a DatabaseInfo; Npgsql runs in its
	/// Redshift compatibility mode, since Redshift lacks parts of the PostgreSQL catalog.
	/// </summary>
	public class RedshiftConnectionStringBuilder : ConnectionStringBuilder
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
				Password       = info.Password,
				ServerCompatibilityMode = ServerCompatibilityMode.Redshift
			};
			return builder.ConnectionString;
		}
	}
}
