/*
 * Reads and inserts ServerKey rows over a caller-supplied connection, with an optional transaction
 * and schema. Query builds a select for ServerKey and ANDs in an optional where clause. Save
 * builds an insert and returns the RunSqlNonQuery result.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;

namespace Selmerel.DataTransfer.Server.Server_Management.Persisters;

public class ServerKeyPersister : DbPersisterWithParams<ServerKey>
{
    public ServerKeyPersister(DatabaseInfo dbInfo) : base(dbInfo, false, false, true)
    {
    }

    public IEnumerable<ServerKey> Query(SqlExpression whereClause, IDbConnection connection, IDbTransaction transaction = null, string schema = default)
    {
        var queryDom = SqlDomBuilder.BuildQueryCodeDom(typeof(ServerKey), true, schema);

        // A null clause leaves the select unfiltered.
        if (whereClause is not null)
        {
            queryDom.Where.AddExpression(whereClause,
                SqlBinaryOperatorType.And);
        }

        var serverKeys = RunQuery(queryDom, connection, transaction);

        return serverKeys;
    }

    public int Save(ServerKey obj, IDbConnection connection, IDbTransaction transaction = null, string schema = default)
    {
        var insertDom = SqlDomBuilder.BuildInsertCodeDom(obj, schema);
        return RunSqlNonQuery(insertDom, connection, transaction);
    }
}
