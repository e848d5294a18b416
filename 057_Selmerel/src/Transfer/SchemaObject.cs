/*
 * Schema model that ElementBuilder fills from sample documents. Element and SchemaAttribute each
 * carry a DataTypeBuilder that widens an inferred type as sample values arrive, and Element also
 * counts its occurrences per parent instance. An explicitly set DataType wins; while it is
 * Unknown, the getter falls back to the builder's current inference.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class SchemaObject : NamedBase
	{
		private DataType _DataType;

		public DataType DataType
		{
			get
			{
				if (_DataType == DataType.Unknown)
				{
					return TypeBuilder.DataType;
				}

				return _DataType;
			}
			set
			{
				_DataType = value;
			}
		}

		public DataTypeBuilder TypeBuilder = new DataTypeBuilder();

		public void UpdateDataType(string data)
		{
			TypeBuilder.UpdateDateType(data);
		}
	}

	internal class Element : SchemaObject
	{
		public bool HasText;

		public string LocalName;

		/// <summary>
		/// MaxOccurs starts at 1 and only grows through ResetObjectOccurs; the ThisObject counters
		/// count occurrences inside the parent instance being read.
		/// </summary>
		public int MaxOccurs = 1;

		public int MaxOccursThisObject;

		public int MinOccurs;

		public int MinOccursThisObject;

		public string namespaceUri;

		public string Prefix;

		public AttributeList Attributes
		{
			get;
		} = new AttributeList();


		public ElementList Children
		{
			get;
		} = new ElementList();


		public Element()
		{
		}

		public Element(string name, string prefix, string namespaceUri)
		{
			LocalName = name;
			Prefix = prefix;
			this.namespaceUri = namespaceUri;
			// Name is the qualified form: prefix "x" and name "item" give "x:item", matching
			// XmlReader.Name.
			if (!string.IsNullOrEmpty(prefix))
			{
				Name = prefix + ":" + name;
			}
			else
			{
				Name = name;
			}
		}

		/// <summary>
		/// Called after each parent instance: with MaxOccurs 1 and three occurrences this time,
		/// MaxOccurs becomes 3 and both counters return to 0.
		/// </summary>
		public void ResetObjectOccurs()
		{
			MinOccurs = Math.Min(MinOccurs, MinOccursThisObject);
			MaxOccurs = Math.Max(MaxOccurs, MaxOccursThisObject);
			MaxOccursThisObject = 0;
			MinOccursThisObject = 0;
		}

		public void IncrementMinMaxOccurs()
		{
			MinOccursThisObject++;
			MaxOccursThisObject++;
		}
	}

	internal class SchemaAttribute : SchemaObject
	{
		public string LastValue => TypeBuilder.LastValue;

		public SchemaAttribute()
		{
		}

		public SchemaAttribute(string name, string value)
		{
			Name = name;

			TypeBuilder.UpdateDateType(value);
		}
	}

	internal class DataTypeBuilder
	{
		public DataType DataType;

		public string LastValue;

		private const string _dateStandardFormat = "yyyy-MM-dd";

		/// <summary>
		/// The type only widens. Unknown takes the first non-blank sample's type; Integer then Real
		/// gives Real; Real stays Real on Integer; any other mix becomes String, which is final.
		/// Samples "5", "2.5", "true" go Integer, Real, String. Blank values update LastValue only.
		/// </summary>
		public void UpdateDateType(string data)
		{
			LastValue = data;
			if (DataType == DataType.String)
				return;

			if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(data.Trim()))
				return;

			DataType NewType = GetDataType(data);

			if (NewType == DataType)
				return;

			if (DataType == DataType.Unknown)
			{
				DataType = NewType;
				return;
			}

			if (DataType == DataType.Integer)
			{
				if (NewType == DataType.Real)
				{
					DataType = DataType.Real;
					return;
				}
				else
					NewType = DataType.String;
			}

			if (DataType == DataType.Real)
			{
				if (NewType != DataType.Integer)
					DataType = DataType.String;
				return;
			}

			DataType = DataType.String;
		}

		/// <summary>
		/// The checks run in the order Integer, Real, Boolean, Date, so "5" is Integer even though
		/// it also parses as Real. Integer and Real use the current culture, and dates must match
		/// yyyy-MM-dd exactly.
		/// </summary>
		public DataType GetDataType(string data)
		{
			if (IsValueValidForDataType(data, DataType.Integer))
			{
				return DataType.Integer;
			}

			if (IsValueValidForDataType(data, DataType.Real))
			{
				return DataType.Real;
			}

			if (IsValueValidForDataType(data, DataType.Boolean))
			{
				return DataType.Boolean;
			}

			if (IsValueValidForDataType(data, DataType.Date))
			{
				return DataType.Date;
			}

			return DataType.String;
		}

		public bool IsValueValidForDataType(string data, DataType dataType)
		{
			switch (dataType)
			{
				case DataType.Integer:
					return long.TryParse(data, out _);

				case DataType.Real:
					return double.TryParse(data, out _);

				case DataType.Date:
					return DateTime.TryParseExact(data,
						_dateStandardFormat,
						new System.Globalization.CultureInfo("EN-us"),
						System.Globalization.DateTimeStyles.AssumeLocal, out _);

				case DataType.Boolean:
					return bool.TryParse(data, out _);

				case DataType.String:
					return true;
			}

			// A DataType without a case here, such as Unknown, is never valid.
			return false;
		}
	}

	internal class ElementList : NamedObjectList<Element>
	{
	}

	internal class AttributeList : NamedObjectList<SchemaAttribute>
	{
	}

}
