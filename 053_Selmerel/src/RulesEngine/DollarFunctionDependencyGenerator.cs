/*
 * Builds a DollarFunctionGraph from named functions and their expressions. A detached function's
 * name is prefixed with "$". Each expression is parsed and type checked, then a
 * DollarFunctionVisitor records on the function's node the $-functions the expression calls and
 * the elements read inside those calls.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine;

public class DollarFunctionDependencyGenerator
{
    public DollarFunctionGraph Graph { get; } = new DollarFunctionGraph();

    public void Add(string name, IEnumerable<ExpressionWithSetter> expressions, NetInterpreter interpreter, bool isDetached)
    {
        foreach (var setter in expressions)
        {
            // Blank expressions are skipped without creating a node.
            if (string.IsNullOrWhiteSpace(setter.Expression))
            {
                continue;
            }

            try
            {
                Add(name, setter.Expression, interpreter, isDetached);
            }
            catch (LangException)
            {
                // Unresolvable expression; the function node is already registered.
            }
        }
    }

    public void Add(string name, bool isDetached)
    {
        var fname = isDetached ? "$" + name : name;
        Graph.Add(new DollarFunctionDependency { Name = fname });
    }

    public void Add(string name, string expression, NetInterpreter interpreter, bool isDetached)
    {
        var fname = isDetached ? "$" + name : name;
        // The node is registered before parsing, so it exists in the graph even when the
        // expression fails to build.
        if (!Graph.Contains(fname))
        {
            Graph.Add(new DollarFunctionDependency { Name = fname });
        }

        var expr = interpreter.BuildAndTypeCheckExpressionTree(expression);
        var visitor = new DollarFunctionVisitor(fname, expr, Graph);
        visitor.Process(expr);
    }
}
