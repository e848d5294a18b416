/*
 * Models joins between tables or subqueries for the visitor-based SQL builder. SqlJoinBase keeps
 * the join type and a list of key pairs, and can fold those keys into a single AND-chained
 * equality condition. SqlJoinSimple joins two named tables and can produce its mirror image,
 * swapping sides and flipping LEFT and RIGHT outer, which SqlJoinList applies to a whole chain.
 * SqlJoinEx joins a subquery, SqlApply holds an APPLY clause, and SqlJoins wraps a join list for
 * visiting.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Defines base class for all SQL joins.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlInclude(typeof(SqlJoinSimple))]
public abstract class SqlJoinBase : SqlBase
{
	public SqlJoinType JoinType;

	public readonly List<SqlJoinKey> JoinKeys = new List<SqlJoinKey>();

	public abstract string? JoinTableAlias { get; }
    /// <summary>
    /// The key's JoinOperator is left at its default value.
    /// </summary>
    public void AddKey(String leftAlias, String leftColumn, String rightAlias, String rightColumn)
    {
        SqlJoinKey key = new SqlJoinKey();
        key.Left = new SqlColumn(leftColumn, leftAlias);
        key.Right = new SqlColumn(rightColumn, rightAlias);
        JoinKeys.Add(key);
    }

    public SqlExpression ToWhereCondition()
    {
        // With no keys the loop never runs and null is returned.
        SqlExpression cond = null;
        foreach (SqlJoinKey joinKey in JoinKeys)
        {
            // Each key becomes an equality, regardless of the key's JoinOperator.
            SqlBinaryOperator op = new SqlBinaryOperator() { Left = joinKey.Left, Right = joinKey.Right, Operator = SqlBinaryOperatorType.Equal };
            if (cond != null)
            {
                var cond2 = new SqlBinaryOperator();
                cond2.Left = cond;
                cond2.Right = op;
                cond2.Operator = SqlBinaryOperatorType.And;
                // Chains to the left: keys k1, k2, k3 give ((k1 = ) AND (k2 = )) AND (k3 = ), that
                // is ((k1 AND k2) AND k3).
                cond = cond2;
            }
            else
                cond = op;
        }
        return cond;
    }
}

/// <summary>
/// Represents SQL APPLY statement.
/// </summary>
[Serializable]
public class SqlApply(SqlBase query, SqlApplyType applyType) : SqlBase
{
	public SqlBase Query = query;
	public SqlApplyType ApplyType = applyType;
	public string Alias;

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Apply(this);
    }
}

/// <summary>
/// Defines extended join with join query.
/// </summary>
[Serializable]
public class SqlJoinEx : SqlJoinBase
{
	public SqlBase JoinQuery;

	/// <summary>
	/// Yields an alias only when the joined query is an SqlDerivedTable; for any other query the
	/// alias is null.
	/// </summary>
	public override string? JoinTableAlias => (JoinQuery as SqlDerivedTable)?.Alias;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.JoinEx(this);
	}
}

/// <summary>
/// Defines class for simple join between 2 tables.
/// </summary>
[Serializable]
public class SqlJoinSimple : SqlJoinBase
{
	public string? JoinName;

	public SqlTable JoinTable = new SqlTable();
	public SqlTable Table = new SqlTable();


    public SqlJoinSimple()
    {

    }

    public SqlJoinSimple(string leftColumn, string leftTable, string rightColumn, string rightTable)
    {
        // Each table name doubles as its alias, and the key columns are qualified with those
        // names.
        Table = new SqlTable() { Name = leftTable, Alias = leftTable };
        JoinTable = new SqlTable() { Name = rightTable, Alias = rightTable };
        var key = new SqlJoinKey(new SqlColumn(leftColumn, leftTable), new SqlColumn(rightColumn, rightTable));
        JoinKeys.Add(key);
    }

    public SqlJoinSimple(string leftColumn, string leftTable, string leftAlias, string rightColumn, string rightTable, string rightAlias)
    {
        Table = new SqlTable() { Name = leftTable, Alias = leftAlias };
        JoinTable = new SqlTable() { Name = rightTable, Alias = rightAlias };
        var key = new SqlJoinKey(new SqlColumn(leftColumn, leftAlias), new SqlColumn(rightColumn, rightAlias));
        JoinKeys.Add(key);
    }

    public override string JoinTableAlias => JoinTable?.Alias;

    public void AddKey(string leftColumn, string rightColumn)
    {
        // Qualifies each column with the table's alias, or with its name when no alias is set, so
        // Table and JoinTable must be set first.
        var key = new SqlJoinKey(new SqlColumn(leftColumn, Table.Alias ?? Table.Name), new SqlColumn(rightColumn, JoinTable.Alias ?? JoinTable.Name));
        JoinKeys.Add(key);
    }

    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Join(this);
	}

	public SqlJoinSimple GetReverse()
	{
		var res = new SqlJoinSimple()
		{
			JoinName = JoinName,
			Table = new SqlTable(JoinTable),
			JoinTable = new SqlTable(Table)
		};
		// Swapping the sides turns LEFT OUTER into RIGHT OUTER and back, so the same rows are
		// kept; other join types stay as they are.
		if (JoinType == SqlJoinType.LeftOuter)
			res.JoinType = SqlJoinType.RightOuter;
		else if (JoinType == SqlJoinType.RightOuter)
			res.JoinType = SqlJoinType.LeftOuter;
		else
			res.JoinType = JoinType;

		foreach (var joinKey in JoinKeys)
		{
			// Each key is reversed so its left side refers to the new left table.
			res.JoinKeys.Add(joinKey.GetReverse());
		}
		return res;
	}
}

/// <summary>
/// Defines join key.
/// </summary>
[Serializable]
public class SqlJoinKey
{
	public SqlBinaryOperatorType JoinOperator;
	public SqlExpression Left;
	public SqlExpression Right;

    public SqlJoinKey()
    {

    }

    public SqlJoinKey(SqlExpression left, SqlExpression right)
    {
        Left = left;
        Right = right;
    }

    public SqlJoinKey(SqlExpression left, SqlExpression right, SqlBinaryOperatorType joinOperator)
    {
        Left = left;
        Right = right;
        JoinOperator = joinOperator;
    }

    /// <summary>
    /// Swaps the two sides of the key.
    /// </summary>
    public SqlJoinKey GetReverse() => new SqlJoinKey() { Left = Right, Right = Left };
}

[Serializable]
public class SqlJoinKeyList : List<SqlJoinKey>
{
}

/// <summary>
/// List of joins.
/// </summary>
[Serializable]
public class SqlJoinList : List<SqlJoinBase>
{
    public SqlJoinList GetReverse()
    {
        var res = new SqlJoinList();
        // Walks the list backwards so the reversed chain starts from the last join; the cast
        // throws InvalidCastException for any entry that is not an SqlJoinSimple, such as
        // SqlJoinEx.
        for (int x = this.Count - 1; x >= 0; x--)
            res.Add(((SqlJoinSimple)this[x]).GetReverse());
        return res;
    }
}

/// <summary>
/// Represents set of joins in query.
/// </summary>
[Serializable]
public class SqlJoins : SqlBase
{
	public SqlJoinList Joins = new SqlJoinList();

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Joins(this);
	}
}
