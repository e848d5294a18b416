/*
 * Describes one scalar member of an XML-mapped object: its XML name, node kind, nullability,
 * required flag and position in its parent. Setting DataType also sets Type to the matching system
 * type.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[DebuggerDisplay("{GetType().Name} {Name}")]
	public class XmlMetaElement : IMetaElement, INamed
	{
		private DataType _DataType;

		public XmlTypeCode XmlTypeCode { get; set; }

		public XmlQualifiedName XmlElement { get; set; }

		public bool AllowsNull { get; set; }

		public bool IsRequired { get; set; }

		public int SequenceInParent { get; set; }

		public bool HasCollections { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		/// <summary>
		/// Members are treated as XML attributes unless this is changed.
		/// </summary>
		public XmlNodeType XmlNodeType { get; set; } = XmlNodeType.Attribute;

		public DataType DataType
		{
			get
			{
				return _DataType;
			}
			set
			{
				_DataType = value;
				// Assigning the zero value of DataType leaves Type as it was, so it may still hold
				// the type from an earlier assignment.
				if (_DataType != 0)
				{
					Type = _DataType.GetSystemType();
				}
			}
		}

		public Type Type { get; private set; }
	}
}
