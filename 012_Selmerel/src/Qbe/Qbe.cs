/*
 * Parses a query-by-example expression into a QbeExpr tree, type-checks it against the column's
 * DataType, then renders an OQL where clause or only validates.
 */
using Selmerel.Core;

namespace Selmerel.Qbe
{
	public class Qbe
	{
		public static string BuildOqlWhere(string fieldName, DataType dataType, string qbeExpression)
		{
			QbeTreeBuilder builder = new();
			QbeExpr expr = builder.BuildQbeDom(qbeExpression);

			// TypeCheck must come before BuildWhere, because it stores the DataType that literals
			// later use to choose conversion and quoting.
			expr.TypeCheck(dataType);
			string where = expr.BuildWhere(fieldName);

			return where;
		}

		public static void CheckQbeValue(DataType dataType, string qbeExpression)
		{
			QbeTreeBuilder builder = new();
			QbeExpr expr = builder.BuildQbeDom(qbeExpression);

			expr.TypeCheck(dataType);
		}
	}
}
