/*
 * A comparison such as >, <= or != applied to one operand. Token holds the operator text as
 * written and is passed unchanged to both outputs.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	public class QbeSingle : QbeExpr
	{
		public QbeExpr Operand;
		public QbeConstants Operator;
		public string Token;

		public QbeSingle(QbeConstants oper, string token, QbeExpr operand)
		{
			Operator = oper;
			Operand = operand;
			Token = token;
		}

		public override AeExpression BuildExpression(AeExpression field)
		{
			var left = field;
			var right = Operand.BuildExpression(field);

			// The operator is chosen from the token text rather than from Operator.
			return AeBinaryOp.Create(Token, left, right);
		}

		public override string BuildWhere(string field, bool isFinal)
		{
			string str = field;

			str += " ";

			// A null operand becomes "is null" or "is not null" instead of using the token, so "F
			// != null" gives "F is not null".
			if (Operand is QbeNull)
			{
				str += "is";

				if (IsOperatorNotEqualTo)
				{
					str += " not";
				}

				str += " null";
			}
			else
			{
				str += Token;
				str += " ";
				str += Operand.BuildWhere(field, false);
			}

			return str;
		}

		/// <summary>
		/// "&lt;&gt;" counts as not-equal whatever the operator kind, while "!=" counts only under
		/// COMPARISON.
		/// </summary>
		private bool IsOperatorNotEqualTo => 
			(Operator == QbeConstants.COMPARISON && Token == "!=") || Token == "<>";

		public override void TypeCheck(DataType dataType)
		{
			DataType = dataType;
			// Only literal, T, null or unary operands are accepted.
			if (!(Operand is QbeLiteral || Operand is QbeTee ||
				Operand is QbeNull || Operand is QbeUnary))
			{
				throw new QbeException(string.Format(
					Localizable.Messages.InternalQbeError_InvalidNodeP0.Text,
					Operand.GetType().Name));
			}

			Operand.TypeCheck(dataType);
		}

		public override string ToString()
		{
			return "<QSingle Operator '" + GetOperatorStr(Operator) +
				"' " + "[" + GetDataTypeStr() + "]" +
				Operand.ToString() + ">\n";
		}
	}
}
