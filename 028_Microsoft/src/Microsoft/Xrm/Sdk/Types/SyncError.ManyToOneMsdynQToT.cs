/*
 * Gives a SyncError one typed navigation property for each many-to-one relationship that uses the
 * regardingobjectid lookup column, with target types running from msdyn_quoteinvoicingproduct to
 * msdyn_taxcodedetail. Each getter calls GetRelatedEntity to read the matching entry from the
 * entity's in-memory related-entity collection, keyed by the relationship schema name and a null
 * role. It sends no request to the server. Each setter raises property-changing, stores the value
 * with SetRelatedEntity under the same key, and then raises property-changed. All the properties
 * share one lookup column, but each writes only under its own relationship key, so their in-memory
 * values stay separate from one another.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class SyncError : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// The relationship schema name appears in this attribute and in all four calls below. All
		/// five strings must stay identical, or a value written by the setter would be stored under
		/// a key the getter never reads.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quoteinvoicingproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct msdyn_quoteinvoicingproduct_SyncErrors
		{
			get
			{
				// The null second argument is the primary entity role. It stays unset because this
				// relationship joins two different entity types, so no referencing or referenced
				// role is needed to tell the two sides apart.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_SyncErrors", null);
			}
			set
			{
				// Changing is raised before the store, so a listener can still read the old
				// related record. Changed is raised after the store, so the listener then sees the
				// new one. Swapping these two calls would give listeners the wrong snapshot.
				this.OnPropertyChanging("msdyn_quoteinvoicingproduct_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quoteinvoicingproduct_SyncErrors");
			}
		}
		
		/// <summary>
		/// This property writes only under its own relationship key. Assigning it leaves the values
		/// already stored by the other properties in this file in place, even though every one of
		/// them shares the regardingobjectid column.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quoteinvoicingsetup_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup msdyn_quoteinvoicingsetup_SyncErrors
		{
			get
			{
				// When nothing is stored under this key, the result is null rather than an
				// exception. That is the case, for example, when the SyncError was built locally
				// or retrieved without its related records.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quoteinvoicingsetup_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quoteinvoicingsetup_SyncErrors");
			}
		}
		
		/// <summary>
		/// The generic argument sets the type the stored record is returned as. It must match the
		/// property type, msdyn_quotelineanalyticsbreakdown, or the getter's return would not
		/// compile.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineanalyticsbreakdown_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown msdyn_quotelineanalyticsbreakdown_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_SyncErrors", null);
			}
			set
			{
				// Assigning null still runs both notifications and passes null to SetRelatedEntity
				// under this key, like any other assignment.
				this.OnPropertyChanging("msdyn_quotelineanalyticsbreakdown_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotelineanalyticsbreakdown_SyncErrors");
			}
		}
		
		/// <summary>
		/// The property name matches the relationship schema name exactly. That lets one string
		/// serve both as the notification name and as the collection key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineinvoiceschedule_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule msdyn_quotelineinvoiceschedule_SyncErrors
		{
			get
			{
				// Example: if the SyncError holds record R under
				// msdyn_quotelineinvoiceschedule_SyncErrors, this returns R as
				// msdyn_quotelineinvoiceschedule. If it holds nothing there, the result is null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelineinvoiceschedule_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotelineinvoiceschedule_SyncErrors");
			}
		}
		
		/// <summary>
		/// Both notifications carry msdyn_quotelineresourcecategory_SyncErrors. Bindings or change
		/// trackers watching this object can therefore tell which relationship changed without
		/// comparing values.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineresourcecategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_SyncErrors", null);
			}
			set
			{
				// If the property is renamed but this string is not, listeners receive a name that
				// no longer matches any property.
				this.OnPropertyChanging("msdyn_quotelineresourcecategory_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotelineresourcecategory_SyncErrors");
			}
		}
		
		/// <summary>
		/// Data moves only between this object and its related-entity collection. Nothing in this
		/// property issues a request, so the link reaches the server only if the caller later sends
		/// this entity.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinescheduleofvalue_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue msdyn_quotelinescheduleofvalue_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinescheduleofvalue_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotelinescheduleofvalue_SyncErrors");
			}
		}
		
		/// <summary>
		/// The getter and setter pass the same schema name and the same null role. A related-entity
		/// key includes the role, so if only one side passed a role, a value set here would not be
		/// found by the getter.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransaction_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction msdyn_quotelinetransaction_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransaction_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransaction_SyncErrors");
			}
		}
		
		/// <summary>
		/// A set replaces whatever was stored under this key. Assigning record A and then record B
		/// leaves only B, and each assignment raises its own pair of notifications.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransactioncategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransactioncategory_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransactioncategory_SyncErrors");
			}
		}
		
		/// <summary>
		/// The setter compares nothing before notifying. Reassigning the
		/// msdyn_quotelinetransactionclassification record already stored still raises both events.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransactionclassification_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransactionclassification_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransactionclassification_SyncErrors");
			}
		}
		
		/// <summary>
		/// Example: assigning price list P stores P under msdyn_quotepricelist_SyncErrors. A later
		/// read of this property then returns P until another assignment replaces it.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotepricelist_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist msdyn_quotepricelist_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotepricelist_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_quotepricelist_SyncErrors");
			}
		}
		
		/// <summary>
		/// Reads and writes go through the base Entity methods with the type
		/// msdyn_requirementcharacteristic. The stored record is therefore returned as that class
		/// and not as a plain Entity.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementcharacteristic_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic msdyn_requirementcharacteristic_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_SyncErrors", null);
			}
			set
			{
				// OnPropertyChanging must precede SetRelatedEntity here, as in every setter in
				// this file. Listeners that cache the old value depend on seeing the event before
				// the store.
				this.OnPropertyChanging("msdyn_requirementcharacteristic_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_requirementcharacteristic_SyncErrors");
			}
		}
		
		/// <summary>
		/// The lookup column named in the attribute is regardingobjectid, not a column specific to
		/// msdyn_requirementorganizationunit. Code that maps attributes to properties will
		/// therefore find several properties for that one column.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementorganizationunit_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit msdyn_requirementorganizationunit_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementorganizationunit_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_requirementorganizationunit_SyncErrors");
			}
		}
		
		/// <summary>
		/// The value kept for msdyn_requirementresourcecategory_SyncErrors is independent of
		/// msdyn_requirementcharacteristic_SyncErrors and the other requirement relationships
		/// above, even though they target the same column.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementresourcecategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory msdyn_requirementresourcecategory_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementresourcecategory_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_requirementresourcecategory_SyncErrors");
			}
		}
		
		/// <summary>
		/// Example: reading before any assignment or load returns null. Assigning record Q and
		/// reading again returns Q as msdyn_requirementresourcepreference.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementresourcepreference_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference msdyn_requirementresourcepreference_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementresourcepreference_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_requirementresourcepreference_SyncErrors");
			}
		}
		
		/// <summary>
		/// The getter has no side effects. It raises no notifications, so repeated reads of
		/// msdyn_requirementstatus_SyncErrors do not disturb listeners.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementstatus_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus msdyn_requirementstatus_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementstatus_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_requirementstatus_SyncErrors");
			}
		}
		
		/// <summary>
		/// The relationship key pairs the schema name with a null role. A record stored by other
		/// code under the same name but with a role is a different entry and will not appear here.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceassignment_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment msdyn_resourceassignment_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_SyncErrors", null);
			}
			set
			{
				// Both notifications are raised even if SetRelatedEntity throws afterwards. In
				// that case listeners see changing without a matching changed.
				this.OnPropertyChanging("msdyn_resourceassignment_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_resourceassignment_SyncErrors");
			}
		}
		
		/// <summary>
		/// Only the type argument and the string distinguish this property from
		/// msdyn_resourceassignment_SyncErrors above. Copying one of them to add a new relationship
		/// means updating all five strings and both type arguments.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceassignmentdetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail msdyn_resourceassignmentdetail_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceassignmentdetail_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_resourceassignmentdetail_SyncErrors");
			}
		}
		
		/// <summary>
		/// Example: assigning price level L stores it under
		/// msdyn_resourcecategorypricelevel_SyncErrors. A read of msdyn_resourcepaytype_SyncErrors
		/// right after still returns whatever was stored under its own key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcecategorypricelevel_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcecategorypricelevel_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_resourcecategorypricelevel_SyncErrors");
			}
		}
		
		/// <summary>
		/// msdyn_resourcepaytype records reach this property only through the related-entity
		/// collection. The attribute metadata describes the mapping but is not read by the getter
		/// or setter themselves.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcepaytype_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype msdyn_resourcepaytype_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcepaytype_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_resourcepaytype_SyncErrors");
			}
		}
		
		/// <summary>
		/// The RelationshipSchemaName attribute lets metadata-driven code map this property back to
		/// msdyn_resourcerequest_SyncErrors without parsing the property name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequest_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest msdyn_resourcerequest_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequest_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_resourcerequest_SyncErrors");
			}
		}
		
		/// <summary>
		/// The getter returns the stored instance as msdyn_resourcerequirement. Whether changes
		/// made to the returned object are seen through this property depends on the base Entity
		/// methods, not on this code.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequirement_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement msdyn_resourcerequirement_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequirement_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_resourcerequirement_SyncErrors");
			}
		}
		
		/// <summary>
		/// The msdyn_resourcerequirementdetail_SyncErrors key differs from the
		/// msdyn_resourcerequirement_SyncErrors key by one suffix. A typo in either string would
		/// silently split reads from writes.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequirementdetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequirementdetail_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_resourcerequirementdetail_SyncErrors");
			}
		}
		
		/// <summary>
		/// Example: assigning territory T and then null leaves null as the last value passed for
		/// msdyn_resourceterritory_SyncErrors, and four notifications in total are raised.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceterritory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_SyncErrors");
			}
		}
		
		/// <summary>
		/// The name msdyn_rma is used as it stands. Its relationship string is the shortest in this
		/// file, so it is easy to confuse with msdyn_rmaproduct_SyncErrors below.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rma_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rma_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rma_SyncErrors");
			}
		}
		
		/// <summary>
		/// Both msdyn_rma_SyncErrors and this property can hold a record at the same time, because
		/// each writes under its own key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmaproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmaproduct_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rmaproduct_SyncErrors");
			}
		}
		
		/// <summary>
		/// The getter passes msdyn_rmareceipt both as the type argument and, through the string, as
		/// the key. Changing one of them without the other breaks the link between the property and
		/// its stored record.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmareceipt_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_SyncErrors");
			}
		}
		
		/// <summary>
		/// Example: if record P is stored under msdyn_rmareceiptproduct_SyncErrors, this returns P.
		/// A record stored under msdyn_rmareceipt_SyncErrors is not returned here.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmareceiptproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceiptproduct_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rmareceiptproduct_SyncErrors");
			}
		}
		
		/// <summary>
		/// Like every property in this file, the setter accepts any msdyn_rmasubstatus instance or
		/// null. The shown code checks neither the record's id nor its state before storing it.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmasubstatus_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmasubstatus_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rmasubstatus_SyncErrors");
			}
		}
		
		/// <summary>
		/// Listeners on INotifyPropertyChanged receive msdyn_rolecompetencyrequirement_SyncErrors
		/// as the property name. That string must equal the C# property name for binding frameworks
		/// to match it.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rolecompetencyrequirement_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rolecompetencyrequirement_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rolecompetencyrequirement_SyncErrors");
			}
		}
		
		/// <summary>
		/// The getter reads only local state, so its cost does not depend on the server. Even so, a
		/// null result means only that nothing is stored under this key on this instance.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_roleutilization_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_roleutilization msdyn_roleutilization_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_roleutilization_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_roleutilization_SyncErrors");
			}
		}
		
		/// <summary>
		/// The name msdyn_rtv is used as it stands. Its relationship string is
		/// msdyn_rtv_SyncErrors, which must not be confused with the two msdyn_rtv-prefixed
		/// relationships that follow.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtv_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtv_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rtv_SyncErrors");
			}
		}
		
		/// <summary>
		/// Example: assigning record X stores X under msdyn_rtvproduct_SyncErrors. A read of
		/// msdyn_rtv_SyncErrors is unaffected and returns whatever is stored under its own key.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtvproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvproduct_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rtvproduct_SyncErrors");
			}
		}
		
		/// <summary>
		/// The msdyn_rtvsubstatus type argument must match the declared property type. Otherwise
		/// the value returned by GetRelatedEntity cannot be returned from this getter.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtvsubstatus_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvsubstatus_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_rtvsubstatus_SyncErrors");
			}
		}
		
		/// <summary>
		/// Settings records of type msdyn_scheduleboardsetting are reached through the same
		/// regardingobjectid column as the transactional records above. The pattern does not vary
		/// by the kind of target.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_scheduleboardsetting_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting msdyn_scheduleboardsetting_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_scheduleboardsetting_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_scheduleboardsetting_SyncErrors");
			}
		}
		
		/// <summary>
		/// Example: reading msdyn_schedulingparameter_SyncErrors on a SyncError built with only its
		/// attributes filled returns null, because no related records were stored on it.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_schedulingparameter_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter msdyn_schedulingparameter_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_schedulingparameter_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_schedulingparameter_SyncErrors");
			}
		}
		
		/// <summary>
		/// The setter's three calls always run in the same order: changing, store, changed. A new
		/// relationship added to this file should keep that order so listeners behave the same.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_servicetasktype_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype msdyn_servicetasktype_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_servicetasktype_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_servicetasktype_SyncErrors");
			}
		}
		
		/// <summary>
		/// The msdyn_shipvia_SyncErrors key is used verbatim in all five places. Case matters in
		/// the string comparison used for the key, so it must not be retyped with different casing.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_shipvia_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_shipvia_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_shipvia_SyncErrors");
			}
		}
		
		/// <summary>
		/// msdyn_systemuserschedulersetting has the longest relationship name here. The attribute,
		/// getter and setter strings must stay in step when any of them is edited.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_systemuserschedulersetting_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_systemuserschedulersetting_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_systemuserschedulersetting_SyncErrors");
			}
		}
		
		/// <summary>
		/// msdyn_taxcode and msdyn_taxcodedetail have separate keys. Storing a tax code here does
		/// not fill msdyn_taxcodedetail_SyncErrors, and the reverse is also true.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_taxcode_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_taxcode msdyn_taxcode_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_SyncErrors", null);
			}
			set
			{
				// Example: assigning tax code C raises changing with msdyn_taxcode_SyncErrors,
				// stores C, and then raises changed with the same name.
				this.OnPropertyChanging("msdyn_taxcode_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_taxcode_SyncErrors");
			}
		}
		
		/// <summary>
		/// This is the last navigation property in the file. Like the others, it reads and writes
		/// only the in-memory related-entity collection under its own schema name and a null role.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_taxcodedetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail msdyn_taxcodedetail_SyncErrors
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_SyncErrors", null);
			}
			set
			{
				// Changing is raised while the old msdyn_taxcodedetail value is still stored,
				// which is the value a listener reading the property at that point will get.
				this.OnPropertyChanging("msdyn_taxcodedetail_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_taxcodedetail_SyncErrors");
			}
		}
	}
}
