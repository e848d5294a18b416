using System.Data;
using Selmerel.Threading;

namespace Selmerel.Transfer
{
	/// <summary>
	/// This class is used to share a SqlTransaction and a pool of SqlConnections to perform table write operations within a transaction
	/// </summary>
	public class ConnectionProvider : ResourcePool<IDbConnection>, IConnectionProvider
	{
		/// <summary>
		/// The transaction is fixed for the life of the provider. A passed connection seeds the
		/// pool so writes can reuse it.
		/// </summary>
		public ConnectionProvider(IDbTransaction transaction, IDbConnection connection = null)
		{
			Transaction = transaction;
			if (connection != null)
				Add(connection);
		}

		public IDbTransaction Transaction { get; }

		public IDbConnection AcquireConnection()
		{
			return Acquire();
		}

		public void ReleaseConnection(IDbConnection connection)
		{
			Return(connection);
		}
	}
}
