/*
 * Holds the code and description rows of a fixed lookup for a user-defined type. Rows serialize as
 * LookupRow elements, and the header and width lists are left out of the XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Core
{
	/// <summary>
	/// Represents a table with description field and a value field. It is used in drop-down lists.
	/// </summary>
	[Serializable]
	public class CPStaticLookup
	{
		[XmlIgnore]
		public int ColumnCount => 2;

		[XmlIgnore]
		public ArrayList ColumnHeaders = new ArrayList();

		[XmlIgnore]
		public ArrayList ColumnWidths = new ArrayList();

		[XmlAttribute]
		public int ID;

		[XmlIgnore]
		public int RowCount => Rows.Count;

		[XmlElement("LookupRow", typeof (CPStaticLookupRow))]
		public List<CPStaticLookupRow> Rows =  new List<CPStaticLookupRow>();

		[XmlAttribute]
		public string UDTName;

		public string ColumnHeader(int column)
		{
			return "";
		}

		public int ColumnWidth(int column)
		{
			return 0;
		}

		/// <summary>
		/// Column 0 yields the row's Code and any other column yields its Description, which fits
		/// ColumnCount of 2. The row argument indexes straight into Rows.
		/// </summary>
		[XmlIgnore]
		public object this[int row, int column]
		{
			get
			{
                CPStaticLookupRow r = Rows[row];
				if (column == 0)
				{
					return r.Code;
				}
				return r.Description;
			}
		}
	}

	[Serializable]
	public class CPStaticLookupRow
	{

		[XmlAttribute]
		public string Code;

		[XmlAttribute]
		public string Description;

    [XmlAttribute]
    public int Sequence;
  }
}
