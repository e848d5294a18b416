/*
 * Static entry points that collect the element paths an expression reads, using a
 * DependencyVisitor, and that order named calculated expressions so each one follows those it
 * reads. Expression text is first built and type checked by the interpreter.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.RulesEngine;

public static class DependencyGenerator
{
    public static ObjectPath[] GetDependencies(AeExpression expr)
    {
        var visitor = new DependencyVisitor();
        visitor.Process(expr);
        return visitor.Dependencies;
    }

    public static IEnumerable<ObjectPath> GetDistinctObjectPaths(AeExpression expr)
    {
        var deps = GetDependencies(expr);
        var dict = new ObjectPathDictionaryNoValue();
        foreach (var path in deps)
            dict.AddIfNotPresent(path.IsElement ? path.GetPathWithoutElement() : path);
        return dict.Keys;
    }

    public static DependencyList GetDependencies(string expressionText, NetInterpreter interpreter)
    {
        var expr = interpreter.BuildAndTypeCheckExpressionTree(expressionText);
        return GetDependencies(expr, interpreter);
    }


    public static DependencyList GetDependencies(AeExpression expr, NetInterpreter interpreter)
    {
        var list = new DependencyList();
        list.AddRange(GetDependencies(expr));
        return list;
    }

    public static string[] OrderByCalculationSequence(Dictionary<string, string> nameExpressions, IMetaObject meta, NetInterpreter interpreter)
    {
        return new CalculationSequenceBuilder(meta, interpreter).GetCalculationSequence(nameExpressions);
    }
}
