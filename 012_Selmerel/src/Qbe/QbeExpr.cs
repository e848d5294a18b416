/*
 * Base for QBE tree nodes. Each node renders itself either as a rules-engine expression or as a
 * where-clause string, after TypeCheck has stored the column type in DataType. The isFinal flag
 * tells a node whether it heads a comparison and must emit the field and operator, or is an
 * operand inside one.
 */
using System;
using Selmerel.Core;
using Newtonsoft.Json;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Qbe
{
	public abstract class QbeExpr
	{
		public DataType DataType;

#pragma warning disable 3001, 3003

		public abstract AeExpression BuildExpression(AeExpression field);

		public abstract string BuildWhere(string field, bool isFinal);

		/// <summary>
		/// The top-level entry point renders the node in its final form, so the field name is
		/// included.
		/// </summary>
		public string BuildWhere(string field)
		{
			return BuildWhere(field, true);
		}

		public abstract void TypeCheck(DataType dataType);

		public string GetDataTypeStr()
		{
			return DataType.ToString();
		}

		public string GetOperatorStr(QbeConstants oper)
		{
			return oper.ToString();
		}

		public string GetDbSafeString(object val)
		{
			return Selmerel.Core.Common.GetDatabaseString(val);
		}

		public object CheckAndConvertDataForType(object data, DataType dataType)
		{
			try
			{
				// A null value passes through unconverted.
				if (data == null)
				{
					return null;
				}

				// Booleans get their own parser, and other types go through Convert.ChangeType to
				// the type's system type. Only FormatException is rewrapped as QbeException; other
				// conversion errors propagate unchanged.
				return dataType == DataType.Boolean 
					? CheckAndConvertBoolean(data) 
					: Convert.ChangeType(data, dataType.GetSystemType());
			}
			catch (FormatException ex)
			{
				throw new QbeException(string.Format(Localizable.Messages.CannotConvertP0ToP1.Text, data,
					dataType.ToString()), ex);
			}
		}

		private object CheckAndConvertBoolean(object data)
		{
			var caseInsenitiveCopmaere = JaldaLinContext.CaseInsensitiveComparer;

			if (data is bool)
				return (bool)data;

			var dataString = data as string;

			if (dataString != null)
			{
				// Accepts "true" and "false" in any case, plus "1" and "0". Any other string falls
				// back to Convert.ChangeType, which may throw the FormatException caught by the
				// caller.
				switch (dataString.ToLower())
				{
					case string value when caseInsenitiveCopmaere.Compare(value, bool.TrueString) == 0:
						return true;

					case string value when caseInsenitiveCopmaere.Compare(value, bool.FalseString) == 0:
						return false;

					case "1":
						return true;

					case "0":
						return false;

					default: return Convert.ChangeType(data, typeof(bool));
				}
			}

			return Convert.ChangeType(data, typeof(bool));
		}
	}
}
