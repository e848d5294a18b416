/*
 * Holds the operator typing tables and the entry point for type-checking a parsed expression. The
 * unary table lists, for each operator, the operand type it accepts and the result type. The
 * binary table gives, for each operator and pair of original operand types, a pair of modified
 * types and a result type. For example, long plus double maps both sides to double, and DateTime
 * minus DateTime yields TimeSpan. Process runs a type-check visitor over the expression and then
 * applies two final checks on the top-level node. The static predicates classify binary operators
 * as arithmetic or as one of the listed comparisons.
 */
using Selmerel.Localization;
using Selmerel.Parser;

namespace Selmerel.RulesEngine;

/// <summary>
/// One row of the unary table: an operator, the operand type it accepts and the type it produces.
/// </summary>
internal class UnaryTypeCheck(AeUnaryOpType oper, Type operandType, Type resultType)
{
    public Type OperandType = operandType;
    internal AeUnaryOpType Operator = oper;
    public Type ResultType = resultType;

    /// <summary>
    /// Not accepts only bool. Plus and Minus accept only double, long and decimal and keep that
    /// type. An operator and operand pair with no row, such as Minus on string, has no match here.
    /// </summary>
    public static readonly UnaryTypeCheck[] UnaryTypeMatrix =
    [
        new(AeUnaryOpType.Not, typeof(bool), typeof(bool)),
        new(AeUnaryOpType.Plus, typeof(double), typeof(double)),
        new(AeUnaryOpType.Plus, typeof(long), typeof(long)),
        new(AeUnaryOpType.Plus, typeof(decimal), typeof(decimal)),
        new(AeUnaryOpType.Minus, typeof(double), typeof(double)),
        new(AeUnaryOpType.Minus, typeof(long), typeof(long)),
        new(AeUnaryOpType.Minus, typeof(decimal), typeof(decimal))
    ];
}

/// <summary>
/// One row of the binary table, matching an operator and an original left and right type.
/// </summary>
internal class BinaryTypeCheck
{
    /// <summary>
    /// The original types are the operand types the row matches. The modified types are those the
    /// row pairs with them, such as long widened to double when mixed with double.
    /// </summary>
    public readonly Type ModifiedLeft, ModifiedRight, OriginalLeft, OriginalRight;
    public readonly AeBinaryOpType Operator;
    public readonly Type ResultType;

    public BinaryTypeCheck(AeBinaryOpType oper, Type t1, Type t2, Type mt1, Type mt2, Type rt)
    {
        Operator = oper;
        OriginalLeft = t1;
        OriginalRight = t2;
        ModifiedLeft = mt1;
        ModifiedRight = mt2;
        ResultType = rt;
    }

    /// <summary>
    /// Mixed long and double rows map to double, while any mix with decimal maps to decimal. Date
    /// rows keep their own types, and DateTime minus DateTime gives TimeSpan. Modulo has only a
    /// long-long row. Comparison rows all return bool and have no TimeSpan entry. Plus is the only
    /// operator with a string-string row other than Comparison and Like.
    /// </summary>
    public static readonly BinaryTypeCheck[] TypeMatrix =
    [
        new(AeBinaryOpType.Plus, typeof(long), typeof(long), typeof(long), typeof(long), typeof(long)),
        new(AeBinaryOpType.Plus, typeof(long), typeof(double), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Plus, typeof(double), typeof(long), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Plus, typeof(double), typeof(double), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Plus, typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Plus, typeof(decimal), typeof(long), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Plus, typeof(long), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Plus, typeof(decimal), typeof(double), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Plus, typeof(double), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Plus, typeof(DateTime), typeof(TimeSpan), typeof(DateTime), typeof(TimeSpan), typeof(DateTime)),
        new(AeBinaryOpType.Plus, typeof(TimeSpan), typeof(DateTime), typeof(TimeSpan), typeof(DateTime), typeof(DateTime)),
        new(AeBinaryOpType.Plus, typeof(DateTimeOffset), typeof(TimeSpan), typeof(DateTimeOffset), typeof(TimeSpan), typeof(DateTimeOffset)),
        new(AeBinaryOpType.Plus, typeof(TimeSpan), typeof(DateTimeOffset), typeof(TimeSpan), typeof(DateTimeOffset), typeof(DateTimeOffset)),
        new(AeBinaryOpType.Plus, typeof(string), typeof(string), typeof(string), typeof(string), typeof(string)),
        new(AeBinaryOpType.Minus, typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Minus, typeof(decimal), typeof(long), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Minus, typeof(long), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Minus, typeof(decimal), typeof(double), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Minus, typeof(double), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Minus, typeof(long), typeof(long), typeof(long), typeof(long), typeof(long)),
        new(AeBinaryOpType.Minus, typeof(long), typeof(double), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Minus, typeof(double), typeof(long), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Minus, typeof(double), typeof(double), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Minus, typeof(DateTime), typeof(TimeSpan), typeof(DateTime), typeof(TimeSpan), typeof(DateTime)),
        new(AeBinaryOpType.Minus, typeof(DateTime), typeof(DateTime), typeof(DateTime), typeof(DateTime), typeof(TimeSpan)),
        new(AeBinaryOpType.Minus, typeof(DateTimeOffset), typeof(TimeSpan), typeof(DateTimeOffset), typeof(TimeSpan), typeof(DateTimeOffset)),
        new(AeBinaryOpType.Minus, typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(TimeSpan)),
        new(AeBinaryOpType.Minus, typeof(TimeSpan), typeof(TimeSpan), typeof(TimeSpan), typeof(TimeSpan), typeof(TimeSpan)),
        new(AeBinaryOpType.Multiply, typeof(long), typeof(long), typeof(long), typeof(long), typeof(long)),
        new(AeBinaryOpType.Multiply, typeof(double), typeof(double), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Multiply, typeof(long), typeof(double), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Multiply, typeof(double), typeof(long), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Multiply, typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Multiply, typeof(decimal), typeof(long), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Multiply, typeof(long), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Multiply, typeof(decimal), typeof(double), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Multiply, typeof(double), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Divide, typeof(long), typeof(long), typeof(long), typeof(long), typeof(long)),
        new(AeBinaryOpType.Divide, typeof(double), typeof(double), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Divide, typeof(long), typeof(double), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Divide, typeof(double), typeof(long), typeof(double), typeof(double), typeof(double)),
        new(AeBinaryOpType.Divide, typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Divide, typeof(decimal), typeof(long), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Divide, typeof(long), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Divide, typeof(decimal), typeof(double), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Divide, typeof(double), typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal)),
        new(AeBinaryOpType.Modulo, typeof(long), typeof(long), typeof(long), typeof(long), typeof(long)),
        new(AeBinaryOpType.Comparison, typeof(long), typeof(long), typeof(long), typeof(long), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(double), typeof(long), typeof(double), typeof(double), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(long), typeof(double), typeof(double), typeof(double), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(double), typeof(double), typeof(double), typeof(double), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(DateTime), typeof(DateTime), typeof(DateTime), typeof(DateTime), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(DateTimeOffset), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(bool), typeof(bool), typeof(bool), typeof(bool), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(decimal), typeof(decimal), typeof(decimal), typeof(decimal), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(decimal), typeof(long), typeof(decimal), typeof(decimal), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(long), typeof(decimal), typeof(decimal), typeof(decimal), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(decimal), typeof(double), typeof(decimal), typeof(decimal), typeof(bool)),
        new(AeBinaryOpType.Comparison, typeof(double), typeof(decimal), typeof(decimal), typeof(decimal), typeof(bool)),
        new(AeBinaryOpType.And, typeof(bool), typeof(bool), typeof(bool), typeof(bool), typeof(bool)),
        new(AeBinaryOpType.Or, typeof(bool), typeof(bool), typeof(bool), typeof(bool), typeof(bool)),
        new(AeBinaryOpType.Like, typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool))
    ];
}

public class TypeChecker2
{
    /// <summary>
    /// Lists the specific comparison operators, including Is, IsNot and Like. The generic
    /// Comparison operator used in TypeMatrix is not in this list.
    /// </summary>
    private static readonly AeBinaryOpType[] Comparers =
    [
        AeBinaryOpType.Equal, AeBinaryOpType.NotEqual, AeBinaryOpType.LessThan, AeBinaryOpType.LessThanOrEqual,
        AeBinaryOpType.NotEqual, AeBinaryOpType.GreaterThan, AeBinaryOpType.GreaterThanOrEqual, AeBinaryOpType.Is,
        AeBinaryOpType.IsNot, AeBinaryOpType.Like
    ];

    /// <summary>
    /// The visitor runs first. The two checks that follow read the ObjectType of the top-level node
    /// after the visit.
    /// </summary>
    public void Process(AeExpression? expr, NetInterpreter interpreter, bool isAggregatePass = false)
    {
        // A new visitor is created on every call, and isAggregatePass is passed straight through
        // to it.
        var visitor = new AeTypeCheckVisitor(interpreter, isAggregatePass);
        visitor.Process(expr);

        // An expression that is just a lone identifier classed as a function is rejected with the
        // unexpected-end message.
        if (expr is AeIdentifier && expr.ObjectType == RuleObjectType.Function)
        {
            throw new LangException(Localizable.Messages.UnexpectedEndOfExpression.Text);
        }

        if (interpreter.ExpressionMustEvaluateToAValue)
        {
            // The top-level node must be a value or an element. A null expression also fails here,
            // because expr?.ObjectType is then null.
            if (expr?.ObjectType != RuleObjectType.Value && expr?.ObjectType != RuleObjectType.Element)
            {
                throw new LangException(Localizable.Messages.ExpressionDoesNotEvaluateToAValue.Text);
            }
        }
    }

    public static bool IsNumericOperator(AeBinaryOpType oper)
    {
        // Only the five arithmetic operators count. Comparison, And, Or and Like return false.
        return oper
            is AeBinaryOpType.Plus
            or AeBinaryOpType.Minus
            or AeBinaryOpType.Multiply
            or AeBinaryOpType.Divide
            or AeBinaryOpType.Modulo;
    }

    public static bool IsComparisonOperator(AeBinaryOpType oper)
    {
        // Simple membership in Comparers, so IsComparisonOperator(AeBinaryOpType.Comparison)
        // returns false.
        return Comparers.Contains(oper);
    }
}
