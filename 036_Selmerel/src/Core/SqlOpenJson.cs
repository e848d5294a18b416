using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Covers SQL Server OpenJson function
/// </summary>
[Serializable]
public class SqlOpenJson : SqlExpression
{
    /// <summary>
    /// Gets the columns of OpenJson function to be used in With clause.
    /// This property would be used to output the with columns.
    /// </summary>
    public IEnumerable<SqlColumnForOpenJson> Columns;

    /// <summary>
    /// Gets or sets the expression of Openjson like a constant or a column
    /// </summary>
    public SqlExpression Expression;
    
    /// <summary>
    /// Gets or sets the alias of open json
    /// </summary>
    public string Alias;

    public SqlOpenJson(SqlExpression expression, IEnumerable<SqlColumnForOpenJson> columns)
    {
        Expression = expression;
        // The sequence is stored without copying, so a lazy enumerable is evaluated again each
        // time a visitor reads it.
        Columns = columns;
    }

    /// <summary>
    /// This overload lets callers with a SqlColumn argument resolve to it instead of the
    /// SqlExpression overload; it stores the same fields.
    /// </summary>
    public SqlOpenJson(SqlColumn expression, IEnumerable<SqlColumnForOpenJson> columns)
    {
        Expression = expression;
        Columns = columns;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.OpenJson(this);
    }
}

/// <summary>
/// Column marked extremely useful for open json
/// it is preferred over the SqlColumn as it has the path property
/// </summary>
[Serializable]
public class SqlColumnForOpenJson : SqlColumn
{
    /// <summary>
    /// Gets or sets the path corresponding to a the column
    /// </summary>
    public string Path;
    
    /// <summary>
    /// Gets or sets the datatype corresponding to a column
    /// </summary>
    public IDbProviderDataType DataType;

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.ColumnForOpenJson(this);
    }

    public SqlColumnForOpenJson() {}
    
    public SqlColumnForOpenJson(string name, string? tableAlias = null, string? schema = null) : base(name, tableAlias, schema){}
    public SqlColumnForOpenJson(string name, IDbProviderDataType? dataType, string? tableAlias = null, string? schema = null) : base(name, tableAlias, schema)
    {
        DataType = dataType;
    }
}

/// <summary>
/// Represents If condition for Sql Expression.
/// </summary>
[Serializable]
public class SqlIf : SqlExpression
{
    /// <summary>
    /// Gets or sets the condition of If.
    /// </summary>
    public SqlExpression Condition;

    /// <summary>
    /// Gets or sets the exprssion when Condition is false.
    /// </summary>
    public SqlBase Else;

    /// <summary>
    /// Gets or sets the expression when Condition is true.
    /// </summary>
    public SqlBase Then;

    public SqlIf()
    {
    }

    public SqlIf(SqlExpression condition, SqlExpression thenExpr, SqlExpression elseExpr)
    {
        Condition = condition;
        Then = thenExpr;
        Else = elseExpr;
}

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.SqlIf(this);
    }
}

/// <summary>
/// Represents If condition.
/// </summary>
[Serializable]
public class SqlIfStatement : SqlExpression
{
    /// <summary>
    /// Gets or sets the condition of If.
    /// </summary>
    public SqlExpression Condition;

    /// <summary>
    /// Gets or sets the expression when Condition is false.
    /// </summary>
    public SqlBase Else;

    /// <summary>
    /// Gets or sets the statement to be executed when Condition is true.
    /// </summary>
    public SqlBase Then;

    public SqlIfStatement()
    {
    }

    public SqlIfStatement(SqlExpression condition, SqlBase thenExpr, SqlBase elseExpr = null)
    {
        Condition = condition;
        Then = thenExpr;
        Else = elseExpr;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.SqlIfStatement(this);
    }
}


/// <summary>
/// Represent SQL MERGE statement.
/// </summary>
[Serializable]
public class SqlMerge : SqlBase
{
    public SqlJoinKeyList MergeKeys = new SqlJoinKeyList();
    public SqlBase SourceTable;
    public SqlTable TargetTable;
    public List<SqlWhenMatched> WhenMatchedActions = new List<SqlWhenMatched>();

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Merge(this);
    }
}

[Serializable]
public class SqlMergeWithSourceTable : SqlMerge
{
    /// <summary>
    /// Hides the base property with a table-typed view; the getter returns null if the base source
    /// is not a SqlTable.
    /// </summary>
    public new SqlTable SourceTable
    {
        get => base.SourceTable as SqlTable;
        set => base.SourceTable = value;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Merge(this);
    }
}

/// <summary>
/// Represents a <see cref="SqlMerge"/> with constant/s in source portion.
/// </summary>
[Serializable]
public class SqlMergeWithConstantSource : SqlMerge
{
    public string SourceTableAlias { get; set; }
}

[Serializable]
public class SqlWhenMatched : SqlBase
{
    public List<SqlDml> ActionDml = new List<SqlDml>();
    public SqlExpression Condition;
    public FoundType FoundType;

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.WhenMatched(this);
    }
}
