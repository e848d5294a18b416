/*
 * Runtime helpers called by evaluated expressions: null-tolerant concatenation and interpolation,
 * comparison, LIKE and IS operators, truth tests, division, IN lists and collection aggregates.
 * Comparisons order null before any value and convert the right operand to the left operand's
 * type. Aggregates run a collection function over each object under an anchor path. The argument
 * delegates are evaluated by a child interpreter that sees the main context plus the current item.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine;

public static class ExpressionMethods
{
    const double TOLERANCE = 1E-16;

    public static string Concat(string str1, string str2)
    {
        // Null acts as an empty operand, and when both operands are null the result is null.
        if (str1 == null) return str2;
        if (str2 == null) return str1;

        return str1 + str2;
    }

    static int CompareTo(object leftValue, object rightValue)
    {
        if (leftValue == null)
            return rightValue == null ? 0 : -1;
        if (rightValue == null)
            return 1;
        // The right value is converted to the left value's type with Convert.ChangeType, so int 5
        // compared with "5" gives 0. A failed conversion throws, and the left value must implement
        // IComparable.
        if (leftValue.GetType() != rightValue.GetType())
        {
            var newRight = Convert.ChangeType(rightValue, leftValue.GetType());
            return ((IComparable)leftValue).CompareTo(newRight);
        }

        return ((IComparable)leftValue).CompareTo(rightValue);
    }

    public static bool RunComparisonOperator(object leftValue, object rightValue, AeBinaryOpType oper)
    {
        switch (oper)
        {
            //special comparisons that don't need sort order comparison ( null != logically "false")
            case AeBinaryOpType.Like when leftValue == null:
                // A null left operand makes both LIKE and NOT LIKE false, while IS and IS NOT test
                // only the left operand for null.
                return false;
            case AeBinaryOpType.Like:
                return leftValue.ToString()?.SQLLike(rightValue?.ToString()) == true;
            case AeBinaryOpType.NotLike when leftValue == null:
                return false;
            case AeBinaryOpType.NotLike:
                return leftValue.ToString()?.SQLLike(rightValue?.ToString()) == false;
            case AeBinaryOpType.Is:
                return leftValue == null;
            case AeBinaryOpType.IsNot:
                return leftValue != null;
        }

        // Two nulls compare as 0, so Equal is true and NotEqual false for null against null.
        var compare = CompareTo(leftValue, rightValue);
        return oper switch
        {
            AeBinaryOpType.LessThan => compare < 0,
            AeBinaryOpType.LessThanOrEqual => compare <= 0,
            AeBinaryOpType.Equal => compare == 0,
            AeBinaryOpType.GreaterThan => compare > 0,
            AeBinaryOpType.GreaterThanOrEqual => compare >= 0,
            AeBinaryOpType.NotEqual => compare != 0,
            _ => throw new LangException($"Invalid comparison operator <{oper}>.")
        };
    }

    public static bool IsTrue(object condition)
    {
        // Only a boxed true gives true. Null and any non-bool value give false.
        return condition as bool? == true;
    }

    public static object Divide(object left, object right, Type resultType)
    {
        if (left == null || right == null)
        {
            return null;
        }

        var dividend = Convert.ToDouble(left);
        var divisor = Convert.ToDouble(right);
        // A divisor within 1E-16 of zero yields 0 instead of infinity or an exception.
        if (Math.Abs(divisor) < TOLERANCE)
            return 0d;

        // The quotient is converted to resultType and back to double, so the return value is a
        // double rounded to that type. For an int result type, 7 / 2 = 3.5 becomes 4 and is
        // returned as 4.0.
        return Convert.ToDouble(Convert.ChangeType(dividend / divisor, resultType));
    }

    public static bool RunInClause(object toFind, params object[] toFindIn)
    {
        // Null and any value that is not IComparable match nothing.
        if (!(toFind is IComparable))
        {
            return false;
        }

        if (toFind is string tf)
        {
            string str = tf;
            // String searches skip null items and compare the rest to the value ignoring case.
            return toFindIn.Where((object item) => item != null).Cast<string>().Any((string item) => JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(item, str) == 0);
        }

        // Non-string values match through CompareTo, which converts each item to the searched
        // value's type, so that type sets the comparison rules.
        return toFindIn.Where((object item) => item != null).Where((object item) => item is IComparable).Any((object item) => CompareTo(toFind, item) == 0);
    }

    public static string BuildInterpolated(params object[] components)
    {
        var s = new StringBuilder();
        //replace null with empty string
        foreach (var obj in components.Where(item => item != null))
            s.Append(obj);
        return s.ToString();
    }

    public static object RunAggregate(IRuntimeInterpreter mainInterpreter, Type funcType, ObjectPath anchor, IDataObject scope, params Func<IRuntimeInterpreter, object>[] valueArgs)
    {
        // funcType must implement ICollectionFunction and have a parameterless constructor.
        var func = (ICollectionFunction)Activator.CreateInstance(funcType);
        var i = 0;

        var interpreter = new RuntimeInterpreter();
        // The child interpreter gets every declaration of the main context, so the argument
        // delegates can still read outer objects.
        foreach (NetContextEntry e in mainInterpreter.Context)
            interpreter.Declare(e.ObjectName, e.DataObject);
        interpreter.Context.Scope = scope;

        // StopLoop is checked before each item, so the function can end the loop early, and its
        // Value is returned as it stands.
        foreach (var obj in anchor.GetObjects(scope).TakeWhile(_ => !func.StopLoop))
        {
            // Each item is declared under its metadata name before the arguments are evaluated, so
            // the delegates read the current item under that name.
            interpreter.Declare(obj.Meta.Name, obj, true);//special case!!
            var args = new object[valueArgs.Length];
            for (var x = 0; x < valueArgs.Length; x++)
                args[x] = valueArgs[x](interpreter);

            // i is the item's zero-based position among the items processed.
            func.NextItem(i, args);
            i++;
        }

        return func.Value;
    }
}
