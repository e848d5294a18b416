/*
 * A comma-separated list of alternatives matched against one field and joined with OR. Items are
 * split into three groups, emitted in this order: plain literals form a single IN clause, literals
 * containing % become pattern matches, and ranges become between tests. Only literals and ranges
 * pass type checking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.Oql;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	public class QbeList : QbeExpr
	{
		/// <summary>
		/// Items are kept in parse order, which decides their order within each group.
		/// </summary>
		public List<QbeExpr> List = new();

		private const string STR_TypecheckError = "typecheck error";

		public override void TypeCheck(DataType dataType)
		{
			this.DataType = dataType;

			// Every item must be a range or a literal. Anything else, such as T or null, fails
			// with OqlTypeCheckingException.
			foreach (QbeExpr expr in List)
			{
				if (expr is QbeRange)
				{
					expr.TypeCheck(dataType);
				}
				else if (!(expr is QbeLiteral))
				{
					throw new OqlTypeCheckingException(STR_TypecheckError);
				}

				expr.TypeCheck(dataType);
			}
		}

		public override AeExpression BuildExpression(AeExpression field)
		{
			// This stays null when there are no plain literals, so the OR chain then starts from
			// the first pattern or range.
			AeInClause inExpr = null;

			foreach (var item in ItemsWithoutRangesAndWildcards)
			{
				if(inExpr == null)
					inExpr = new AeInClause { Left = field, Args = new AeArguments() };

				inExpr.Args.AddArgument(new AeArgument(item.BuildExpression(field))); 
			}

			AeExpression exp = AddExpression(inExpr, inExpr);

			foreach (var expr in List.Where(IsLiteralWithPercentage))
			{
				exp = BuildMatchingFunction(field, exp, expr);
			}

			foreach (var expr in List.OfType<QbeRange>())
			{
				exp = AddExpression(exp,expr.BuildExpression(field));
			}

			return exp;
		}

		private AeExpression BuildMatchingFunction(AeExpression field, AeExpression exp,QbeExpr expr)
		{
			var literal = (QbeLiteral)expr;
			var matchingFunction = GetMatchingFunction(literal.Literal);

			if (matchingFunction == null)
			{
				// This is reached only when % sits inside the text, as in "a%b", which becomes a
				// plain equality.
				exp = AddExpression(exp, AeBinaryOp.Create(AeBinaryOpType.Equal, field, literal.BuildExpression(field)));
			}
			else
			{
				exp = AddExpression(exp, new AeFunction(matchingFunction, field, literal.BuildExpression(field)));
			}

			return exp;
		}

		private AeExpression AddExpression(AeExpression left, AeExpression right)
		{
			// A null left operand means nothing has been accumulated yet, so the right operand
			// starts the chain.
			return left == null 
				? right 
				: AeBinaryOp.Create(AeBinaryOpType.Or, left, right);
		}

		/// <summary>
		/// The names are chosen by where % appears: "%x" returns "EndsWith" and "x%" returns
		/// "StartsWith", and these names are passed as they are.
		/// </summary>
		private string GetMatchingFunction(string literal)
		{
			// Both ends are tested first, so "%abc%" gives Contains rather than EndsWith.
			if (literal.StartsWith("%") && literal.EndsWith("%"))
				return "Contains";

			if (literal.StartsWith("%"))
				return "EndsWith";

			return literal.EndsWith("%") ? "StartsWith" : null;
		}

		/// <summary>
		/// The filter is evaluated again on each enumeration, so it always reflects the current
		/// List.
		/// </summary>
		private IEnumerable<QbeExpr> ItemsWithoutRangesAndWildcards => List.Where(expr => expr is not QbeRange && !IsLiteralWithPercentage(expr));

		public override string BuildWhere(string field, bool isFinal)
		{
			string str = string.Empty;
			bool first = true;

			if (isFinal)
			{
				str += "(";
			}

			// The field name and "in (" are written only before the first plain literal. For F
			// with Integer items 1, 2 and "a%" plus a range from 5 to 7, the output is "(F in
			// (1,2) or F like ... or (F between 5 and 7))".
			foreach (var item in ItemsWithoutRangesAndWildcards)
			{
				if (!first)
				{
					str += ",";
				}
				else
				{
					str += field;
					str += " in (";
				}

				first = false;

				str += item.BuildWhere(field, false);
			}
			
			// first is false here only if an IN list was opened, so this closing parenthesis
			// always matches it.
			if (!first)
			{
				str += ")";
			}

			foreach (var expr in List.Where(IsLiteralWithPercentage))
			{
				if (!first)
				{
					str += " or ";
				}

				// The final form is used so the literal writes its own "field like ..." text.
				str += expr.BuildWhere(field);
				first = false;
			}

			foreach (QbeExpr item in List)
			{
				if (item is QbeRange)
				{
					if (!first)
					{
						str += " or ";
					}

					str += "(";
					str += item.BuildWhere(field);
					str += ")";
					first = false;
				}
			}

			if (isFinal)
			{
				str += ")";
			}
			return str;
		}

		/// <summary>
		/// Matches any literal that has % anywhere, including ones with no matching function.
		/// </summary>
		private static bool IsLiteralWithPercentage(QbeExpr expr)
		{
			return expr is QbeLiteral literal && literal.Literal.IndexOf('%') != -1;
		}

		public override string ToString()
		{
			string str = string.Empty;

			str += "<QList : ";
			str += "[";
			str += GetDataTypeStr();
			str += "]";

			for (int index = 0; index < List.Count; index++)
			{
				if (index != 0)
				{
					str += ",";
				}

				str += List[index].ToString();
			}

			str += ">\n";
			return str;
		}

		public void AddItem(QbeExpr item)
		{
			List.Add(item);
		}
	}
}
