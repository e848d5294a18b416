/*
 * Holds one SAP function parameter as read from RFC metadata, plus user-set roles and parent/child
 * links. The XmlIgnore members stay out of XML serialization, so only ObjectMetadata and the plain
 * settings are written.
 */
namespace Sap.Ado.Net {
	using System;
	using System.Xml.Serialization;
	using Selmerel.Core;

	public class SapBapiFuncParam : NamedBase {
		[XmlIgnore]
		public Table TableMetadata;
		public MetaObject ObjectMetadata;

		[XmlIgnore]
		public Type NetType { get; set; }
		[XmlIgnore]
		public object Value { get; set; }
		[XmlIgnore]
		public IMetaObject Meta { get; set; }

		public string TableName { get; set; }
		public DataType DataType { get; set; }
		public string Description { get; set; }
		public SapParamDirection Direction { get; set; }
		public SapDataFormat DataFormat { get; set; }
		public string SapReturnTypeStr { get; set; }
		public bool IsOptional { get; set; }
		public string Default { get; set; }
		public int Length { get; set; }
		public int Decimal { get; set; }
		/// <summary>
		/// Zero-based position in the order AddParameters enumerated the RFC parameters.
		/// </summary>
		public int Index { get; set; }
		public bool IsSelectionExpression { get; set; }
        public SapFuncInputParamRole InputParamRole { get; set; }
        public SapFuncOutputParamRole OutputParamRole { get; set; }
		public string ParentTableParameterName { get; set; }
		public string ParentFieldName { get; set; }
		public string ChildFieldName { get; set; }
		/// <summary>
		/// AddParameters sets OneToMany for table parameters and OneToOne for structure parameters.
		/// </summary>
		public RelationshipCardinality Cardinality { get; set; }
	}
}
