/*
 * Holds the LINQ expression variables and the opening statements shared by a generated expression
 * body. The constructor emits three assignments: the context taken from the interpreter parameter,
 * the default data object read from the context entry at the default entry's index, and the scope
 * read from the context. Parameters lists the four locals, leaving out the interpreter parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using LinqExpression = System.Linq.Expressions.Expression;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.RulesEngine;

public class GenContext //visit context
{
    //runtime constant references
    private const string STR_Context = nameof(IRuntimeInterpreter.Context);
    private const string STR_DataObject = nameof(NetContextEntry.DataObject);
    private const string STR_Interpreter = "interpreter";
    private const string STR_Scope = nameof(NetContext.Scope);

    public readonly ParameterExpression DefaultDataObject = LinqExpression.Variable(typeof(IDataObject), "defaultData");
    public readonly List<LinqExpression> Expressions = new();
    public readonly ParameterExpression InterpreterContext = LinqExpression.Variable(typeof(NetContext), "context");
    public readonly ParameterExpression InterpreterParam = LinqExpression.Parameter(typeof(IRuntimeInterpreter), STR_Interpreter);
    public readonly ParameterExpression Result = LinqExpression.Variable(typeof(object), "result");

    public readonly ParameterExpression ScopeObject = LinqExpression.Variable(typeof(IDataObject), "scope");

    public GenContext(NetInterpreter interpreter)
    {
        // Without a declared default, the first context entry is used.
        var defaultContext = interpreter.Context.Default ?? interpreter.Context.GetByIndex(0);

        //Context = interpreter.Context
        Expressions.Add(LinqExpression.Assign(InterpreterContext, LinqExpression.Property(InterpreterParam, STR_Context)));
        //interpreter.Context.GetByIndex(defaultContext.ObjectName).DataObject
        MethodInfo getByIndex = typeof(NetContext).GetMethod(nameof(NetContext.GetByIndex));
        // The index is taken from the interpreter at build time and stored as a constant, so the
        // runtime context must list its entries in the same order.
        var netContextEntryExpr = LinqExpression.Call(InterpreterContext, getByIndex, LinqExpression.Constant(interpreter.Context.IndexOf(defaultContext)));
        Expressions.Add(LinqExpression.Assign(DefaultDataObject, LinqExpression.PropertyOrField(netContextEntryExpr, STR_DataObject)));
        //context.Scope
        Expressions.Add(LinqExpression.Assign(ScopeObject, LinqExpression.PropertyOrField(InterpreterContext, STR_Scope)));
    }

    public ParameterExpression[] Parameters => new[] { ScopeObject, DefaultDataObject, InterpreterContext, Result };
}
