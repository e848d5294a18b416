/*
 * Declares the XmlSerializer classes for entities, their attributes and key groups, schemas and
 * UDP instances, along with the DerivedItem and RefItem value wrappers used throughout the erwin
 * model. Each entity is an ErwinBase whose EntityProps holds ordered reference arrays to
 * relationships, attributes, columns and shapes.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.DataModel.Erwin
{
	[DebuggerDisplay("{GetType().Name} {name}")]
    public class Entity : ErwinBase
    {
	    public EntityProps EntityProps;
		
	    /// <summary>
	    /// Unlike the Model lists, these collections start null, so an entity without an
	    /// Attribute_Groups or Key_Group_Groups wrapper leaves them null.
	    /// </summary>
	    [XmlArrayItem(ElementName = "Attribute")]
	    public NamedObjectList<Attribute> Attribute_Groups;

	    [XmlArrayItem(ElementName = "Key_Group")]
	    public NamedObjectList<Key_Group> Key_Group_Groups;
    }

	public class EntityProps : ErwinObject
    {
        [XmlArrayItem(ElementName = "Child_Relationships_Ref")]
		public RefItem[] Child_Relationships_Ref_Array;
		
		public DerivedItem Do_Not_Generate;
		
		[XmlArrayItem(ElementName = "Parent_Relationships_Ref")]
		public RefItem[] Parent_Relationships_Ref_Array;
		
		[XmlArrayItem(ElementName = "Attributes_Order_Ref")]
		public RefItem[] Attributes_Order_Ref_Array;
		
		[XmlArrayItem(ElementName = "Columns_Order_Ref")]
		public RefItem[] Columns_Order_Ref_Array;
		public DerivedItem SqlServer_Type;
		
		[XmlArrayItem(ElementName = "Shapes_Ref")]
		public RefItem[] Shapes_Ref_Array;
		/// <summary>
		/// Schema_Ref is a single RefItem rather than a wrapped array.
		/// </summary>
		public RefItem Schema_Ref;
    }
	
	[DebuggerDisplay("{GetType().Name} {name}")]
	public class Attribute : ErwinBase
	{
		public AttributeProps AttributeProps;
	}

	public class Schema: ErwinBase
	{
		public SchemaProps SchemaProps;
	}

	public class SchemaProps: ErwinObject
	{
		public string Built_In_Id;
	}
	
	public class AttributeProps : ErwinObject
	{
		public DerivedItem Physical_Data_Type;
		public DerivedItem Null_Option_Type;
		public DerivedItem Physical_Order;
		public DerivedItem Parent_Relationship_Ref;
		public DerivedItem Parent_Attribute_Ref;
		public DerivedItem Logical_Data_Type;
		/// <summary>
		/// Parent_Domain_Ref is a plain string, so any attributes on it are not stored.
		/// </summary>
		public string Parent_Domain_Ref;
		public DerivedItem Hide_In_Logical; 
		public DerivedItem Master_Attribute_Ref;
		public DerivedItem Attribute_Order;
		public DerivedItem Column_Order;
		[XmlArrayItem(ElementName = "UDP_Instance")]
		public UDP_Instance[] UDP_Instance_Groups;
	}
	
	public class UDP_Instance : ErwinBase
	{
		public string Derived; 
	}
	
	/// <summary>
	/// DerivedItem holds an element's text in Text and its Derived, ReadOnly and Tool attributes as
	/// strings; an absent attribute stays null.
	/// </summary>
	[DebuggerDisplay("{Text}")]
	public class DerivedItem
	{
		[XmlAttribute]
		public string Derived;
		
		[XmlText]
		public string Text;
		
		[XmlAttribute]
		public string ReadOnly;
		
		[XmlAttribute]
		public string Tool;
	}

	[DebuggerDisplay("{Text}")]
	public class RefItem : DerivedItem
	{
		/// <summary>
		/// index is parsed as an integer attribute, so non-numeric text makes deserialization
		/// throw, and an absent attribute leaves it at 0.
		/// </summary>
		[XmlAttribute]
		public int index;
	}
}
