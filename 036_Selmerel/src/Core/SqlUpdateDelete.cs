/*
 * Holds the parts that UPDATE, DELETE and upsert share: alias, FROM, WHERE, joins, order, limit,
 * top and extra tables.
 */
namespace Selmerel.Core;

[Serializable]
public abstract class SqlUpdateDelete : SqlDml
{
	protected SqlUpdateDelete() { }

	/// <summary>
	/// Copies references, so the new statement shares the source's Where, Joins and
	/// AdditionalTables objects.
	/// </summary>
	protected SqlUpdateDelete(SqlUpdateDelete sql)
	{
		Alias            = sql.Alias;
		From             = sql.From;
		Where            = sql.Where;
		Joins            = sql.Joins;
		Limit            = sql.Limit;
		OrderBy          = sql.OrderBy;
		Topn             = sql.Topn;
		Ignore           = sql.Ignore;
		AdditionalTables = sql.AdditionalTables;
	}

	public string Alias;
	public SqlFrom From;
	public bool Ignore;
	public SqlLimit Limit;
	public SqlJoins Joins = new SqlJoins();
	public SqlOrderBy OrderBy;
	public SqlWhere Where = new ();
	public SqlTopn Topn;
	public List<SqlBase> AdditionalTables = [];
}
