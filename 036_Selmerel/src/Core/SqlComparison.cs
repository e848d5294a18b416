/*
 * Defines the expression nodes of the SQL object model: binary and unary operators, subqueries, IN
 * lists, constants, functions, NULL, EXISTS, parentheses and BETWEEN. Every node class overrides
 * Accept to call the one SqlVisitorBase method for its kind, so a visitor walking the tree
 * dispatches by node type instead of testing types. The function subclasses only preset Name and
 * Parameters and dispatch to the same Function method as SqlFunction. SqlExtensionMethods turns an
 * operator enum value into its SQL text and groups the comparison operators.
 */
using System.ComponentModel.DataAnnotations;
using Selmerel.Localization;

namespace Selmerel.Core;

/// <summary>
/// Holds SqlBase rather than SqlExpression, so function parameters and IN items can be any node,
/// including non-expression ones.
/// </summary>
[Serializable]
public class SqlExpressionList : List<SqlBase>
{
}

/// <summary>
/// Defines binary operator.
/// </summary>
[Serializable]
public class SqlBinaryOperator : SqlExpression
{
	public bool EncloseInParentheses;
	public SqlExpression Left;
	public SqlBinaryOperatorType Operator;
	public SqlExpression Right;

	public SqlBinaryOperator()
	{
	}

	/// <summary>
	/// The operator defaults to Equal, so a two-argument call builds an equality comparison.
	/// </summary>
	public SqlBinaryOperator(SqlExpression left, SqlExpression right, SqlBinaryOperatorType oper = SqlBinaryOperatorType.Equal)
	{
		Left = left;
		Right = right;
		Operator = oper;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.BinaryOperator(this);
	}

	/// <summary>
	/// The condition "left AND right".
	/// </summary>
	public static SqlBinaryOperator And(SqlExpression left, SqlExpression right)
	{
		// Only sets the three parts; EncloseInParentheses stays false, so grouping comes from the
		// shape of the tree the caller builds.
		return new SqlBinaryOperator(left, right, SqlBinaryOperatorType.And);
	}

	/// <summary>
    /// Creates <see cref="SqlBinaryOperator"/> with left column name.
    /// </summary>
    /// <param name="columnName">Column name.</param>
    /// <param name="value">Value or <see cref="SqlExpression"/>.</param>
    /// <param name="operator">Operator.</param>
    public static SqlBinaryOperator Create(string? columnName, object? value, SqlBinaryOperatorType @operator = SqlBinaryOperatorType.Equal)
	{
		// Passes a null alias, so the left column is unqualified.
		return Create(null, columnName, value, @operator);
	}

    /// <summary>
    /// Creates <see cref="SqlBinaryOperator"/> with left column name.
    /// </summary>
    /// <param name="tableAlias">Table alias.</param>
    /// <param name="columnName">Column name.</param>
    /// <param name="value">Value or <see cref="SqlExpression"/>.</param>
    /// <param name="oper">Operator.</param>
    public static SqlBinaryOperator Create(string? tableAlias, string columnName, object? value, SqlBinaryOperatorType oper = SqlBinaryOperatorType.Equal)
	{
		// The left side is always a fresh SqlColumn built from the name and alias, whatever the
		// operator.
		var bin = new SqlBinaryOperator()
		{
			Left = new SqlColumn()
			{
				Name = columnName,
				TableAlias = tableAlias
			},
			Operator = oper
		};
		// A null value becomes SqlNull, an SqlExpression is used as is, and anything else becomes
		// a constant typed from its runtime type; for example Create("Age", 30) yields Age =
		// constant 30 typed from Int32. The operator is kept even for null, so Equal stays Equal
		// against SqlNull.
		bin.Right = value == null ? new SqlNull() :
					value is SqlExpression sqlExpr ? sqlExpr :
					new SqlConstant() { Value = value, DataType = value.GetType().GetDataTypeForNetType() };

		return bin;
	}

	public static SqlBinaryOperator Create(SqlColumn column, object value, SqlBinaryOperatorType @operator = SqlBinaryOperatorType.Equal)
	{
		// Only the column's TableAlias and Name reach the new node, because a new SqlColumn is
		// built from them.
		return Create(column.TableAlias, column.Name, value, @operator);
	}
}


/// <summary>
/// Defines unary operator.
/// </summary>
[Serializable]
public class SqlUnaryOperator : SqlExpression
{
	public SqlExpression Expression;
	public SqlUnaryOperatorType Operator;

	public SqlUnaryOperator()
	{

	}

    public SqlUnaryOperator(SqlExpression expression, SqlUnaryOperatorType @operator)
    {
        Expression = expression;
        Operator = @operator;
    }

    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.UnaryOperator(this);
	}
}

/// <summary>
/// Defines subquery.
/// </summary>
[Serializable]
public class SqlSubquery : SqlExpression
{
	public SqlBase SubQuery;

    public SqlSubquery()
    {

    }

    public SqlSubquery(SqlBase? subquery)
    {
        SubQuery = subquery;
    }

    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Subquery(this);
	}
}

/// <summary>
/// Defines list of SQL expressions in round brackets.
/// </summary>
[Serializable]
public class SqlInList : SqlExpression
{
    public DataType DataType;
    public SqlExpressionList InItems = new SqlExpressionList();

    public SqlInList()
    {

    }

    /// <summary>
    /// Items that already are SqlExpression nodes are added unchanged; every other item is wrapped
    /// in a constant of dataType, and with Unknown each constant's type is inferred from that
    /// item's own runtime type.
    /// </summary>
    public SqlInList(IEnumerable<object> items, DataType dataType = DataType.Unknown)
    {
        foreach (var item in items)
        {
            if (item is SqlExpression expression)
            {
                InItems.Add(expression);
            }
            else
            {
                InItems.Add(new SqlConstant(item, dataType));
            }
        }
    }

    /// <summary>
    /// Adds constant to IN clause
    /// </summary>
    /// <param name="value">Array element</param>
    public void AddConstant(object value)
    {
        // Always passes Unknown, so the type comes from the value itself and this list's DataType
        // field is not consulted.
        InItems.Add(new SqlConstant(value, DataType.Unknown));
    }

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.InList(this);
	}
}

/// <summary>
/// Represents constant value.
/// </summary>
[Serializable]
public class SqlConstant : SqlExpression
{
    /// <summary>
    /// Gets or sets value of this constant.
    /// </summary>
    public object Value;

    public bool IsLiteral;

    /// <summary>
    /// Gets or sets data type of current constant.
    /// </summary>
    public DataType DataType = DataType.String;

    public SqlConstant()
    {

    }

    public SqlConstant(object value, DataType dataType = DataType.Unknown)
    {
        DataType = DataType.String;

        Value = value;
        // An explicit type wins; with Unknown the type is inferred from the value's runtime type,
        // and a null value falls back to String.
        DataType = dataType == DataType.Unknown ? (value != null ? value.GetType().GetDataTypeForNetType() : DataType.String) : dataType;
    }
    /// <summary>
    /// A single shared instance with public mutable fields, so changing its Value or DataType
    /// changes it for every place that uses STAR.
    /// </summary>
    public static readonly SqlConstant STAR = new SqlConstant("*",DataType.Unknown);

    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Constant(this);
	}
}

/// <summary>
/// Represent sql custom function
/// </summary>
[Serializable]
public class SqlFunction : SqlExpression
{
	/// <summary>
	/// Function names the code compares against or presets; BINARIZE is used by
	/// SqlBinarizeFunction.
	/// </summary>
	public const string MIN = "MIN";
	public const string MAX = "MAX";
	public const string COUNT = "COUNT";
	public const string SUM = "SUM";
	public const string BINARIZE = "BINARIZE";
    public string Name;
    public SqlExpressionList Parameters = new SqlExpressionList();

    public bool IsDistinct { get; set; }

    public SqlFunction()
    {

    }

    /// <summary>
    /// The params array is copied into Parameters in the order given, which is the argument order
    /// of the call.
    /// </summary>
    public SqlFunction(string name, params SqlExpression[] parameters)
    {
        Name = name;
        Parameters.AddRange(parameters);

    }

    internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Function(this);
	}
}

/// <summary>
/// Represents a custom binarize functions for vector queries
/// </summary>
[Serializable]
public class SqlBinarizeFunction : SqlFunction
{
    /// <summary>
    /// Takes exactly one argument, unlike the general constructor.
    /// </summary>
    public SqlBinarizeFunction(SqlExpression parameter)
    {
        Name = BINARIZE;
        Parameters.Add(parameter);
    }
   
    internal override void Accept(SqlVisitorBase visitor)
    {
        // Dispatches to the generic Function visit, the same as SqlFunction, so only Name and
        // Parameters distinguish it.
        visitor.Function(this);
    }
}

/// <summary>
/// Represent a custom function for vector queries
/// </summary>
[Serializable]
public class SqlVecDistanceFunction : SqlFunction
{
    /// <summary>
    /// Also returned by GetSqlText for the L2Distance operator, so both forms use the same name.
    /// </summary>
    public const string VEC_DISTANCE_L2 = "vec_distance_l2";

    public SqlVecDistanceFunction(SqlExpression column, SqlExpression vectorValue)
    {
        Name = VEC_DISTANCE_L2;
        Parameters.Add(column);
        Parameters.Add(vectorValue);
    }
    
    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Function(this);
    }
}

[Serializable]
public class SqlTsRankFunction : SqlFunction
{
    
    public SqlTsRankFunction(SqlExpression vector, SqlExpression query)
    {
        // Name of the PostgreSQL full-text ranking function, taking the text vector and the query
        // as its two arguments.
        Name ="ts_rank";
        Parameters.Add(vector);
        Parameters.Add(query);
    }
   
    
    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Function(this);
    }
}


[Serializable]
public class SqlWebsearchToTsqueryFunction : SqlFunction
{

    public SqlWebsearchToTsqueryFunction(string config, string query)
    {
        Name = "websearch_to_tsquery";
        // Both strings become constants whose type is inferred from string, not column references.
        Parameters.Add(new SqlConstant(config,DataType.Unknown));
        Parameters.Add(new SqlConstant(query,DataType.Unknown));
    }
   
    
    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Function(this);
    }
}

/// <summary>
/// Represents NULL value.
/// </summary>
[Serializable]
public class SqlNull : SqlExpression
{
	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Null(this);
	}
}

/// <summary>
/// Defines EXISTS condition.
/// </summary>
[Serializable]
public class SqlExists : SqlExpression
{
	/// <summary>
	/// IsNot selects NOT EXISTS; ExistsQuery is the subquery tested.
	/// </summary>
	public SqlQuery ExistsQuery;
	public bool IsNot;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Exists(this);
	}
}

[Serializable]
public class SqlParantheses : SqlExpression
{
    /// <summary>
    /// Accepts any SqlBase, so whole statements as well as expressions can be wrapped.
    /// </summary>
    public SqlBase Expression;

    public SqlParantheses()
    {
    }

    public SqlParantheses(SqlBase expression)
    {
        Expression = expression;
    }

    internal override void Accept(SqlVisitorBase visitor)
    {
        visitor.Parantheses(this);
    }
}

/// <summary>
/// Defines BETWEEN condition.
/// </summary>
[Serializable]
public class SqlBetween : SqlExpression
{
	public SqlExpression Expression;
	public SqlExpression From;
	/// <summary>
	/// IsNot selects NOT BETWEEN; From and To are the inclusive bounds in SQL.
	/// </summary>
	public bool IsNot;
	public SqlExpression To;

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Between(this);
	}
}

public static class SqlExtensionMethods
{
	/// <summary>
	/// Pads the operator text with one space on each side, for example Equal gives " = ", so
	/// callers can join operands directly.
	/// </summary>
	public static string GetSqlTextWithSpaces(this SqlBinaryOperatorType type)
	{
		return " " + type.GetSqlText() + " ";
	}

	public static string GetSqlText(this SqlBinaryOperatorType type)
	{
		switch (type)
		{
			case SqlBinaryOperatorType.Equal: return "=";
			case SqlBinaryOperatorType.LessThan: return "<";
			case SqlBinaryOperatorType.LessThanOrEqual: return "<=";
			case SqlBinaryOperatorType.GreaterThan: return ">";
			case SqlBinaryOperatorType.GreaterThanEqual: return ">=";
			case SqlBinaryOperatorType.NotEqual: return "!=";
			case SqlBinaryOperatorType.Is: return "IS";
			case SqlBinaryOperatorType.IsNot: return "IS NOT";
			case SqlBinaryOperatorType.In: return "IN";
			case SqlBinaryOperatorType.NotIn: return "NOT IN";
			case SqlBinaryOperatorType.Exists: return "EXISTS";
			case SqlBinaryOperatorType.NotExists: return "NOT EXISTS";
			case SqlBinaryOperatorType.Between: return "BETWEEN";
			case SqlBinaryOperatorType.Multiply: return "*";
			case SqlBinaryOperatorType.Divide: return "/";
			case SqlBinaryOperatorType.Modulo: return "%";
            // Plus and Concatenate both map to "+", so the text alone cannot tell them apart.
            case (SqlBinaryOperatorType.Plus): return "+";
			case (SqlBinaryOperatorType.Concatenate): return "+";
            case SqlBinaryOperatorType.Minus: return "-";
			case SqlBinaryOperatorType.Like: return "LIKE";
			case SqlBinaryOperatorType.NotLike: return "NOT LIKE";
			case SqlBinaryOperatorType.And: return "AND";
			case SqlBinaryOperatorType.Or: return "OR";
			case SqlBinaryOperatorType.During: return "DURING";
			case SqlBinaryOperatorType.As: return "AS";
			case SqlBinaryOperatorType.CosineSimilar: return "<=>";
			case SqlBinaryOperatorType.EuclideanDistance: return "<->";
			case SqlBinaryOperatorType.NegativeInnerProduct: return "<#>";
			// Returns a function name rather than an infix symbol, so a caller must emit it in
			// function-call form.
			case SqlBinaryOperatorType.L2Distance: return SqlVecDistanceFunction.VEC_DISTANCE_L2;
			case SqlBinaryOperatorType.Match: return "MATCH";
		}
		// Any enum value not listed above throws, with the localized message formatted with that
		// value.
		throw new CPException(String.Format(Localizable.Messages.InvalidSQLBinaryOperatorP0.Text, type));
	}

	public static bool IsComparison(this SqlBinaryOperatorType oper)
	{
		// True for operators whose underlying value is 0 through 7; casting to uint turns a
		// negative value into a large number, so it is excluded too.
		return (uint)(int)oper <= 7u;
	}

	public static bool HasAction(this SqlDynamicParamBase where, string actionName)
	{
		// False when no actions list is set, otherwise a membership test for the action name.
		return where.DynamicParamActions != null && where.DynamicParamActions.Contains(actionName);
	}
}
