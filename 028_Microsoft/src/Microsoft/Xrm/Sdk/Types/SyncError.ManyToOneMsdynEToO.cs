/*
 * Exposes a sync error's many-to-one links to forty msdyn record types as typed navigation
 * properties. All of them are bound to the one regardingobjectid attribute and told apart only by
 * relationship schema name. Each getter reads the matching record already attached to this entity
 * through the base Entity's GetRelatedEntity, so reading makes no server call, and a link that was
 * never attached reads as null. Each setter places SetRelatedEntity between OnPropertyChanging and
 * OnPropertyChanged, both given the property's own name. Each property reads and writes only the
 * entry for its own relationship name.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class SyncError : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, 'msdyn_estimate_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_estimate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimate msdyn_estimate_SyncErrors
		{
			// Reads are free of side effects: no notification is raised and nothing is cached in a
			// field, so every read goes back to the base entity's related data.
			get
			{
				// The null second argument is the entity role. A role is needed only when both
				// ends of a relationship are the same entity type, and an estimate and a sync
				// error are not. Returns null when no estimate has been attached under this
				// relationship name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_SyncErrors", null);
			}
			set
			{
				// Raised before the write, so a PropertyChanging handler that reads
				// msdyn_estimate_SyncErrors still gets the previous estimate.
				this.OnPropertyChanging("msdyn_estimate_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_SyncErrors", null, value);
				// Raised after the write on every assignment, including when the same estimate is
				// assigned again, because the setter does no equality check.
				this.OnPropertyChanged("msdyn_estimate_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_estimateline_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_estimateline_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimateline msdyn_estimateline_SyncErrors
		{
			// Uses the same regardingobjectid attribute as the estimate link above. Only the
			// relationship name tells the two apart, so this string must equal the
			// RelationshipSchemaName on this property.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_estimateline_SyncErrors");
				// Writes only the entry for "msdyn_estimateline_SyncErrors". An estimate stored
				// through msdyn_estimate_SyncErrors stays where it was, so both can sit on one
				// instance at once.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_estimateline_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_expense_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_expense_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_SyncErrors
		{
			get
			{
				// Example: after err.msdyn_expense_SyncErrors = e, this returns the record stored
				// for e, while msdyn_expensereceipt_SyncErrors still returns null, since each
				// property reads its own key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_SyncErrors", null);
			}
			set
			{
				// The name passed here is the property name, not regardingobjectid, so listeners
				// that filter on the attribute name do not see this change.
				this.OnPropertyChanging("msdyn_expense_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_SyncErrors", null, value);
				// If the property is renamed, this string and the one given to OnPropertyChanging
				// must be renamed with it, or handlers that match on the name stop reacting to
				// this property.
				this.OnPropertyChanged("msdyn_expense_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_expensecategory_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_expensecategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expensecategory msdyn_expensecategory_SyncErrors
		{
			get
			{
				// The type argument must stay equal to the property type, because the getter
				// returns what GetRelatedEntity returns; changing only one of them stops the
				// build.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_expensecategory_SyncErrors");
				// If this call throws, OnPropertyChanging has already been raised but
				// OnPropertyChanged never is, so listeners see a change announced and not
				// completed.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_expensecategory_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_expensereceipt_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_expensereceipt_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt msdyn_expensereceipt_SyncErrors
		{
			get
			{
				// With no role given, the lookup key is the relationship name paired with a null
				// role. A record stored under the same name with an explicit role is under a
				// different key and is not found here.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_expensereceipt_SyncErrors");
				// A null value goes straight to SetRelatedEntity; the setter neither rejects nor
				// converts it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_expensereceipt_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fact_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_fact_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fact msdyn_fact_SyncErrors
		{
			get
			{
				// Reading this property before any fact has been attached gives null rather than
				// an empty record, so callers need a null check before using members of the
				// result.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fact_SyncErrors");
				// The relationship string is written out three times in this setter and once in
				// the getter; all four must agree, or a write lands under one key while reads look
				// under another.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_fact_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldcomputation_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_fieldcomputation_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation msdyn_fieldcomputation_SyncErrors
		{
			get
			{
				// Any code that attaches a field computation directly through the base Entity
				// under the same relationship name is seen here at once, since the property keeps
				// no copy.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldcomputation_SyncErrors");
				// The generic argument only shapes the compile-time type of value; the
				// relationship name alone decides where the record is stored.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_fieldcomputation_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldservicepricelistitem_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_fieldservicepricelistitem_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem msdyn_fieldservicepricelistitem_SyncErrors
		{
			get
			{
				// Returns the record attached under "msdyn_fieldservicepricelistitem_SyncErrors"
				// and no other, even though a differently typed record may be attached to this
				// same sync error through a sibling property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicepricelistitem_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_SyncErrors", null, value);
				// Handlers receive the property name and must read the property again to get the
				// new price list item, because the notification carries no value.
				this.OnPropertyChanged("msdyn_fieldservicepricelistitem_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldservicesetting_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_fieldservicesetting_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_SyncErrors
		{
			get
			{
				// A null result here does not by itself mean regardingobjectid is empty: the
				// getter looks only at attached related records, not at the attribute.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_SyncErrors", null);
			}
			set
			{
				// Handlers run synchronously inside the setter; a handler that assigns this same
				// property again re-enters the setter and raises a second pair of notifications.
				this.OnPropertyChanging("msdyn_fieldservicesetting_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesetting_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldservicesystemjob_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_fieldservicesystemjob_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob msdyn_fieldservicesystemjob_SyncErrors
		{
			get
			{
				// Lookup uses the string in the getter, not the RelationshipSchemaName attribute,
				// so editing the attribute alone changes nothing at runtime for this read.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicesystemjob_SyncErrors");
				// Assigning a record stores it for this relationship only; the other thirty-nine
				// links of this sync error are not cleared.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesystemjob_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_findworkevent_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_findworkevent_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_findworkevent msdyn_findworkevent_SyncErrors
		{
			get
			{
				// The find work event link follows the same read path as the rest: relationship
				// name plus null role, then the first matching attached record or null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_findworkevent_SyncErrors");
				// Order matters: changing, store, changed. Moving the store before
				// OnPropertyChanging would let changing-handlers observe the new find work event
				// instead of the old one.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_findworkevent_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttype_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttype_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttype msdyn_incidenttype_SyncErrors
		{
			get
			{
				// Several incident type links follow; each has its own relationship name, so an
				// incident type and an incident type product can be attached to the same sync
				// error independently.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttype_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_SyncErrors", null, value);
				// Fires after the value is stored, so a PropertyChanged handler reading
				// msdyn_incidenttype_SyncErrors already sees the assigned record.
				this.OnPropertyChanged("msdyn_incidenttype_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypecharacteristic_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypecharacteristic_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_SyncErrors
		{
			get
			{
				// The relationship name here is longer than the sibling
				// "msdyn_incidenttype_SyncErrors" but is a separate key; prefix similarity plays
				// no part in the lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypecharacteristic_SyncErrors");
				// The same stored record can be read back only through this property or through
				// the base Entity with this exact relationship name and a null role.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_incidenttypecharacteristic_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeproduct_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypeproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_SyncErrors
		{
			get
			{
				// Example: with no incident type product attached, this returns null even when
				// msdyn_incidenttype_SyncErrors holds a record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_SyncErrors", null);
			}
			set
			{
				// The notification name matches this property exactly, including the msdyn_ prefix
				// and _SyncErrors suffix, which is what data binding compares against.
				this.OnPropertyChanging("msdyn_incidenttypeproduct_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservice_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypeservice_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_SyncErrors
		{
			get
			{
				// Returns the incident type service attached under this relationship; the getter
				// never builds a new record or fills in a placeholder.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservice_SyncErrors");
				// The write does not raise notifications by itself; only the surrounding calls do,
				// so code that stores through SetRelatedEntity directly bypasses listeners.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservice_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservicetask_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypeservicetask_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask msdyn_incidenttypeservicetask_SyncErrors
		{
			get
			{
				// Reads are independent of how many times the setter ran; only the last value
				// stored under this key is returned.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservicetask_SyncErrors");
				// Passing null here follows the same path as any other value, bracketed by the
				// same two notifications.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservicetask_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_integrationjob_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_integrationjob_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_integrationjob msdyn_integrationjob_SyncErrors
		{
			get
			{
				// The integration job link uses the relationship string
				// "msdyn_integrationjob_SyncErrors", distinct from the job detail link that
				// follows, even though both use regardingobjectid.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_integrationjob_SyncErrors");
				// The setter stores whatever instance it is given; later edits made to that
				// instance by other code are what this getter returns.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_integrationjob_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_integrationjobdetail_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_integrationjobdetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail msdyn_integrationjobdetail_SyncErrors
		{
			get
			{
				// Like every getter here, it performs no type check of its own; it returns what
				// GetRelatedEntity yields for this relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_integrationjobdetail_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_SyncErrors", null, value);
				// A single assignment produces exactly one changing and one changed notification
				// for "msdyn_integrationjobdetail_SyncErrors" when no exception occurs.
				this.OnPropertyChanged("msdyn_integrationjobdetail_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustment_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryadjustment_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_SyncErrors
		{
			get
			{
				// The inventory adjustment and inventory adjustment product links are separate
				// keys; reading one never returns a record attached through the other.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustment_SyncErrors");
				// Storing an adjustment here leaves the regardingobjectid attribute value as it
				// was; only the related-record entry for this relationship changes.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustmentproduct_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryadjustmentproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_SyncErrors
		{
			get
			{
				// A null return means nothing is attached under this relationship name with a null
				// role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_SyncErrors", null, value);
				// Listeners for the adjustment product link must filter on this exact string; an
				// event for msdyn_inventoryadjustment_SyncErrors is a different property.
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryjournal_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryjournal_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_SyncErrors
		{
			get
			{
				// The inventory journal link is unrelated to the general journal link further
				// down; the two relationship names differ, so their entries never collide.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryjournal_SyncErrors");
				// Assigning the same journal twice stores it twice under one key and raises both
				// notifications twice.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_inventoryjournal_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventorytransfer_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventorytransfer_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_SyncErrors
		{
			get
			{
				// Reading this link has no effect on the other navigation properties of the same
				// sync error.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventorytransfer_SyncErrors");
				// The role argument is null, matching the getter; if only one of them were given a
				// role, the setter and getter would use different keys.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicefrequency_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_invoicefrequency_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency msdyn_invoicefrequency_SyncErrors
		{
			get
			{
				// The invoice frequency and its detail link share regardingobjectid but not a key,
				// so each must be set and read through its own property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_invoicefrequency_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_SyncErrors", null, value);
				// Raised once per assignment after the store, with no old or new value attached;
				// handlers read the property again to find the new value.
				this.OnPropertyChanged("msdyn_invoicefrequency_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicefrequencydetail_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_invoicefrequencydetail_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail msdyn_invoicefrequencydetail_SyncErrors
		{
			get
			{
				// Returns null until a detail record is attached through this property or under
				// the same relationship name on the base entity.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_invoicefrequencydetail_SyncErrors");
				// The store does not touch msdyn_invoicefrequency_SyncErrors; a frequency and one
				// of its details can both be attached at once.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_invoicefrequencydetail_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_invoicelinetransaction_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_invoicelinetransaction_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction msdyn_invoicelinetransaction_SyncErrors
		{
			get
			{
				// Follows the same lookup as its siblings: key
				// "msdyn_invoicelinetransaction_SyncErrors" with a null role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_invoicelinetransaction_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_SyncErrors", null, value);
				// Handlers should expect this event even when the assigned transaction is the one
				// already stored.
				this.OnPropertyChanged("msdyn_invoicelinetransaction_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotalert_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_iotalert_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotalert msdyn_iotalert_SyncErrors
		{
			get
			{
				// The IoT links that follow each use their own relationship name; attaching an
				// alert does not make the device link below return anything.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("msdyn_iotalert_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotalert_SyncErrors");
				// The alert is stored under this relationship only, with no check that its type
				// matches anything beyond the compile-time parameter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("msdyn_iotalert_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_iotalert_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdevice_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_iotdevice_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevice msdyn_iotdevice_SyncErrors
		{
			get
			{
				// Reads give the device attached through this relationship, never one attached
				// under msdyn_iotdevicecategory_SyncErrors or msdyn_iotdevicecommand_SyncErrors.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotdevice_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_SyncErrors", null, value);
				// Completes the pair started by OnPropertyChanging; the two calls always carry the
				// same property name.
				this.OnPropertyChanged("msdyn_iotdevice_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdevicecategory_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_iotdevicecategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory msdyn_iotdevicecategory_SyncErrors
		{
			get
			{
				// The category lookup and the device lookup above differ only in the relationship
				// string, so a typo here would make this property always read null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotdevicecategory_SyncErrors");
				// If value is null, no record is checked or loaded; the null is handed on as
				// given.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_iotdevicecategory_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdevicecommand_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_iotdevicecommand_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand msdyn_iotdevicecommand_SyncErrors
		{
			get
			{
				// Each read calls GetRelatedEntity afresh; two reads with no write between them
				// return the same stored record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_SyncErrors", null);
			}
			set
			{
				// Raised before the command is stored; a handler that throws here stops the setter
				// before anything is written.
				this.OnPropertyChanging("msdyn_iotdevicecommand_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_iotdevicecommand_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_iotdeviceregistrationhistory_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_iotdeviceregistrationhistory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_SyncErrors
		{
			get
			{
				// The relationship string is kept character for character as it appears in
				// RelationshipSchemaName, because lookups compare the exact name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotdeviceregistrationhistory_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_SyncErrors", null, value);
				// Data binding that shows this property refreshes only when this exact name is
				// raised; the attribute name regardingobjectid is never raised.
				this.OnPropertyChanged("msdyn_iotdeviceregistrationhistory_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_journal_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_journal_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_journal msdyn_journal_SyncErrors
		{
			get
			{
				// This journal link and the journal line link below are separate keys, even though
				// one name begins with the other.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_journal_SyncErrors");
				// Storing a journal here replaces whatever journal was stored under this key
				// before; it does not add a second one.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_journal_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_journalline_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_journalline_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_journalline msdyn_journalline_SyncErrors
		{
			get
			{
				// Example: attach a journal line and no journal, and msdyn_journal_SyncErrors
				// still reads null while this returns the line.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_journalline_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_SyncErrors", null, value);
				// A handler that reads msdyn_journalline_SyncErrors here sees the line just
				// assigned.
				this.OnPropertyChanged("msdyn_journalline_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_mlresultcache_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_mlresultcache_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache msdyn_mlresultcache_SyncErrors
		{
			get
			{
				// The ML result cache link reads from attached related data like the others; it
				// has no caching of its own beyond that stored entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("msdyn_mlresultcache_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_mlresultcache_SyncErrors");
				// The store and the two notifications are not atomic as a group; another thread
				// could observe the changing event before the write.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("msdyn_mlresultcache_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_mlresultcache_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylineresourcecategory_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_opportunitylineresourcecategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_SyncErrors
		{
			get
			{
				// The opportunity line links that follow differ only after the common
				// opportunityline prefix, so each relationship string must be matched in full.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylineresourcecategory_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_SyncErrors", null, value);
				// Raised with the resource category property name, which bound views compare
				// against their own path strings.
				this.OnPropertyChanged("msdyn_opportunitylineresourcecategory_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransaction_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_opportunitylinetransaction_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_SyncErrors
		{
			get
			{
				// Returns null until a transaction is attached under
				// "msdyn_opportunitylinetransaction_SyncErrors" with no role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylinetransaction_SyncErrors");
				// Attaching a transaction here does not fill the category or classification links
				// below; each needs its own assignment.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_opportunitylinetransaction_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransactioncategory_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_opportunitylinetransactioncategory_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_SyncErrors
		{
			get
			{
				// The transaction category link is a separate key from the plain transaction link
				// above, despite the shared prefix.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylinetransactioncategory_SyncErrors");
				// The value stored is the instance given; the setter makes no copy of its own.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_opportunitylinetransactioncategory_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitylinetransactionclassificatio_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_opportunitylinetransactionclassificatio_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_SyncErrors
		{
			get
			{
				// The relationship name and type name are used exactly as declared in
				// RelationshipSchemaName; the getter string must stay identical to them for the
				// lookup to find anything.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylinetransactionclassificatio_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_SyncErrors", null, value);
				// The event name repeats the property name exactly as declared, including its
				// spelling.
				this.OnPropertyChanged("msdyn_opportunitylinetransactionclassificatio_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_opportunitypricelist_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_opportunitypricelist_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist msdyn_opportunitypricelist_SyncErrors
		{
			get
			{
				// The opportunity price list link reads its own key and is independent of the
				// order invoicing links below.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitypricelist_SyncErrors");
				// A throw from SetRelatedEntity leaves the previous price list in place, after the
				// changing event has already been raised.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_opportunitypricelist_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingdate_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_orderinvoicingdate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate msdyn_orderinvoicingdate_SyncErrors
		{
			get
			{
				// The order invoicing date and order invoicing product links share
				// regardingobjectid but differ in the relationship string, so each reads only what
				// was stored through it.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingdate_SyncErrors");
				// Storing a date record here does not touch the order invoicing product entry
				// below.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingdate_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderinvoicingproduct_SyncErrors'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_orderinvoicingproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct msdyn_orderinvoicingproduct_SyncErrors
		{
			get
			{
				// The last of the forty navigation properties; it follows the same read path of
				// relationship name plus null role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingproduct_SyncErrors");
				// As with every setter in this class, the write sits between the two
				// notifications, so listeners see the old product on changing and the new one on
				// changed.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingproduct_SyncErrors");
			}
		}
	}
}
