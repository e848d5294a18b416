/*
 * Describes a user-defined data type: its database type, length limits, spreadsheet column limits,
 * initial value and picture are XML attributes. StaticLookup carries no XmlAttribute, so it
 * serializes as a nested element, and it starts as an empty lookup.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Core
{
	/// <summary>
	/// A user-defined data type.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{Name}")]
	public class CPUDT
	{
	
		[XmlAttribute]
		public DataType DataType;

		[XmlAttribute]
		public string DBMSTypeCode;

		[XmlAttribute]
		public string DBMSTypeName;

		[XmlAttribute]
		public string Description;

		[XmlAttribute]
		public int ID;

		[XmlAttribute]
		public string InitialValue;

		[XmlAttribute]
		public int MaxLength;

		[XmlAttribute]
		public int MaxSpreadColWidth;

		[XmlAttribute]
		public int MinLength;

		[XmlAttribute]
		public int MinSpreadColWidth;

		[XmlAttribute]
		public string Name;

		[XmlAttribute]
		public string Picture;

		public CPStaticLookup StaticLookup =  new CPStaticLookup();

		[XmlAttribute]
		public string SpreadColTitle;


	}
}
