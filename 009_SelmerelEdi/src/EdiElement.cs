/*
 * Defines a dictionary element and its list. An element is read from and written to a
 * pipe-delimited text form: one header line of ID, name, dialect type, required flag, DataType,
 * min and max length and pattern, then one ID|Definition line per code until the reader ends.
 * After loading, PerformPostLoad maps the dialect type name to the provider's type, setting
 * DataType, implied decimals and the system type, and converts the min and max values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {Name} EdiType={Type}, Required={IsRequired}")]
	public class EdiElement : EdiBase
	{
		[XmlAttribute]
		public string EdiDataType;

		[XmlAttribute]
		public bool IsRequired;

		[XmlAttribute]
		public int MaxLength;

		[XmlAttribute]
		public string MaxValue;

		[XmlIgnore]
		public object MaxValueConverted;

		[XmlAttribute]
		public int MinLength;

		public string MinValue;

		[XmlIgnore]
		public object MinValueConverted;

		[XmlAttribute]
		public string TestDataPattern;

		[XmlAttribute]
		public int X12ElementReferenceNumber;

		public readonly EdiCodeList Codes = new EdiCodeList();

		[NonSerialized]
		private Type _type;

		public EdiElement()
		{
		}

		public EdiElement(TextReader reader)
		{
			string line = reader.ReadLine();
			if (string.IsNullOrWhiteSpace(line))
			{
				return;
			}

			// Needs at least eight fields; field 4 must be a DataType member name, as Serialize
			// writes it, and fields 5 and 6 must be integers or conversion throws.
			string[] fields = line.Split('|');


			ID = fields[0];
			Name = fields[1];
			EdiDataType = fields[2];
			IsRequired = fields[3] == "1";
			DataType = (DataType)Enum.Parse(typeof(DataType), fields[4]);
			MinLength = Convert.ToInt32(fields[5]);
			MaxLength = Convert.ToInt32(fields[6]);
			Pattern = fields[7];

			// Every remaining line of the reader becomes a code, so the reader must hold only this
			// element.
			while ((line = reader.ReadLine()) != null)
			{
				AddCode(line);
			}
		}

		[XmlAttribute]
		public DataType DataType { get; set; }

		[XmlAttribute]
		public string Pattern { get; set; }

		[XmlAttribute]
		public string CobolPicture { get; set; }

		[XmlIgnore]
		public Type Type
		{
			// The system type is computed from DataType once and cached; changing DataType later
			// leaves the cached value, which is why PerformPostLoad sets Type explicitly.
			get => _type ?? (_type = DataType.GetSystemType());
			set => _type = value;
		}

		[XmlAttribute]
		public string Format { get; set; }

		[XmlAttribute]
		public int ImpliedDecimalPlaces { get; set; }

		private void AddCode(string line)
		{
			// Needs a pipe in the line for fields[1]; any text after a second pipe is not kept in
			// the definition.
			string[] fields = line.Split('|');
			var code = new EdiCode {ID = fields[0], Definition = fields[1]};
			Codes.Add(code);
		}

		public override void Serialize(TextWriter writer, int level)
		{
			var values = new List<object>
			{
				ID,
				Name,
				EdiDataType,
				IsRequired ? 1 : 0,
				DataType,
				MinLength,
				MaxLength,
				Pattern
			};

			var sb = new StringBuilder();
			sb.Append(values.ToDelimitedString("|"));
			writer.WriteLine(sb.ToString());

			foreach (EdiCode code in Codes)
			{
				sb.Clear();
				sb.Append(code.ID);
				sb.Append("|");
				sb.Append(code.Definition);
				writer.WriteLine(sb.ToString());
			}
		}

		public override void PerformPostLoad(IEdiDialectProvider provider)
		{
			// Without a matching dialect type, the element keeps the DataType read from its own
			// data and nothing is converted.
			if (string.IsNullOrWhiteSpace(EdiDataType) || !provider.DataTypes.Contains(EdiDataType))
			{
				return;
			}

			EdiType item = provider.DataTypes[EdiDataType];
			DataType = item.DataType;
			ImpliedDecimalPlaces = item.ImpliedDecimalPlaces;
			Type = DataType.GetSystemType();

			Type systemType;

			systemType = DataType.GetSystemType();

			// A bound is converted only when non-blank and valid for the new system type;
			// otherwise its converted field keeps its earlier value.
			if (!string.IsNullOrWhiteSpace(MinValue) && ValueConverter.IsValueValidForType(MinValue, systemType, false))
			{
				provider.TryConvert(this, MinValue, out MinValueConverted);
			}

			systemType = DataType.GetSystemType();

			if (!string.IsNullOrWhiteSpace(MaxValue) && ValueConverter.IsValueValidForType(MaxValue, systemType, false))
			{
				provider.TryConvert(this, MaxValue, out MaxValueConverted);
			}
		}
	}

	[Serializable]
	public class EdiElementList : NamedObjectList<EdiElement>
	{
		private readonly Dictionary<string, EdiElement> _TypeHash = new Dictionary<string, EdiElement>();

		protected override void OnInsert(int index, object value)
		{
			var element = (EdiElement)value;
			base.OnInsert(index, value);
		}

		public bool GetForType(string typeName, out EdiElement result)
		{
			return _TypeHash.TryGetValue(typeName, out result);
		}

		/// <summary>
		/// The element whose ID is the given one, else the one of that name, else null.
		/// </summary>
		public EdiElement GetForID(string id)
		{
			return this.FirstOrDefault(item => item.ID == id) ?? GetValueOrDefault(id);
		}
	}
}
