using System.Data;
using System.Threading.Tasks;

namespace Selmerel.Oql;

public partial class DbPersister2<T>
{
    /// <summary>
    /// Save as a task: the insert runs at once on the caller's connection and transaction, and the
    /// task holds the number of rows affected.
    /// </summary>
    public Task<int> SaveAsync(T obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        return Task.FromResult(Save(obj, connection, transaction));
    }
}
