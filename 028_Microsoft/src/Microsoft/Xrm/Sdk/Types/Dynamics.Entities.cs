/*
 * Gives the BusinessUnit entity type one typed collection property per 1:N relationship, each
 * reading and replacing the related records held in the base Entity's relationship store under
 * that relationship's schema name. Every getter forwards the name and a null role to
 * GetRelatedEntities and returns its result. Every setter raises a changing notification, hands
 * the assigned sequence to SetRelatedEntities, then raises a changed notification, which is how
 * the class serves INotifyPropertyChanging and INotifyPropertyChanged listeners. These members
 * keep no fields of their own, so a getter and setter stay linked only because they use the same
 * name, role and type argument.
 */
namespace Microsoft.Xrm.Sdk.Types
{
	#region Entities

	#region BusinessUnit

	/// <summary>
	/// 'BusinessUnit'.<br />
	/// Container for business data, such as users, resources, and business units.
	/// </summary>
	public partial class BusinessUnit : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// 1:N, 'business_unit_msdyn_quoteinvoicingsetup'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quoteinvoicingsetup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup> business_unit_msdyn_quoteinvoicingsetup
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads the related records from the base entity's store under the same schema
				// name as the attribute above. The null second argument gives no primary entity
				// role: the two ends here are different types, so the name alone picks the
				// relationship.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("business_unit_msdyn_quoteinvoicingsetup", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The notifications bracket the store, so a changing listener still reads the old
				// set through the getter and a changed listener reads the new one. Moving the
				// store ahead of this call would break that.
				this.OnPropertyChanging("business_unit_msdyn_quoteinvoicingsetup");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("business_unit_msdyn_quoteinvoicingsetup", null, value);
				this.OnPropertyChanged("business_unit_msdyn_quoteinvoicingsetup");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_quotelineanalyticsbreakdown'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotelineanalyticsbreakdown")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown> business_unit_msdyn_quotelineanalyticsbreakdown
		{
			// DebuggerNonUserCode marks the accessor as non-user code, so with Just My Code
			// enabled the debugger steps over it instead of stopping inside the delegation. It has
			// no effect at run time.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("business_unit_msdyn_quotelineanalyticsbreakdown", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_quotelineanalyticsbreakdown");
				// The assigned sequence becomes the whole related set for this name. To add one
				// record, a caller reads the current set, extends it and assigns the result back.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("business_unit_msdyn_quotelineanalyticsbreakdown", null, value);
				this.OnPropertyChanged("business_unit_msdyn_quotelineanalyticsbreakdown");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_quotelineresourcecategory'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotelineresourcecategory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory> business_unit_msdyn_quotelineresourcecategory
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Nothing is cached in this class. Every read goes back to the base entity's store
				// for this relationship.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("business_unit_msdyn_quotelineresourcecategory", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The string raised here matches the property name exactly, and listeners that
				// bind by property name compare against it. Renaming the property without changing
				// this literal would leave them watching a name that never fires.
				this.OnPropertyChanging("business_unit_msdyn_quotelineresourcecategory");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("business_unit_msdyn_quotelineresourcecategory", null, value);
				this.OnPropertyChanged("business_unit_msdyn_quotelineresourcecategory");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_quotelinescheduleofvalue'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotelinescheduleofvalue")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue> business_unit_msdyn_quotelinescheduleofvalue
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The schema name literal appears five times per property: in the attribute, the
				// getter, the store and both notifications. All five must change together, or the
				// getter and setter would address different entries.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("business_unit_msdyn_quotelinescheduleofvalue", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_quotelinescheduleofvalue");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("business_unit_msdyn_quotelinescheduleofvalue", null, value);
				// Raised only after the store completes, so a handler that reads this property
				// sees the newly assigned set rather than the previous one.
				this.OnPropertyChanged("business_unit_msdyn_quotelinescheduleofvalue");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_quotelinetransaction'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotelinetransaction")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction> business_unit_msdyn_quotelinetransaction
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The type argument fixes the element type of the returned sequence as
				// msdyn_quotelinetransaction, the many side of this 1:N relationship. BusinessUnit
				// is the one side.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("business_unit_msdyn_quotelinetransaction", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_quotelinetransaction");
				// There is no comparison with the current value. Assigning the same sequence again
				// still stores it and still raises both notifications.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("business_unit_msdyn_quotelinetransaction", null, value);
				this.OnPropertyChanged("business_unit_msdyn_quotelinetransaction");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_quotelinetransactioncategory'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotelinetransactioncategory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory> business_unit_msdyn_quotelinetransactioncategory
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("business_unit_msdyn_quotelinetransactioncategory", null);
			}
			// The setter carries its own copy of the debugger attribute, which keeps this half of
			// the accessor out of step-through too.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Example: assigning a list of two msdyn_quotelinetransactioncategory records
				// raises changing with this name, stores the two-record sequence, then raises
				// changed with the same name.
				this.OnPropertyChanging("business_unit_msdyn_quotelinetransactioncategory");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("business_unit_msdyn_quotelinetransactioncategory", null, value);
				this.OnPropertyChanged("business_unit_msdyn_quotelinetransactioncategory");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_quotelinetransactionclassification'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotelinetransactionclassification")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification> business_unit_msdyn_quotelinetransactionclassification
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The getter itself calls neither notification method. Only the setter raises
				// them.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("business_unit_msdyn_quotelinetransactionclassification", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_quotelinetransactionclassification");
				// The getter and setter both pass null as the role, so they address the same
				// relationship entry.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("business_unit_msdyn_quotelinetransactionclassification", null, value);
				this.OnPropertyChanged("business_unit_msdyn_quotelinetransactionclassification");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_quotepricelist'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_quotepricelist")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist> business_unit_msdyn_quotepricelist
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Callers iterate the returned sequence directly. Each read reflects whatever the
				// base entity holds for this name at the time of the call.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("business_unit_msdyn_quotepricelist", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raising changing first lets listeners capture the current msdyn_quotepricelist
				// set before the next call replaces it.
				this.OnPropertyChanging("business_unit_msdyn_quotepricelist");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("business_unit_msdyn_quotepricelist", null, value);
				this.OnPropertyChanged("business_unit_msdyn_quotepricelist");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_requirementcharacteristic'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_requirementcharacteristic")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic> business_unit_msdyn_requirementcharacteristic
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("business_unit_msdyn_requirementcharacteristic", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_requirementcharacteristic");
				// The value passes through unchanged, so a null assignment reaches the base entity
				// as null. What that does to the stored set is decided there, not in this
				// accessor.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("business_unit_msdyn_requirementcharacteristic", null, value);
				this.OnPropertyChanged("business_unit_msdyn_requirementcharacteristic");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_requirementorganizationunit'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_requirementorganizationunit")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit> business_unit_msdyn_requirementorganizationunit
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The attribute above carries the same literal, so code that reads the attribute
				// and code that reads the store agree on the key.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("business_unit_msdyn_requirementorganizationunit", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Every setter in this class follows the same order: changing, store, changed.
				// Keep it when editing any one property so that listeners see one consistent
				// sequence across all of them.
				this.OnPropertyChanging("business_unit_msdyn_requirementorganizationunit");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("business_unit_msdyn_requirementorganizationunit", null, value);
				this.OnPropertyChanged("business_unit_msdyn_requirementorganizationunit");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_requirementresourcecategory'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_requirementresourcecategory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory> business_unit_msdyn_requirementresourcecategory
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns what the base call returns, with no filtering or wrapping in this
				// accessor. A change to how records are converted belongs in that call.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("business_unit_msdyn_requirementresourcecategory", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_requirementresourcecategory");
				// The sequence is forwarded as the replacement set for
				// business_unit_msdyn_requirementresourcecategory on this entity.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("business_unit_msdyn_requirementresourcecategory", null, value);
				this.OnPropertyChanged("business_unit_msdyn_requirementresourcecategory");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_requirementresourcepreference'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_requirementresourcepreference")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference> business_unit_msdyn_requirementresourcepreference
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("business_unit_msdyn_requirementresourcepreference", null);
			}
			// This setter has no validation of its own. Any checks on element type or content come
			// from the base entity call.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_requirementresourcepreference");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("business_unit_msdyn_requirementresourcepreference", null, value);
				// Example: a PropertyChanged handler receives
				// "business_unit_msdyn_requirementresourcepreference" as the property name. It
				// receives it only after the store, so a read from the handler sees the store as
				// it stands after the assignment.
				this.OnPropertyChanged("business_unit_msdyn_requirementresourcepreference");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_requirementstatus'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_requirementstatus")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus> business_unit_msdyn_requirementstatus
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// This is a 1:N relationship from BusinessUnit, so the getter returns the
				// many-side msdyn_requirementstatus records for this one record.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("business_unit_msdyn_requirementstatus", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// If a changing handler throws, the store and changed notification that follow are
				// never reached, because nothing here catches the exception.
				this.OnPropertyChanging("business_unit_msdyn_requirementstatus");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("business_unit_msdyn_requirementstatus", null, value);
				this.OnPropertyChanged("business_unit_msdyn_requirementstatus");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_resourceassignment'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_resourceassignment")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment> business_unit_msdyn_resourceassignment
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The literal is the relationship schema name, not the entity name
				// msdyn_resourceassignment. Confusing the two would read an entry the setter never
				// writes.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("business_unit_msdyn_resourceassignment", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_resourceassignment");
				// The store sits between the two notifications. If it throws, changing has already
				// been raised but changed never is, so listeners see an unmatched changing event.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("business_unit_msdyn_resourceassignment", null, value);
				this.OnPropertyChanged("business_unit_msdyn_resourceassignment");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_resourceassignmentdetail'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_resourceassignmentdetail")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail> business_unit_msdyn_resourceassignmentdetail
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads share the store with the setter below through the identical name and null
				// role. That key is the only link between the two accessors.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("business_unit_msdyn_resourceassignmentdetail", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_resourceassignmentdetail");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("business_unit_msdyn_resourceassignmentdetail", null, value);
				// Changed carries only the property name, not the new value. Listeners must read
				// the property again to see the new records.
				this.OnPropertyChanged("business_unit_msdyn_resourceassignmentdetail");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_resourcepaytype'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_resourcepaytype")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype> business_unit_msdyn_resourcepaytype
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Returns the msdyn_resourcepaytype records held for this relationship straight
				// from the base call, with no fallback. Callers must handle whatever that call
				// returns when nothing has been set.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("business_unit_msdyn_resourcepaytype", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The changing notification names the property before any state changes, so a
				// dirty-tracking listener can record the prior set at this point.
				this.OnPropertyChanging("business_unit_msdyn_resourcepaytype");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("business_unit_msdyn_resourcepaytype", null, value);
				this.OnPropertyChanged("business_unit_msdyn_resourcepaytype");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_resourcerequest'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_resourcerequest")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest> business_unit_msdyn_resourcerequest
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// What the setter stores under business_unit_msdyn_resourcerequest is what this
				// getter reads, because both use the same name and role.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("business_unit_msdyn_resourcerequest", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_resourcerequest");
				// The type argument on the store matches the getter's, so the element type is the
				// same on both sides of the round trip.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("business_unit_msdyn_resourcerequest", null, value);
				this.OnPropertyChanged("business_unit_msdyn_resourcerequest");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_resourcerequirement'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_resourcerequirement")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement> business_unit_msdyn_resourcerequirement
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("business_unit_msdyn_resourcerequirement", null);
			}
			// Accepts any IEnumerable of msdyn_resourcerequirement, such as a list or an array,
			// and passes it on as given.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_resourcerequirement");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("business_unit_msdyn_resourcerequirement", null, value);
				// Example: assigning an empty array raises changing, stores an empty sequence
				// under business_unit_msdyn_resourcerequirement, then raises changed.
				this.OnPropertyChanged("business_unit_msdyn_resourcerequirement");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_resourcerequirementdetail'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_resourcerequirementdetail")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail> business_unit_msdyn_resourcerequirementdetail
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Detail records come back as msdyn_resourcerequirementdetail under their own
				// relationship name. They are read separately from the msdyn_resourcerequirement
				// entry above.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("business_unit_msdyn_resourcerequirementdetail", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Notification names are plain strings, not derived from the member, so the
				// compiler cannot catch a misspelling. Keep this literal identical to the property
				// name.
				this.OnPropertyChanging("business_unit_msdyn_resourcerequirementdetail");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("business_unit_msdyn_resourcerequirementdetail", null, value);
				this.OnPropertyChanged("business_unit_msdyn_resourcerequirementdetail");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_resourceterritory'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_resourceterritory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory> business_unit_msdyn_resourceterritory
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The result holds the records stored under business_unit_msdyn_resourceterritory
				// at the time of the call. A later set changes what subsequent reads address.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("business_unit_msdyn_resourceterritory", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_resourceterritory");
				// The swap happens inside the notification pair, so the set is replaced exactly
				// once for each assignment.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("business_unit_msdyn_resourceterritory", null, value);
				this.OnPropertyChanged("business_unit_msdyn_resourceterritory");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rma'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rma")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rma> business_unit_msdyn_rma
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The name msdyn_rma is used as it stands in both the type argument and the
				// relationship literal.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rma>("business_unit_msdyn_rma", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Changing is raised unconditionally. Assigning the same msdyn_rma set in a loop
				// produces a notification pair on every pass.
				this.OnPropertyChanging("business_unit_msdyn_rma");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rma>("business_unit_msdyn_rma", null, value);
				this.OnPropertyChanged("business_unit_msdyn_rma");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rmaproduct'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rmaproduct")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct> business_unit_msdyn_rmaproduct
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// business_unit_msdyn_rmaproduct is a different key from business_unit_msdyn_rma,
				// so setting one does not touch the other's entry.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("business_unit_msdyn_rmaproduct", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_rmaproduct");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("business_unit_msdyn_rmaproduct", null, value);
				// OnPropertyChanged is called synchronously within the setter, on the thread that
				// performed the assignment.
				this.OnPropertyChanged("business_unit_msdyn_rmaproduct");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rmareceipt'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rmareceipt")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt> business_unit_msdyn_rmareceipt
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("business_unit_msdyn_rmareceipt", null);
			}
			// Neither accessor holds a backing field. The getter and setter form a pair over one
			// entry in the base store.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_rmareceipt");
				// The caller's sequence is passed on in a single call. This accessor does not
				// enumerate, count or check it before the store.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("business_unit_msdyn_rmareceipt", null, value);
				this.OnPropertyChanged("business_unit_msdyn_rmareceipt");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rmareceiptproduct'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rmareceiptproduct")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct> business_unit_msdyn_rmareceiptproduct
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// These records belong to business_unit_msdyn_rmareceiptproduct, which is separate
				// from the business_unit_msdyn_rmareceipt entry read above.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("business_unit_msdyn_rmareceiptproduct", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// A listener that filters on nameof this property matches this event only while
				// the property name and this literal stay the same.
				this.OnPropertyChanging("business_unit_msdyn_rmareceiptproduct");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("business_unit_msdyn_rmareceiptproduct", null, value);
				this.OnPropertyChanged("business_unit_msdyn_rmareceiptproduct");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rmasubstatus'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rmasubstatus")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus> business_unit_msdyn_rmasubstatus
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// If nothing was stored, the getter yields whatever the base method returns for an
				// absent relationship. This accessor adds no default of its own.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("business_unit_msdyn_rmasubstatus", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_rmasubstatus");
				// Uses the same null role and literal as the getter, so the two stay aligned on
				// one entry.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("business_unit_msdyn_rmasubstatus", null, value);
				this.OnPropertyChanged("business_unit_msdyn_rmasubstatus");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rolecompetencyrequirement'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rolecompetencyrequirement")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement> business_unit_msdyn_rolecompetencyrequirement
		{
			// This attribute applies to the get accessor only. The setter below carries its own
			// copy.
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("business_unit_msdyn_rolecompetencyrequirement", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_rolecompetencyrequirement");
				// Example: store three msdyn_rolecompetencyrequirement records, then read the
				// property. Both calls pass the same name and role, so the read addresses the
				// entry that holds those three records.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("business_unit_msdyn_rolecompetencyrequirement", null, value);
				this.OnPropertyChanged("business_unit_msdyn_rolecompetencyrequirement");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_roleutilization'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_roleutilization")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization> business_unit_msdyn_roleutilization
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The generic parameter only shapes the result type. The key is still the name and
				// the null role.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("business_unit_msdyn_roleutilization", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Listeners receive only the name. From the event alone they cannot tell whether
				// the set grew, shrank or was replaced with an equal one.
				this.OnPropertyChanging("business_unit_msdyn_roleutilization");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("business_unit_msdyn_roleutilization", null, value);
				this.OnPropertyChanged("business_unit_msdyn_roleutilization");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rtv'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rtv")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rtv> business_unit_msdyn_rtv
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The short name msdyn_rtv is kept exactly as declared in both the type argument
				// and the key.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("business_unit_msdyn_rtv", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_rtv");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("business_unit_msdyn_rtv", null, value);
				// Changed closes the pair opened by changing. Any logic added to the setter should
				// run before this call so that listeners see its effects.
				this.OnPropertyChanged("business_unit_msdyn_rtv");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rtvproduct'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rtvproduct")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct> business_unit_msdyn_rtvproduct
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("business_unit_msdyn_rtvproduct", null);
			}
			// Both accessors are public, so any code holding this BusinessUnit can read or replace
			// the set.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_rtvproduct");
				// business_unit_msdyn_rtvproduct is a distinct key from business_unit_msdyn_rtv,
				// so this store affects only its own entry.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("business_unit_msdyn_rtvproduct", null, value);
				this.OnPropertyChanged("business_unit_msdyn_rtvproduct");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_rtvsubstatus'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_rtvsubstatus")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus> business_unit_msdyn_rtvsubstatus
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The getter returns IEnumerable, so callers that want indexing or a count must
				// build their own list from it.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("business_unit_msdyn_rtvsubstatus", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Raised before the msdyn_rtvsubstatus set is replaced, so a handler that reads
				// the property here still gets the previous records.
				this.OnPropertyChanging("business_unit_msdyn_rtvsubstatus");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("business_unit_msdyn_rtvsubstatus", null, value);
				this.OnPropertyChanged("business_unit_msdyn_rtvsubstatus");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_scheduleboardsetting'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_scheduleboardsetting")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting> business_unit_msdyn_scheduleboardsetting
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The same call shape repeats for each relationship. Only the type argument and
				// the literal differ.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("business_unit_msdyn_scheduleboardsetting", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_scheduleboardsetting");
				// The arguments follow the base method's order: relationship name, then role, then
				// the entities.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("business_unit_msdyn_scheduleboardsetting", null, value);
				this.OnPropertyChanged("business_unit_msdyn_scheduleboardsetting");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_servicetasktype'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_servicetasktype")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype> business_unit_msdyn_servicetasktype
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("business_unit_msdyn_servicetasktype", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_servicetasktype");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("business_unit_msdyn_servicetasktype", null, value);
				// Example: setting this property to a list of one record produces exactly two
				// notifications, changing then changed, each carrying this name.
				this.OnPropertyChanged("business_unit_msdyn_servicetasktype");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_shipvia'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_shipvia")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_shipvia> business_unit_msdyn_shipvia
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads the msdyn_shipvia set held on this BusinessUnit instance only. Each
				// instance has its own relationship store.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("business_unit_msdyn_shipvia", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_shipvia");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("business_unit_msdyn_shipvia", null, value);
				this.OnPropertyChanged("business_unit_msdyn_shipvia");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_systemuserschedulersetting'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_systemuserschedulersetting")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting> business_unit_msdyn_systemuserschedulersetting
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The long literal must match the attribute character for character. This accessor
				// does not normalise case or spelling.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("business_unit_msdyn_systemuserschedulersetting", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_systemuserschedulersetting");
				// The type argument here and in the getter must change together, or the round trip
				// would use different element types.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("business_unit_msdyn_systemuserschedulersetting", null, value);
				this.OnPropertyChanged("business_unit_msdyn_systemuserschedulersetting");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_taxcode'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_taxcode")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_taxcode> business_unit_msdyn_taxcode
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The getter has no arguments and no branches. Any difference between
				// relationships comes only from the name and type passed to the base.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("business_unit_msdyn_taxcode", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_taxcode");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("business_unit_msdyn_taxcode", null, value);
				// Changed is raised whether or not the stored set differs from before, because the
				// setter never compares the values.
				this.OnPropertyChanged("business_unit_msdyn_taxcode");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_taxcodedetail'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_taxcodedetail")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail> business_unit_msdyn_taxcodedetail
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// business_unit_msdyn_taxcodedetail is a separate key from
				// business_unit_msdyn_taxcode, so a read of one addresses only its own entry.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("business_unit_msdyn_taxcodedetail", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// The event carries this property's name, not the element type name. A listener
				// keyed on msdyn_taxcodedetail alone would not match.
				this.OnPropertyChanging("business_unit_msdyn_taxcodedetail");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("business_unit_msdyn_taxcodedetail", null, value);
				this.OnPropertyChanged("business_unit_msdyn_taxcodedetail");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_timeentry'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_timeentry")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_timeentry> business_unit_msdyn_timeentry
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The accessor keeps no list of its own. It delegates every read to the base
				// store.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("business_unit_msdyn_timeentry", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_timeentry");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("business_unit_msdyn_timeentry", null, value);
				this.OnPropertyChanged("business_unit_msdyn_timeentry");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_timegroup'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_timegroup")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_timegroup> business_unit_msdyn_timegroup
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("business_unit_msdyn_timegroup", null);
			}
			// With Just My Code on, stepping into an assignment to this property skips this
			// accessor's own lines.
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_timegroup");
				// The changing notification has already been raised, so this store must not move
				// above it.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("business_unit_msdyn_timegroup", null, value);
				this.OnPropertyChanged("business_unit_msdyn_timegroup");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_timegroupdetail'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_timegroupdetail")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail> business_unit_msdyn_timegroupdetail
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Reads msdyn_timegroupdetail records under their own relationship name, separate
				// from the msdyn_timegroup entry above.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("business_unit_msdyn_timegroupdetail", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_timegroupdetail");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("business_unit_msdyn_timegroupdetail", null, value);
				// After this call the assignment is complete, so handlers may read the property
				// for the new set.
				this.OnPropertyChanged("business_unit_msdyn_timegroupdetail");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_timeoffcalendar'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_timeoffcalendar")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar> business_unit_msdyn_timeoffcalendar
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// The accessor issues no request of its own. It returns only what the base entity
				// holds under this name.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("business_unit_msdyn_timeoffcalendar", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// Listeners receive this name before the store, so the new value is not yet
				// visible to them.
				this.OnPropertyChanging("business_unit_msdyn_timeoffcalendar");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("business_unit_msdyn_timeoffcalendar", null, value);
				this.OnPropertyChanged("business_unit_msdyn_timeoffcalendar");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_timeoffrequest'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_timeoffrequest")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest> business_unit_msdyn_timeoffrequest
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("business_unit_msdyn_timeoffrequest", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_timeoffrequest");
				// Passing the value straight to the base, whether null or empty, keeps this
				// accessor free of special cases. Handling of those inputs belongs to the base
				// method.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("business_unit_msdyn_timeoffrequest", null, value);
				this.OnPropertyChanged("business_unit_msdyn_timeoffrequest");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_transactionconnection'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_transactionconnection")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection> business_unit_msdyn_transactionconnection
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Enumerating yields the elements typed as msdyn_transactionconnection, exactly as
				// the base call returns them.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("business_unit_msdyn_transactionconnection", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				// This name must match the one raised as changed below. A mismatch would leave
				// listeners pairing events for two different properties.
				this.OnPropertyChanging("business_unit_msdyn_transactionconnection");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("business_unit_msdyn_transactionconnection", null, value);
				this.OnPropertyChanged("business_unit_msdyn_transactionconnection");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_transactionorigin'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_transactionorigin")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin> business_unit_msdyn_transactionorigin
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// This key and the attribute's literal must remain identical.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("business_unit_msdyn_transactionorigin", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_transactionorigin");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("business_unit_msdyn_transactionorigin", null, value);
				// Nothing follows in the setter, so changed is the last effect of the assignment.
				this.OnPropertyChanged("business_unit_msdyn_transactionorigin");
			}
		}

		/// <summary>
		/// 1:N, 'business_unit_msdyn_userworkhistory'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_msdyn_userworkhistory")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory> business_unit_msdyn_userworkhistory
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				// Like the other getters, this one forwards the name and a null role and returns
				// the msdyn_userworkhistory records that the base supplies.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("business_unit_msdyn_userworkhistory", null);
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				this.OnPropertyChanging("business_unit_msdyn_userworkhistory");
				// Stores the set between the two notifications, in the same order as every other
				// setter in this class.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("business_unit_msdyn_userworkhistory", null, value);
				this.OnPropertyChanged("business_unit_msdyn_userworkhistory");
			}
		}
	}
	#endregion
	#endregion
}
