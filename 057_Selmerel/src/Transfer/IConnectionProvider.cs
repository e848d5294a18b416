/*
 * Hands out database connections through AcquireConnection and takes them back through
 * ReleaseConnection; it also exposes a transaction.
 */
using System.Data;

namespace Selmerel.Transfer
{
    public interface IConnectionProvider
    {
        IDbTransaction Transaction { get; }

        IDbConnection AcquireConnection();

        void ReleaseConnection(IDbConnection connection);
    }
}
