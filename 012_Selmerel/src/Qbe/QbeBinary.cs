/*
 * Represents a date offset from today, T+n or T-n. Type checking requires T on the left and an
 * integer literal on the right. Both outputs turn the node into day arithmetic on the current
 * date.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	public class QbeBinary : QbeExpr
	{
		public QbeExpr Left;
		public QbeConstants Operator;
		public QbeExpr Right;

		public QbeBinary(QbeConstants oper, QbeExpr left, QbeExpr right)
		{
			Operator = oper;
			this.Left = left;
			this.Right = right;
		}

		public override AeExpression BuildExpression(AeExpression field)
		{
			// Any operator other than MINUS is treated as plus, and only the minus case wraps the
			// day count in a negation.
			var unaryOp = Operator == QbeConstants.MINUS ? AeUnaryOpType.Minus : AeUnaryOpType.Plus;
			var is3DayModifier = unaryOp == AeUnaryOpType.Minus;
			var right = is3DayModifier
				? new AeUnaryOp(unaryOp, Right.BuildExpression(field))
				: Right.BuildExpression(field);

			// Left is never built, because AddDays receives only the signed day count.
			return new AeFunction(new AeIdentifier("AddDays"), right);
		}

		public override string BuildWhere(string field, bool isFinal)
		{
			string str = string.Empty;

			if (isFinal)
			{
				str += field;
				str += " = ";
			}

			// For T-3 with isFinal set, the result is "field = dateadd(day,-3, getdate()) ".
			str += "dateadd(day,";

			if (Operator == QbeConstants.MINUS)
			{
				str += "-";
			}

			str += Right.BuildWhere(field, false);
			str += ", getdate()) ";

			return str;
		}

		public override void TypeCheck(DataType dataType)
		{
			// The node keeps the column type, while the right operand is checked as Integer
			// regardless of it.
			DataType = dataType;
			if (!(Left is QbeTee))
			{
				throw new QbeException("For + or - operators, left operand must be T.");
			}
			else if (!(Right is QbeLiteral))
			{
				throw new QbeException("For + or - operators, right operand must be an integer.");
			}

			Right.TypeCheck(DataType.Integer);

		}

		public override string ToString()
		{
			return "<QBinary : " +
				"Operator : " + GetOperatorStr(Operator) +
				"[" + GetDataTypeStr() + "]" +
				" Left : " + Left.ToString() +
				" Right : " + Right.ToString() +
				">\n";
		}
	}
}
