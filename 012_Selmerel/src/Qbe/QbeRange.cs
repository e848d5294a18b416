/*
 * An inclusive range between two bounds, type-checked against the column type. It renders as field
 * >= from and field <= to inside parentheses, or as a between clause.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	public class QbeRange : QbeExpr
	{
		public QbeRange(QbeExpr from, QbeExpr to)
		{
			this.From = from;
			this.To = to;
		}

		public QbeExpr From;
		public QbeExpr To;

		public override AeExpression BuildExpression(AeExpression field)
		{
			var left = AeBinaryOp.Create(AeBinaryOpType.GreaterThanOrEqual, field, From.BuildExpression(field));
			var right = AeBinaryOp.Create(AeBinaryOpType.LessThanOrEqual, field, To.BuildExpression(field));

			return new AeParentheses(AeBinaryOp.Create(AeBinaryOpType.And, left, right));
		}

		public override string BuildWhere(string field, bool isFinal)
		{
			// isFinal is ignored and the bounds are rendered as operands, so Integer bounds 5 and
			// 7 on F give "F between 5 and 7".
			string result = field + " between ";

			result += From.BuildWhere(field, false);
			result += " and ";
			result += To.BuildWhere(field, false);

			return result;
		}

		public override void TypeCheck(DataType dataType)
		{
			DataType = dataType;
			// Both bounds are checked against the same column type, so a conversion failure in
			// either one rejects the range.
			From.TypeCheck(dataType);
			To.TypeCheck(dataType);
		}

		public override string ToString()
		{
			return "<QRange : " +
				"From " +
				"[" + GetDataTypeStr() + "]" +
				From.ToString() +
				" To  : " + To.ToString() +
				">\n";
		}
	}
}
