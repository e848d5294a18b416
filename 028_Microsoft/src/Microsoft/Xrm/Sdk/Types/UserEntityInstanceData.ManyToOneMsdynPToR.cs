/*
 * Exposes, on the user entity instance data record, thirty-six typed navigation properties, each
 * reading or replacing the single related record held under one many-to-one relationship name.
 * Every property is bound to the same lookup column, objectid, so they are alternative typed views
 * of one reference, each keyed by its own relationship schema name. Reads go straight to the base
 * Entity's in-memory related-entity store through GetRelatedEntity. Writes go through
 * SetRelatedEntity, with the change notifications around them: changing first, changed last. No
 * accessor here queries the service or writes the objectid attribute itself.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// Holds user entity instance data
	/// </summary>
	public partial class UserEntityInstanceData : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// N:1, msdyn_projectapproval_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectapproval_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectapproval msdyn_projectapproval_UserEntityInstanceDatas
		{
			// The getter passes null as the entity role because the relationship links two
			// different entity types; a role is only needed to tell apart the two ends of a
			// relationship whose both ends are the same type.
			get
			{
				// Returns the first entity stored under this relationship key, converted to the
				// typed class, or null when nothing has been attached or loaded under that key; no
				// request goes to the service.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_UserEntityInstanceDatas", null);
			}
			// Setting replaces only what is stored under this one relationship key; the other
			// properties that share the objectid column keep their own entries, so assigning here
			// does not clear them.
			set
			{
				// Raised before the store so a listener can still read the old related record
				// through the getter.
				this.OnPropertyChanging("msdyn_projectapproval_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_UserEntityInstanceDatas", null, value);
				// Raised after the store, so a handler that reads the property back receives the
				// value just assigned.
				this.OnPropertyChanged("msdyn_projectapproval_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectparameter_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectparameter_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameter msdyn_projectparameter_UserEntityInstanceDatas
		{
			// The relationship name string appears three times in this property and must match the
			// RelationshipSchemaNameAttribute above; if the getter and setter strings drifted
			// apart, a value written would never be read back.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_UserEntityInstanceDatas", null);
			}
			set
			{
				// The notification name equals the property's own name, which is what binding
				// listeners compare against; renaming the property without changing this string
				// leaves bound views stale.
				this.OnPropertyChanging("msdyn_projectparameter_UserEntityInstanceDatas");
				// Only the related-entity collection changes; the objectid value in this record's
				// attribute collection is left as it was.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projectparameter_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectparameterpricelist_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectparameterpricelist_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist msdyn_projectparameterpricelist_UserEntityInstanceDatas
		{
			// Example: after a msdyn_projectparameterpricelist instance is assigned through the
			// setter below, this getter returns that record, while
			// msdyn_projectpricelist_UserEntityInstanceDatas still returns null unless it was set
			// on its own.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_UserEntityInstanceDatas", null);
			}
			set
			{
				// The changing, store, changed order is what INotifyPropertyChanging and
				// INotifyPropertyChanged listeners rely on; swapping the steps would report a
				// change while the wrong value is visible.
				this.OnPropertyChanging("msdyn_projectparameterpricelist_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projectparameterpricelist_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectpricelist_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectpricelist_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist msdyn_projectpricelist_UserEntityInstanceDatas
		{
			// Reads an in-memory store only, so repeated calls are cheap and reflect the same
			// stored entry until a setter or retrieval changes that key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_UserEntityInstanceDatas", null);
			}
			set
			{
				// Assigning null is accepted and leaves no related record under this key, so the
				// getter afterwards returns null.
				this.OnPropertyChanging("msdyn_projectpricelist_UserEntityInstanceDatas");
				// The null role mirrors the getter's, so both address the identical relationship
				// key; a non-null role on only one side would make them miss each other.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projectpricelist_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projecttask_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttask_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttask msdyn_projecttask_UserEntityInstanceDatas
		{
			// Can hold a value at the same time as its neighbours even though all map to the
			// single objectid column; nothing in these accessors checks that only one is set.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projecttask_UserEntityInstanceDatas");
				// The assigned record becomes the sole member of this relationship's collection,
				// which is why the getter can take the first entry as the answer for this N:1
				// link.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projecttask_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projecttaskdependency_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttaskdependency_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency msdyn_projecttaskdependency_UserEntityInstanceDatas
		{
			// Returns null rather than throwing when the related record was not part of the
			// retrieved data, so callers must check before dereferencing.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_UserEntityInstanceDatas", null);
			}
			set
			{
				// Fires even when the assigned value equals the current one; no comparison
				// precedes the notification.
				this.OnPropertyChanging("msdyn_projecttaskdependency_UserEntityInstanceDatas");
				// The type argument ties the setter to msdyn_projecttaskdependency, so the
				// compiler rejects assigning any other generated record class here.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projecttaskdependency_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projecttaskstatususer_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttaskstatususer_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer msdyn_projecttaskstatususer_UserEntityInstanceDatas
		{
			// Looks up by relationship name, not by attribute name; the objectid value in the
			// AttributeLogicalNameAttribute is not used by this body.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_UserEntityInstanceDatas", null);
			}
			set
			{
				// Listeners receive the property name string rather than the relationship name
				// from the attribute; here both strings are spelled identically.
				this.OnPropertyChanging("msdyn_projecttaskstatususer_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projecttaskstatususer_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectteam_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectteam_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_UserEntityInstanceDatas
		{
			// Example: if a query returned this record with the
			// msdyn_projectteam_UserEntityInstanceDatas relationship included, the stored
			// collection holds that row and this getter yields it; without that inclusion it
			// yields null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_UserEntityInstanceDatas");
				// If a handler of the changing notification just above calls this setter again,
				// the nested call runs its own full sequence first, and then this store overwrites
				// the nested value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projectteam_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectteammembersignup_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectteammembersignup_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup msdyn_projectteammembersignup_UserEntityInstanceDatas
		{
			// The type argument fixes the class the stored entity is converted to on the way out;
			// it must stay equal to the setter's type argument, or reads would return a different
			// class than was assigned.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteammembersignup_UserEntityInstanceDatas");
				// An earlier value under the same key is discarded rather than kept alongside the
				// new one, matching the single-record shape of an N:1 link.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projectteammembersignup_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projecttransactioncategory_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttransactioncategory_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory msdyn_projecttransactioncategory_UserEntityInstanceDatas
		{
			// Null role, as in the setter, so reads and writes meet at one key built from the
			// relationship name alone.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_UserEntityInstanceDatas", null);
			}
			set
			{
				// Both notifications carry the same name string, so a listener can pair each
				// changing event with the changed event that follows it.
				this.OnPropertyChanging("msdyn_projecttransactioncategory_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_projecttransactioncategory_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorder_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorder_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_UserEntityInstanceDatas
		{
			// Returns the related record typed as msdyn_purchaseorder; the conversion runs on
			// every read, on whatever entity sits first in the stored collection.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_UserEntityInstanceDatas", null);
			}
			set
			{
				// Listeners that need the previous related record must read it during this
				// changing notification, because the store below replaces it under this key.
				this.OnPropertyChanging("msdyn_purchaseorder_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorderbill_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorderbill_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_UserEntityInstanceDatas
		{
			// No lazy loading occurs: a record retrieved without this relationship gives null here
			// even when its objectid attribute holds a reference.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderbill_UserEntityInstanceDatas");
				// Same three-step pattern as every setter in this class part; if the pattern is
				// edited, keep these steps in this order.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorderproduct_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorderproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_UserEntityInstanceDatas
		{
			// Reads and writes share the literal relationship name, which picks the store entry;
			// the returned class is chosen solely by the type argument.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_UserEntityInstanceDatas");
				// After this call the getter above returns the assigned record, or null if null
				// was assigned.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorderreceipt_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorderreceipt_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_UserEntityInstanceDatas
		{
			// Returns null both when the key was never filled and after null was assigned, so the
			// two cases cannot be told apart through this property.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_UserEntityInstanceDatas");
				// The store is keyed per relationship, so writing here and then to the receipt
				// product property leaves two entries side by side, both mapped to objectid.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorderreceiptproduct_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorderreceiptproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_UserEntityInstanceDatas
		{
			// Reads its own relationship key only; the receipt property above and this one never
			// see each other's entries.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_UserEntityInstanceDatas");
				// The role argument stays null for writes as well, matching the getter so both
				// reach the same entry.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseordersubstatus_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseordersubstatus_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_UserEntityInstanceDatas
		{
			// Example: a newly constructed instance has an empty related-entity store, so this
			// getter returns null until the setter or a retrieval fills the key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_UserEntityInstanceDatas", null);
			}
			set
			{
				// Raised unconditionally, including for null assignments that clear the entry.
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingincident_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingincident_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_UserEntityInstanceDatas
		{
			// A read raises no notification and leaves the store unchanged.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_UserEntityInstanceDatas");
				// Fills only the related-entity collection; the assigned record's identifier is
				// not copied into objectid by this call.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingproduct_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_UserEntityInstanceDatas
		{
			// Null when the relationship was not loaded; check before dereferencing.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingproduct_UserEntityInstanceDatas");
				// Listeners see the changing event for this name before the entry changes and the
				// changed event only after it has.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingservice_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingservice_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_UserEntityInstanceDatas
		{
			// The value comes from the store entry keyed by
			// msdyn_quotebookingservice_UserEntityInstanceDatas with no role.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_UserEntityInstanceDatas");
				// Overwrites this key's entry and no other; sibling properties on objectid keep
				// what they held.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingservicetask_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingservicetask_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_UserEntityInstanceDatas
		{
			// Conversion to msdyn_quotebookingservicetask happens on each read rather than once at
			// assignment.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_UserEntityInstanceDatas");
				// Getter and setter must keep the same type argument so a stored record reads back
				// as the class it was assigned as.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingsetup_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingsetup_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup msdyn_quotebookingsetup_UserEntityInstanceDatas
		{
			// Returns null until this relationship is populated by assignment or by a retrieval
			// that includes it.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingsetup_UserEntityInstanceDatas");
				// The name string must equal the getter's literal exactly; the key is built from
				// this text.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotebookingsetup_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quoteinvoicingproduct_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quoteinvoicingproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct msdyn_quoteinvoicingproduct_UserEntityInstanceDatas
		{
			// Reads only; it is safe to call from within the change handlers of other properties
			// without raising further events.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quoteinvoicingproduct_UserEntityInstanceDatas");
				// A null value leaves no entry, and the getter then reports null.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quoteinvoicingproduct_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quoteinvoicingsetup_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quoteinvoicingsetup_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup msdyn_quoteinvoicingsetup_UserEntityInstanceDatas
		{
			// Uses the same null role as its setter so both address one key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quoteinvoicingsetup_UserEntityInstanceDatas");
				// The store step sits between the two notifications; handlers of the changing
				// event still observe the previous value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quoteinvoicingsetup_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotelineanalyticsbreakdown_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineanalyticsbreakdown_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown msdyn_quotelineanalyticsbreakdown_UserEntityInstanceDatas
		{
			// Each read converts the first stored entity to msdyn_quotelineanalyticsbreakdown;
			// with nothing stored it returns null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelineanalyticsbreakdown_UserEntityInstanceDatas");
				// Replaces this key's entry only; objectid in the attribute collection is
				// untouched.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotelineanalyticsbreakdown_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotelineinvoiceschedule_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineinvoiceschedule_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule msdyn_quotelineinvoiceschedule_UserEntityInstanceDatas
		{
			// Yields the related record only when it is present in memory on this instance.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelineinvoiceschedule_UserEntityInstanceDatas");
				// Matches the relationship name in the attribute above and in the getter; all
				// three must change together.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotelineinvoiceschedule_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotelineresourcecategory_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelineresourcecategory_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_UserEntityInstanceDatas
		{
			// Null role: the relationship joins two different types, so no end needs to be named.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelineresourcecategory_UserEntityInstanceDatas");
				// Assigning again discards the earlier related record under this key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotelineresourcecategory_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotelinescheduleofvalue_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinescheduleofvalue_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue msdyn_quotelinescheduleofvalue_UserEntityInstanceDatas
		{
			// Returns null for a record fetched without this relationship, whatever objectid
			// holds.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinescheduleofvalue_UserEntityInstanceDatas");
				// Run between the changing and changed notifications so listeners see old then
				// new.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotelinescheduleofvalue_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotelinetransaction_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransaction_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction msdyn_quotelinetransaction_UserEntityInstanceDatas
		{
			// Same key as its setter: relationship name plus a null role.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransaction_UserEntityInstanceDatas");
				// Leaves other objectid-mapped relationships in the store as they were.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransaction_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotelinetransactioncategory_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransactioncategory_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_UserEntityInstanceDatas
		{
			// Typed read of the first entity stored under
			// msdyn_quotelinetransactioncategory_UserEntityInstanceDatas, or null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransactioncategory_UserEntityInstanceDatas");
				// Fires changing and changed even when null is assigned or the value is unchanged.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransactioncategory_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotelinetransactionclassification_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotelinetransactionclassification_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_UserEntityInstanceDatas
		{
			// Reads the in-memory store; no service call is made from this accessor.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotelinetransactionclassification_UserEntityInstanceDatas");
				// Only the related-entity entry changes; the objectid attribute keeps its prior
				// content.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotelinetransactionclassification_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotepricelist_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotepricelist_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist msdyn_quotepricelist_UserEntityInstanceDatas
		{
			// Null until this relationship has been set or loaded on this instance.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotepricelist_UserEntityInstanceDatas");
				// The key is derived from this literal; it must stay identical to the getter's.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_quotepricelist_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_requirementcharacteristic_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementcharacteristic_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic msdyn_requirementcharacteristic_UserEntityInstanceDatas
		{
			// Returns the stored related record typed as msdyn_requirementcharacteristic.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementcharacteristic_UserEntityInstanceDatas");
				// Replaces any record stored earlier under this relationship.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_requirementcharacteristic_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_requirementorganizationunit_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementorganizationunit_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit msdyn_requirementorganizationunit_UserEntityInstanceDatas
		{
			// No role is given, matching the setter, so both reach one entry.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementorganizationunit_UserEntityInstanceDatas");
				// Assigning null removes the related record for this key; the getter then returns
				// null.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_requirementorganizationunit_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_requirementresourcecategory_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementresourcecategory_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory msdyn_requirementresourcecategory_UserEntityInstanceDatas
		{
			// Reads only its own relationship key, separate from the similarly named quote line
			// resource category key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementresourcecategory_UserEntityInstanceDatas");
				// Other properties mapped to objectid are not cleared by this write.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_requirementresourcecategory_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_requirementresourcepreference_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementresourcepreference_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference msdyn_requirementresourcepreference_UserEntityInstanceDatas
		{
			// Null when the related record was not retrieved or assigned.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementresourcepreference_UserEntityInstanceDatas");
				// Placed between the two notifications so handlers observe the value change in
				// order.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_requirementresourcepreference_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_requirementstatus_UserEntityInstanceDatas
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_requirementstatus_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus msdyn_requirementstatus_UserEntityInstanceDatas
		{
			// Reads the entry keyed by msdyn_requirementstatus_UserEntityInstanceDatas and
			// converts it to the typed class.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_requirementstatus_UserEntityInstanceDatas");
				// Last of the setters in this class part; it follows the same changing, store,
				// changed order as the rest.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_requirementstatus_UserEntityInstanceDatas");
			}
		}
	}
}
