/*
 * Declares the XmlSerializer classes that an erwin data model XML export is read into. The root
 * erwin element holds UDP definitions in the metadata namespace and the Model in the data
 * namespace. The Model keeps entities, subject areas, domains, relationships and schemas as named
 * lists. Each listed object is an ErwinBase carrying id and name attributes and wrapping a Props
 * element. Each Props class derives from ErwinObject, whose shared fields are DerivedItem values
 * that keep an element's text together with its attributes.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.DataModel.Erwin
{
	/// <summary>
	/// The root element must be named erwin in this namespace, or deserialization fails.
	/// </summary>
	[XmlRoot("erwin", Namespace = "http://www.erwin.com/dm")]
	public class erwin
	{
		[XmlElement(Namespace = "http://www.erwin.com/dm/metadata")]
		public UDP_Definition_Groups UDP_Definition_Groups;

		[XmlElement(Namespace = "http://www.erwin.com/dm/data")]
		public Model Model;
	}
	
	[XmlType(Namespace = "http://www.erwin.com/dm/data")]
	public class Model
	{
		public ModelEnvProps ModelEnvProps;
		public ModelProps ModelProps;

		/// <summary>
		/// Each of these collections is read from a wrapper element named after the field, such as
		/// Entity_Groups, holding repeated Entity elements. Because the lists start empty, a
		/// missing wrapper leaves an empty list rather than null.
		/// </summary>
		[XmlArrayItem(ElementName = "Entity")] 
		public NamedObjectList<Entity> Entity_Groups = new();
		
		[XmlArrayItem(ElementName = "Subject_Area")]
		public NamedObjectList<Subject_Area> Subject_Area_Groups = new();
		
		[XmlArrayItem(ElementName = "Domain")]
		public NamedObjectList<Domain> Domain_Groups = new();
		
		[XmlArrayItem(ElementName = "Relationship")]
		public NamedObjectList<Relationship> Relationship_Groups = new();
		
		[XmlArrayItem(ElementName = "Schema")]
		public NamedObjectList<Schema> Schema_Groups = new();
	}
	
	[XmlType(Namespace = "http://www.erwin.com/dm/metadata")]
	public class UDP_Definition_Groups
	{
		public UDP_Groups Entity_Groups;
		public UDP_Groups Attribute_Groups;
	}
	
	public class UDP_Groups
	{
		/// <summary>
		/// With XmlElement instead of XmlArrayItem, Property_Type elements sit directly inside the
		/// group element with no wrapper, and an absent group leaves the array null.
		/// </summary>
		[XmlElement("Property_Type")]
		public Property_Type[] Property_Type;
	}

	
	
	public class ModelEnvProps : ErwinBase
	{
		public string Locator;
		public string Disposition;
		public string Model_Type;
	}

	/// <summary>
	/// The debugger view shows the runtime subclass name, since ErwinObject is only used through
	/// its Props subclasses.
	/// </summary>
	[DebuggerDisplay("{GetType().Name} {Name}")]
	public class ErwinObject
	{
		public DerivedItem Name;
		public DerivedItem Long_Id;
		public DerivedItem Owner_Path;
		public DerivedItem Comment;
		
		public string Type;
		
		public DerivedItem Physical_Name;
		public DerivedItem Definition;
		public DerivedItem User_Formatted_Name;
		
		/// <summary>
		/// Dependent_Objects_Ref_Array is read from a wrapper of that name containing
		/// Dependent_Object_Ref items, each keeping its index attribute.
		/// </summary>
		[XmlArrayItem(ElementName = "Dependent_Object_Ref")] 
		public RefItem[] Dependent_Objects_Ref_Array;
	}
	
	public class ModelProps : ErwinObject
	{
		public string Auto_Created_Initially;
		public string Naming_Standards_File_Name;
		/// <summary>
		/// These bool fields accept only XML boolean text such as true, false, 1 or 0; any other
		/// text makes deserialization throw.
		/// </summary>
		public bool Allow_SpecialCharacters;
		public bool Remove_Vowels_In_Name_Mapping;
		public string Special_Character_Action_Type;
		public string Enforce_Unique_Naming;
		public DerivedItem DBMS_Major_Version;
		public DerivedItem DBMS_Minor_Version;
	}
	
	[DebuggerDisplay("{GetType().Name} {DomainProps?.Name}")]
	public class Domain: ErwinBase
	{
		public DomainProps DomainProps;
	}
	
	public class DomainProps : ErwinObject
	{
		public string Built_In_Id;
		public string Null_Option_Type;
		public string Logical_Data_Type;
		public string Attribute_Name;		
		public string Column_Name;
		public string Column_Comment;
		public string SQLServer_Code_Type;

		[XmlArrayItem(ElementName = "UDP_Instance")]
		public UDP_Instance[] UDP_Instance_Groups;
	}
	
	[DebuggerDisplay("{GetType().Name} {Subject_Area_Props?.Name}")]
	public class Subject_Area : ErwinBase
	{
		public Subject_Area_Props Subject_AreaProps;
	}
	public class Subject_Area_Props : ErwinObject
	{
		public bool Filter_Dangling_Relationships_From_FE;
		public string Object_Order;
		public string Creation_Time;
		public string Modification_Time;

		[XmlArrayItem(ElementName = "Auto_Attached_Objects_Ref")]
		public RefItem[] Auto_Attached_Objects_Ref_Array;
		
		[XmlArrayItem(ElementName = "User_Attached_Objects_Ref")]
		public RefItem[] User_Attached_Objects_Ref_Array;
	}

	/// <summary>
	/// Unlike the other debugger displays, this one does not use a null-conditional on the Props
	/// field.
	/// </summary>
	[DebuggerDisplay("{GetType().Name} {RelationshipProps.Name}")]
    public class Relationship :ErwinBase
    {
	    public RelationshipProps RelationshipProps;
    }

	public class RelationshipProps : ErwinObject
	{
		public string Null_Option_Type;
		public string Child_To_Parent_Verb_Phrase;
		public Cardinality Cardinality;
		/// <summary>
		/// Key_Group_Ref and the other references here are DerivedItem rather than RefItem, so they
		/// keep text and attributes but no index.
		/// </summary>
		public DerivedItem Key_Group_Ref;
		public DerivedItem Parent_Update_Rule;
		public DerivedItem Parent_Delete_Rule;
		public DerivedItem Parent_Insert_Rule;
		public DerivedItem Child_Update_Rule;
		public DerivedItem Child_Delete_Rule;
		public DerivedItem Child_Insert_Rule;
		public string Parent_To_Child_Verb_Phrase;
		public DerivedItem Parent_Entity_Ref;
		public DerivedItem Child_Entity_Ref;
		public DerivedItem Child_Update_Trigger;
		public DerivedItem Child_Delete_Trigger;
		public DerivedItem Parent_Update_Trigger;
		public DerivedItem Parent_Delete_Trigger;
	}

	public class Key_Group : ErwinBase
	{
		public Key_GroupProps Key_GroupProps;

		[XmlArrayItem(ElementName = "Key_Group_Member")]
		public Key_Group_Member[] Key_Group_Member_Groups;
	}
	
	public class Key_GroupProps : ErwinObject
	{
		public string Key_Group_Type;

		[XmlArrayItem(ElementName = "Key_Group_Members_Order_Ref")]
		public RefItem[] Key_Group_Members_Order_Ref_Array;
		
		[XmlArrayItem(ElementName = "Index_Members_Order_Ref")]
		public RefItem[] Index_Members_Order_Ref_Array;
		public DerivedItem Index_Formatted_Name;
		public bool Is_Clustered;
		public bool Is_Unique;
		/// <summary>
		/// Despite the Array suffix this is a single DerivedItem and not a wrapper of items.
		/// </summary>
		public DerivedItem Available_Filegroups_Ref_Array;
		public bool Generate_As_Constraint;
		public DerivedItem Constraint_Name;
		public bool Do_Not_Generate;
		public string Key_Group_Sort_Order;
		/// <summary>
		/// Relationship_Ref and Attribute_Ref are plain strings, so only their text is kept and
		/// attributes on those elements are not stored.
		/// </summary>
		public string Relationship_Ref;
	}

	[DebuggerDisplay("{GetType().Name} {Key_Group_MemberProps?.Name}")]
	public class Key_Group_Member : ErwinBase
	{
		public Key_Group_MemberProps Key_Group_MemberProps;
	}

	public class Key_Group_MemberProps : ErwinObject
	{
		public string Attribute_Ref;
		public string Key_Group_Sort_Order;
		public DerivedItem Hide_In_Logical;
		public DerivedItem Hide_In_Physical;
		public DerivedItem Index_Member_Order;
		public DerivedItem Key_Group_Member_Order;
	}

	public class Cardinality
	{
		public string AutoCalculated;

		/// <summary>
		/// Text receives the character content of the Cardinality element.
		/// </summary>
		[XmlText]
		public string Text;
	}

	[DebuggerDisplay("{GetType().Name} {Property_Type_Props?.Name}")]
    public class Property_Type : ErwinBase
    {
	    public Property_Type_Props Property_Type_Props;
    }
    
    public class Property_Type_Props : ErwinObject
    {
	    public Data_Type Data_Type;
    }

    public class Data_Type
    {
	    [XmlAttribute]
	    public string ReadOnly;
    }
    
	/// <summary>
	/// ErwinBase is how every listed object exposes a name through INamed.
	/// </summary>
	public class ErwinBase : INamed
	{
		[XmlAttribute]
		public string id;
		
		[XmlAttribute]
		public string name;

		/// <summary>
		/// Name reads and writes id, not the name attribute, so anything that uses INamed sees the
		/// id. As a public read/write property it is also bound by XmlSerializer to a child element
		/// named Name, whose text would end up in id.
		/// </summary>
		public string Name { get { return id; } set { id = value; } }
	}
}
