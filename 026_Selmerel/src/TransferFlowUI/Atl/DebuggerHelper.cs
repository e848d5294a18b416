/*
 * Debugging helpers; GetVariableName turns a member-access lambda such as () => total into that
 * member's name passed through ToTitleCase.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl;

public static class DebuggerHelper
{
    public static void OutputValues(List<object> objects)
    {
        foreach (var item in objects)
        {
        }
    }

    static string GetVariableName<T>(Expression<Func<T>> variableExpression)
    {
        var fieldName = "";

        try
        {
            // A body that is not a member access throws on this cast, and the catch returns an
            // empty string.
            fieldName = ((MemberExpression) variableExpression.Body).Member.Name.ToTitleCase();
        }
        catch (Exception)
        {
            return string.Empty;
        }

        return fieldName;
    }
}
