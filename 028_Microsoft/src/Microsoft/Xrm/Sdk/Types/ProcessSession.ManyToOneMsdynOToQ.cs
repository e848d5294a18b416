/*
 * Gives a ProcessSession record typed read and write access to the related records of many-to-one
 * relationships, one property per relationship, and the attributes tie each of them to the
 * regardingobjectid lookup. Each getter asks the base Entity's related-entity store for the entry
 * keyed by the relationship schema name with no entity role, and returns it as the target type.
 * Each setter writes back under the same key. It brackets that write with a changing notice before
 * and a changed notice after, both carrying the property name. The properties share no state
 * beyond that store, and setting one leaves every other relationship entry untouched.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	
	
	public partial class ProcessSession : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// N:1, 'msdyn_orderlineresourcecategory_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderlineresourcecategory_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_ProcessSession
		{
			get
			{
				// The string key must match the RelationshipSchemaName attribute above character
				// for character; if they drift apart, the property reads a different store entry
				// than the metadata names. The null second argument passes no entity role, so the
				// key is the schema name alone.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_ProcessSession", null);
			}
			set
			{
				// Runs before the store changes, so a listener can still read the old
				// msdyn_orderlineresourcecategory through the getter; the name given is the
				// property's own name.
				this.OnPropertyChanging("msdyn_orderlineresourcecategory_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_ProcessSession", null, value);
				// Reached only after SetRelatedEntity returns, so a listener sees the new value
				// here; if SetRelatedEntity throws, this line is skipped and no changed notice
				// goes out.
				this.OnPropertyChanged("msdyn_orderlineresourcecategory_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransaction_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderlinetransaction_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction msdyn_orderlinetransaction_ProcessSession
		{
			get
			{
				// Reads the in-memory related-entity entry, not the regardingobjectid attribute
				// itself, so the getter derives nothing from the lookup column even when that
				// column holds a value.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction>("msdyn_orderlinetransaction_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderlinetransaction_ProcessSession");
				// Value is handed to the store as given, null included; the generic argument makes
				// msdyn_orderlinetransaction the only type the compiler accepts here.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction>("msdyn_orderlinetransaction_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransaction_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransactioncategory_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderlinetransactioncategory_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_ProcessSession
		{
			// Example: after the setter stores record A, this getter returns the entry keyed
			// msdyn_orderlinetransactioncategory_ProcessSession on the same instance; another
			// ProcessSession object does not see it, because each instance has its own store.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_ProcessSession", null);
			}
			set
			{
				// Changing, write, changed is the order every setter in this class keeps; moving
				// the write above this call would let PropertyChanging listeners observe the new
				// value instead of the old.
				this.OnPropertyChanging("msdyn_orderlinetransactioncategory_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransactioncategory_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderlinetransactionclassification_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderlinetransactionclassification_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_ProcessSession
		{
			get
			{
				// The generic argument and the property type must agree; changing only one makes
				// the getter return a type the property cannot hold, and the build fails.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderlinetransactionclassification_ProcessSession");
				// Only this relationship's entry is replaced; the other properties that share
				// regardingobjectid keep whatever they held, so moving from one target type to
				// another leaves the earlier entry in place unless it is also reassigned.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransactionclassification_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_orderpricelist_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderpricelist_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist msdyn_orderpricelist_ProcessSession
		{
			// No caching or lazy load: every read goes back to the base store, so anything written
			// under the same key and role by other code is visible here at once.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist>("msdyn_orderpricelist_ProcessSession", null);
			}
			set
			{
				// The schema-name literal appears three times in the setter and once in the
				// getter, and all four must stay identical: the notices name the property, the
				// store key names the relationship, and both are
				// msdyn_orderpricelist_ProcessSession.
				this.OnPropertyChanging("msdyn_orderpricelist_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist>("msdyn_orderpricelist_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_orderpricelist_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_organizationalunit_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_organizationalunit_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit msdyn_organizationalunit_ProcessSession
		{
			get
			{
				// No entity role is passed, which is the form for a relationship between two
				// different entity types; a role is needed only to tell the two ends apart when
				// both sides are the same entity.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("msdyn_organizationalunit_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_organizationalunit_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("msdyn_organizationalunit_ProcessSession", null, value);
				// Only this property's name is sent, so views bound to sibling properties on
				// regardingobjectid are not told to refresh.
				this.OnPropertyChanged("msdyn_organizationalunit_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_payment_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_payment_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_ProcessSession
		{
			// The getter has no side effects and raises no notices, so reading it inside a
			// changing or changed handler does not recurse.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_payment_ProcessSession");
				// Trace: setting the property to a payment P sends the changing notice, stores P
				// under msdyn_payment_ProcessSession with no role, then sends the changed notice;
				// a later read yields the payment stored under that key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_payment_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentdetail_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_paymentdetail_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_ProcessSession", null);
			}
			set
			{
				// Nothing is compared first, so assigning the same msdyn_paymentdetail twice sends
				// both notices twice.
				this.OnPropertyChanging("msdyn_paymentdetail_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentmethod_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_paymentmethod_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_ProcessSession
		{
			get
			{
				// Like every getter here, this passes null for the role; the setter must pass the
				// same null, because a different role would address a different entry and get and
				// set would no longer meet.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentmethod_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentterm_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_paymentterm_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_ProcessSession
		{
			// The key the getter uses comes from the string literal, not from the property name or
			// the attributes, so a rename must change the literal explicitly.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_ProcessSession", null);
			}
			set
			{
				// PropertyChanging arguments carry only the name, not the old or new value; a
				// handler that needs the outgoing msdyn_paymentterm must read it now, before the
				// next line replaces it.
				this.OnPropertyChanging("msdyn_paymentterm_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_postalbum_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_postalbum_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_ProcessSession
		{
			get
			{
				// The type is msdyn_PostAlbum, but the key is the relationship name, not the type
				// name, so it keeps the attribute's lowercase spelling rather than the type's
				// casing.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalbum_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_postalbum_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_postalcode_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_postalcode_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_ProcessSession
		{
			// Read path: the property calls GetRelatedEntity with key
			// msdyn_postalcode_ProcessSession and no role, and returns the store's entry as
			// msdyn_postalcode.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalcode_ProcessSession");
				// Same key and role as the getter, so the value written here is what the getter
				// returns on the next read of this instance.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_postalcode_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_postconfig_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_postconfig_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostConfig msdyn_postconfig_ProcessSession
		{
			get
			{
				// As with the album property, the type msdyn_PostConfig is mixed case while the
				// property and key are lowercase; only the key string decides which entry is read.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostConfig>("msdyn_postconfig_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postconfig_ProcessSession");
				// An exception from the store reaches the caller after PropertyChanging has
				// already gone out, so a listener can see a changing notice with no matching
				// changed notice.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostConfig>("msdyn_postconfig_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_postconfig_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_postruleconfig_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_postruleconfig_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig msdyn_postruleconfig_ProcessSession
		{
			get
			{
				// SetRelatedEntity and GetRelatedEntity require an Entity-derived type argument,
				// so msdyn_PostRuleConfig must keep deriving from Entity for this property to
				// compile.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig>("msdyn_postruleconfig_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postruleconfig_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig>("msdyn_postruleconfig_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_postruleconfig_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_priority_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_priority_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_priority msdyn_priority_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_priority>("msdyn_priority_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_priority_ProcessSession");
				// Only the related-entity entry is written; the regardingobjectid value in the
				// attribute collection is not set by this line, so the lookup column and the
				// related entity can hold different things.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_priority>("msdyn_priority_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_priority_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_processnotes_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_processnotes_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_ProcessSession
		{
			get
			{
				// Returns whatever was last stored under this key on this instance, whether by the
				// setter below or by other code that fills the store with the same relationship
				// and no role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_ProcessSession", null);
			}
			set
			{
				// A listener that records outgoing values must do so on this notice, because after
				// the next line the old msdyn_processnotes is gone from this property.
				this.OnPropertyChanging("msdyn_processnotes_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_processnotes_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_productinventory_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_productinventory_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_productinventory_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_ProcessSession", null, value);
				// There is no separate notice for the regardingobjectid attribute, so listeners
				// tracking that column are not told by this setter.
				this.OnPropertyChanged("msdyn_productinventory_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_project_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_project_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_project msdyn_project_ProcessSession
		{
			get
			{
				// No query is made: if this instance was never given a related project under this
				// key, nothing is fetched to fill it.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_project_ProcessSession");
				// There is one entry per key, so a new msdyn_project replaces any earlier one for
				// this instance, and this property cannot hold two projects at once.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_project_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projectapproval_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectapproval_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectapproval msdyn_projectapproval_ProcessSession
		{
			// Copying this property for a new relationship means changing the type in three
			// places, and changing the schema name in the attribute, in the property name and in
			// all four literals.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_ProcessSession", null);
			}
			set
			{
				// The name passed here equals the relationship key; the two names coincide for
				// every property in this class, but the notice needs the property name and the
				// store needs the schema name.
				this.OnPropertyChanging("msdyn_projectapproval_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projectapproval_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projectparameter_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectparameter_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameter msdyn_projectparameter_ProcessSession
		{
			get
			{
				// Returns the stored msdyn_projectparameter as it is; any fields the caller reads
				// come from that in-memory record, not from a fresh retrieve.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectparameter_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projectparameter_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projectparameterpricelist_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectparameterpricelist_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist msdyn_projectparameterpricelist_ProcessSession
		{
			get
			{
				// This key differs from msdyn_projectparameter_ProcessSession only by a suffix; a
				// typo that drops the suffix would read the other relationship's entry without
				// error, since both are valid keys.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectparameterpricelist_ProcessSession");
				// The type argument keeps the setter from accepting a plain
				// msdyn_projectparameter, even though the two keys look alike.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projectparameterpricelist_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projectpricelist_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectpricelist_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist msdyn_projectpricelist_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_ProcessSession", null);
			}
			set
			{
				// Reordering the three steps would break listeners that compare old and new values
				// by reading the property in each handler.
				this.OnPropertyChanging("msdyn_projectpricelist_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projectpricelist_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projecttask_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttask_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttask msdyn_projecttask_ProcessSession
		{
			get
			{
				// Example: a session returns task T here only if T was stored under
				// msdyn_projecttask_ProcessSession; setting msdyn_project_ProcessSession to T's
				// project does not fill this entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projecttask_ProcessSession");
				// Storing a task here leaves the task dependency, task status user and team
				// entries untouched; each relationship keeps its own entry.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projecttask_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projecttaskdependency_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttaskdependency_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency msdyn_projecttaskdependency_ProcessSession
		{
			get
			{
				// The returned dependency entry is independent of the task entry above, even
				// though both names begin with msdyn_projecttask.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projecttaskdependency_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projecttaskdependency_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projecttaskstatususer_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttaskstatususer_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer msdyn_projecttaskstatususer_ProcessSession
		{
			get
			{
				// Notices come only from this property's setter, so a consumer bound here gets no
				// update if other code changes the same store entry directly.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_ProcessSession", null);
			}
			set
			{
				// Whatever this call runs finishes before the next line, so a nested set of this
				// property made from inside it is overwritten by value.
				this.OnPropertyChanging("msdyn_projecttaskstatususer_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projecttaskstatususer_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projectteam_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectteam_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_ProcessSession
		{
			get
			{
				// A team record stored under a non-null role would not be found here, because this
				// lookup uses the null role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projectteam_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projectteammembersignup_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectteammembersignup_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup msdyn_projectteammembersignup_ProcessSession
		{
			get
			{
				// This literal alone links the property to its relationship at run time; the
				// attribute above carries the same string for metadata readers, and the two must
				// be edited together.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteammembersignup_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projectteammembersignup_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projecttransactioncategory_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttransactioncategory_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory msdyn_projecttransactioncategory_ProcessSession
		{
			get
			{
				// This key is distinct from msdyn_orderlinetransactioncategory_ProcessSession
				// above; the two differ in their prefix, and each getter reads only its own.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_ProcessSession", null);
			}
			set
			{
				// The notice text equals the property name, so a listener comparing against nameof
				// of this property stays correct after a rename only if this literal is renamed
				// with it.
				this.OnPropertyChanging("msdyn_projecttransactioncategory_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_projecttransactioncategory_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorder_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorder_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_ProcessSession
		{
			get
			{
				// Trace: after the property is set to order PO1, this call looks up
				// msdyn_purchaseorder_ProcessSession with no role and yields the stored order; the
				// bill, product, receipt, receipt product and substatus properties keep separate
				// keys.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorder_ProcessSession");
				// Writes only the purchase-order entry; the bill property's entry is not cleared
				// by this line.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderbill_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorderbill_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_ProcessSession
		{
			get
			{
				// This key shares the msdyn_purchaseorder prefix, so a shortened literal would
				// land on the purchase-order entry instead.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_ProcessSession", null);
			}
			set
			{
				// Only listeners of the bill property are told; listeners of
				// msdyn_purchaseorder_ProcessSession hear nothing, even though both relationships
				// sit on regardingobjectid.
				this.OnPropertyChanging("msdyn_purchaseorderbill_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderproduct_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorderproduct_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_ProcessSession
		{
			get
			{
				// There is no fallback to the bill or receipt entries; each read looks at one key
				// only.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderreceipt_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorderreceipt_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_ProcessSession
		{
			get
			{
				// The msdyn_purchaseorderreceipt prefix also starts the receipt-product key below,
				// so take care not to mix the two literals up when editing either one.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderreceiptproduct_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseorderreceiptproduct_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_ProcessSession");
				// Null or a receipt-product record is passed on unchanged; the receipt and
				// purchase-order-product entries stay as they were.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseordersubstatus_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_purchaseordersubstatus_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_ProcessSession
		{
			get
			{
				// Like the other properties, this substatus relationship is tied to
				// regardingobjectid by the attribute above, and it reads only its own key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingincident_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingincident_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_ProcessSession
		{
			get
			{
				// First of the quote-booking group: incident, product, service, service task and
				// setup each read their own key, so a record stored under one key is not visible
				// through the others.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingproduct_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingproduct_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_ProcessSession
		{
			get
			{
				// This key is separate from msdyn_quoteinvoicingproduct_ProcessSession further
				// down; booking and invoicing product records never share an entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingproduct_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingservice_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingservice_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_ProcessSession
		{
			get
			{
				// The service-task key below begins with the same text, so the two literals differ
				// only in the task suffix.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingservicetask_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingservicetask_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_ProcessSession");
				// Storing a service task does not set the msdyn_quotebookingservice_ProcessSession
				// entry; each of the two is set on its own.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingsetup_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quotebookingsetup_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup msdyn_quotebookingsetup_ProcessSession
		{
			get
			{
				// The invoicing setup property below uses a different key and the type
				// msdyn_quoteinvoicingsetup, so the two setups stay apart.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingsetup_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_quotebookingsetup_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quoteinvoicingproduct_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quoteinvoicingproduct_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct msdyn_quoteinvoicingproduct_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quoteinvoicingproduct_ProcessSession");
				// Null or an invoicing product goes into this entry only; the booking-product
				// entry is unaffected.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_quoteinvoicingproduct_ProcessSession");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quoteinvoicingsetup_ProcessSession'
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_quoteinvoicingsetup_ProcessSession")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup msdyn_quoteinvoicingsetup_ProcessSession
		{
			get
			{
				// Like the rest, this reads one key with no role and does no work beyond returning
				// the stored msdyn_quoteinvoicingsetup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quoteinvoicingsetup_ProcessSession");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_ProcessSession", null, value);
				// When the setter returns, the store holds the new invoicing setup and both
				// notices have gone out under msdyn_quoteinvoicingsetup_ProcessSession.
				this.OnPropertyChanged("msdyn_quoteinvoicingsetup_ProcessSession");
			}
		}
	}
}
