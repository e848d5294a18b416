/*
 * Stores and looks up AiCache rows through connections that the host opens. Each call opens its
 * own connection and disposes it when the call ends. A lookup selects whole rows whose HashedData
 * equals the given key and keeps the first match. Any exception from opening, querying or saving
 * is rethrown wrapped in a CPException, so a caller gets either a result or that exception.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Linq;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiCachePersister : DbPersisterWithParams<AiCache>
{
    private readonly ICreatesConnection _Host;

    public AiCachePersister(ICreatesConnection host) : base(host?.DbInfo, false, false, true)
    {
        _Host = host;
    }

    /// <summary>
    /// Returns false with a null result when no row matches. Errors are never turned into false;
    /// they are thrown as CPException.
    /// </summary>
    public bool TryGetResult(string key, out AiCache result)
    {
        try
        {
            using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.ReadWait);
            var query = BuildGetQuery(key);
            result = RunQuery(query, connection).FirstOrDefault();
            return result != null;
        }
        catch (System.Exception ex)
        {
            throw new CPException(ex);
        }
    }

    /// <summary>
    /// Inserts through the base Save and returns true whenever Save completes; a failure throws
    /// instead of returning false.
    /// </summary>
    public bool TrySetResult(AiCache result)
    {
        try
        {
            using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.WriteWait);

            Save(result, connection);
            return true;
        }
         catch (System.Exception ex)
        {
            throw new CPException(ex);
        }
    }
    
     /// <summary>
     /// Works like TrySetResult but goes through the base Update, for a row that already exists.
     /// </summary>
     public bool TryUpdateResult(AiCache result)
    {
        try
        {
            using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.WriteWait);

            Update(result, connection);
            return true;
        }
         catch (System.Exception ex)
        {
            throw new CPException(ex);
        }
    }

    /// <summary>
    /// Builds SELECT * FROM AiCache AiCache WHERE HashedData = key, with the key given as a string
    /// constant.
    /// </summary>
    private SqlQuery BuildGetQuery(string key)
    {
        var query = new SqlQuery();
        query.Select = new SqlSelect();
        query.Select.AddStar();
        query.From = new SqlFrom(nameof(AiCache), nameof(AiCache));
        var constExpr = new SqlConstant(key, DataType.String);
        var column = new SqlColumn(nameof(AiCache.HashedData));
        query.Where = new SqlWhere();
        query.Where.AddBinaryExpression(column, constExpr, SqlBinaryOperatorType.Equal);
        return query;
    }

}
