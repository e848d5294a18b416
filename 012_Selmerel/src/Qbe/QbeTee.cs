using System;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.Oql;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	/// <summary>
	/// The T token, meaning today's date; it is only allowed on DateTime fields.
	/// </summary>
	public class QbeTee : QbeExpr
	{
		public override AeExpression BuildExpression(AeExpression field)
		{
			var identifier = new AeIdentifier("Today");
			return new AeFunction(identifier, Array.Empty<AeExpression>());
		}

		public override string BuildWhere(string field, bool isFinal)
		{
			string str = string.Empty;

			if (isFinal)
			{
				// OQL has no cast; "during today" tests the whole day, from midnight to midnight.
				return field + " during today ";
			}

			// The trailing space comes out in the clause, for example "getdate() ".
			str += "getdate() ";
			return str;
		}

		public override void TypeCheck(DataType dataType)
		{
			if (dataType != DataType.Date)
			{
				throw new OqlTypeCheckingException(Localizable.Messages.typecheckingError.Text);
			}
		}

		public override string ToString()
		{
			return "<QTee>\n";
		}
	}
}
