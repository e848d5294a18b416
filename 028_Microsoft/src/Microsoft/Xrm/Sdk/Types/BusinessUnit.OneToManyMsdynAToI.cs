/*
 * Gives the BusinessUnit entity one read/write collection property for each one-to-many
 * relationship in which a business unit is the parent. The related records here are a run of msdyn
 * entity types. Each getter fetches the children kept under the relationship's schema name through
 * GetRelatedEntities. Each setter passes a new sequence to SetRelatedEntities, between an
 * OnPropertyChanging call and an OnPropertyChanged call, so listeners see the state before and
 * after the change. The schema name appears three times in each property: in the attribute, the
 * getter and the setter. All three must stay identical, because the attribute maps the property to
 * the relationship in queries and the strings are the storage keys.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region BusinessUnit

	public partial class BusinessUnit : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// 1:N, "business_unit_msdyn_agreementbookingsetup"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementbookingsetup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup> business_unit_msdyn_agreementbookingsetup
		{
			// Marks the getter as non-user code, so a debugger running with Just My Code steps
			// over this accessor and does not step into it.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Passes null as the entity role. That is enough here because
				// msdyn_agreementbookingsetup is a different type from BusinessUnit, so the
				// relationship is not self-referential and no referencing or referenced side has
				// to be named.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("business_unit_msdyn_agreementbookingsetup", null);
			}
			// The setter carries the same debugger marker, so stepping through an assignment
			// returns straight to the caller.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Runs before the stored children change, so handlers can still read the old
				// collection through the getter at this point.
				this.OnPropertyChanging("business_unit_msdyn_agreementbookingsetup");
				// Stores the value under the same key, role and type argument that the getter
				// reads, so a later read of this property returns what was assigned here.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("business_unit_msdyn_agreementbookingsetup", null, value);
				// Comes after SetRelatedEntities, so if storing throws, this call is skipped, even
				// though the changing call above has already run.
				this.OnPropertyChanged("business_unit_msdyn_agreementbookingsetup");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_agreementinvoicedate"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementinvoicedate")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate> business_unit_msdyn_agreementinvoicedate
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The key and the type argument must match the attribute above. A different string
				// here would read from a relationship that the query mapping does not link to this
				// property.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("business_unit_msdyn_agreementinvoicedate", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The string passed here is the C# property name itself, so a binding that
				// refreshes by property name finds this member. If the property is renamed, this
				// string must be renamed too.
				this.OnPropertyChanging("business_unit_msdyn_agreementinvoicedate");
				// Because the property type is IEnumerable, callers cannot add a single invoice
				// date in place. They must assign a whole new sequence, which arrives here as
				// value.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("business_unit_msdyn_agreementinvoicedate", null, value);
				this.OnPropertyChanged("business_unit_msdyn_agreementinvoicedate");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_agreementinvoiceproduct"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementinvoiceproduct")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct> business_unit_msdyn_agreementinvoiceproduct
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Each item returned is on the many side of the relationship; a business unit with
				// three related invoice products yields those three through this getter.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("business_unit_msdyn_agreementinvoiceproduct", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised first, while the earlier invoice product collection is still stored.
				this.OnPropertyChanging("business_unit_msdyn_agreementinvoiceproduct");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("business_unit_msdyn_agreementinvoiceproduct", null, value);
				// Raised last, so a handler that reads the property sees the new value.
				this.OnPropertyChanged("business_unit_msdyn_agreementinvoiceproduct");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_agreementinvoicesetup"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementinvoicesetup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup> business_unit_msdyn_agreementinvoicesetup
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads the invoice setups kept under the schema name in the attribute above. The
				// generic argument fixes the element type that comes back.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("business_unit_msdyn_agreementinvoicesetup", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_agreementinvoicesetup");
				// The setter's type argument matches the getter's, so entities stored here come
				// back as msdyn_agreementinvoicesetup when read.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("business_unit_msdyn_agreementinvoicesetup", null, value);
				this.OnPropertyChanged("business_unit_msdyn_agreementinvoicesetup");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_agreementsubstatus"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_agreementsubstatus")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus> business_unit_msdyn_agreementsubstatus
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The null role again reflects that msdyn_agreementsubstatus and BusinessUnit are
				// different types, which leaves only one direction for this relationship.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("business_unit_msdyn_agreementsubstatus", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Changing and changed calls frame the store in that order; reversing them would
				// let listeners see a "changing" notice after the data had already changed.
				this.OnPropertyChanging("business_unit_msdyn_agreementsubstatus");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("business_unit_msdyn_agreementsubstatus", null, value);
				this.OnPropertyChanged("business_unit_msdyn_agreementsubstatus");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_bookingalertstatus"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_bookingalertstatus")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus> business_unit_msdyn_bookingalertstatus
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Looks up booking alert statuses by the relationship's schema name; the same
				// string keys the setter, and both must stay identical.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("business_unit_msdyn_bookingalertstatus", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_bookingalertstatus");
				// The assigned sequence goes to storage under the same key; assigning an empty
				// sequence stores an empty set for this relationship.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("business_unit_msdyn_bookingalertstatus", null, value);
				this.OnPropertyChanged("business_unit_msdyn_bookingalertstatus");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_bookingchange"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_bookingchange")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange> business_unit_msdyn_bookingchange
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Like every getter in this class, it passes only the schema name and a null role,
				// with the child type given as the type argument.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("business_unit_msdyn_bookingchange", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Same notification name as the property, so a listener bound to
				// business_unit_msdyn_bookingchange is told before the booking changes are
				// replaced.
				this.OnPropertyChanging("business_unit_msdyn_bookingchange");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("business_unit_msdyn_bookingchange", null, value);
				this.OnPropertyChanged("business_unit_msdyn_bookingchange");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_bookingjournal"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_bookingjournal")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal> business_unit_msdyn_bookingjournal
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The getter's debugger marker above and this lookup together keep stepping out of
				// generated code while booking journals are read.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("business_unit_msdyn_bookingjournal", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_bookingjournal");
				// Booking journals are stored under this key with the null role, which matches
				// what the getter passes.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("business_unit_msdyn_bookingjournal", null, value);
				this.OnPropertyChanged("business_unit_msdyn_bookingjournal");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_bookingrule"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_bookingrule")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule> business_unit_msdyn_bookingrule
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads booking rules attached to this business unit as one-to-many children.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("business_unit_msdyn_bookingrule", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_bookingrule");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("business_unit_msdyn_bookingrule", null, value);
				// Fires after the booking rules have been stored.
				this.OnPropertyChanged("business_unit_msdyn_bookingrule");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_bookingsetupmetadata"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_bookingsetupmetadata")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata> business_unit_msdyn_bookingsetupmetadata
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns the booking setup metadata children; the attribute, this string and the
				// setter's string all share one schema name.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("business_unit_msdyn_bookingsetupmetadata", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_bookingsetupmetadata");
				// Replaces what the getter would return for booking setup metadata, because it
				// uses the identical key and role.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("business_unit_msdyn_bookingsetupmetadata", null, value);
				this.OnPropertyChanged("business_unit_msdyn_bookingsetupmetadata");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_bookingtimestamp"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_bookingtimestamp")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp> business_unit_msdyn_bookingtimestamp
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads booking timestamps stored under their relationship name.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("business_unit_msdyn_bookingtimestamp", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before booking timestamps are swapped, while the old values can still be
				// read.
				this.OnPropertyChanging("business_unit_msdyn_bookingtimestamp");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("business_unit_msdyn_bookingtimestamp", null, value);
				this.OnPropertyChanged("business_unit_msdyn_bookingtimestamp");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_characteristicreqforteammember"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_characteristicreqforteammember")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember> business_unit_msdyn_characteristicreqforteammember
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// This relationship's name is long and easy to mistype; it must match the
				// attribute exactly for queries and storage to agree.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("business_unit_msdyn_characteristicreqforteammember", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_characteristicreqforteammember");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("business_unit_msdyn_characteristicreqforteammember", null, value);
				// The notification carries the full property name, which is identical to the
				// relationship name used as the key.
				this.OnPropertyChanged("business_unit_msdyn_characteristicreqforteammember");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_clientextension"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_clientextension")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_clientextension> business_unit_msdyn_clientextension
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads client extensions linked to this business unit.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("business_unit_msdyn_clientextension", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before client extensions change.
				this.OnPropertyChanging("business_unit_msdyn_clientextension");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("business_unit_msdyn_clientextension", null, value);
				this.OnPropertyChanged("business_unit_msdyn_clientextension");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_configuration"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_configuration")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_Configuration> business_unit_msdyn_configuration
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The CLR type is msdyn_Configuration, with a capital C, while the schema name is
				// all lowercase. The type argument and the key are separate, and each must be left
				// exactly as written.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("business_unit_msdyn_configuration", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_configuration");
				// Uses the same capitalized type argument as the getter, so stored configurations
				// read back as msdyn_Configuration.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("business_unit_msdyn_configuration", null, value);
				this.OnPropertyChanged("business_unit_msdyn_configuration");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_contactpricelist"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_contactpricelist")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist> business_unit_msdyn_contactpricelist
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads contact price lists on the many side of this business unit's relationship.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("business_unit_msdyn_contactpricelist", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_contactpricelist");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("business_unit_msdyn_contactpricelist", null, value);
				// Raised once the contact price lists are stored.
				this.OnPropertyChanged("business_unit_msdyn_contactpricelist");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_contractlinescheduleofvalue"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_contractlinescheduleofvalue")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue> business_unit_msdyn_contractlinescheduleofvalue
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns contract line schedule-of-value children stored under this schema name.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("business_unit_msdyn_contractlinescheduleofvalue", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_contractlinescheduleofvalue");
				// Stores them under the identical long key; any mismatch with the getter would
				// split reads and writes across two relationships.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("business_unit_msdyn_contractlinescheduleofvalue", null, value);
				this.OnPropertyChanged("business_unit_msdyn_contractlinescheduleofvalue");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_customerasset"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_customerasset")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_customerasset> business_unit_msdyn_customerasset
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads customer assets related to this business unit.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("business_unit_msdyn_customerasset", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Tells listeners before customer assets are replaced.
				this.OnPropertyChanging("business_unit_msdyn_customerasset");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("business_unit_msdyn_customerasset", null, value);
				this.OnPropertyChanged("business_unit_msdyn_customerasset");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_dataexport"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_dataexport")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_dataexport> business_unit_msdyn_dataexport
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads data exports under their relationship name.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("business_unit_msdyn_dataexport", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_dataexport");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("business_unit_msdyn_dataexport", null, value);
				// Raised after data exports are set.
				this.OnPropertyChanged("business_unit_msdyn_dataexport");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_delegation"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_delegation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_delegation> business_unit_msdyn_delegation
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns delegations kept under this relationship.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("business_unit_msdyn_delegation", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised while the previous delegations are still stored.
				this.OnPropertyChanging("business_unit_msdyn_delegation");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("business_unit_msdyn_delegation", null, value);
				this.OnPropertyChanged("business_unit_msdyn_delegation");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_estimate"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_estimate")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_estimate> business_unit_msdyn_estimate
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads estimates; the child type differs from BusinessUnit, so the null role is
				// enough.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("business_unit_msdyn_estimate", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_estimate");
				// Assigning two estimates stores them under business_unit_msdyn_estimate, and the
				// getter above then returns them.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("business_unit_msdyn_estimate", null, value);
				this.OnPropertyChanged("business_unit_msdyn_estimate");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_estimateline"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_estimateline")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_estimateline> business_unit_msdyn_estimateline
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Estimate lines use their own relationship key, separate from estimates, so each
				// property reads only its own children.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("business_unit_msdyn_estimateline", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_estimateline");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("business_unit_msdyn_estimateline", null, value);
				// Raised after the estimate lines are stored.
				this.OnPropertyChanged("business_unit_msdyn_estimateline");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_expense"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_expense")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_expense> business_unit_msdyn_expense
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads expenses linked through this relationship.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_expense>("business_unit_msdyn_expense", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before the expenses change.
				this.OnPropertyChanging("business_unit_msdyn_expense");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_expense>("business_unit_msdyn_expense", null, value);
				this.OnPropertyChanged("business_unit_msdyn_expense");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_expensereceipt"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_expensereceipt")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt> business_unit_msdyn_expensereceipt
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads expense receipts; these are stored apart from expenses under a different
				// key.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("business_unit_msdyn_expensereceipt", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_expensereceipt");
				// Uses the same key and role as the getter, so stored receipts read back
				// unchanged.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("business_unit_msdyn_expensereceipt", null, value);
				this.OnPropertyChanged("business_unit_msdyn_expensereceipt");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_fact"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_fact")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_fact> business_unit_msdyn_fact
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads fact records under this relationship's name.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fact>("business_unit_msdyn_fact", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_fact");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fact>("business_unit_msdyn_fact", null, value);
				// Raised after the facts are stored.
				this.OnPropertyChanged("business_unit_msdyn_fact");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_fieldcomputation"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_fieldcomputation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation> business_unit_msdyn_fieldcomputation
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads field computation children.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("business_unit_msdyn_fieldcomputation", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before the field computations are replaced.
				this.OnPropertyChanging("business_unit_msdyn_fieldcomputation");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("business_unit_msdyn_fieldcomputation", null, value);
				this.OnPropertyChanged("business_unit_msdyn_fieldcomputation");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_fieldservicesetting"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_fieldservicesetting")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting> business_unit_msdyn_fieldservicesetting
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads field service settings attached to this business unit.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("business_unit_msdyn_fieldservicesetting", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_fieldservicesetting");
				// Stores field service settings under the key that the attribute declares.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("business_unit_msdyn_fieldservicesetting", null, value);
				this.OnPropertyChanged("business_unit_msdyn_fieldservicesetting");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_findworkevent"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_findworkevent")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent> business_unit_msdyn_findworkevent
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads find-work events.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("business_unit_msdyn_findworkevent", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_findworkevent");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("business_unit_msdyn_findworkevent", null, value);
				// Raised after the find-work events are stored.
				this.OnPropertyChanged("business_unit_msdyn_findworkevent");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_incidenttype"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_incidenttype")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype> business_unit_msdyn_incidenttype
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads incident types. The four incident type relationships below each have their
				// own key, so none of them reads another's children.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("business_unit_msdyn_incidenttype", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before the incident types change.
				this.OnPropertyChanging("business_unit_msdyn_incidenttype");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("business_unit_msdyn_incidenttype", null, value);
				this.OnPropertyChanged("business_unit_msdyn_incidenttype");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_incidenttypecharacteristic"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_incidenttypecharacteristic")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic> business_unit_msdyn_incidenttypecharacteristic
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads incident type characteristics stored under their own schema name.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("business_unit_msdyn_incidenttypecharacteristic", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_incidenttypecharacteristic");
				// Same key and type as the getter above.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("business_unit_msdyn_incidenttypecharacteristic", null, value);
				this.OnPropertyChanged("business_unit_msdyn_incidenttypecharacteristic");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_incidenttypeproduct"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_incidenttypeproduct")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct> business_unit_msdyn_incidenttypeproduct
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads incident type products.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("business_unit_msdyn_incidenttypeproduct", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_incidenttypeproduct");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("business_unit_msdyn_incidenttypeproduct", null, value);
				// Raised after the incident type products are set.
				this.OnPropertyChanged("business_unit_msdyn_incidenttypeproduct");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_incidenttypeservice"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_incidenttypeservice")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice> business_unit_msdyn_incidenttypeservice
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads incident type services.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("business_unit_msdyn_incidenttypeservice", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised while the old incident type services can still be read.
				this.OnPropertyChanging("business_unit_msdyn_incidenttypeservice");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("business_unit_msdyn_incidenttypeservice", null, value);
				this.OnPropertyChanged("business_unit_msdyn_incidenttypeservice");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_incidenttypeservicetask"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_incidenttypeservicetask")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask> business_unit_msdyn_incidenttypeservicetask
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads incident type service tasks, the last of the incident type group.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("business_unit_msdyn_incidenttypeservicetask", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_incidenttypeservicetask");
				// Stores service tasks under their own relationship key.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("business_unit_msdyn_incidenttypeservicetask", null, value);
				this.OnPropertyChanged("business_unit_msdyn_incidenttypeservicetask");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_integrationjob"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_integrationjob")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob> business_unit_msdyn_integrationjob
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads integration jobs.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("business_unit_msdyn_integrationjob", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_integrationjob");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("business_unit_msdyn_integrationjob", null, value);
				// Raised after the integration jobs are stored.
				this.OnPropertyChanged("business_unit_msdyn_integrationjob");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_integrationjobdetail"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_integrationjobdetail")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail> business_unit_msdyn_integrationjobdetail
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads integration job details, which are keyed apart from integration jobs.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("business_unit_msdyn_integrationjobdetail", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before the job details change.
				this.OnPropertyChanging("business_unit_msdyn_integrationjobdetail");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("business_unit_msdyn_integrationjobdetail", null, value);
				this.OnPropertyChanged("business_unit_msdyn_integrationjobdetail");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_inventoryadjustment"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_inventoryadjustment")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment> business_unit_msdyn_inventoryadjustment
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads inventory adjustments.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("business_unit_msdyn_inventoryadjustment", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_inventoryadjustment");
				// Stores adjustments under the key that the getter reads.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("business_unit_msdyn_inventoryadjustment", null, value);
				this.OnPropertyChanged("business_unit_msdyn_inventoryadjustment");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_inventoryadjustmentproduct"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_inventoryadjustmentproduct")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct> business_unit_msdyn_inventoryadjustmentproduct
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads inventory adjustment products, which are kept separate from the
				// adjustments themselves.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("business_unit_msdyn_inventoryadjustmentproduct", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_inventoryadjustmentproduct");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("business_unit_msdyn_inventoryadjustmentproduct", null, value);
				// Raised after the adjustment products are stored.
				this.OnPropertyChanged("business_unit_msdyn_inventoryadjustmentproduct");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_inventoryjournal"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_inventoryjournal")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal> business_unit_msdyn_inventoryjournal
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads inventory journals.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("business_unit_msdyn_inventoryjournal", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before inventory journals are swapped.
				this.OnPropertyChanging("business_unit_msdyn_inventoryjournal");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("business_unit_msdyn_inventoryjournal", null, value);
				this.OnPropertyChanged("business_unit_msdyn_inventoryjournal");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_inventorytransfer"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_inventorytransfer")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer> business_unit_msdyn_inventorytransfer
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads inventory transfers.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("business_unit_msdyn_inventorytransfer", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_inventorytransfer");
				// Stores transfers under their schema name with the null role.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("business_unit_msdyn_inventorytransfer", null, value);
				this.OnPropertyChanged("business_unit_msdyn_inventorytransfer");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_invoicelinetransaction"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_invoicelinetransaction")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction> business_unit_msdyn_invoicelinetransaction
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads invoice line transactions.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("business_unit_msdyn_invoicelinetransaction", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_invoicelinetransaction");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("business_unit_msdyn_invoicelinetransaction", null, value);
				// Raised once the invoice line transactions are in place.
				this.OnPropertyChanged("business_unit_msdyn_invoicelinetransaction");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_iotalert"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_iotalert")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_iotalert> business_unit_msdyn_iotalert
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads IoT alerts. The five IoT relationships that follow each use their own key.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("business_unit_msdyn_iotalert", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before the IoT alerts change.
				this.OnPropertyChanging("business_unit_msdyn_iotalert");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("business_unit_msdyn_iotalert", null, value);
				this.OnPropertyChanged("business_unit_msdyn_iotalert");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_iotdevice"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_iotdevice")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice> business_unit_msdyn_iotdevice
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads IoT devices.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("business_unit_msdyn_iotdevice", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_iotdevice");
				// Stores devices under the same key as the getter.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("business_unit_msdyn_iotdevice", null, value);
				this.OnPropertyChanged("business_unit_msdyn_iotdevice");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_iotdevicecategory"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_iotdevicecategory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory> business_unit_msdyn_iotdevicecategory
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads IoT device categories.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("business_unit_msdyn_iotdevicecategory", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_iotdevicecategory");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("business_unit_msdyn_iotdevicecategory", null, value);
				// Raised after the categories are stored.
				this.OnPropertyChanged("business_unit_msdyn_iotdevicecategory");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_iotdevicecommand"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_iotdevicecommand")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand> business_unit_msdyn_iotdevicecommand
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads IoT device commands.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("business_unit_msdyn_iotdevicecommand", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised while the old commands are still readable.
				this.OnPropertyChanging("business_unit_msdyn_iotdevicecommand");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("business_unit_msdyn_iotdevicecommand", null, value);
				this.OnPropertyChanged("business_unit_msdyn_iotdevicecommand");
			}
		}
		
		/// <summary>
		/// 1:N, "business_unit_msdyn_iotdeviceregistrationhistory"
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_iotdeviceregistrationhistory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory> business_unit_msdyn_iotdeviceregistrationhistory
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads IoT device registration history, the last relationship in this class part.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("business_unit_msdyn_iotdeviceregistrationhistory", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before the registration history is replaced.
				this.OnPropertyChanging("business_unit_msdyn_iotdeviceregistrationhistory");
				// Same key, null role and type argument as the getter, so the assigned history is
				// what a later read returns.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("business_unit_msdyn_iotdeviceregistrationhistory", null, value);
				// Closes the changing/store/changed sequence that every setter in this class
				// follows, in that order.
				this.OnPropertyChanged("business_unit_msdyn_iotdeviceregistrationhistory");
			}
		}
	}
	#endregion
	#endregion
}
