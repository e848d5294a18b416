using System;
using System.Linq;
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Transfer.Metadata;

namespace Selmerel.Transfer
{
	class FieldFactory
	{
		/// <summary>
		/// Returns a separate copy of the field so it can be edited without changing the original.
		/// Returns null for a null field or any type not listed below.
		/// </summary>
		public static BaseField CreateField(BaseField field)
		{
			BaseField clonedField;
			// Cases are tested top to bottom and the first match wins. A derived field type must
			// come before its base type, or it would be copied as the base type and lose its own
			// settings.
			switch (field)
			{
				case SqlQueryLayoutField sqlQueryLayoutField:
					clonedField = new SqlQueryLayoutField(sqlQueryLayoutField);
					break;

				case DbLayoutField dbLayoutField:
					clonedField = new DbLayoutField(dbLayoutField);
					break;

				case ExcelLayoutField excelLayoutField:
					clonedField = new ExcelLayoutField(excelLayoutField);
					break;

				case DelimitedLayoutField delimitedLayoutField:
					clonedField = new DelimitedLayoutField(delimitedLayoutField);
					break;

				case FixedLayoutField fixedLayoutField:
					clonedField = new FixedLayoutField(fixedLayoutField);
					break;

				case XmlLayoutField xmlLayoutField:
					clonedField = new XmlLayoutField(xmlLayoutField);
					break;

				case JsonLayoutField jsonLayoutField:
					clonedField = new JsonLayoutField(jsonLayoutField);
					break;

				case AggregateMapperField aggregateMapperField:
					clonedField = new AggregateMapperField(aggregateMapperField);
					break;

				case RecordField recordField:
					clonedField = new RecordField(recordField);
					break;

				case ReportLayoutField _:
					// Report layout fields are copied through XML serialization rather than a copy
					// constructor.
					clonedField = field.CloneWithXmlSerialization(false);
					break;

				default:
					clonedField = null;
					break;
			}

			return clonedField;
		}
	}

	/// <summary>
	/// A debug view class for the BaseField. Creating this class serves two purposes:
	///     1) It hides less important inherited members (such as Expression, ForeignLayoutId etc.)
	///     2) It allows ordering of the inherited properties. All inherited properties are evaluated at the same level,
	/// which is not desirable. This also helps us reorder members and display more important properties first. 
	/// </summary>
	public class BaseFieldDebugView
	{
		//Stop debugger from displaying backing field
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected readonly BaseField BaseField;

		public BaseFieldDebugView(BaseField field)
		{
			// The field is kept as given, so each property below reads its current value when the
			// debugger shows it.
			BaseField = field;
		}

		public string Name => BaseField.Name;

		public DataType DataType => BaseField.DataType;

		public Type FieldDataType => BaseField.FieldDataType;

		public long Length => BaseField.Length;

		public bool AllowsNull => BaseField.AllowsNull;

		public bool IsPrimaryKey => BaseField.IsPrimaryKey;
	}
}
