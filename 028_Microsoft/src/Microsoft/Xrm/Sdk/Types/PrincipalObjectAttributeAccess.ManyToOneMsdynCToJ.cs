#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	public partial class PrincipalObjectAttributeAccess : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, msdyn_contractlinescheduleofvalue_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_contractlinescheduleofvalue_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue msdyn_contractlinescheduleofvalue_PrincipalObjectAttributeAccesses
		{
			// The getter only reads what this object already holds in its related-entity store and
			// derives nothing from the objectid attribute. A row whose objectid is filled in may
			// therefore still have no related record here until one is assigned or loaded under
			// this relationship.
			get
			{
				// The schema-name string and the null role together form the lookup key, and they
				// must match the setter's arguments exactly; if either differed, the setter would
				// fill one slot while this getter read another that nothing fills.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_PrincipalObjectAttributeAccesses", null);
			}
			// The setter follows a fixed order of announce, store, announce again, and passes the
			// property's own name to both notifications so listeners that compare against the
			// property name can tell which member changed.
			set
			{
				// Raised before the store changes, so a PropertyChanging handler that reads this
				// property still sees the previous related record, which is how it can capture the
				// old value before it is replaced.
				this.OnPropertyChanging("msdyn_contractlinescheduleofvalue_PrincipalObjectAttributeAccesses");
				// The null role matches the getter's null; a role only separates the two ends of a
				// relationship from a table to itself, and here the related type
				// msdyn_contractlinescheduleofvalue differs from this class.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_PrincipalObjectAttributeAccesses", null, value);
				// Raised only after SetRelatedEntity returns, so a handler that reads the property
				// gets the new record; if the store call throws, this line is not reached and
				// listeners get a changing notification without a matching changed one.
				this.OnPropertyChanged("msdyn_contractlinescheduleofvalue_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_customerasset_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_customerasset_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_PrincipalObjectAttributeAccesses
		{
			// Worked case: after the contract line schedule property above is given record A, this
			// getter still looks under its own schema name and does not return A, even though both
			// properties carry the same objectid attribute.
			get
			{
				// The type argument fixes the return type, so callers receive the related record
				// typed as msdyn_customerasset rather than as a plain Entity they would have to
				// cast.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_customerasset_PrincipalObjectAttributeAccesses");
				// Each property writes under its own schema name, so setting this one leaves the
				// records held for the other relationships in place; nothing in this class keeps
				// them mutually exclusive despite the shared objectid tag.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_customerasset_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_dataexport_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_dataexport_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_dataexport msdyn_dataexport_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The value comes from memory on this Entity instance, not from a call to the
				// service, so it reflects only what was loaded or assigned on this object earlier.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_dataexport_PrincipalObjectAttributeAccesses");
				// The signature accepts null as the value; what a null related record means is
				// left to SetRelatedEntity, and the two notifications around it fire the same way
				// as for a non-null value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_dataexport_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_delegation_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_delegation_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_delegation msdyn_delegation_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Many access rows can point at one delegation record, which is why this property
				// holds a single msdyn_delegation rather than a collection of them.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The notification strings and the relationship key are separate arguments that
				// happen to hold the same text; renaming the property means changing both
				// notification strings, while the key must keep following the relationship's
				// schema name.
				this.OnPropertyChanging("msdyn_delegation_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_delegation_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_estimate_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_estimate_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimate msdyn_estimate_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The getter changes no state and raises no notification, so reading it twice with
				// no set in between returns what the store holds under the same key both times.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Trace: assigning estimate E to an object that has none raises PropertyChanging
				// while the getter still gives no estimate. The next line then stores E under this
				// key, and PropertyChanged follows, after which the getter gives E.
				this.OnPropertyChanging("msdyn_estimate_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_estimate_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_estimateline_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_estimateline_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_estimateline msdyn_estimateline_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The estimate line relationship has its own key, separate from the estimate one
				// above, so one access object can hold an estimate and an estimate line at the
				// same time.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_estimateline_PrincipalObjectAttributeAccesses");
				// This setter does not write objectid or any other attribute of the record, so the
				// related record held here and the objectid column can differ unless the caller
				// keeps them in step.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_estimateline_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_expense_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_expense_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// There is no equality check before the store, so assigning the record already
				// held still raises both notifications, and listeners may react to an assignment
				// that changes nothing.
				this.OnPropertyChanging("msdyn_expense_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_expense_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_expensecategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_expensecategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expensecategory msdyn_expensecategory_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The lookup key is the pair of this schema name and a null role; a record stored
				// under the same name with a role set would be a different key and would not be
				// found here.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_expensecategory_PrincipalObjectAttributeAccesses");
				// Assigning to this property from inside a PropertyChanging or PropertyChanged
				// handler re-enters this setter and raises a fresh pair of notifications, so such
				// handlers need their own stop condition.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_expensecategory_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_expensereceipt_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_expensereceipt_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt msdyn_expensereceipt_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The only inputs to this read are the schema name and the null role; no attribute
				// of this record, objectid included, takes part in choosing what comes back.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_expensereceipt_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_expensereceipt_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_fact_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_fact_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fact msdyn_fact_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Before any assignment or load under this relationship there is no related record
				// to return, so callers should allow for a null result before using it.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fact_PrincipalObjectAttributeAccesses");
				// The store sits between the two notifications so that, when no exception
				// interrupts it, each changed notification for this name is preceded by a changing
				// one for the same name.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_fact_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_fieldcomputation_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_fieldcomputation_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation msdyn_fieldcomputation_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The string passed here has the same text as the property name, and that pairing
				// holds for every property in this class, so the property name alone tells which
				// relationship key it reads.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The names are plain string literals rather than nameof expressions, so the
				// compiler will not flag a mismatch after a rename; only matching text keeps
				// listeners pointed at the right property.
				this.OnPropertyChanging("msdyn_fieldcomputation_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_fieldcomputation_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_fieldservicepricelistitem_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_fieldservicepricelistitem_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem msdyn_fieldservicepricelistitem_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The objectid tag from AttributeLogicalNameAttribute is not among the arguments
				// here; GetRelatedEntity receives only the schema name and the role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicepricelistitem_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_fieldservicepricelistitem_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_fieldservicesetting_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_fieldservicesetting_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The return type is a single msdyn_fieldservicesetting, matching the N:1
				// direction, so this getter yields one record or none, never a list.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicesetting_PrincipalObjectAttributeAccesses");
				// The generic parameter limits what can be assigned at compile time: only an
				// msdyn_fieldservicesetting, or a type derived from it, can be passed as value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesetting_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_fieldservicesystemjob_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_fieldservicesystemjob_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob msdyn_fieldservicesystemjob_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The state read here belongs to this object alone; two access objects each keep
				// their own system job record, and setting one does not affect the other.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Listeners receive this property's name, not objectid, so code that watches only
				// for objectid changes is not told about assignments made through this property.
				this.OnPropertyChanging("msdyn_fieldservicesystemjob_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesystemjob_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_findworkevent_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_findworkevent_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_findworkevent msdyn_findworkevent_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Swapping this call with the store call would let PropertyChanging handlers see
				// the new find work event instead of the old one, breaking code that records the
				// previous value.
				this.OnPropertyChanging("msdyn_findworkevent_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_findworkevent_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_incidenttype_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttype_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttype msdyn_incidenttype_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The incident type and the four incident type properties after it each use their
				// own key, so reading this one never returns a characteristic, product, service or
				// service task record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttype_PrincipalObjectAttributeAccesses");
				// The setter assigns one record, so a new assignment takes the place of the
				// incident type seen before through the getter rather than adding to it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_incidenttype_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_incidenttypecharacteristic_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypecharacteristic_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Key matching is on the whole schema name, so the incidenttype prefix shared with
				// the property above does not make this getter return an incident type record.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypecharacteristic_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_incidenttypecharacteristic_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_incidenttypeproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeproduct_PrincipalObjectAttributeAccesses");
				// The value argument is typed by the property, so an incident type service or
				// service task cannot be passed here by mistake without a compile error.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_incidenttypeservice_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeservice_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservice_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservice_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_incidenttypeservicetask_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeservicetask_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask msdyn_incidenttypeservicetask_PrincipalObjectAttributeAccesses
		{
			get
			{
				// The service task getter, like every getter here, takes no arguments from the
				// caller, so the relationship it reads is fixed at compile time and cannot be
				// chosen at run time.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservicetask_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservicetask_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_integrationjob_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_integrationjob_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_integrationjob msdyn_integrationjob_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_integrationjob_PrincipalObjectAttributeAccesses");
				// A null value passes through the same three steps, so clearing the integration
				// job still raises PropertyChanging and PropertyChanged with this name.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_integrationjob_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_integrationjobdetail_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_integrationjobdetail_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail msdyn_integrationjobdetail_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_integrationjobdetail_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_integrationjobdetail_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_inventoryadjustment_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustment_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustment_PrincipalObjectAttributeAccesses");
				// Whatever object is passed becomes what the getter returns next; no check here
				// confirms it is a saved record or that its id matches objectid.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_inventoryadjustmentproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustmentproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_inventoryjournal_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryjournal_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryjournal_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_inventoryjournal_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_inventorytransfer_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventorytransfer_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventorytransfer_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_invoicefrequency_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_invoicefrequency_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency msdyn_invoicefrequency_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_invoicefrequency_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_invoicefrequency_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_invoicefrequencydetail_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_invoicefrequencydetail_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail msdyn_invoicefrequencydetail_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_invoicefrequencydetail_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_invoicefrequencydetail_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_invoicelinetransaction_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_invoicelinetransaction_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction msdyn_invoicelinetransaction_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_invoicelinetransaction_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_invoicelinetransaction_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_iotalert_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_iotalert_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotalert msdyn_iotalert_PrincipalObjectAttributeAccesses
		{
			get
			{
				// For the IoT group that follows, each property reads a different schema name, so
				// an alert, a device, a category, a command and a registration history can be held
				// side by side on one access object.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("msdyn_iotalert_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotalert_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("msdyn_iotalert_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_iotalert_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_iotdevice_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_iotdevice_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevice msdyn_iotdevice_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotdevice_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_iotdevice_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_iotdevicecategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_iotdevicecategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory msdyn_iotdevicecategory_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotdevicecategory_PrincipalObjectAttributeAccesses");
				// The three calls run in sequence on the caller's thread with no lock, so callers
				// that share this object across threads must order their own reads and writes
				// around them.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_iotdevicecategory_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_iotdevicecommand_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_iotdevicecommand_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand msdyn_iotdevicecommand_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotdevicecommand_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_iotdevicecommand_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_iotdeviceregistrationhistory_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_iotdeviceregistrationhistory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_iotdeviceregistrationhistory_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_iotdeviceregistrationhistory_PrincipalObjectAttributeAccesses");
			}
		}

		/// <summary>
		/// N:1, msdyn_journal_PrincipalObjectAttributeAccesses
		/// </summary>
		[AttributeLogicalNameAttribute("objectid")]
		[RelationshipSchemaNameAttribute("msdyn_journal_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_journal msdyn_journal_PrincipalObjectAttributeAccesses
		{
			get
			{
				// Matching is exact, so msdyn_journal_PrincipalObjectAttributeAccesses here and
				// the inventory journal name above never read each other's record despite both
				// ending in journal.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_journal_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_PrincipalObjectAttributeAccesses", null, value);
				// This is the last step of the last setter; the next read of this property looks
				// up the same key the line above wrote, so it yields the journal record that was
				// just assigned.
				this.OnPropertyChanged("msdyn_journal_PrincipalObjectAttributeAccesses");
			}
		}
	}
}
#pragma warning restore CS1591
