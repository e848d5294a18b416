/*
 * Describes one bulk insert column in XML: the column name is the element text, and its data type,
 * code pages, length, precision, scale and nullability are attributes. Each enum or bool attribute
 * pairs a hidden field with a Specified flag, which XmlSerializer checks to decide whether to
 * write the attribute. The public wrapper properties set that flag on every assignment, so only
 * values assigned in code are emitted. The string attributes need no flag, since XmlSerializer
 * omits a null string attribute.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Database
{
	[Serializable()]
	[XmlType(TypeName="column")]
	public class column
	{
		[XmlText()]
		public string name { get; set; }

		[XmlAttribute(AttributeName="datatype")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public BulkInsertDataType __datatype;
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __datatypeSpecified;
		[XmlAttribute(AttributeName="externalfilecodepage")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public BulkInsertConfigCodePage __externalfilecodepage;
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __externalfilecodepageSpecified;
		/// <summary>
		/// XmlSerializer maps the XSD integer type to a string, so length is kept as text;
		/// precision and scale follow the same pattern.
		/// </summary>
		[XmlAttribute(AttributeName="length", DataType="integer")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __length;
		[XmlAttribute(AttributeName="nullable", DataType="boolean")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __nullable;
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __nullableSpecified;
		[XmlAttribute(AttributeName="precision", DataType="integer")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __precision;
		[XmlAttribute(AttributeName="scale", DataType="integer")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __scale;
		[XmlAttribute(AttributeName="sourcecodepage")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public BulkInsertConfigCodePage __sourcecodepage;
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __sourcecodepageSpecified;
		
		[XmlIgnore]
		public BulkInsertConfigCodePage sourcecodepage { get { return __sourcecodepage; } set { __sourcecodepage = value; __sourcecodepageSpecified = true; } }
		[XmlIgnore]
		public BulkInsertConfigCodePage externalfilecodepage { get { return __externalfilecodepage; } set { __externalfilecodepage = value; __externalfilecodepageSpecified = true; } }
		[XmlIgnore]
		public BulkInsertDataType datatype { get { return __datatype; } set { __datatype = value; __datatypeSpecified = true; } }
		[XmlIgnore]
		public string length { get { return __length; } set { __length = value; } }
		[XmlIgnore]
		public string precision { get { return __precision; } set { __precision = value; } }
		[XmlIgnore]
		public string scale { get { return __scale; } set { __scale = value; } }
		/// <summary>
		/// Assigning false still marks the value as specified, so nullable="false" is written.
		/// </summary>
		[XmlIgnore]
		public bool nullable { get { return __nullable; } set { __nullable = value; __nullableSpecified = true; } }
	}
}
