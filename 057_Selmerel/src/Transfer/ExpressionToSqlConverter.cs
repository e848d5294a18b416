/*
 * Turns a rules-engine expression tree into a SQL expression tree, using a stack that each visitor
 * method reads operand results from and writes its own result to. RunVisitor visits a node and may
 * wrap the result; Build runs the whole tree and returns whatever is left on top. When the
 * provider stores booleans as integers and the caller needs a boolean result, boolean functions,
 * comparisons and unary operators are rewritten into integer comparisons. Functions are rendered
 * straight to SQL text, either through the provider's function map or the PushdownSql format
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

internal class ExpressionToSqlConverter : AeVisitorBase
{
	/// <summary>
	/// Holds partial results; each visitor pops its operands (last operand first) and pushes one
	/// result.
	/// </summary>
	protected readonly Stack<SqlExpression> Stack = new();
	public ExpressionToSqlConverter(DatabaseInfo dbInfo, bool mustReturnBoolean)
	{
		DbInfo = dbInfo;
		MustReturnBoolean = mustReturnBoolean;
	}

	protected bool MustReturnBoolean { get; private set; }
	/// <summary>
	/// True only when the provider stores booleans as integers and the caller asked for a
	/// boolean-valued expression.
	/// </summary>
	protected bool ReturningBoolean => Provider.BooleanIsInteger && MustReturnBoolean;

	private DatabaseInfo DbInfo { get; }
	private SqlExpression Result => Stack.Peek();
	private IDbProvider Provider => DbInfo?.GetProvider();

	/// <summary>
	/// The result is read with Peek, so it stays on the stack, and the stack is not cleared between
	/// calls.
	/// </summary>
	public SqlExpression Build(AeExpression expression)
	{
		Process(expression);
		return Result;
	}

	protected override void RunVisitor(AlBase expr)
	{
		expr.Accept(this);

		// A boolean function returns an integer on such providers, so it becomes "f(...) = 1" to
		// yield a true condition.
		if (!ReturningBoolean || expr is not AeFunction || expr.DataType != DataType.Boolean) return;

		// Need to convert a bool function to an equal comparison with 1
		var left = Stack.Pop();
		Stack.Push(FunctionToEqualComparison(left, expr));
	}

	/// <summary>
	/// Non-function expressions are returned unchanged, which lets And/Or callers pass either side
	/// in.
	/// </summary>
	private SqlExpression FunctionToEqualComparison(SqlExpression sql, AlBase expr)
	{
		if (expr is not AeFunction) return sql;

		return new SqlBinaryOperator
		{
			Left = sql,
			Operator = SqlBinaryOperatorType.Equal,
			Right = new SqlConstant { DataType = DataType.Integer, Value = 1 }
		};
	}

	public override void Constant(AeConstant node)
	{
		switch (node.DataType)
		{
			case DataType.String:
				// Escaped quotes become plain quotes, e.g. a\"b becomes a"b; a null string stays
				// null.
				Stack.Push(new SqlConstant(((string)node.Value)?.Replace(@"\""", @""""), DataType.Unknown));
				break;

			case DataType.Boolean when Provider.PushdownInfo.ChangeBooleanConstantsToInteger:
				Stack.Push(
					new SqlConstant((node.Value = node.Value is null ? null : (bool)node.Value ? 1 : 0), DataType.Unknown)
				);
				break;

			default:
				Stack.Push(new SqlConstant { DataType = node.DataType, Value = node.Value });
				break;
		}
	}

	public override void Identifier(AeIdentifier node)
	{
		// Connection and record-definition identifiers push nothing, so a parent expecting an
		// operand from them finds none.
		if (node.ObjectType == RuleObjectType.Connection) return;

		if (node.MemberType == MemberType.RecordDefinition) return;

		Stack.Push(new SqlColumn(node.Token));
	}


	public override void Function(AeFunction node)
	{
		var originalArgs = new List<string>();
		// Arguments are popped in reverse and inserted at the front, which restores source order
		// before each is rendered to SQL text.
		for (int i = 0; i < node.Args.Nodes.Count; i++)
		{
			var item = Stack.Pop();
			originalArgs.Insert(0, DbInfo.CreateSqlCodeGenerator(item).GenerateSql());
		}

		string sql;

		if (node.Function.Name == "PushdownSql")
		{
			var text = originalArgs[0];
			// The first argument is a rendered string literal: the outer quotes are removed and
			// doubled quotes unescaped, e.g. 'a''b' becomes a'b, which then serves as a format
			// string for the rest.
			text = text.Length >= 2 ? text.Substring(1, originalArgs[0].Length - 2).Replace("''", "'") : text;
			var sqlArgs = originalArgs.GetRange(1, originalArgs.Count - 1);
			sql = string.Format(text, sqlArgs.Select(item => item).ToArray());
		}
		else
		{
			var map = Provider.GetFunctionMap(node.Left.Token, node.Args.Nodes.Cast<AeArgument>().Select(item => item.Value.NetType).ToArray());

			if (map == null)
				throw new TransferException(string.Format(
					Localizable.Messages.FunctionP0CannotBeMappedToACorrespondingSQLFunction.Text,
					node.Left.Token));

			// Variable-length maps get every argument joined into the one placeholder, e.g. x and
			// y give "x,y" for {0}; fixed maps get one placeholder per argument.
			sql = map.IsVariableLength
				? string.Format(map.FormatString, originalArgs.ToDelimitedString(","))
				: string.Format(map.FormatString, originalArgs.Cast<object>().ToArray());
		}

		var sqlFunction = new SqlSnippetExpression { Text = sql };

		Stack.Push(sqlFunction);
	}

	public override void Between(AeBetween aqlBetween)
	{
		// Operands come off in reverse: upper bound, lower bound, then the tested expression.
		var toExpression = Stack.Pop();
		var fromExpression = Stack.Pop();
		var expression = Stack.Pop();

		var sqlBetween = new SqlBetween
		{
			Expression = expression,
			From = fromExpression,
			To = toExpression,
			IsNot = aqlBetween.IsNot
		};

		Stack.Push(sqlBetween);
	}

	public override void BinaryOP(AeBinaryOp node)
	{
		var right = Stack.Pop();
		var left = Stack.Pop();
		var binary = new SqlBinaryOperator
		{
			Left = left,
			Right = right,
			Operator = SqlExpressionWriter.GetSqlOperator(node.Operator, node.Token)
		};

		// Comparing to a null constant uses IS / IS NOT, since = NULL is never true in SQL.
		if (right is SqlConstant { Value: null })
		{
			binary.Operator = binary.Operator switch
			{
				SqlBinaryOperatorType.Equal => SqlBinaryOperatorType.Is,
				SqlBinaryOperatorType.NotEqual => SqlBinaryOperatorType.IsNot,
				_ => binary.Operator
			};
		}
		else if (ReturningBoolean)
		{
			// This path pushes its own result and returns, so the string concatenation check below
			// is skipped.
			ProcessBooleanIsInteger();
			return;
		}

		void ProcessBooleanIsInteger()
		{
			if (node.DataType != DataType.Boolean)
			{
				Stack.Push(binary);
				return;
			}

			if (node.Operator is AeBinaryOpType.And or AeBinaryOpType.Or)
			{
				binary.Left = FunctionToEqualComparison(left, node.Left);
				binary.Right = FunctionToEqualComparison(right, node.Right);
			}
			else if (binary.Operator is SqlBinaryOperatorType.Equal or SqlBinaryOperatorType.NotEqual)
			{
				// A boolean constant compared with a boolean function is turned into 1 or 0 so
				// both sides are integers.
				if (node.Left is AeFunction { DataType: DataType.Boolean } && node.Right is AeConstant { DataType: DataType.Boolean, Value: bool value })
				{
					binary.Right = new SqlConstant { DataType = DataType.Integer, Value = value ? 1 : 0 };
				}
				else if (node.Right is AeFunction { DataType: DataType.Boolean } && node.Left is AeConstant { DataType: DataType.Boolean, Value: bool value2 })
				{
					binary.Left = new SqlConstant { DataType = DataType.Integer, Value = value2 ? 1 : 0 };
				}
			}

			Stack.Push(binary);
		}

		// Plus with a string on either side means concatenation, e.g. 'a' + x.
		if (node.Operator == AeBinaryOpType.Plus)
		{
			if (node.Left.DataType == DataType.String || node.Right.DataType == DataType.String)
				binary.Operator = SqlBinaryOperatorType.Concatenate;
		}

		Stack.Push(binary);
	}

	public override void UnaryOp(AeUnaryOp node)
	{
		var operand = Stack.Pop();

		if (ReturningBoolean && node.DataType == DataType.Boolean)
		{
			ProcessBooleanAsInteger();
			return;
		}

		void ProcessBooleanAsInteger()
		{
			// A function operand becomes "f <> 1"; a false constant becomes the always-true 0 = 0,
			// a true constant the always-false 1 = 0, and an identifier also 1 = 0.
			switch (node.Operand)
			{
				case AeFunction:
					var binary = new SqlBinaryOperator
					{
						Left = operand,
						Operator = SqlBinaryOperatorType.NotEqual,
						Right = new SqlConstant { DataType = DataType.Integer, Value = 1 }
					};
					Stack.Push(binary);
					break;

				case AeConstant cons:
					if (!(bool)cons.Value)
					{
						Stack.Push(new SqlBinaryOperator
						{
							Left = new SqlConstant { DataType = DataType.Integer, Value = 0 },
							Operator = SqlBinaryOperatorType.Equal,
							Right = new SqlConstant { DataType = DataType.Integer, Value = 0 }
						});
					}
					else
					{
						Stack.Push(new SqlBinaryOperator
						{
							Left = new SqlConstant { DataType = DataType.Integer, Value = 1 },
							Operator = SqlBinaryOperatorType.Equal,
							Right = new SqlConstant { DataType = DataType.Integer, Value = 0 }
						});
					}

					break;

				case AeIdentifier:
					Stack.Push(new SqlBinaryOperator
					{
						Left = new SqlConstant { DataType = DataType.Integer, Value = 1 },
						Operator = SqlBinaryOperatorType.Equal,
						Right = new SqlConstant { DataType = DataType.Integer, Value = 0 }
					});
					break;
			}
		}

		Stack.Push(new SqlUnaryOperator
		{
			Operator = SqlExpressionWriter.GetSqlOperator(node.Operator),
			Expression = operand
		});
	}

	public override void Parentheses(AeParentheses tree)
	{
		Stack.Push(
			new SqlParantheses
			{
				Expression = Stack.Pop()
			});
	}

	public override void InClause(AeInClause inClause)
	{
		var list = new List<SqlExpression>();
		// Items are popped in reverse and inserted at the front to keep source order; the tested
		// expression lies beneath them.
		for (int i = 0; i < inClause.Args.Nodes.Count; i++)
		{
			list.Insert(0, Stack.Pop());
		}

		var left = Stack.Pop();
		var inList = new SqlInList { DataType = inClause.Left.DataType };
		inList.InItems.AddRange(list);

		var binaryOperator = new SqlBinaryOperator
		{
			Left = left,
			Operator = inClause.IsNot ? SqlBinaryOperatorType.NotIn : SqlBinaryOperatorType.In,
			Right = inList
		};

		Stack.Push(binaryOperator);
	}
}
