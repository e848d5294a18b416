/*
 * Database persister for ServerProfile rows, with a lookup by name. The DatabaseInfo constructor
 * passes true for two base flags that the other constructors pass as false. Only the host
 * constructor sets _Host.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
	public class ServerProfilePersister : DbPersisterWithParams<ServerProfile>
	{
		public ServerProfilePersister(DatabaseInfo dbInfo) : base(dbInfo, true, true, true)
		{
		}

		private readonly IServerComponentHost _Host;
        public ServerProfilePersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
        {
            _Host = host;
        }
        public ServerProfilePersister() : base(null, false, false, true)
		{
		}

		/// <summary>
		/// Returns the first row whose Name equals name, using the caller's connection and no
		/// transaction.
		/// </summary>
		public ServerProfile GetServerProfileByName(string name, IDbConnection connection)
        {
			var query = new SqlQuery { Select = new SqlSelect() };
			query.Select.AddStar();
			query.From = new SqlFrom(new TableInfo("ServerProfile"));
			query.Where.AddBinaryExpression("Name", name, SqlBinaryOperatorType.Equal);

			return LoadFirst(query, connection, null);
		}
	}
}
