/*
 * A signed operand such as -5, allowed only for integer, real and decimal columns. The sign token
 * is prefixed to the operand's rendering.
 */
using System;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	public class QbeUnary : QbeExpr
	{
		public QbeExpr Operand;
		public QbeConstants Operator;
		public string Token;

		public QbeUnary(QbeConstants oper, string token, QbeExpr operand)
		{
			Operator = oper;
			Operand = operand;
			Token = token;
		}

		public override string ToString()
		{
			StringBuilder sb = new();
			sb.Append("<QUnary : ");
			sb.Append("Operator '" + GetOperatorStr(Operator));
			sb.Append("'");
			sb.Append("[");
			sb.Append(GetDataTypeStr());
			sb.Append("]");
			sb.Append(Operand.ToString());

			return sb.ToString();
		}

		public override void TypeCheck(DataType dataType)
		{
			this.DataType = dataType;

			// Only allow unary operators on numeric data types.
			switch (dataType)
			{
				case DataType.Integer:
				case DataType.Real:
				case DataType.Decimal:
					break;
				default:
					throw new QbeException(String.Format(Localizable.Messages.InvalidDataTypeP0ForUnaryOperatorP1.Text, dataType, Token));
			}
		}

		public override AeExpression BuildExpression(AeExpression field)
		{
			// The token text itself selects the unary operator in the rules-engine form.
			return new AeUnaryOp(this.Token, Operand.BuildExpression(field));
		}

		public override string BuildWhere(string field, bool isFinal)
		{
			// isFinal is ignored and no field name is written, so "-" with literal 5 gives "-5".
			// The enclosing comparison supplies the field.
			return Token + Operand.BuildWhere(field, false);
		}
	}
}
