/*
 * Static entry points that parse AQL queries, expressions and interpolated text and type-check
 * them against a model or meta object. DistributeFilters and GetConditionExpression work as a
 * pair: the first hands single-path conditions of a WHERE tree to a callback and removes them, the
 * second ANDs a list of conditions back into one expression.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

public static class LangProcessor
{
    /// <summary>
    /// CompileExpression checks expressions against this fixed model and table rather than one
    /// chosen by the caller.
    /// </summary>
    private const string TestModel = "Northwind";
    private const string TestTable = "Orders";

    public static AqlQuery ParseQuery(string expr)
    {
        var parser = new QueryParser(expr);
        var query = parser.ParseQuery();
        return query;
    }

    public static AeExpression ParseExpression(string expr)
    {
        using var parser = new ExpressionParser(expr);
        var result = parser.ParseExpression();
        return result;
    }

    /// <summary>
    /// Throws CPException when no Adm server is available; the parsed tree is only type-checked and
    /// not returned.
    /// </summary>
    public static void CompileExpression(string expr)
    {
        var adm = JaldaLinContext.GetInstance()?.AdmDbServer;
        if (adm == null)
        {
            throw new CPException("Adm Server is not initialized");
        }

        using var parser = new ExpressionParser(expr);
        var tree = parser.ParseExpression();
        var model = (IQueryMetaProvider)adm.GetDataModelInfo(TestModel);
        var metaObject = model.GetMetaObjectTree(TestTable);

        var interpreter = new NetInterpreter();
        interpreter.Declare(TestTable, metaObject);

        var typeChecker2 = new TypeChecker2();
        typeChecker2.Process(tree, interpreter, false);
    }

    public static AeExpression BuildInterpolatedTree(string expr)
    {
        var parser = new InterpolatedParser(expr);
        var result = parser.ParseInterpolated();
        return result;
    }

    public static AeExpression BuildInterpolatedLiteralTree(string expr)
    {
        var parser = new InterpolatedLiteralParser(expr);
        var result = parser.ParseInterpolated();
        return result;
    }


    public static AqlQuery BuildAndTypeCheckQuery(string queryText, IQueryMetaProvider model)
    {
        var parser = new QueryParser(queryText);
        var query = parser.ParseQuery();

        var checker = new AqlTypeChecker(model);
        checker.Process(query);

        return query;
    }

    public static AqlQuery TypeCheckAqlQuery(AqlQuery query, IQueryMetaProvider model)
    {
        var checker = new AqlTypeChecker(model);
        checker.Process(query);
        return query;
    }

    public static AeExpression BuildAndTypeCheckExpression(string expression)
    {
        var interpreter = new NetInterpreter();
        return interpreter.BuildAndTypeCheckExpressionTree(expression, false);
    }

    /// <summary>
    /// With null meta the expression is checked with no object declared.
    /// </summary>
    public static void TypecheckExpression(AeExpression expression, IMetaObject meta, bool isDefault)
    {
        var interpreter = new NetInterpreter();
        if (meta != null)
        {
            interpreter.Declare(meta.Name, meta, isDefault);
        }

        var typeChecker2 = new TypeChecker2();
        typeChecker2.Process(expression, interpreter, false);
    }

    /// <summary>
    /// Returns what remains after extraction. No paths keeps the expression; one path hands it off
    /// and returns null. With several paths, only a comparison of two paths where one
    /// IsEqualOrAncestorOf the other is handed off, under the second path; AND is split recursively
    /// and other operators stay whole. For x = 1 AND y.z &gt; 2 both sides are handed off and null
    /// results.
    /// </summary>
    public static AeExpression DistributeFilters(AeExpression expression, Action<string, AeExpression, bool> processor)
    {
        var paths = DependencyGenerator.GetDistinctObjectPaths(expression).ToArray();

        switch (paths.Length)
        {
        case 0:
            return expression;
        case 1:
            processor(paths[0].ToString(), expression, false);
            return null; // remove from parent obj
        default:
	        if (expression is not AeBinaryOp { } child)
            {
                return expression;
            }

            if (child.Operator.IsComparison() && paths.Length == 2)
            {
                if (paths[0].IsEqualOrAncestorOf(paths[1]))
                {
                    processor(paths[1].ToString(), expression, true);
                    return null; // remove from parent obj
                }
                
                if (paths[1].IsEqualOrAncestorOf(paths[0]))
                {
	                processor(paths[0].ToString(), expression, true);
	                return null; // remove from parent obj
                }

                // A comparison of two paths on unrelated branches cannot be placed on one node.
                throw new AqlException($"Path {paths[0]} and {paths[1]} cannot be used in comparison expression.");
            }

            if (child.Operator != AeBinaryOpType.And)
            {
                return expression;
            }

            child.Left = DistributeFilters(child.Left, processor);
            child.Right = DistributeFilters(child.Right, processor);

            if (child.Left != null && child.Right != null)
            {
                return child;
            }

            // When one side was removed the other replaces the AND; when both were removed the
            // result is null.
            return child.Left ?? child.Right;
        }
    }

    /// <summary>
    /// An empty list gives null; conditions a, b, c give ((a AND b) AND c).
    /// </summary>
    public static AeExpression GetConditionExpression(IEnumerable<AeExpression> conditions)
    {
        var conditionExpression = conditions.Aggregate((AeExpression)null, (result, condition) => AddCondition(result, condition));
        return conditionExpression;
    }

    private static AeExpression AddCondition(AeExpression result, AeExpression condition)
    {
        if (result != null)
        {
            // The new node is typed Boolean directly so it can be used without another type check
            // pass.
            result = new AeBinaryOp(
                AeBinaryOpType.And,
                Localizable.Strings.@and,
                left: result,
                right: condition)
            {
                DataType = DataType.Boolean,
                NetType = typeof(bool)
            };
            return result;
        }

        return condition;
    }

}
