using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Oql;

public partial class DbPersister2<T>
{
    /// <summary>
    /// Like QueryCount, but takes the count as a 64-bit number, the type COUNT yields on providers
    /// such as PostgreSQL.
    /// </summary>
    public long QueryCountLong(IPersistableFilter filter, IDbConnection connection, IDbTransaction transaction = null)
    {
        var queryDom = SqlDomBuilder.BuildQueryDomForCount(typeof(T), filter);
        string sqlStatement = ActiveDbInfo?.CreateSqlCodeGenerator(queryDom).GenerateSql();
        return Convert.ToInt64(Provider.ExecuteScalar(sqlStatement, connection, transaction));
    }
}
