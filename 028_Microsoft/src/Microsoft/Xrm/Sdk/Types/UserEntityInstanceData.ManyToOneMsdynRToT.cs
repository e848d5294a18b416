#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	public partial class UserEntityInstanceData : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Every property in this partial carries the same objectid logical name, so each is a
		/// typed view of one polymorphic lookup column. The relationship schema name, not the
		/// attribute, tells them apart, and it is the key that the getter and setter use.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceassignment_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment msdyn_resourceassignment_UserEntityInstanceDatas
		{
			get
			{
				// GetRelatedEntity only searches the related entities already attached to this
				// Entity, using this relationship name and a null role. It sends no query, so the
				// result is null unless the record was loaded with this relationship or assigned
				// through the setter below.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_UserEntityInstanceDatas", null);
			}
			set
			{
				// The changing notification is raised before anything is stored, so a listener
				// that reads this property at that moment still sees the old related record.
				this.OnPropertyChanging("msdyn_resourceassignment_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_UserEntityInstanceDatas", null, value);
				// This is raised only after the store succeeds, so a handler reading the property
				// gets the new value. If SetRelatedEntity throws, the changing event has already
				// fired but this line is never reached.
				this.OnPropertyChanged("msdyn_resourceassignment_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// As with every property here, the string in the relationship attribute, in the getter, in
		/// the setter and in both notifications must stay identical. Renaming just one makes the
		/// getter read a key the setter never writes, or makes bound listeners watch the wrong
		/// name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceassignmentdetail_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail msdyn_resourceassignmentdetail_UserEntityInstanceDatas
		{
			get
			{
				// Example: after x.msdyn_resourceassignmentdetail_UserEntityInstanceDatas = d,
				// this call finds the entry keyed by the same relationship name and returns it
				// typed as msdyn_resourceassignmentdetail. On a fresh instance with no such entry,
				// it returns null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceassignmentdetail_UserEntityInstanceDatas");
				// Writes only under this relationship's own key. Records set through the other
				// objectid properties stay attached, so assigning two of these properties leaves
				// both in the collection.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_resourceassignmentdetail_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// The null passed as the second argument to both helpers is the entity role, which only a
		/// relationship between a type and itself needs. Here the two ends are different types, so
		/// no role is given.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcecategorypricelevel_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_UserEntityInstanceDatas
		{
			get
			{
				// The type argument matches the declared property type, so callers receive a
				// msdyn_resourcecategorypricelevel directly without a cast.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcecategorypricelevel_UserEntityInstanceDatas");
				// The setter does not compare the new value with the current one, so assigning the
				// same record again still raises both notifications.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_resourcecategorypricelevel_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern as the properties above: one typed view of objectid, identified only by its
		/// relationship schema name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcepaytype_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype msdyn_resourcepaytype_UserEntityInstanceDatas
		{
			get
			{
				// Returns null rather than throwing when nothing is attached under this
				// relationship name, so callers must check for null before reading fields of the
				// result.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcepaytype_UserEntityInstanceDatas");
				// A null value is passed straight to SetRelatedEntity; this setter adds no check
				// of its own for null or for the record's type.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_resourcepaytype_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Both the getter and the setter key on this relationship name. They must agree with each
		/// other and with the attribute for data to round-trip through the property.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequest_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest msdyn_resourcerequest_UserEntityInstanceDatas
		{
			get
			{
				// Reads only what is attached in memory. Changing the objectid attribute directly
				// on the Entity does not change what this getter returns.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequest_UserEntityInstanceDatas");
				// Stores under this relationship's key. Changing-then-changed notification order
				// is kept so that two-way bindings see a consistent before and after state.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_resourcerequest_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another alternative target of the shared objectid lookup, distinguished only by the
		/// relationship named here.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequirement_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement msdyn_resourcerequirement_UserEntityInstanceDatas
		{
			get
			{
				// Example: when no related record was loaded for this relationship, this returns
				// null even if other objectid relationships on the same instance hold records.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequirement_UserEntityInstanceDatas");
				// Assigning here does not clear records attached under the other objectid
				// relationships, so code that switches the lookup target must clear the old
				// property itself.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_resourcerequirement_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same getter/setter pattern with its own relationship key. Keep the property name equal
		/// to the key, because the notifications use that string as the property name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourcerequirementdetail_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_UserEntityInstanceDatas
		{
			get
			{
				// The lookup uses this relationship name together with a null role, and that pair
				// must match what the setter writes for the getter to find the record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourcerequirementdetail_UserEntityInstanceDatas");
				// If the store throws, the changed notification is skipped, so listeners may see a
				// changing event with no matching changed event.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_resourcerequirementdetail_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// One of the many typed targets for objectid, distinguished only by its relationship
		/// schema name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_resourceterritory_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_UserEntityInstanceDatas
		{
			get
			{
				// Returns whatever is attached under this key, or null when nothing is attached.
				// No server call is made from here.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_UserEntityInstanceDatas");
				// Notifications bracket this call so that handlers can compare the values read
				// before and after the store.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Follows the same three-string rule: the attribute, the accessors and the notifications
		/// all use this one relationship name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rma_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_UserEntityInstanceDatas
		{
			get
			{
				// Example: x.msdyn_rma_UserEntityInstanceDatas = r, then reading the property
				// returns the record stored under this key typed as msdyn_rma. Before any
				// assignment or load, it returns null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rma_UserEntityInstanceDatas");
				// Writes under the msdyn_rma relationship key only; entries under other
				// relationship keys are left unchanged.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rma_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Shares the objectid attribute with every other property here; only the relationship name
		/// differs.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmaproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_UserEntityInstanceDatas
		{
			get
			{
				// Uses a null role because the relationship links two different types.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmaproduct_UserEntityInstanceDatas");
				// No equality check comes before the store, so repeated assignments raise
				// notifications every time.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rmaproduct_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another typed navigation for objectid; its key must stay the same string in all five
		/// places it appears.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmareceipt_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_UserEntityInstanceDatas
		{
			get
			{
				// Finds only records attached under this relationship. When none is attached, the
				// result is null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_UserEntityInstanceDatas");
				// Passes the value as is; the surrounding calls raise changing first and changed
				// last.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern, keyed by its own relationship name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmareceiptproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_UserEntityInstanceDatas
		{
			get
			{
				// The generic argument gives the return type. Changing it without changing the
				// property type would break compilation, not behavior.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceiptproduct_UserEntityInstanceDatas");
				// Stores only under this key, so related records under sibling objectid
				// relationships remain attached.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rmareceiptproduct_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Typed view of objectid for this relationship; read and written purely through the
		/// related-entity collection.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rmasubstatus_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_UserEntityInstanceDatas
		{
			get
			{
				// Returns null when nothing is attached, including on a newly created instance.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmasubstatus_UserEntityInstanceDatas");
				// Changing fires before this store and changed after it, so listeners never see
				// the changed event ahead of the new value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rmasubstatus_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// The notifications, the accessors and the attribute all name this same relationship;
		/// renaming must touch all of them together.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rolecompetencyrequirement_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_UserEntityInstanceDatas
		{
			get
			{
				// No role argument is needed because the two ends of this relationship are
				// different types.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rolecompetencyrequirement_UserEntityInstanceDatas");
				// A null value goes straight through; this setter does no validation.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rolecompetencyrequirement_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another alternative target for the shared objectid column.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_roleutilization_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_roleutilization msdyn_roleutilization_UserEntityInstanceDatas
		{
			get
			{
				// In-memory lookup only: the result reflects what was loaded or set, not the
				// current server state.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_roleutilization_UserEntityInstanceDatas");
				// Writes under this key only, and raises both notifications even when the value is
				// unchanged.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_roleutilization_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Typed navigation for objectid, keyed by the relationship name given here.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtv_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_UserEntityInstanceDatas
		{
			get
			{
				// Example: when both this and msdyn_rma_UserEntityInstanceDatas were set, each
				// getter returns its own record, because their keys differ.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtv_UserEntityInstanceDatas");
				// The order changing, store, changed is what bound listeners expect; reordering
				// would let them read stale values.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rtv_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern with its own relationship key; keep the strings identical.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtvproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_UserEntityInstanceDatas
		{
			get
			{
				// Returns null when no related record is attached for this relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvproduct_UserEntityInstanceDatas");
				// Stores under this key only; other objectid relationships are untouched.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rtvproduct_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another typed target for the objectid lookup.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_rtvsubstatus_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_UserEntityInstanceDatas
		{
			get
			{
				// Null role and this relationship name form the lookup key, matching the setter
				// below.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvsubstatus_UserEntityInstanceDatas");
				// No guard against assigning the current value again; the notifications still
				// fire.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_rtvsubstatus_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Shares objectid with all the other properties; the relationship name alone selects the
		/// entry.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_scheduleboardsetting_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting msdyn_scheduleboardsetting_UserEntityInstanceDatas
		{
			get
			{
				// Reads attached data only. Load the relationship first, or this returns null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_scheduleboardsetting_UserEntityInstanceDatas");
				// A failure here leaves the changing notification raised without the changed one.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_scheduleboardsetting_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern; all five strings must match the property name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_schedulingparameter_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter msdyn_schedulingparameter_UserEntityInstanceDatas
		{
			get
			{
				// Example: on a record loaded without related entities, this returns null even
				// when objectid holds a value.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_schedulingparameter_UserEntityInstanceDatas");
				// Writes under this relationship key and nowhere else.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_schedulingparameter_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Typed navigation for the shared objectid lookup.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_servicetasktype_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype msdyn_servicetasktype_UserEntityInstanceDatas
		{
			get
			{
				// The result is typed as msdyn_servicetasktype through the generic argument, with
				// no cast left to the caller.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_servicetasktype_UserEntityInstanceDatas");
				// Passes the value through unchecked, between the two notifications.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_servicetasktype_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another alternative target for objectid, keyed by its relationship name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_shipvia_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_UserEntityInstanceDatas
		{
			get
			{
				// Returns null when nothing is attached under this key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_shipvia_UserEntityInstanceDatas");
				// Setting this does not clear records set through the other objectid properties.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_shipvia_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern; the relationship name doubles as the notification property name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_systemuserschedulersetting_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_UserEntityInstanceDatas
		{
			get
			{
				// Looks up with a null role, as the two related types differ.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_systemuserschedulersetting_UserEntityInstanceDatas");
				// Notifications fire on every assignment, whether or not the value has changed.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_systemuserschedulersetting_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Typed view of objectid for this relationship.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_taxcode_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_taxcode msdyn_taxcode_UserEntityInstanceDatas
		{
			get
			{
				// Reads only in-memory related data; no request is made.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_taxcode_UserEntityInstanceDatas");
				// Stores under this relationship key only.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_taxcode_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same three-string rule as the other properties: the attribute, the accessors and the
		/// notifications share one name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_taxcodedetail_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail msdyn_taxcodedetail_UserEntityInstanceDatas
		{
			get
			{
				// Example: when nothing was assigned or loaded for this relationship, this returns
				// null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_taxcodedetail_UserEntityInstanceDatas");
				// A null value is forwarded unchecked.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_taxcodedetail_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another typed target for objectid.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeentry_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeentry msdyn_timeentry_UserEntityInstanceDatas
		{
			get
			{
				// Returns the attached record typed as msdyn_timeentry, or null when none is
				// attached.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timeentry_UserEntityInstanceDatas");
				// Wrapped by the changing and changed notifications in that order.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_timeentry_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern, keyed by its own relationship name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timegroup_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_UserEntityInstanceDatas
		{
			get
			{
				// The key is this relationship name with a null role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroup_UserEntityInstanceDatas");
				// Other objectid relationships remain attached after this assignment.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_timegroup_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Typed navigation for objectid.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timegroupdetail_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_UserEntityInstanceDatas
		{
			get
			{
				// Returns null until this relationship has been loaded or set.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroupdetail_UserEntityInstanceDatas");
				// No equality check, so both notifications fire even for a repeated value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_timegroupdetail_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another alternative target of the shared lookup column.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeoffcalendar_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar msdyn_timeoffcalendar_UserEntityInstanceDatas
		{
			get
			{
				// In-memory read keyed by this relationship name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timeoffcalendar_UserEntityInstanceDatas");
				// If this throws, the changed notification below is skipped.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_timeoffcalendar_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern; keep every copy of the name identical.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_timeoffrequest_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_UserEntityInstanceDatas
		{
			get
			{
				// Returns null when nothing is attached under this key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timeoffrequest_UserEntityInstanceDatas");
				// Stores only under this relationship's key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_timeoffrequest_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Typed view of objectid for this relationship.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategory_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory msdyn_transactioncategory_UserEntityInstanceDatas
		{
			get
			{
				// Uses a null role because the two related types differ.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactioncategory_UserEntityInstanceDatas");
				// Forwards the value without validation.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_transactioncategory_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another typed target of objectid, keyed by the long relationship name given here.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategoryclassification_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_UserEntityInstanceDatas
		{
			get
			{
				// Returns null until a record is attached under this exact key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactioncategoryclassification_UserEntityInstanceDatas");
				// Leaves entries for sibling relationships in place.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_transactioncategoryclassification_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern; the name must match across the attribute, the accessors and the
		/// notifications.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategoryhierarchyelement_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_UserEntityInstanceDatas
		{
			get
			{
				// Reads only what is already attached to this Entity.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactioncategoryhierarchyelement_UserEntityInstanceDatas");
				// Changing fires before this store, and changed fires after it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_transactioncategoryhierarchyelement_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Typed navigation for the shared objectid column.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactioncategorypricelevel_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_UserEntityInstanceDatas
		{
			get
			{
				// Example: when only the transaction category property was set, this getter still
				// returns null, because the keys differ.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactioncategorypricelevel_UserEntityInstanceDatas");
				// Repeated assignments of the same value still notify.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_transactioncategorypricelevel_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Another alternative target for objectid.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactionconnection_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection msdyn_transactionconnection_UserEntityInstanceDatas
		{
			get
			{
				// Null role plus this name form the lookup key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactionconnection_UserEntityInstanceDatas");
				// Stores under this relationship key alone.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_transactionconnection_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// Same pattern, keyed by its relationship name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactionorigin_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin msdyn_transactionorigin_UserEntityInstanceDatas
		{
			get
			{
				// Returns null when nothing is attached for this relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactionorigin_UserEntityInstanceDatas");
				// A failure here leaves only the changing notification raised.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_transactionorigin_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// The last typed view of objectid here; like the others, it is selected by its
		/// relationship name.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_transactiontype_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_transactiontype msdyn_transactiontype_UserEntityInstanceDatas
		{
			get
			{
				// In-memory lookup that returns the attached record typed as
				// msdyn_transactiontype, or null.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_transactiontype_UserEntityInstanceDatas");
				// Writes under this key only, between the changing and changed notifications.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_transactiontype_UserEntityInstanceDatas");
			}
		}
	}
}
#pragma warning restore CS1591
