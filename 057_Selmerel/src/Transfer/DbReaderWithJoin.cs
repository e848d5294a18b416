/*
 * Extends the base reader's query with a join from the primary table to a second table on
 * same-named key columns, then sorts the rows by those keys. GetSql turns that query object into
 * text through a generator that DbInfo picks.
 */
using System.Data;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class DbReaderWithJoin : DbReader
{
    private readonly string _JoinTable;
    private readonly TableInfo _PrimaryTable;

    public DbReaderWithJoin(DbLayout recordLayout, IDbConnection connection, TableInfo primaryTable,
        string joinTable, string[] joinKeys) : base(recordLayout, connection)
    {
        _JoinTable = joinTable;
        _PrimaryTable = primaryTable;
        JoinKeys = joinKeys;
    }

    public string[] JoinKeys { get; }

    public override SqlQuery GetSqlDom()
    {
        SqlQuery sql = base.GetSqlDom();

        // The join is added before the ORDER BY, and both are layered onto whatever the base query
        // already holds.
        AddJoin(sql);
        AddOrderBy(sql);

        return sql;
    }

    /// <summary>
    /// Each join key is sorted ascending and qualified by the join table's name, which is also its
    /// alias.
    /// </summary>
    private void AddOrderBy(SqlQuery sql)
    {
        //need for join to work properly  !!!
        //ORDER BY 
        foreach (var key in JoinKeys)
            sql.OrderBy.AddColumn(key, _JoinTable, false);
    }

    private void AddJoin(SqlQuery sql)
    {
        SqlJoinSimple join = new SqlJoinSimple()
        {
            Table = new SqlTable { Name = this._PrimaryTable.Name, Schema = this._PrimaryTable.Schema, Alias = Layout.Name },
            JoinTable = new SqlTable { Name = this._JoinTable, Alias = _JoinTable }
        };
        join.JoinKeys.AddRange(JoinKeys.Select(CreateJoinKey));

        sql.AddJoin(join);
    }

    /// <summary>
    /// Builds an equality pair of same-named columns. For key "Id" it pairs the layout alias's Id
    /// with the join table's Id.
    /// </summary>
    private SqlJoinKey CreateJoinKey(string key)
    {
        return new SqlJoinKey
        {
            Left = new SqlColumn { TableAlias = Layout.Name, Name = key },
            Right = new SqlColumn { TableAlias = _JoinTable, Name = key }
        };
    }

    public override string GetSql()
    {
        var query = GetSqlDom();
        ISqlCodeGenerator generator = DbInfo.CreateSqlCodeGenerator(query);
        var sql = generator.GenerateSql();
        return sql;
    }
}
