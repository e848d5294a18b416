using System;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Selmerel.Core
{
	/// <summary>
	/// Contains all meta data for a meta object's element
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{Name}")]
	public class CPMetaElement : IMetaElement, INamed, IDbMetaElement,IMetaElementWithKey, IDescribeable
	{
		/// <summary>
		/// Meta object associated with the lookup element if this is a 
		/// meta lookup element
		/// </summary>
		[XmlIgnore]
		public CPMetaQueryObject MetaLookup
		{
			get
			{
				// A null, empty or blank name means the element has no lookup object.
				if (LookupObjectName is not null && LookupObjectName.Trim() != @"")
					return CPMetaModel.Instance.LookupObjects[LookupObjectName];

				return null;
			}
		}

		/// <summary>
		/// True only for a foreign key whose relationship is parent-child; a foreign key with no
		/// relationship gives false.
		/// </summary>
		public bool IsForeignKeyFromParent
		{
			get
			{
				if (IsForeignKey)
				{
					var r = Relationship;

					return r is not null && r.RelationshipType == RelationshipType.Parent;
				}

				return false;
			}
		}

		#region Meta Properties	

		/// <summary>
		/// The data type of the meta element
		/// </summary>
		private DataType _DataType;

		[XmlAttribute]
		public int Index { get; set; }


		[XmlAttribute]
		public int MinLength { get; set; }


		[XmlAttribute]
		public int SequenceNum { get; set; }


		[XmlAttribute]
		public bool IsSystemDefined { get; set; }


		[XmlAttribute]
		public string InitialValue { get; set; }


		[XmlAttribute]
		public bool IsLogical { get; set; }


		[XmlAttribute]
		public bool IsPlaceholder { get; set; }


		[XmlAttribute]
		public bool IsCalculated { get; set; }


		[XmlAttribute]
		public bool IsOverrideAllowed { get; set; }


		[XmlAttribute]
		public Alignment Alignment { get; set; }


		[XmlAttribute]
		public string Tooltip { get; set; }


		[XmlAttribute]
		public string Label { get; set; }


		[XmlAttribute("SpreadColSeq")]
		public int SpreadColSequence { get; set; }


		[XmlAttribute]
		public int MinSpreadColWidth { get; set; }


		[XmlAttribute]
		public int MaxSpreadColWidth { get; set; }


		[XmlAttribute]
		public string SpreadColTitle { get; set; }


		[XmlAttribute]
		public string Picture { get; set; }


		[XmlAttribute]
		public string Format { get; set; }


		[XmlIgnore]
		public CPUDT UDT { get; set; }


		[XmlIgnore]
		public CPRelationship Relationship { get; set; }


		[XmlAttribute]
		public bool IsVisible { get; set; }


		[XmlAttribute]
		public string LookupWhereClause { get; set; }


		[XmlAttribute]
		public string DisplayName { get; set; }


		[XmlAttribute]
		public bool IsLockNum { get; set; }


		[XmlAttribute]
		public bool IsLastUpdateDate { get; set; }


		[XmlAttribute]
		public bool IsCreateDate { get; set; }


		[XmlAttribute]
		public string ElementSource { get; set; }


		[XmlAttribute]
		public int DecLength { get; set; }


		[XmlAttribute]
		public string LookupObjectName { get; set; }


		[XmlAttribute]
		public string UDTName { get; set; }


		/// <summary>
		/// Tied to IsVisible, so hiding an element also takes it out of full-text search.
		/// </summary>
		[XmlIgnore]
		public bool IsFullTextSearch => IsVisible;

		public ScdFieldType ScdFieldType { get; set; }

		public FactFieldType FactFieldType { get; set; }


		#endregion

		#region IMetaElement Members

		[XmlAttribute]
		public bool IsForeignKey { get; set; }


		/// <summary>
		/// Represents the description of the meta object element
		/// </summary>
		private string _Description;

		/// <summary>
		/// Gets/sets the description of the element
		/// </summary>
		[XmlAttribute]
		public string Description
		{
			get => _Description; set => _Description = value;
		}

		/// <summary>
		/// Gets/sets a boolean flag that specifies whether the meta object 
		/// element has child collections or not
		/// </summary>
		public bool HasCollections { get; set; }

		/// <summary>
		/// Creates and returns a meta data table column describing this meta element
		/// </summary>
		/// <returns>
		/// The meta data <see cref="TableColumn" /> describing this meta element
		/// </returns>
		public TableColumn CreateColumn()
		{
			var tableColumn = new TableColumn();
			tableColumn.Name = ColumnName;
			tableColumn.DataType = DataType;
			tableColumn.Length = Length;
			tableColumn.IsPrimaryKey = IsPrimaryKey;
			tableColumn.IsForeignKey = IsForeignKey;
			tableColumn.DecimalLength = DecLength;
			tableColumn.AllowsNull = AllowsNull;
			tableColumn.IsSystemGenerated = IsSystemGenerated;

			return tableColumn;
		}


		/// <summary>
		/// Gets/sets the length of the element
		/// </summary>
		[XmlAttribute]
		public long Length { get; set; }


		/// <summary>
		/// Name of the database column name in case 'Element Source'
		/// is set to 'Db'
		/// </summary>
		[XmlAttribute]
		public string ColumnName { get; set; }


		/// <summary>
		/// Whether or not this element can accept null values
		/// </summary>
		[XmlAttribute]
		public bool AllowsNull { get; set; }


		/// <summary>
		/// True/False to specify whether or not this meta element participates
		/// in the meta object's Primary Key
		/// </summary>
		[XmlAttribute]
		public bool IsPrimaryKey { get; set; }

		/// <summary>
		/// Gets/sets a value indicating whether or not this element value is set by the 
		/// system
		/// </summary>
		[XmlAttribute("IsSysGenKey")]
		private bool _IsSystemGenerated;

		/// <summary>
		/// Gets/sets a boolean flag indicating whether the value of this meta element's
		/// value is generated by the system automatically.
		/// </summary>
		public bool IsSystemGenerated
		{
			get => _IsSystemGenerated; set => _IsSystemGenerated = value;
		}

		/// <summary>
		/// Defaults to true, so elements whose metadata leaves this out can be updated.
		/// </summary>
		[XmlAttribute]
		public bool IsUpdateAllowed = true;


		/// <summary>
		/// Gets/sets the sequence name to query for next available sequence value
		/// </summary>
		[XmlAttribute]
		public string SequenceObjectName { get; set; }

		#endregion

		#region INamed Members

		/// <summary>
		/// Represents the name of the meta object element
		/// </summary>
		private string _Name;

		/// <summary>
		/// Gets/sets the name of the element
		/// </summary>
		[XmlAttribute]
		public string Name
		{
			get => _Name; set => _Name = value;
		}

		#endregion

		#region IDbMetaElement Members

		/// <summary>
		/// Gets/sets the data type of the element
		/// </summary>
		[XmlAttribute]
		public DataType DataType
		{
			get => _DataType; set => _DataType = value;
		}


		/// <summary>
		/// Gets the system type corresponding to the meta data type
		/// </summary>
		[XmlIgnore]
		[JsonIgnore]
		public Type Type => _DataType.GetSystemType();

		#endregion
	}
}
