/*
 * Extends the PrincipalObjectAttributeAccess entity class with typed navigation properties, each
 * reading or replacing one related record of a specific target type through the base Entity's
 * related-entity store. Every property here carries the same lookup attribute, objectid, and
 * differs only in its relationship schema name and target type. Reads go straight to
 * GetRelatedEntity with that schema name. Writes wrap SetRelatedEntity between OnPropertyChanging
 * and OnPropertyChanged, so listeners on the two change-notification interfaces hear about the
 * update in order. No fields are declared here; all state lives in the inherited related-entities
 * collection, keyed by relationship.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	public partial class PrincipalObjectAttributeAccess : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// N:1, msdyn_journalline_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_journalline_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_journalline msdyn_journalline_PrincipalObjectAttributeAccesses
		{
			// The getter is not backed by a field. Each call looks the relationship up again by
			// its schema name, so a value assigned through the setter is visible at once, and a
			// relationship that was never loaded or set reads as null.
			get
			{
				// The string must equal the RelationshipSchemaName attribute above.
				// GetRelatedEntity builds its lookup key from it together with the null role, so a
				// misspelled name returns null rather than throwing.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_PrincipalObjectAttributeAccesses", null);
			}
			// The order is notify-changing, write, notify-changed. Swapping the first two would
			// let changing-event handlers see the new value already stored.
			set
			{
				// The name passed is the property's own name, which is what change listeners match
				// on. In these properties it is also the same text as the relationship schema
				// name.
				this.OnPropertyChanging("msdyn_journalline_PrincipalObjectAttributeAccesses");
				// Assigning null passes null through, and SetRelatedEntity then drops the
				// relationship entry instead of storing an empty collection, so a later read
				// yields null again.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_PrincipalObjectAttributeAccesses", null, value);
				// This setter compares nothing before notifying, so assigning the same record
				// twice still raises both notifications each time.
				this.OnPropertyChanged("msdyn_journalline_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_mlresultcache_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_mlresultcache_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache msdyn_mlresultcache_PrincipalObjectAttributeAccesses
		{
			// All properties in this class share the objectid lookup attribute and are told apart
			// only by their relationship schema names. Reading this one therefore never sees a
			// record stored under a sibling relationship.
			get
			{
				// The null second argument means no primary entity role is given, which fits a
				// relationship between two different entity types rather than a self-referencing
				// one.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("msdyn_mlresultcache_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// If SetRelatedEntity throws on the next line, this changing notification will
				// already have gone out while the changed notification never does, so listeners
				// can see an unmatched pair.
				this.OnPropertyChanging("msdyn_mlresultcache_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("msdyn_mlresultcache_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_mlresultcache_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_opportunitylineresourcecategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitylineresourcecategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_PrincipalObjectAttributeAccesses
		{
			// Read-only use, such as inspecting a record retrieved with this relationship
			// included, needs nothing but this getter. It returns whatever the related-entities
			// collection holds for the key.
			get
			{
				// The type argument fixes the class the stored record is returned as. It must stay
				// msdyn_opportunitylineresourcecategory to match the property's declared type.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylineresourcecategory_PrincipalObjectAttributeAccesses");
				// A non-null value is stored as a one-record collection under this relationship
				// key. The getter then hands back that single record, so setting record R and
				// reading gives R back as this type.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_opportunitylineresourcecategory_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_opportunitylinetransaction_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitylinetransaction_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_PrincipalObjectAttributeAccesses
		{
			// Like its neighbours, this property reads purely from the related-entities
			// collection. Changing the objectid attribute alone does not populate or clear it.
			get
			{
				// This schema name differs from the category and classificatio variants below it
				// only by suffix. Each property must keep its own exact string, or two properties
				// would share one slot.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylinetransaction_PrincipalObjectAttributeAccesses");
				// Replacing an existing value overwrites the entry for this key. Only one related
				// record of this relationship is held at a time.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_opportunitylinetransaction_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_opportunitylinetransactioncategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitylinetransactioncategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_PrincipalObjectAttributeAccesses
		{
			// The getter returns null until a record for this relationship has been set locally or
			// loaded into the entity.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The changing notification goes out before the store is touched, so handlers that
				// read this property at that moment still get the old record.
				this.OnPropertyChanging("msdyn_opportunitylinetransactioncategory_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_opportunitylinetransactioncategory_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_opportunitylinetransactionclassificatio_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitylinetransactionclassificatio_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_PrincipalObjectAttributeAccesses
		{
			// The type and schema name here end in classificatio, and the code uses that spelling
			// as it stands. It is a different key from the order-side classification relationship
			// further down.
			get
			{
				// Matching is on the exact text of this string. Normalising the spelling here
				// without changing the attribute would make reads miss values stored by the
				// setter.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitylinetransactionclassificatio_PrincipalObjectAttributeAccesses");
				// The setter and getter use the identical schema string and the same null role,
				// which keeps the key built for the write equal to the key used for the read.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_opportunitylinetransactionclassificatio_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_opportunitypricelist_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_opportunitypricelist_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist msdyn_opportunitypricelist_PrincipalObjectAttributeAccesses
		{
			// This property and msdyn_orderpricelist below are separate relationships with
			// separate keys. Setting one leaves the other's value unchanged.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_opportunitypricelist_PrincipalObjectAttributeAccesses");
				// Storing a record here does not send anything to the server. It only changes the
				// in-memory related-entities collection of this entity instance.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_opportunitypricelist_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderinvoicingdate_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderinvoicingdate_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate msdyn_orderinvoicingdate_PrincipalObjectAttributeAccesses
		{
			// The getter yields a typed msdyn_orderinvoicingdate or null. Callers must check for
			// null before reading the record's attributes.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingdate_PrincipalObjectAttributeAccesses");
				// The assigned record is placed in the collection as given. The setter neither
				// checks it nor changes its type.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingdate_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderinvoicingproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderinvoicingproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct msdyn_orderinvoicingproduct_PrincipalObjectAttributeAccesses
		{
			// This is one of several orderinvoicing relationships. Each uses its own schema name,
			// so a value set through one is not visible through the others.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingproduct_PrincipalObjectAttributeAccesses");
				// The type argument on the write matches the one on the read, keeping the declared
				// property type and the stored record class in step.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderinvoicingsetup_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderinvoicingsetup_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup msdyn_orderinvoicingsetup_PrincipalObjectAttributeAccesses
		{
			// orderinvoicingsetup and orderinvoicingsetupdate differ only by a trailing word.
			// Their schema strings must not be swapped when editing either property.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderinvoicingsetup_PrincipalObjectAttributeAccesses");
				// If the caller assigns the same instance already stored, the entry is still
				// rewritten and both notifications are still raised.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingsetup_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderinvoicingsetupdate_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderinvoicingsetupdate_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate msdyn_orderinvoicingsetupdate_PrincipalObjectAttributeAccesses
		{
			// The getter reads whatever record is held under this relationship. It does not check
			// that the record's own attributes point back at this access record.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Listeners receive the property name as a string. Renaming the property without
				// updating this literal and the one two lines down would leave notifications
				// naming a property that no longer exists.
				this.OnPropertyChanging("msdyn_orderinvoicingsetupdate_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_orderinvoicingsetupdate_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderlineresourcecategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderlineresourcecategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_PrincipalObjectAttributeAccesses
		{
			// The read has no side effects and raises no notification. Only the setter notifies.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Order-side counterpart of the opportunity-side resource category property above,
				// with its own key and its own notifications.
				this.OnPropertyChanging("msdyn_orderlineresourcecategory_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_orderlineresourcecategory_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderlinetransaction_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderlinetransaction_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction msdyn_orderlinetransaction_PrincipalObjectAttributeAccesses
		{
			// A missing relationship and a null assignment look the same to callers: both read as
			// null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction>("msdyn_orderlinetransaction_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderlinetransaction_PrincipalObjectAttributeAccesses");
				// The write leaves every other entry in the related-entities collection in place,
				// including those of sibling properties.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction>("msdyn_orderlinetransaction_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransaction_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderlinetransactioncategory_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderlinetransactioncategory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_PrincipalObjectAttributeAccesses
		{
			// The schema name ends in transactioncategory. It is distinct from
			// transactionclassification on the next property.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Both notification calls use the same literal as the property name, so a single
				// change produces a changing and a changed event with matching names.
				this.OnPropertyChanging("msdyn_orderlinetransactioncategory_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_orderlinetransactioncategory_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderlinetransactionclassification_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderlinetransactionclassification_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_PrincipalObjectAttributeAccesses
		{
			// Here the spelling is the full classification, unlike the opportunity-side
			// classificatio relationship. The two keys are therefore different strings.
			get
			{
				// Reading with a type argument other than the stored record's class would convert
				// it to that type, which is why each property keeps a fixed target type.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderlinetransactionclassification_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_PrincipalObjectAttributeAccesses", null, value);
				// The changed notification is raised only after the store succeeds, so a handler
				// reading the property at this point gets the new value.
				this.OnPropertyChanged("msdyn_orderlinetransactionclassification_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_orderpricelist_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_orderpricelist_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist msdyn_orderpricelist_PrincipalObjectAttributeAccesses
		{
			// Reading this property never touches
			// msdyn_opportunitypricelist_PrincipalObjectAttributeAccesses; each price-list
			// relationship has its own key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist>("msdyn_orderpricelist_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_orderpricelist_PrincipalObjectAttributeAccesses");
				// Setting null here removes only this relationship's entry and leaves the objectid
				// attribute as it was.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist>("msdyn_orderpricelist_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_orderpricelist_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_organizationalunit_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_organizationalunit_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit msdyn_organizationalunit_PrincipalObjectAttributeAccesses
		{
			// The getter yields the organizational unit record stored under this key, or null if
			// there is none.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("msdyn_organizationalunit_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Notification names and schema names are separate strings in this setter even
				// though they are equal, and they must be changed together if either is renamed.
				this.OnPropertyChanging("msdyn_organizationalunit_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("msdyn_organizationalunit_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_organizationalunit_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_payment_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_payment_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_PrincipalObjectAttributeAccesses
		{
			// Several payment relationships follow this one: payment, paymentdetail, paymentmethod
			// and paymentterm. Each is a separate key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Handlers of the changing event run before the payment record is stored and can
				// still read the previous value.
				this.OnPropertyChanging("msdyn_payment_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_payment_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_paymentdetail_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_paymentdetail_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_PrincipalObjectAttributeAccesses
		{
			// The getter returns only the single stored record. A one-record collection is what
			// the setter creates for this key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Each setter raises its own property name, so listeners filtering on
				// msdyn_paymentdetail_PrincipalObjectAttributeAccesses hear nothing when
				// msdyn_payment_PrincipalObjectAttributeAccesses changes.
				this.OnPropertyChanging("msdyn_paymentdetail_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_paymentmethod_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_paymentmethod_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_PrincipalObjectAttributeAccesses
		{
			// The payment method relationship is read by the same lookup as every other property,
			// keyed on this exact schema string.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentmethod_PrincipalObjectAttributeAccesses");
				// The value is stored under the relationship key with no role, matching what the
				// getter looks up.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_paymentterm_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_paymentterm_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_PrincipalObjectAttributeAccesses
		{
			// The getter returns null until a payment term record is assigned or loaded with the
			// entity.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentterm_PrincipalObjectAttributeAccesses");
				// The assigned record replaces any previous payment term for this entity instance.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_postalbum_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_postalbum_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_PrincipalObjectAttributeAccesses
		{
			// The target class is msdyn_PostAlbum, mixed case, while the schema name is all lower
			// case. The key comes from the string, not from the type name.
			get
			{
				// Changing this literal to match the class name's casing would create a different
				// key from the one in the attribute.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalbum_PrincipalObjectAttributeAccesses");
				// The write uses the same lower-case string as the read, so the pair stays
				// consistent despite the mixed-case type argument.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_postalbum_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_postalcode_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_postalcode_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_PrincipalObjectAttributeAccesses
		{
			// msdyn_postalcode is a separate relationship from msdyn_postalbum despite the similar
			// prefix. The two never share a value.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The property name passed to listeners is lower case, exactly as declared on the
				// property.
				this.OnPropertyChanging("msdyn_postalcode_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_postalcode_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_postconfig_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_postconfig_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostConfig msdyn_postconfig_PrincipalObjectAttributeAccesses
		{
			// Another mixed-case target class, msdyn_PostConfig, paired with a lower-case schema
			// name. The string decides the key.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostConfig>("msdyn_postconfig_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postconfig_PrincipalObjectAttributeAccesses");
				// Any msdyn_PostConfig instance, or null, is accepted, and the setter stores it
				// without inspecting it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostConfig>("msdyn_postconfig_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_postconfig_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_postruleconfig_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_postruleconfig_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig msdyn_postruleconfig_PrincipalObjectAttributeAccesses
		{
			// msdyn_PostRuleConfig is also mixed case with a lower-case schema name, and it is
			// separate from msdyn_postconfig above.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig>("msdyn_postruleconfig_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postruleconfig_PrincipalObjectAttributeAccesses");
				// The rule configuration relationship is written under its own key, and the
				// postconfig entry is left untouched.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig>("msdyn_postruleconfig_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_postruleconfig_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_priority_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_priority_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_priority msdyn_priority_PrincipalObjectAttributeAccesses
		{
			// The getter returns the related priority record or null. It never creates a default
			// record.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_priority>("msdyn_priority_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_priority_PrincipalObjectAttributeAccesses");
				// A new assignment replaces the stored priority record for this key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_priority>("msdyn_priority_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_priority_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_processnotes_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_processnotes_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_PrincipalObjectAttributeAccesses
		{
			// Reads for process notes use the schema string on the attribute above, character for
			// character.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_processnotes_PrincipalObjectAttributeAccesses");
				// Setting a record here changes only this relationship; the objectid attribute
				// value is not updated by the setter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_processnotes_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_productinventory_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_productinventory_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_PrincipalObjectAttributeAccesses
		{
			// The getter returns the stored product inventory record typed as
			// msdyn_productinventory, or null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_productinventory_PrincipalObjectAttributeAccesses");
				// The stored value is the instance the caller passed in, kept in the collection
				// under this key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_productinventory_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_project_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_project_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_project msdyn_project_PrincipalObjectAttributeAccesses
		{
			// The project relationship is distinct from the project approval, parameter, price
			// list, task and dependency relationships that follow. Each uses its own schema name.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The changing notification names this property before the project record is
				// replaced.
				this.OnPropertyChanging("msdyn_project_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_project_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectapproval_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectapproval_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectapproval msdyn_projectapproval_PrincipalObjectAttributeAccesses
		{
			// The getter returns the project approval record stored under this key or null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Listeners are told about the approval change in two steps around the store, the
				// same as every setter in this class.
				this.OnPropertyChanging("msdyn_projectapproval_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_projectapproval_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectparameter_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectparameter_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameter msdyn_projectparameter_PrincipalObjectAttributeAccesses
		{
			// The project parameter and project parameter price list relationships are separate
			// keys. A value set on one does not appear through the other.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectparameter_PrincipalObjectAttributeAccesses");
				// The value is stored for this relationship alone and sibling entries stay as they
				// were.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_projectparameter_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectparameterpricelist_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectparameterpricelist_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist msdyn_projectparameterpricelist_PrincipalObjectAttributeAccesses
		{
			// The getter looks up projectparameterpricelist, not projectpricelist. The two strings
			// share a suffix but are different keys.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectparameterpricelist_PrincipalObjectAttributeAccesses");
				// Assigning null clears just this relationship so that a later read returns null.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_projectparameterpricelist_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectpricelist_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projectpricelist_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist msdyn_projectpricelist_PrincipalObjectAttributeAccesses
		{
			// The project price list is read by the same key the setter below writes, keeping the
			// pair symmetric.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectpricelist_PrincipalObjectAttributeAccesses");
				// The write stores one record for this relationship, replacing any previous one.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_projectpricelist_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projecttask_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttask_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttask msdyn_projecttask_PrincipalObjectAttributeAccesses
		{
			// The getter returns the project task record held for this relationship or null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// Handlers see the changing notification with the old task still stored, then the
				// changed notification after the new one is in place.
				this.OnPropertyChanging("msdyn_projecttask_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_projecttask_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projecttaskdependency_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_projecttaskdependency_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency msdyn_projecttaskdependency_PrincipalObjectAttributeAccesses
		{
			// The task dependency relationship is keyed separately from the project task
			// relationship above.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projecttaskdependency_PrincipalObjectAttributeAccesses");
				// The dependency record is stored under this key with no role, matching the lookup
				// in the getter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_PrincipalObjectAttributeAccesses", null, value);
				// This changed notification closes the last setter in the class. Every property
				// here ends its setter with the same call pattern.
				this.OnPropertyChanged("msdyn_projecttaskdependency_PrincipalObjectAttributeAccesses");
			}
		}
	}
}
