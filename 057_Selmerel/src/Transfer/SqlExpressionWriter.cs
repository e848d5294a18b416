/*
 * Rewrites an expression, parsed from text in the constructor, so it can run in the database:
 * functions become SQL snippets built from the source's provider function map, boolean constants
 * become integers 1 or 0, and identifiers become null. It also supplies the static operator
 * mappings ExpressionToSqlConverter uses for binary and unary operators.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class SqlExpressionWriter : AeRewriterBase
{
	private readonly string Path;
	private readonly FlowDocumentItemAction Source;

	public SqlExpressionWriter(string expression, string path, FlowDocumentItemAction source)
	{
		Source = source;
		Path = path;
		var expr = LangProcessor.ParseExpression(expression);
		Process(expr);
	}

	public override AeExpression Function(AeFunction node)
	{
		// The map is looked up by function name and declared parameter types; with no match the
		// function cannot run in SQL and the path is put in the error.
		var map = CommonPushdownMethods.GetDbInfo(Source)
			.GetProvider()
			.GetFunctionMap(
				node.Function.Name,
				node.Function.Parameters.Select(item => item.Type)
					.ToArray()
			);

		if (map == null)
			throw new TransferException(
				$"{Path} Function {node.Function.Name} cannot be pushed down.");

		var args = node.Args.Nodes.Select(item => item.Expression).ToArray();
		string text = GetText(map, args);
		return new AeSnippet(text);
	}

	public override AeExpression Constant(AeConstant node)
	{
		if (node.DataType == DataType.Boolean)
		{
			// Booleans become 1 or 0 with an integer type, for providers without a boolean type.
			var constant = new AeConstant { Value = (bool)node.Value == true ? 1 : 0 };
			constant.DataType = DataType.Integer;
			return constant;
		}

		return base.Constant(node);
	}

	private static string GetText(FunctionMap func, string[] args)
	{
		// The array is sized to the map's parameter count, so missing trailing arguments stay null
		// and format as empty text, e.g. ParamCount 3 with two args leaves {2} empty.
		var arguments = new object[func.ParamCount];
		for (int i = 0; i < args.Length; i++)
		{
			arguments[i] = args[i];
		}

		return string.Format(func.FormatString, arguments);
	}

	protected override AeExpression RunVisitor(AeExpression expr)
	{
		return expr.Accept(this);
	}

	public override AeExpression Identifier(AeIdentifier node)
	{
		return null;
	}

	/// <summary>
	/// The token argument plays no part in the mapping; an operator with no SQL counterpart throws.
	/// </summary>
	public static SqlBinaryOperatorType GetSqlOperator(AeBinaryOpType oper, string token)
	{
		return oper switch
		{
			AeBinaryOpType.Plus => SqlBinaryOperatorType.Plus,
			AeBinaryOpType.Minus => SqlBinaryOperatorType.Minus,
			AeBinaryOpType.Multiply => SqlBinaryOperatorType.Multiply,
			AeBinaryOpType.Divide => SqlBinaryOperatorType.Divide,
			AeBinaryOpType.Modulo => SqlBinaryOperatorType.Modulo,
			AeBinaryOpType.Equal => SqlBinaryOperatorType.Equal,
			AeBinaryOpType.NotEqual => SqlBinaryOperatorType.NotEqual,
			AeBinaryOpType.LessThanOrEqual => SqlBinaryOperatorType.LessThanOrEqual,
			AeBinaryOpType.GreaterThanOrEqual => SqlBinaryOperatorType.GreaterThanEqual,
			AeBinaryOpType.LessThan => SqlBinaryOperatorType.LessThan,
			AeBinaryOpType.GreaterThan => SqlBinaryOperatorType.GreaterThan,
			AeBinaryOpType.NotLessThanEqual => SqlBinaryOperatorType.NotLessThanEqual,
			AeBinaryOpType.NotGreaterThan => SqlBinaryOperatorType.LessThanOrEqual,
			AeBinaryOpType.And => SqlBinaryOperatorType.And,
			AeBinaryOpType.Or => SqlBinaryOperatorType.Or,
			AeBinaryOpType.Is => SqlBinaryOperatorType.Is,
			AeBinaryOpType.IsNot => SqlBinaryOperatorType.IsNot,
			_ => throw new ArgumentOutOfRangeException("oper", oper, null)
		};
	}

	public static SqlUnaryOperatorType GetSqlOperator(AeUnaryOpType oper)
	{
		return oper switch
		{
			AeUnaryOpType.Minus => SqlUnaryOperatorType.Minus,
			AeUnaryOpType.Not => SqlUnaryOperatorType.Not,
			AeUnaryOpType.Plus => SqlUnaryOperatorType.Plus,
			_ => throw new ArgumentOutOfRangeException("oper", oper, null)
		};
	}
}
