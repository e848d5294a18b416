using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Database2
{
	/// <summary>
	/// Builds MySql.Data connection strings for MySQL and MariaDB from a DatabaseInfo.
	/// </summary>
	public class MySqlConnectionStringBuilder : ConnectionStringBuilder
	{
		protected override string BuildString(DatabaseInfo info)
		{
			var builder = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder
			{
				Port = (uint)info.Port,
				ConnectionTimeout = (uint)info.ConnectionTimeOut,
				DefaultCommandTimeout = (uint)info.CommandTimeOut
			};

			// Only the fields set in the database info are written.
			if (!string.IsNullOrEmpty(info.Server))
				builder.Server = info.Server;

			if (!string.IsNullOrEmpty(info.Database))
				builder.Database = info.Database;

			if (info.User != null)
				builder.UserID = info.User;

			if (info.Password != null)
				builder.Password = info.Password;

			return builder.ConnectionString;
		}
	}
}
