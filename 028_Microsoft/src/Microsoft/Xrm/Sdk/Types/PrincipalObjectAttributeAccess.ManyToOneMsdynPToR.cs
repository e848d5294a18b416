/*
 * Gives the partial PrincipalObjectAttributeAccess entity class one strongly typed navigation
 * property for each many-to-one relationship that uses the objectid lookup. Each property points
 * at a different target entity type. Every getter calls the base Entity's GetRelatedEntity with
 * that relationship's schema name and reads the record the entity holds in that slot. Every setter
 * calls SetRelatedEntity with the same name to store a value, and wraps that store between
 * OnPropertyChanging and OnPropertyChanged so observers of the two notification interfaces
 * declared on the class hear about it before and after. The properties keep no fields of their
 * own. Their only shared state is the base Entity's related-entity store, where each schema name
 * selects a separate slot.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class PrincipalObjectAttributeAccess : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{	
		/// <summary>
		/// N:1, msdyn_projecttaskstatususer_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_projecttaskstatususer_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer msdyn_projecttaskstatususer_PrincipalObjectAttributeAccesses
		{
			// Returns the related record typed as msdyn_projecttaskstatususer, found by the
			// relationship schema name. The null second argument passes no primary entity role, so
			// the relationship name alone forms the key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Runs before the store, so a PropertyChanging handler that reads this property
				// through the getter still sees the previous related record. Swapping this line
				// with the next would show the new value instead.
				this.OnPropertyChanging("msdyn_projecttaskstatususer_PrincipalObjectAttributeAccesses");
				// Writes into the slot the getter above reads, because both pass the identical
				// schema name string and the same null role. If the two strings ever differ, a
				// value set here would no longer come back from the getter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_PrincipalObjectAttributeAccesses", null, value);
				// Runs after the store, so a PropertyChanged handler that reads the property gets
				// the value just assigned.
				this.OnPropertyChanged("msdyn_projecttaskstatususer_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_projectteam_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_projectteam_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Every property in this class carries AttributeLogicalName objectid, but each one
				// keeps its record under its own schema name. Assigning a project team here leaves
				// the task status user slot above unchanged, and both can be held at once.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_PrincipalObjectAttributeAccesses");
				// Passes the value straight to the base store. This setter does no type or null
				// check of its own, so what clearing the property means is decided by
				// SetRelatedEntity.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_projectteam_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_projectteammembersignup_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_projectteammembersignup_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup msdyn_projectteammembersignup_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Looks only at what this object holds. It yields a signup record only after one
				// was set through this property or was placed on the entity under this
				// relationship name, and it issues no request of its own to fetch one.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The notification name matches the property name exactly. A bound view uses that
				// name to decide which member to refresh, so renaming the property without
				// changing this string would leave the view stale.
				this.OnPropertyChanging("msdyn_projectteammembersignup_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_projectteammembersignup_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_projecttransactioncategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_projecttransactioncategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory msdyn_projecttransactioncategory_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The generic argument sets only the static type of the result. The schema name,
				// not the type, picks the slot, so two properties could collide only by sharing a
				// schema name, and each name in this class is different.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projecttransactioncategory_PrincipalObjectAttributeAccesses");
				// Follows the order used by every setter here: the changing notice, then the store
				// under the schema name with a null role, then the changed notice.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_projecttransactioncategory_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_purchaseorder_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_purchaseorder_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Example: after msdyn_purchaseorder_PrincipalObjectAttributeAccesses = order,
				// this getter returns the record held under the key
				// msdyn_purchaseorder_PrincipalObjectAttributeAccesses. The purchase order bill
				// property below still returns whatever is held under its own key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The string here, the one in the store call and the one in the
				// RelationshipSchemaName attribute all need to stay identical. Otherwise the
				// notifications, the slot and the relationship metadata would name different
				// things.
				this.OnPropertyChanging("msdyn_purchaseorder_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_purchaseorderbill_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_purchaseorderbill_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the bill record from this entity's own related-entity slot. A
				// PrincipalObjectAttributeAccess built without this relationship gives whatever
				// the base lookup returns for an absent key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderbill_PrincipalObjectAttributeAccesses");
				// Stores the bill under the relationship name. Setting the property again with
				// another bill goes to the same slot, because the key depends only on the schema
				// name and role.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_purchaseorderproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_purchaseorderproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Same lookup as the other getters, keyed by
				// msdyn_purchaseorderproduct_PrincipalObjectAttributeAccesses with no role, and
				// typed as msdyn_purchaseorderproduct.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Listeners are told before the store so they can capture the outgoing product
				// record while it is still readable.
				this.OnPropertyChanging("msdyn_purchaseorderproduct_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_purchaseorderreceipt_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_purchaseorderreceipt_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the receipt held under this schema name. The objectid lookup named on
				// the attribute is shared with the other properties, but the getter never reads
				// objectid itself.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_PrincipalObjectAttributeAccesses");
				// Only the relationship slot is written here. The objectid attribute named on the
				// property is not touched by this setter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_purchaseorderreceiptproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Typed as msdyn_purchaseorderreceiptproduct. The schema name is the only thing
				// that separates this slot from the receipt slot just above.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_PrincipalObjectAttributeAccesses", null, value);
				// The changed notice fires after the store has returned. If SetRelatedEntity
				// throws, neither the store nor this notice completes, although the changing
				// notice has already gone out.
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_purchaseordersubstatus_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_purchaseordersubstatus_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the substatus record from the relationship slot keyed by its schema name.
				// As with every getter here, repeated reads do not alter the entity.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_PrincipalObjectAttributeAccesses");
				// The null argument must match the null role used by the getter. A non-null role
				// in only one of the two calls would make them address different slots.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotebookingincident_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotebookingincident_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the booking incident held under
				// msdyn_quotebookingincident_PrincipalObjectAttributeAccesses, with no primary
				// entity role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_PrincipalObjectAttributeAccesses");
				// Writes the booking incident into its own slot, separate from the booking product
				// and booking service slots that follow.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotebookingproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotebookingproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the booking product record. The return type comes from the generic
				// argument msdyn_quotebookingproduct, not from any data in the slot.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Notifies before the assignment so observers of INotifyPropertyChanging see the
				// old booking product still in place.
				this.OnPropertyChanging("msdyn_quotebookingproduct_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotebookingservice_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotebookingservice_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Getter for the booking service slot, keyed by its schema name with a null role,
				// like the rest.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_PrincipalObjectAttributeAccesses");
				// Stores the service record. A later read through the getter returns what was held
				// in this slot, not anything read back from objectid.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotebookingservicetask_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotebookingservicetask_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the service task record from its relationship slot. Nothing here links it
				// to the booking service slot above, even though the names share a prefix.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_PrincipalObjectAttributeAccesses", null, value);
				// Fired last, so bound consumers refresh after the service task has been stored.
				this.OnPropertyChanged("msdyn_quotebookingservicetask_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotebookingsetup_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotebookingsetup_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup msdyn_quotebookingsetup_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the booking setup held under this relationship name. If none has been
				// set or loaded, the result depends on how the base lookup treats a missing key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingsetup_PrincipalObjectAttributeAccesses");
				// Setter store for the booking setup, with the same schema name and null role as
				// the getter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotebookingsetup_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quoteinvoicingproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quoteinvoicingproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct msdyn_quoteinvoicingproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Typed lookup for msdyn_quoteinvoicingproduct under its own relationship slot.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Changing notice first: handlers can still read the outgoing invoicing product
				// record here.
				this.OnPropertyChanging("msdyn_quoteinvoicingproduct_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quoteinvoicingproduct_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quoteinvoicingsetup_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quoteinvoicingsetup_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup msdyn_quoteinvoicingsetup_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the invoicing setup record. Its slot is distinct from the invoicing
				// product slot just above because the schema names differ.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quoteinvoicingsetup_PrincipalObjectAttributeAccesses");
				// Stores the invoicing setup without validating that its logical name fits the
				// declared type. Any such check is left to the base method.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quoteinvoicingsetup_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotelineanalyticsbreakdown_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotelineanalyticsbreakdown_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown msdyn_quotelineanalyticsbreakdown_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the analytics breakdown held under this relationship. The value reflects
				// only what this in-memory entity carries.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelineanalyticsbreakdown_PrincipalObjectAttributeAccesses");
				// Writes the analytics breakdown into its slot, between the two notifications.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotelineanalyticsbreakdown_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotelineinvoiceschedule_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotelineinvoiceschedule_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule msdyn_quotelineinvoiceschedule_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Getter for the invoice schedule slot, keyed by
				// msdyn_quotelineinvoiceschedule_PrincipalObjectAttributeAccesses.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelineinvoiceschedule_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_PrincipalObjectAttributeAccesses", null, value);
				// Raised after the invoice schedule is stored, so a handler reading the property
				// gets the new value.
				this.OnPropertyChanged("msdyn_quotelineinvoiceschedule_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotelineresourcecategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotelineresourcecategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the quote line resource category. It is kept apart from the requirement
				// resource category property further down because the two use different schema
				// names and types.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelineresourcecategory_PrincipalObjectAttributeAccesses");
				// Stores the resource category under this exact schema name. The string must match
				// the getter's string character for character.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotelineresourcecategory_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotelinescheduleofvalue_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotelinescheduleofvalue_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue msdyn_quotelinescheduleofvalue_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Typed lookup for msdyn_quotelinescheduleofvalue with no role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Changing notice issued before the store, like every setter in the class.
				this.OnPropertyChanging("msdyn_quotelinescheduleofvalue_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotelinescheduleofvalue_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotelinetransaction_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotelinetransaction_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction msdyn_quotelinetransaction_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the quote line transaction record from its slot. The category and
				// classification properties below each read their own slots.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransaction_PrincipalObjectAttributeAccesses");
				// Stores the transaction record. The category and classification slots that follow
				// are left as they were.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransaction_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotelinetransactioncategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotelinetransactioncategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Getter for the transaction category slot. It shares the objectid attribute with
				// the other properties but has its own relationship key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransactioncategory_PrincipalObjectAttributeAccesses");
				// Writes the transaction category into the base store under its schema name and a
				// null role.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransactioncategory_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotelinetransactionclassification_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotelinetransactionclassification_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the transaction classification held under this relationship name, typed
				// as msdyn_quotelinetransactionclassification.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransactionclassification_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_PrincipalObjectAttributeAccesses", null, value);
				// Changed notice after the store, carrying the property's own name.
				this.OnPropertyChanged("msdyn_quotelinetransactionclassification_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_quotepricelist_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_quotepricelist_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist msdyn_quotepricelist_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the quote price list from its relationship slot. As elsewhere, the getter
				// sends no notifications; only setters do.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotepricelist_PrincipalObjectAttributeAccesses");
				// Stores the price list. Assigning the value already held still raises both
				// notifications, because this setter does not compare the old and new values.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_quotepricelist_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_requirementcharacteristic_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_requirementcharacteristic_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic msdyn_requirementcharacteristic_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Typed read for msdyn_requirementcharacteristic under its own schema name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Notifies before the store so subscribers can still see the previous
				// characteristic record.
				this.OnPropertyChanging("msdyn_requirementcharacteristic_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_requirementcharacteristic_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_requirementorganizationunit_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_requirementorganizationunit_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit msdyn_requirementorganizationunit_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the requirement organization unit held under this relationship, with no
				// primary entity role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementorganizationunit_PrincipalObjectAttributeAccesses");
				// Stores the organization unit under the same key the getter reads.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_requirementorganizationunit_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_requirementresourcecategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_requirementresourcecategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory msdyn_requirementresourcecategory_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the requirement resource category slot. This is a different key from the
				// quote line resource category property above, although both target resource
				// categories by name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementresourcecategory_PrincipalObjectAttributeAccesses");
				// Writes the requirement resource category. Changing the schema name string here
				// alone would split the setter from its getter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_requirementresourcecategory_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_requirementresourcepreference_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_requirementresourcepreference_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference msdyn_requirementresourcepreference_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Getter for the resource preference slot, keyed by
				// msdyn_requirementresourcepreference_PrincipalObjectAttributeAccesses.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The changing notice precedes the store, keeping the before-and-after order that
				// handlers rely on.
				this.OnPropertyChanging("msdyn_requirementresourcepreference_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_requirementresourcepreference_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_requirementstatus_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_requirementstatus_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus msdyn_requirementstatus_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the requirement status record from its relationship slot, typed as
				// msdyn_requirementstatus.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementstatus_PrincipalObjectAttributeAccesses");
				// Stores the requirement status. Nothing here clears the other objectid-based
				// slots, so several can be populated at the same time.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_requirementstatus_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_resourceassignment_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_resourceassignment_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment msdyn_resourceassignment_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Reads the resource assignment. The assignment detail property below uses a
				// different schema name and so a separate slot.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceassignment_PrincipalObjectAttributeAccesses");
				// Writes the resource assignment into its own slot in the base related-entity
				// store.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_resourceassignment_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_resourceassignmentdetail_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_resourceassignmentdetail_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail msdyn_resourceassignmentdetail_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Typed lookup for msdyn_resourceassignmentdetail with a null role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Changing notice for the assignment detail, sent before the value is stored.
				this.OnPropertyChanging("msdyn_resourceassignmentdetail_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_resourceassignmentdetail_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_resourcecategorypricelevel_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalName("objectid"), RelationshipSchemaName("msdyn_resourcecategorypricelevel_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Returns the resource category price level held under this schema name. This is
				// the last of the objectid navigation properties in this part of the class.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcecategorypricelevel_PrincipalObjectAttributeAccesses");
				// Stores the price level with the same schema name and null role as its getter, so
				// a following read through the getter returns this value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_PrincipalObjectAttributeAccesses", null, value);
				// Closes the setter pattern by announcing the completed change under the
				// property's exact name.
				this.OnPropertyChanged("msdyn_resourcecategorypricelevel_PrincipalObjectAttributeAccesses");
			}
		}
	}
}
