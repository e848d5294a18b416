#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	public partial class SyncError : Microsoft.Xrm.Sdk.Entity
	{
		/// <summary>
		/// N:1, msdyn_accountpricelist_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_accountpricelist_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist msdyn_accountpricelist_SyncErrors
		{
			// Reads only what this entity already holds for the msdyn_accountpricelist_SyncErrors
			// relationship and makes no server call, so it returns null until a retrieve or a
			// caller has filled that entry.
			get
			{
				// The second argument is the entity role; null fits a relationship between two
				// different entity types, where there is no referencing or referenced side to
				// choose.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_SyncErrors", null);
			}
			// Null may be assigned and clears the entry for this relationship; any other value
			// replaces the record held under it.
			set
			{
				this.OnPropertyChanging("msdyn_accountpricelist_SyncErrors");
				// The relationship string must match the getter's string exactly, because both
				// address the same key; a typo in one would hide a value set here from the getter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_accountpricelist_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_actual_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_actual_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_actual msdyn_actual_SyncErrors
		{
			// Every property in this file carries the same regardingobjectid tag, but this getter
			// returns only a record filed under msdyn_actual_SyncErrors, never one stored under
			// another relationship.
			get
			{
				// The generic argument fixes the typed class handed back, so a record stored under
				// this relationship comes back as msdyn_actual.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_SyncErrors", null);
			}
			set
			{
				// Raised before the write, so a handler can still read the previous related record
				// through this same property.
				this.OnPropertyChanging("msdyn_actual_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_SyncErrors", null, value);
				// Raised after the write, when the getter already returns the new value.
				this.OnPropertyChanged("msdyn_actual_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreement_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreement_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_SyncErrors
		{
			// For example, after a caller sets this to an msdyn_agreement record, the getter
			// returns that record; after setting null, it returns null again.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_SyncErrors", null);
			}
			set
			{
				// The string passed is the property name, not the regardingobjectid column, so
				// change notifications name this navigation property rather than the lookup.
				this.OnPropertyChanging("msdyn_agreement_SyncErrors");
				// This call works on the related-entities collection and assigns nothing to the
				// regardingobjectid value in the Attributes collection.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreement_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingdate_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_SyncErrors
		{
			// Entries under different relationship names do not overwrite each other. This
			// property can hold a record at the same time as the others here, even though they all
			// map to one lookup column.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_SyncErrors", null);
			}
			set
			{
				// No equality check comes before these calls, so assigning the record already held
				// still raises both notifications.
				this.OnPropertyChanging("msdyn_agreementbookingdate_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_SyncErrors", null, value);
				// If SetRelatedEntity throws, this line is skipped while the changing notification
				// above has already gone out, so listeners may see a change that never finished.
				this.OnPropertyChanged("msdyn_agreementbookingdate_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingincident_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_SyncErrors
		{
			// The attributes on this property let metadata-driven code, such as query translation,
			// map it to the regardingobjectid lookup and to this relationship name.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_SyncErrors", null);
			}
			set
			{
				// Notification, write and notification run in this fixed order; moving the write
				// before the first call would let handlers see the new value too early.
				this.OnPropertyChanging("msdyn_agreementbookingincident_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingproduct_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_SyncErrors
		{
			// Returns null rather than throwing when nothing is stored for
			// msdyn_agreementbookingproduct_SyncErrors.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingproduct_SyncErrors");
				// The type argument must match the property type so the getter's conversion yields
				// the same class that was written.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservice_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_SyncErrors
		{
			// The getter takes no lock and the setter does three calls in a row, so concurrent use
			// of one instance needs coordination outside this class.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_SyncErrors", null);
			}
			set
			{
				// Sent with the property's own name, which equals the relationship schema name for
				// every property in this file.
				this.OnPropertyChanging("msdyn_agreementbookingservice_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservice_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservicetask_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_SyncErrors
		{
			// Reads the entry keyed by msdyn_agreementbookingservicetask_SyncErrors with no role,
			// the same key the setter below writes.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_SyncErrors", null);
			}
			set
			{
				// Setting null here raises the same two notifications as setting a record does.
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingsetup_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_SyncErrors
		{
			// An entry loaded by a retrieve that included this relationship also shows up here,
			// because reads go through the same collection.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_SyncErrors");
				// Passing null as the value removes the entry for this relationship rather than
				// storing a null under it.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicedate_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_SyncErrors
		{
			// Reading does not change the entity and raises no notification.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_SyncErrors", null);
			}
			set
			{
				// Nothing checks the incoming record's type beyond the compile-time property type
				// msdyn_agreementinvoicedate.
				this.OnPropertyChanging("msdyn_agreementinvoicedate_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoiceproduct_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_SyncErrors
		{
			// Returns the typed msdyn_agreementinvoiceproduct view of the stored record, or null
			// when no entry exists.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_SyncErrors", null, value);
				// Listeners bound to this property refresh only after this call, once the new
				// record is in place.
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicesetup_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_SyncErrors
		{
			// Keyed by the relationship string alone, so two instances of this class never share
			// an entry.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_SyncErrors");
				// The record passed in is held by this entity after the call, so later changes a
				// caller makes to it may show through this getter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementsubstatus_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_agreementsubstatus_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus msdyn_agreementsubstatus_SyncErrors
		{
			// The same three-step pattern as above, here for msdyn_agreementsubstatus; only the
			// names and the type argument differ.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_SyncErrors", null);
			}
			set
			{
				// The name here, in the setter call and in the change notification below must stay
				// identical to keep notifications and storage in step.
				this.OnPropertyChanging("msdyn_agreementsubstatus_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_agreementsubstatus_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_approval_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_approval msdyn_approval_SyncErrors
		{
			// Null is the expected result for a sync error that has no msdyn_approval record
			// loaded or assigned under this relationship.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_SyncErrors");
				// Replaces any record held for this relationship; other relationships' entries
				// stay as they were.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_approval_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_batchjob_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_batchjob_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_batchjob msdyn_batchjob_SyncErrors
		{
			// The role argument is null here as everywhere in this file, so the key is the
			// relationship name alone.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_batchjob_SyncErrors");
				// Example: set a batch job, then set null; the getter returns the batch job
				// between the two writes and null after the second.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_batchjob_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingalert_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalert_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalert msdyn_bookingalert_SyncErrors
		{
			// Two reads in a row return the same stored entry unless a setter call comes between
			// them.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_SyncErrors", null);
			}
			set
			{
				// Handlers that reject changes by throwing stop the setter here, before anything
				// is written.
				this.OnPropertyChanging("msdyn_bookingalert_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingalertstatus_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_SyncErrors
		{
			// Reads the msdyn_bookingalertstatus_SyncErrors entry and converts it to its typed
			// class on the way out.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_SyncErrors", null);
			}
			set
			{
				// The notifications fire whether or not the value differs from the one held.
				this.OnPropertyChanging("msdyn_bookingalertstatus_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bookingalertstatus_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingchange_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingchange_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingchange msdyn_bookingchange_SyncErrors
		{
			// Stored entries are read as they are, with no check that they have been saved on a
			// server.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingchange_SyncErrors");
				// Each call replaces the whole stored record; it does not merge attributes with
				// the old one.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bookingchange_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingjournal_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingjournal_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal msdyn_bookingjournal_SyncErrors
		{
			// A null result means no entry under this relationship, not that the regardingobjectid
			// column is empty.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_SyncErrors", null);
			}
			set
			{
				// The changing notification is the last point where the old msdyn_bookingjournal
				// record can be read through this property.
				this.OnPropertyChanging("msdyn_bookingjournal_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bookingjournal_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingrule_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingrule_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_SyncErrors
		{
			// Like the rest of this file, the getter takes no arguments and hides the relationship
			// key from callers.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingrule_SyncErrors");
				// The key written here is msdyn_bookingrule_SyncErrors, with no role, matching the
				// getter.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bookingrule_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingsetupmetadata_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingsetupmetadata_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata msdyn_bookingsetupmetadata_SyncErrors
		{
			// Returns null when the entry is absent; callers should test for null before reading
			// the record's fields.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingsetupmetadata_SyncErrors");
				// Writes the msdyn_bookingsetupmetadata record under its own relationship name,
				// separate from all other navigation entries here.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bookingsetupmetadata_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingtimestamp_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_SyncErrors
		{
			// Reading here never triggers either change notification.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_SyncErrors", null);
			}
			set
			{
				// Placed first so that a handler can compare the current value with the one about
				// to be assigned.
				this.OnPropertyChanging("msdyn_bookingtimestamp_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bookingtimestamp_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799 msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_SyncErrors
		{
			// The relationship name, type name and property name all share the same suffix, which
			// must be copied exactly wherever it appears.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_SyncErrors", null);
			}
			set
			{
				// Uses the full suffixed name for the notification, so bindings must use this
				// exact string.
				this.OnPropertyChanging("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_SyncErrors
		{
			// Returns the record stored under this suffixed relationship, or null; the suffix is
			// part of the key and of the class name alike.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_SyncErrors", null);
			}
			set
			{
				// Same ordering rule as the other setters: notify, write, notify.
				this.OnPropertyChanging("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_665e73aa18c247d886bfc50499c73b82_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82 msdyn_bpf_665e73aa18c247d886bfc50499c73b82_SyncErrors
		{
			// Only an exact string match with the setter's relationship name finds the entry.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_SyncErrors");
				// Stores under the suffixed relationship key; a key with a different suffix is a
				// separate entry.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_989e9b1857e24af18787d5143b67523b_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_989e9b1857e24af18787d5143b67523b_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b msdyn_bpf_989e9b1857e24af18787d5143b67523b_SyncErrors
		{
			// A lookup of an absent suffixed relationship yields null, the same as any other
			// property here.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_SyncErrors", null);
			}
			set
			{
				// Fires even when the assigned value is null.
				this.OnPropertyChanging("msdyn_bpf_989e9b1857e24af18787d5143b67523b_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bpf_989e9b1857e24af18787d5143b67523b_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3 msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_SyncErrors
		{
			// Reads by key only; the record's own logical name plays no part in finding it.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_SyncErrors");
				// The type argument's suffix must match the property type's so that get and set
				// use one class.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39 msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_SyncErrors
		{
			// Reads the suffixed relationship's entry into its typed class.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_SyncErrors", null);
			}
			set
			{
				// The three suffixed strings in this setter must stay identical to the getter's.
				this.OnPropertyChanging("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_SyncErrors
		{
			// Same read rule: the stored entry if present, else null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_SyncErrors", null);
			}
			set
			{
				// Last of the suffixed relationships; its setter follows the same three steps as
				// every other setter.
				this.OnPropertyChanging("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_characteristicreqforteammember_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_characteristicreqforteammember_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_SyncErrors
		{
			// Returns null until a record is stored under
			// msdyn_characteristicreqforteammember_SyncErrors.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_SyncErrors", null);
			}
			set
			{
				// The notification name is the same string as the relationship passed to the
				// setter call below.
				this.OnPropertyChanging("msdyn_characteristicreqforteammember_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_characteristicreqforteammember_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_clientextension_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_clientextension_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_clientextension msdyn_clientextension_SyncErrors
		{
			// Reads the msdyn_clientextension_SyncErrors entry in memory only.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_clientextension_SyncErrors");
				// Assigning another msdyn_clientextension record replaces the one held; only one
				// record fits this relationship at a time.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_clientextension_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_configuration_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_configuration_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_Configuration msdyn_configuration_SyncErrors
		{
			// The returned type is msdyn_Configuration with a capital C, while the property and
			// relationship names are lower case; each must stay exactly as written.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_SyncErrors", null);
			}
			set
			{
				// Notifies with the lower-case property name, not the type name.
				this.OnPropertyChanging("msdyn_configuration_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_configuration_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_contactpricelist_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contactpricelist_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist msdyn_contactpricelist_SyncErrors
		{
			// Returns the msdyn_contactpricelist record held for this relationship, or null.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_contactpricelist_SyncErrors");
				// Stores the record under msdyn_contactpricelist_SyncErrors without touching other
				// entries.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_contactpricelist_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_contractlineinvoiceschedule_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlineinvoiceschedule_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule msdyn_contractlineinvoiceschedule_SyncErrors
		{
			// Reads the in-memory entry only; no request is sent.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_SyncErrors", null);
			}
			set
			{
				// Any exception thrown by a handler here leaves the stored record unchanged.
				this.OnPropertyChanging("msdyn_contractlineinvoiceschedule_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_contractlineinvoiceschedule_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_contractlinescheduleofvalue_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_contractlinescheduleofvalue_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue msdyn_contractlinescheduleofvalue_SyncErrors
		{
			// Returns null when neither a retrieve nor a setter call has filled this relationship.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_contractlinescheduleofvalue_SyncErrors");
				// Writes under the same key the getter reads, so a get right after this set
				// returns this value.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_contractlinescheduleofvalue_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_customerasset_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_customerasset_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_SyncErrors
		{
			// Reads the msdyn_customerasset_SyncErrors entry and returns it as
			// msdyn_customerasset.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_customerasset_SyncErrors");
				// Passing null removes the entry; passing a record stores it under this key.
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_customerasset_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_dataexport_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_dataexport_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_dataexport msdyn_dataexport_SyncErrors
		{
			// Returns the stored msdyn_dataexport record or null, with no side effects.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_SyncErrors", null);
			}
			set
			{
				// Notification names match property names, so data binding can refresh the right
				// member.
				this.OnPropertyChanging("msdyn_dataexport_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_dataexport_SyncErrors");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_delegation_SyncErrors
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("msdyn_delegation_SyncErrors")]
		public Microsoft.Xrm.Sdk.Types.msdyn_delegation msdyn_delegation_SyncErrors
		{
			// Reads the entry for the last relationship here in the same way as every getter
			// above.
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_SyncErrors", null);
			}
			set
			{
				// Fires before the msdyn_delegation record is replaced, like every setter in this
				// file.
				this.OnPropertyChanging("msdyn_delegation_SyncErrors");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_delegation_SyncErrors");
			}
		}
	}
}
#pragma warning restore CS1591
