/*
 * The null keyword. As a final node it renders "field is null"; in rules-engine form it becomes an
 * assignment of a constant whose token is "null".
 */
using Selmerel.Core;
using Newtonsoft.Json;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	public class QbeNull : QbeExpr
	{
		public override AeExpression BuildExpression(AeExpression field)
		{
			var asnOp = AeBinaryOpType.Assign;
			var left = field;
			var right = new AeConstant { Token = "null" };

			return AeBinaryOp.Create(asnOp, left, right);
		}

		public override string BuildWhere(string field, bool isFinal)
		{
			string str = field;

			if (isFinal)
			{
				str += " is ";
			}

			str += "null";
			return str;
		}

		/// <summary>
		/// Accepts any column type.
		/// </summary>
		public override void TypeCheck(DataType dataType)
		{
		}

		public override string ToString()
		{
			return "<QNull>\n";
		}
	}
}
