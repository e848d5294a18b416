/*
 * Base class of every SQL expression node, with helpers that build parentheses and equality nodes
 * around existing expressions. The XmlInclude attributes tell XmlSerializer which derived types
 * may appear where an SqlExpression is declared.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Defines base class for SQL expressions.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlInclude(typeof(SqlColumn))]
[System.Xml.Serialization.XmlInclude(typeof(SqlBinaryOperator))]
[System.Xml.Serialization.XmlInclude(typeof(SqlUnaryOperator))]
[System.Xml.Serialization.XmlInclude(typeof(SqlSubquery))]
[System.Xml.Serialization.XmlInclude(typeof(SqlConstant))]
[System.Xml.Serialization.XmlInclude(typeof(SqlInList))]
[System.Xml.Serialization.XmlInclude(typeof(SqlFunction))]
[System.Xml.Serialization.XmlInclude(typeof(SqlNull))]
[System.Xml.Serialization.XmlInclude(typeof(SqlExists))]
[System.Xml.Serialization.XmlInclude(typeof(SqlParantheses))]
[System.Xml.Serialization.XmlInclude(typeof(SqlBetween))]
[System.Xml.Serialization.XmlInclude(typeof(SqlFunction))]
[System.Xml.Serialization.XmlInclude(typeof(SqlSnippetExpression))]
[System.Xml.Serialization.XmlInclude(typeof(SqlOpenJson))]
public abstract class SqlExpression : SqlBase
{
    /// <summary>
    /// The expression enclosed in parentheses.
    /// </summary>
    public static SqlExpression Parantheses(SqlExpression expression)
    {
        // Wraps the expression in a new SqlParantheses node; the argument itself is not changed.
        return new SqlParantheses(expression);
    }

    /// <summary>
    /// The comparison "this = other".
    /// </summary>
    public SqlBinaryOperator Equal(SqlExpression other)
    {
        // Puts this expression on the left and the argument on the right.
        return new SqlBinaryOperator(this, other, SqlBinaryOperatorType.Equal);
    }
}
