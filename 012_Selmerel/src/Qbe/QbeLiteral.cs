using System;
using Selmerel.Core;
using Newtonsoft.Json;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	/// <summary>
	/// A literal value in a QBE expression, optionally chained to a preceding literal through
	/// Expression so that Literal joins the pieces. TypeCheck records the column type and checks
	/// that the text converts to it. The rendering methods then use that type to decide conversion
	/// and quoting.
	/// </summary>
	public class QbeLiteral : QbeExpr
	{
		private readonly string _Literal;
		public QbeExpr Expression;
	
		public QbeLiteral(QbeExpr expression, string literal)
		{
			Expression = expression;
			_Literal = RemoveExtraCharacters(literal);
		}

		public QbeLiteral(string literal)
		{
			_Literal = RemoveExtraCharacters(literal);
		}

		public string Literal
		{
			get
			{
				string str;

				if (Expression != null)
				{
					// The cast requires the chained node to be a QbeLiteral. Recursion joins the
					// pieces from the start, so a predecessor "ab" followed by "c" gives "abc".
					str = ((QbeLiteral)Expression).Literal + _Literal;
				}
				else
				{
					str = _Literal;
				}

				return str;
			}
		}

		public override AeExpression BuildExpression(AeExpression field)
		{
			var literal = new AeConstant();
			literal.DataType = DataType;
			literal.Value = Literal;
			// Token property must not be null or empty when building a constant.
			// literal.BuildExpression outputs Token in most of the grammars, using this string to build mapping functions.  
			literal.Token = DataType is DataType.String or DataType.Date ? 
								"\"" + Literal + "\"" : 
								Literal;
			return literal;
		}

		public override string BuildWhere(string field, bool isFinal)
		{
			string literal = Literal;
			string str = string.Empty;

			if (isFinal)
			{
				str = field;
				// A % in a top-level literal switches to like, and the raw text goes to
				// GetDbSafeString without type conversion.
				if (literal.IndexOf('%') == -1)
				{
					str += " = ";
					str += GetLiteralDbString(literal);
				}
				else
				{
					str += " like ";
					str += GetDbSafeString(literal);
				}
			}
			else
			{
				str += GetLiteralDbString(literal);
			}

			return str;
		}

		private string GetLiteralDbString(string strLiteral)
		{
			// Only string, date and boolean values are converted and passed through
			// GetDbSafeString. Numbers are emitted as typed.
			if (this.DataType == DataType.String || this.DataType == DataType.Date || DataType == DataType.Boolean)
			{
				var data = CheckAndConvertDataForType(strLiteral, DataType);

				return GetDbSafeString(data);
			}
			return strLiteral;
		}
		
		public override void TypeCheck(DataType dataType)
		{
			DataType = dataType;
			CheckAndConvertDataForType(Literal, dataType);

			Expression?.TypeCheck(dataType);
		}

		private string RemoveExtraCharacters(string literal)
		{
			var lit = literal;

			// A literal starting with a doubled separator, such as ",,x", becomes that single
			// character, and the rest of the text is dropped.
			if (literal.IndexOf(",,", JaldaLinContext.CaseSensitiveStringComparison) == 0)
			{
				lit = ",";
			}
			else if (literal.IndexOf("::", JaldaLinContext.CaseSensitiveStringComparison) == 0)
			{
				lit = ":";
			}
			else if (literal.IndexOf(";;", JaldaLinContext.CaseSensitiveStringComparison) == 0)
			{
				lit = ";";
			}

			return lit;
		}

		public override string ToString()
		{
			// Shows only this piece, not the chained predecessor.
			return "<QLiteral : " +
				"[" + GetDataTypeStr() + "]" +
				this._Literal +
				">\n";
		}
	}
}
