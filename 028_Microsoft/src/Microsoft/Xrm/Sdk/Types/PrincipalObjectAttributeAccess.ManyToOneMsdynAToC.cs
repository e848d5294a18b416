/*
 * Gives the access record one typed many-to-one link per parent record type, so code can read or
 * assign a parent without building the relationship key by hand. Every link carries the same
 * objectid column attribute and differs from the others only in its relationship schema name and
 * its parent type. Each getter asks the Entity base for the record stored under that relationship
 * name, typed as the property's type, with a null role. Each setter stores the value through the
 * base between a changing and a changed notification that carry the property name. The only state
 * touched is the related-entity store that the Entity base holds; no property keeps its own field.
 */
namespace Microsoft.Xrm.Sdk.Types {
	
	
	public partial class PrincipalObjectAttributeAccess : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
		
		/// <summary>
		/// N:1, msdyn_agreement_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreement_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_PrincipalObjectAttributeAccesses {
			get {
				// Reads the record attached to this instance under the relationship name, typed as
				// msdyn_agreement. The string must match the RelationshipSchemaNameAttribute value
				// above, or the lookup would use a different key from the one the attribute
				// advertises. The null second argument asks for no primary-entity role. Roles only
				// tell apart the two ends of a relationship whose sides are the same entity type,
				// and this one joins two different types.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// Raised before the store, so a handler can still read the old parent through the
				// getter. The string is the C# property name, not a column name, and it has to
				// change along with the property if the property is renamed.
				this.OnPropertyChanging("msdyn_agreement_PrincipalObjectAttributeAccesses");
				// Stores value under the same relationship name and null role that the getter
				// reads, so reads and writes use one slot. Nothing compares value with the current
				// parent, so assigning the same record again still raises both notifications.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_PrincipalObjectAttributeAccesses", null, value);
				// Raised only after the store, so a handler that calls the getter here sees the
				// new parent.
				this.OnPropertyChanged("msdyn_agreement_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingdate_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_PrincipalObjectAttributeAccesses {
			get {
				// The type argument fixes what the getter hands back, so it has to stay the same
				// type as the property, msdyn_agreementbookingdate.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// This setter neither reads nor writes objectid itself, and neither does any other
				// setter in this class. Of the lines shown, only the attribute on the property
				// ties it to that column.
				this.OnPropertyChanging("msdyn_agreementbookingdate_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingincident_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_PrincipalObjectAttributeAccesses {
			get {
				// The getter and the setter each name the relationship with the same literal. A
				// typo in only one of them would send reads and writes to different keys on the
				// same instance, and a value that was just set would not come back.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// The changing notification carries only the property name, not the old or new
				// record. A handler that needs the old msdyn_agreementbookingincident must read it
				// through this property now, before the next line replaces it.
				this.OnPropertyChanging("msdyn_agreementbookingincident_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_PrincipalObjectAttributeAccesses {
			get {
				// Returns the msdyn_agreementbookingproduct attached under this name. Reading the
				// property issues no query, so a record that was loaded without this relationship
				// does not gain it just because this property is read.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_agreementbookingproduct_PrincipalObjectAttributeAccesses");
				// value may be any msdyn_agreementbookingproduct instance, including null. This
				// setter passes it through unchanged and leaves to the Entity base how a null is
				// stored.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservice_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_PrincipalObjectAttributeAccesses {
			get {
				// All the links in this class read through the same base-class store. This one
				// differs from its neighbours only in the key string and the type argument
				// msdyn_agreementbookingservice.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_agreementbookingservice_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_PrincipalObjectAttributeAccesses", null, value);
				// Every property here shares objectid. A handler that listens to all properties
				// can tell this one from the others only by this name string.
				this.OnPropertyChanged("msdyn_agreementbookingservice_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservicetask_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_PrincipalObjectAttributeAccesses {
			get {
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// Order matters: changing, then store, then changed. If the first two were
				// swapped, handlers of the changing notification would see the new
				// msdyn_agreementbookingservicetask instead of the old one.
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingsetup_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_PrincipalObjectAttributeAccesses {
			get {
				// Per the N:1 summary, one msdyn_agreementbookingsetup relates to many access
				// records. This property exposes that single parent from the many side.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_agreementbookingsetup_PrincipalObjectAttributeAccesses");
				// The null role has to mirror the getter. A different role here would file the
				// value under a key that the getter never reads.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicedate_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_PrincipalObjectAttributeAccesses {
			get {
				// The getter itself calls neither notification method. Handlers may therefore read
				// this property from inside OnPropertyChanging or OnPropertyChanged without
				// triggering them again.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_agreementinvoicedate_PrincipalObjectAttributeAccesses");
				// Each property in this class uses a different relationship name, so assigning a
				// parent through another property writes to a different key and leaves this
				// msdyn_agreementinvoicedate entry in place.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoiceproduct_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_PrincipalObjectAttributeAccesses {
			get {
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// Fired with the literal property name because change consumers such as data
				// binding match on that exact name. A mismatch in spelling or case would leave
				// them showing a stale parent.
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicesetup_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_PrincipalObjectAttributeAccesses {
			get {
				// Worked case: after the setter below stores a record R of type
				// msdyn_agreementinvoicesetup, this call passes the same name and the same null
				// role, so it looks in the slot where R was written.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_PrincipalObjectAttributeAccesses");
				// Both the key string and the null role here repeat the getter's exactly. Changing
				// either one on only one side would split reads from writes.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementsubstatus_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementsubstatus_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus msdyn_agreementsubstatus_PrincipalObjectAttributeAccesses {
			get {
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// No null check comes before the notifications. Clearing the
				// msdyn_agreementsubstatus parent is therefore reported to listeners in the same
				// way as setting one.
				this.OnPropertyChanging("msdyn_agreementsubstatus_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_agreementsubstatus_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_approval_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_approval msdyn_approval_PrincipalObjectAttributeAccesses {
			get {
				// msdyn_approval is outside the agreement group above but maps onto the same
				// objectid column. The relationship name, not the column, keeps the properties
				// apart.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_approval_PrincipalObjectAttributeAccesses");
				// Stores the msdyn_approval under its own relationship key. Parents assigned
				// through other properties of this instance stay under their own keys.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_approval_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_batchjob_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_batchjob_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_batchjob msdyn_batchjob_PrincipalObjectAttributeAccesses {
			get {
				// To add another parent type, copy this shape and change the type argument and the
				// key string, along with the attribute values and both notification names. All
				// five places name the same relationship.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_batchjob_PrincipalObjectAttributeAccesses");
				// The setter does not return early for any value, so every assignment runs the
				// full notify, store, notify sequence.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_batchjob_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingalert_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalert_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalert msdyn_bookingalert_PrincipalObjectAttributeAccesses {
			get {
				// Typed as msdyn_bookingalert. The relationship string here is the only thing that
				// picks which stored entry is returned.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// Listeners registered for changes see this name before the msdyn_bookingalert
				// entry is replaced.
				this.OnPropertyChanging("msdyn_bookingalert_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingalertstatus_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_PrincipalObjectAttributeAccesses {
			get {
				// Reads the msdyn_bookingalertstatus stored for this relationship name with no
				// role, the same key that the setter below writes.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bookingalertstatus_PrincipalObjectAttributeAccesses");
				// The value goes straight to the base store, and this setter does no validation of
				// the record's type or contents.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bookingalertstatus_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingchange_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingchange_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingchange msdyn_bookingchange_PrincipalObjectAttributeAccesses {
			get {
				// Returns the msdyn_bookingchange attached under this name. The getter raises no
				// notification.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// Must run before the store so that changing handlers observe the previous
				// msdyn_bookingchange.
				this.OnPropertyChanging("msdyn_bookingchange_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bookingchange_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingjournal_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingjournal_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal msdyn_bookingjournal_PrincipalObjectAttributeAccesses {
			get {
				// Looks up the msdyn_bookingjournal entry by this relationship name. The string is
				// matched exactly as written here.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bookingjournal_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_PrincipalObjectAttributeAccesses", null, value);
				// Runs after the store, so the getter already returns the newly assigned
				// msdyn_bookingjournal to handlers.
				this.OnPropertyChanged("msdyn_bookingjournal_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingrule_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingrule_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_PrincipalObjectAttributeAccesses {
			get {
				// Typed as msdyn_bookingrule; the generic argument and the property type have to
				// match.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bookingrule_PrincipalObjectAttributeAccesses");
				// Writes under the same key the getter uses, so the pair stays symmetric.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bookingrule_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingsetupmetadata_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingsetupmetadata_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata msdyn_bookingsetupmetadata_PrincipalObjectAttributeAccesses {
			get {
				// Reads the msdyn_bookingsetupmetadata entry. The relationship name appears five
				// times in this property, and all five must agree.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bookingsetupmetadata_PrincipalObjectAttributeAccesses");
				// Assigning null still passes through here after the changing notification, so
				// null reaches the base store like any other value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bookingsetupmetadata_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingtimestamp_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_PrincipalObjectAttributeAccesses {
			get {
				// Returns the msdyn_bookingtimestamp stored for this relationship, typed by the
				// generic argument.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bookingtimestamp_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_PrincipalObjectAttributeAccesses", null, value);
				// Listeners are told of the change only after the msdyn_bookingtimestamp entry has
				// been written.
				this.OnPropertyChanged("msdyn_bookingtimestamp_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799 msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_PrincipalObjectAttributeAccesses {
			get {
				// The type argument and the key string both carry the same
				// msdyn_bpf_2c5fe86acc8b414b8322ae571000c799 suffix. The key is matched as
				// written, so it must be copied character for character.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_PrincipalObjectAttributeAccesses");
				// Stores the value under the full suffixed relationship name, and the getter above
				// reads the same key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_PrincipalObjectAttributeAccesses {
			get {
				// Same shape as the other bpf links. Only the suffix in the type and the key
				// string tells this one apart.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_PrincipalObjectAttributeAccesses");
				// The notification strings above and below repeat the full suffixed name, so a
				// change to the suffix has to be made in all five places.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_665e73aa18c247d886bfc50499c73b82_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82 msdyn_bpf_665e73aa18c247d886bfc50499c73b82_PrincipalObjectAttributeAccesses {
			get {
				// Reads the entry for the msdyn_bpf_665e73aa18c247d886bfc50499c73b82 relationship,
				// with no role, as every getter here does.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_PrincipalObjectAttributeAccesses");
				// Nothing checks that value's own identity matches the lookup column; the setter
				// only stores it under the relationship key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_989e9b1857e24af18787d5143b67523b_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_989e9b1857e24af18787d5143b67523b_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b msdyn_bpf_989e9b1857e24af18787d5143b67523b_PrincipalObjectAttributeAccesses {
			get {
				// Typed as msdyn_bpf_989e9b1857e24af18787d5143b67523b, which has to stay the same
				// type as the property.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bpf_989e9b1857e24af18787d5143b67523b_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_PrincipalObjectAttributeAccesses", null, value);
				// Raised after the store, like every changed notification in this class.
				this.OnPropertyChanged("msdyn_bpf_989e9b1857e24af18787d5143b67523b_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3 msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_PrincipalObjectAttributeAccesses {
			get {
				// Reads by the msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3 relationship key. Like
				// every getter here, it uses the null role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// Before the store, so handlers still see the old parent.
				this.OnPropertyChanging("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39 msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_PrincipalObjectAttributeAccesses {
			get {
				// Returns the entry stored under the msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39
				// key.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_PrincipalObjectAttributeAccesses");
				// Writes to the same key that the getter reads.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_PrincipalObjectAttributeAccesses {
			get {
				// Reads the msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d entry.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_PrincipalObjectAttributeAccesses", null, value);
				// After the store.
				this.OnPropertyChanged("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_characteristicreqforteammember_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_characteristicreqforteammember_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_PrincipalObjectAttributeAccesses {
			get {
				// Returns the msdyn_characteristicreqforteammember attached under this
				// relationship name. This type is again distinct from the access record, so the
				// null role is enough.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_characteristicreqforteammember_PrincipalObjectAttributeAccesses");
				// Stores under the same name and role the getter uses.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_characteristicreqforteammember_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_clientextension_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_clientextension_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_clientextension msdyn_clientextension_PrincipalObjectAttributeAccesses {
			get {
				// Reads the msdyn_clientextension entry by its relationship name.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// Before the store, so handlers see the old parent.
				this.OnPropertyChanging("msdyn_clientextension_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_clientextension_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_configuration_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_configuration_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_Configuration msdyn_configuration_PrincipalObjectAttributeAccesses {
			get {
				// The type is msdyn_Configuration with a capital C, while the relationship and
				// property names are lowercase. The type name is never passed as a string here, so
				// its casing plays no part in the keys these lines build.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_configuration_PrincipalObjectAttributeAccesses");
				// Uses the lowercase relationship name exactly as the getter does, so reads and
				// writes share one key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_configuration_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_contactpricelist_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contactpricelist_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist msdyn_contactpricelist_PrincipalObjectAttributeAccesses {
			get {
				// Returns the msdyn_contactpricelist stored for this relationship, with the null
				// role.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_PrincipalObjectAttributeAccesses", null);
			}
			set {
				// Before the store, so handlers see the old parent.
				this.OnPropertyChanging("msdyn_contactpricelist_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_contactpricelist_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_contractlineinvoiceschedule_PrincipalObjectAttributeAccesses
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlineinvoiceschedule_PrincipalObjectAttributeAccesses")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule msdyn_contractlineinvoiceschedule_PrincipalObjectAttributeAccesses {
			get {
				// Reads the msdyn_contractlineinvoiceschedule entry under its relationship name,
				// with the same null role as every other getter in this class.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_PrincipalObjectAttributeAccesses", null);
			}
			set {
				this.OnPropertyChanging("msdyn_contractlineinvoiceschedule_PrincipalObjectAttributeAccesses");
				// Stores value under that key between the two notifications. As everywhere in this
				// class, it does no equality check and no null check, so every assignment
				// notifies.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_contractlineinvoiceschedule_PrincipalObjectAttributeAccesses");
			}
		}
	}
}
