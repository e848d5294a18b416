/*
 * Root element of a bulk insert XML description: an optional code page attribute and one row
 * element that lists the columns.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Selmerel.Core;
	
namespace Selmerel.Database
{
	[Serializable()]
	[XmlRoot(ElementName="table", IsNullable=false)]
	public class table
	{
		[XmlAttribute(AttributeName="codepage")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public BulkInsertConfigCodePage __codepage;
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __codepageSpecified;
		[XmlElement(Type=typeof(row),ElementName="row", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public row __row;
		
		/// <summary>
		/// Setting codepage marks it as specified, so the attribute is written; if it is never set,
		/// the attribute is omitted.
		/// </summary>
		[XmlIgnore]
		public BulkInsertConfigCodePage codepage { get { return __codepage; } set { __codepage = value; __codepageSpecified = true; } }
		[XmlIgnore]
		public row row { get { if ( __row == null ) { __row = new row(); } return __row; } set { __row = value; } }
	}
}
