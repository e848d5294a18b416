/*
 * Gives a PrincipalObjectAttributeAccess record forty typed navigation properties, each reading or
 * replacing one related record of a specific entity type reached through the objectid column.
 * Every getter asks the base Entity's GetRelatedEntity for the record kept under one relationship
 * schema name with a null role. Every setter calls OnPropertyChanging with the property name,
 * stores the value with SetRelatedEntity under that same schema name, then calls
 * OnPropertyChanged. The only state the properties share is the entity's RelatedEntities
 * collection, where each keeps its own entry keyed by its schema name. No call order is needed
 * between them, and no value is cached in a field.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class PrincipalObjectAttributeAccess : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Every navigation property in this class names objectid as its column. Because that
		/// column is shared, the relationship schema name in this attribute is what tells the
		/// properties apart. It must match the string used in the accessor bodies below.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_userworkhistory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory msdyn_userworkhistory_PrincipalObjectAttributeAccesses
		{
			get
			{
				// GetRelatedEntity looks in the base Entity's RelatedEntities under a key built
				// from this schema name and a null EntityRole. It returns null when nothing is
				// stored under that key, for example on a newly constructed record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("msdyn_userworkhistory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Runs before the store, so anything that reads this getter while the changing
				// notification is in progress still sees the previous related record.
				this.OnPropertyChanging("msdyn_userworkhistory_PrincipalObjectAttributeAccesses");
				// Stores the value under the same schema name and null role that the getter reads,
				// so a later get returns this record. The role stays null because this
				// relationship joins two different entity types; a role only separates the two
				// ends of a self-referential relationship.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("msdyn_userworkhistory_PrincipalObjectAttributeAccesses", null, value);
				// Runs after the store, so a reader sees the new record. The name passed to both
				// notification calls is the property's own name, so a rename has to update those
				// literals together.
				this.OnPropertyChanged("msdyn_userworkhistory_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// Like every sibling, this property works only on the object in memory. The setter changes
		/// the RelatedEntities entry on this instance and does not itself send anything to the
		/// service.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_wallsavedquery_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery msdyn_wallsavedquery_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The generic argument only fixes the type the caller receives, while the lookup
				// key is the schema name string. A type argument paired with the wrong name would
				// therefore read another relationship's entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery>("msdyn_wallsavedquery_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_wallsavedquery_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery>("msdyn_wallsavedquery_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_wallsavedquery_PrincipalObjectAttributeAccesses");
			}
		}
		
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_wallsavedqueryusersettings_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings msdyn_wallsavedqueryusersettings_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// There is no equality check before the store, so assigning the same record twice
				// calls both notifications twice, and assigning null goes through all three steps
				// as well.
				this.OnPropertyChanging("msdyn_wallsavedqueryusersettings_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_wallsavedqueryusersettings_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// Each sibling writes under its own relationship key. Assigning a warehouse here leaves in
		/// place any record already set through another property of this class, even though all of
		/// them map to objectid.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_warehouse_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_warehouse_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_warehouse_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// In each property here, the notification name and the relationship key are the same
		/// string. If a property is renamed, only the notification literals should follow the new
		/// name; the key must keep matching the attribute.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workhourtemplate_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate msdyn_workhourtemplate_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("msdyn_workhourtemplate_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workhourtemplate_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("msdyn_workhourtemplate_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workhourtemplate_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// GetRelatedEntity and SetRelatedEntity are protected on Entity, so code outside this
		/// class reaches the work order link through this public property or through
		/// RelatedEntities directly.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workorder_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorder_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workorder_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// Schema names ending in _PrincipalObjectAttributeAccesses, as here, use a plural,
		/// mixed-case suffix, unlike the lowercase singular ones further down. Each literal is kept
		/// exactly as written rather than normalized.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workordercharacteristic_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordercharacteristic_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workordercharacteristic_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// This is the longest schema name in the class. The same string appears four times in the
		/// block below, once in the getter and three times in the setter, plus once in the
		/// attribute, and all five copies must agree.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workorderdetailsgenerationqueue_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue msdyn_workorderdetailsgenerationqueue_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderdetailsgenerationqueue_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workorderdetailsgenerationqueue_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// The getter reads only RelatedEntities, not the objectid attribute. If the record holds a
		/// lookup value but nothing was stored under this relationship key, the property still
		/// reads null.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workorderincident_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderincident_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workorderincident_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// Setting this property changes only the related-entity entry and leaves the objectid
		/// attribute untouched. Code that needs the lookup column itself has to set it separately.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workorderproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderproduct_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workorderproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// The type argument, msdyn_workorderresourcerestriction, must derive from Entity, because
		/// GetRelatedEntity and SetRelatedEntity constrain their type parameter to Entity.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workorderresourcerestriction_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderresourcerestriction_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workorderresourcerestriction_PrincipalObjectAttributeAccesses");
			}
		}
		
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workorderservice_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservice_PrincipalObjectAttributeAccesses");
				// If this store throws, OnPropertyChanging has already been called but
				// OnPropertyChanged is skipped. The two notifications are therefore not guaranteed
				// to come in pairs.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workorderservice_PrincipalObjectAttributeAccesses");
			}
		}
		
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workorderservicetask_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns a single record rather than a collection, because the link is read as
				// one target of type msdyn_workorderservicetask.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservicetask_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workorderservicetask_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// A new navigation of this kind is a copy of this block with a new type and a new schema
		/// name. The new name goes in the attribute and in all four accessor strings, and objectid
		/// stays as the column.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workordersubstatus_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus msdyn_workordersubstatus_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("msdyn_workordersubstatus_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordersubstatus_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("msdyn_workordersubstatus_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workordersubstatus_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// The relationship key has two parts, the name and the role. Since every property here
		/// passes null for the role, two properties could only collide by sharing a schema name,
		/// and all forty names in this class are distinct.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("msdyn_workordertype_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordertype msdyn_workordertype_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("msdyn_workordertype_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordertype_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("msdyn_workordertype_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_workordertype_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// opportunity_principalobjectattributeaccess uses the lowercase singular suffix. The
		/// literal must be copied exactly as written rather than changed to the plural form its
		/// neighbours use.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("opportunity_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Opportunity opportunity_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("opportunity_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("opportunity_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("opportunity_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("opportunity_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// opportunityclose returns to the plural, mixed-case suffix. Neighbouring blocks alternate
		/// between spellings, so check each literal against its own attribute rather than copying
		/// it from the previous block.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("opportunityclose_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.OpportunityClose opportunityclose_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityClose>("opportunityclose_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("opportunityclose_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityClose>("opportunityclose_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("opportunityclose_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// OpportunityCompetitors appears both as the generic argument and as the property type.
		/// The two must agree, or the getter's result will not match the declared return type and
		/// the code will not compile.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("opportunitycompetitors_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.OpportunityCompetitors opportunitycompetitors_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityCompetitors>("opportunitycompetitors_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("opportunitycompetitors_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityCompetitors>("opportunitycompetitors_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("opportunitycompetitors_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// opportunityproduct uses the lowercase singular suffix, so its getter and setter strings
		/// end in principalobjectattributeaccess, without a trailing es.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("opportunityproduct_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.OpportunityProduct opportunityproduct_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityProduct>("opportunityproduct_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("opportunityproduct_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunityProduct>("opportunityproduct_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("opportunityproduct_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// Assigning a record replaces the stored entry outright instead of adding to it. A
		/// previously assigned OpportunitySalesProcess is no longer returned once a new one is set.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("opportunitysalesprocess_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess opportunitysalesprocess_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>("opportunitysalesprocess_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("opportunitysalesprocess_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OpportunitySalesProcess>("opportunitysalesprocess_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("opportunitysalesprocess_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// The class implements INotifyPropertyChanging and INotifyPropertyChanged. Each setter,
		/// this one included, wraps its store in the two notification calls, while getters make no
		/// notification calls.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("orderclose_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.OrderClose orderclose_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.OrderClose>("orderclose_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("orderclose_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.OrderClose>("orderclose_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("orderclose_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// phonecall_principalobjectattributeaccess is another lowercase singular name. It differs
		/// from phonetocaseprocess_PrincipalObjectAttributeAccesses just below in both case and
		/// plural form.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("phonecall_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.PhoneCall phonecall_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneCall>("phonecall_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("phonecall_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneCall>("phonecall_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("phonecall_principalobjectattributeaccess");
			}
		}
		
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("phonetocaseprocess_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess phonetocaseprocess_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>("phonetocaseprocess_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("phonetocaseprocess_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PhoneToCaseProcess>("phonetocaseprocess_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("phonetocaseprocess_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// position_principalobjectattributeaccess keeps the lowercase singular form even though
		/// the property returns the Position class. Only the string, not the class name, has to
		/// match the attribute.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("position_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Position position_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Position>("position_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("position_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Position>("position_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("position_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// The property name and relationship name both start in lowercase while the returned type
		/// is PriceLevel. The type name plays no part in the lookup key.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("pricelevel_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.PriceLevel pricelevel_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.PriceLevel>("pricelevel_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("pricelevel_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.PriceLevel>("pricelevel_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("pricelevel_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// product_principalobjectattributeaccess is a separate key from
		/// productpricelevel_PrincipalObjectAttributeAccesses and
		/// productsalesliterature_PrincipalObjectAttributeAccesses. Setting any one of them leaves
		/// the others unchanged.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("product_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Product product_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Product>("product_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("product_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Product>("product_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("product_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// ProductAssociation_PrincipalObjectAttributeAccess is a third spelling: capitalized
		/// prefix and singular, mixed-case suffix. All five copies in this block use it unchanged.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("ProductAssociation_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.ProductAssociation ProductAssociation_PrincipalObjectAttributeAccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductAssociation>("ProductAssociation_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("ProductAssociation_PrincipalObjectAttributeAccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductAssociation>("ProductAssociation_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("ProductAssociation_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// productpricelevel follows the plural mixed-case pattern, unlike
		/// product_principalobjectattributeaccess just above, so the two suffixes cannot be
		/// swapped.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("productpricelevel_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ProductPriceLevel productpricelevel_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>("productpricelevel_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("productpricelevel_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductPriceLevel>("productpricelevel_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("productpricelevel_PrincipalObjectAttributeAccesses");
			}
		}
		
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("productsalesliterature_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.ProductSalesLiterature productsalesliterature_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSalesLiterature>("productsalesliterature_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("productsalesliterature_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSalesLiterature>("productsalesliterature_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("productsalesliterature_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// ProductSubstitute shares the capitalized, singular spelling used by ProductAssociation
		/// above.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("ProductSubstitute_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.ProductSubstitute ProductSubstitute_PrincipalObjectAttributeAccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSubstitute>("ProductSubstitute_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("ProductSubstitute_PrincipalObjectAttributeAccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProductSubstitute>("ProductSubstitute_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("ProductSubstitute_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// queue_principalobjectattributeaccess and queueitem_principalobjectattributeaccess below
		/// are whole, distinct keys. Setting one does not affect the other, even though their names
		/// start the same way.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("queue_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Queue queue_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>("queue_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("queue_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>("queue_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("queue_principalobjectattributeaccess");
			}
		}
		
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("queueitem_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.QueueItem queueitem_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QueueItem>("queueitem_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("queueitem_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QueueItem>("queueitem_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("queueitem_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// quote_principalobjectattributeaccess is singular and lowercase, while quoteclose just
		/// below uses the plural mixed-case suffix and quotedetail goes back to singular lowercase.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("quote_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.Quote quote_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("quote_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("quote_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("quote_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("quote_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// The type argument QuoteClose and the property type must stay in step. The schema name
		/// string alone decides which entry is read and written.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("quoteclose_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.QuoteClose quoteclose_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteClose>("quoteclose_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("quoteclose_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteClose>("quoteclose_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("quoteclose_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// quotedetail_principalobjectattributeaccess follows the same block shape as its siblings,
		/// with only the type and the string changed.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("quotedetail_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.QuoteDetail quotedetail_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteDetail>("quotedetail_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("quotedetail_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.QuoteDetail>("quotedetail_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("quotedetail_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// ratingmodel_PrincipalObjectAttributeAccess has a lowercase prefix with a singular
		/// mixed-case suffix, a combination different from both the ProductAssociation and
		/// opportunity spellings.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("ratingmodel_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.RatingModel ratingmodel_PrincipalObjectAttributeAccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("ratingmodel_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("ratingmodel_PrincipalObjectAttributeAccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingModel>("ratingmodel_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("ratingmodel_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// ratingvalue uses the same spelling pattern as ratingmodel just above, but it is an
		/// independent key with its own entry.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("ratingvalue_PrincipalObjectAttributeAccess")]
		public Microsoft.Xrm.Sdk.Types.RatingValue ratingvalue_PrincipalObjectAttributeAccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("ratingvalue_PrincipalObjectAttributeAccess", null);
			}
			set
			{
				this.OnPropertyChanging("ratingvalue_PrincipalObjectAttributeAccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RatingValue>("ratingvalue_PrincipalObjectAttributeAccess", null, value);
				this.OnPropertyChanged("ratingvalue_PrincipalObjectAttributeAccess");
			}
		}
		
		/// <summary>
		/// recurringappointmentmaster_principalobjectattributeaccess is lowercase singular. Its
		/// getter returns null until a RecurringAppointmentMaster has been stored under this exact
		/// name.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("recurringappointmentmaster_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster recurringappointmentmaster_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("recurringappointmentmaster_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("recurringappointmentmaster_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.RecurringAppointmentMaster>("recurringappointmentmaster_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("recurringappointmentmaster_principalobjectattributeaccess");
			}
		}
		
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("reportcategory_principalobjectattributeaccess")]
		public Microsoft.Xrm.Sdk.Types.ReportCategory reportcategory_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ReportCategory>("reportcategory_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("reportcategory_principalobjectattributeaccess");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ReportCategory>("reportcategory_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("reportcategory_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// The last navigation in the class uses the plural mixed-case suffix. Like the other
		/// thirty-nine, it pairs objectid with a null role and its own schema name.
		/// </summary>
		[AttributeLogicalNameAttribute("objectid"), RelationshipSchemaNameAttribute("resource_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.Resource resource_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Resource>("resource_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("resource_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Resource>("resource_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("resource_PrincipalObjectAttributeAccesses");
			}
		}
	}
}
