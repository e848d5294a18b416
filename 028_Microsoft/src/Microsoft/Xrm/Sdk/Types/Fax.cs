/*
 * Gives fax activity records a typed shape on top of the Entity base. Each scalar property maps a
 * C# name to an attribute logical name and reads or writes it through GetAttributeValue and
 * SetAttributeValue. Every setter except Id's calls OnPropertyChanging before the write and
 * OnPropertyChanged after it, passing its own property name, so listeners see the old value first
 * and then the new one. Id and ActivityId are chained so the record key and the activityid
 * attribute change together. Navigation properties hold no attribute of their own; they forward to
 * the base related-entity calls, keyed by relationship schema name. The missing-XML-doc warning
 * CS1591 is turned off here and restored after the namespace closes.
 */
#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'Fax'.<br />
	/// Person or organization to whom a fax is sent.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(), System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("fax")]
	public class Fax : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
        
        /// <summary>
        /// Passed to the base constructor, so every new Fax starts tagged with this logical name.
        /// Because it is a const, other assemblies that read it compile the string into themselves,
        /// and a change here only reaches them once they are rebuilt.
        /// </summary>
        public const string EntityLogicalName = "fax";
        
        /// <summary>
        /// Public integer constant next to EntityLogicalName. Like any const, referencing
        /// assemblies embed the number at build time and keep the old value until they are
        /// recompiled.
        /// </summary>
        public const int EntityTypeCode = 4204;
        
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public Fax() : 
                base(EntityLogicalName)
        {
        }
        
        /// <summary>
        /// Raised by OnPropertyChanged after a setter has written its value, so a handler that
        /// reads the property back sees the new value. The event argument carries the C# property
        /// name, for example "FaxNumber", not the attribute logical name "faxnumber".
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raised by OnPropertyChanging before the write, so a handler that reads the property
        /// still gets the old value. PropertyChangingEventArgs has no cancel flag, so a handler can
        /// observe a change but cannot veto it.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        
        /// <summary>
        /// Used by every notifying setter as its last step. It passes this record as the sender and
        /// builds a new PropertyChangedEventArgs on each call.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the delegate is null, and the method returns without allocating
            // event arguments.
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Counterpart of OnPropertyChanged, called first in each setter. If SetAttributeValue then
        /// throws, subscribers will have seen a Changing event with no matching Changed event.
        /// </summary>
        private void OnPropertyChanging(string propertyName)
        {
            // Same null guard as above: an event with no subscribers makes this call a no-op.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Unique identifier of the activity.
        /// </summary>
		[AttributeLogicalNameAttribute("activityid")]
		public System.Nullable<System.Guid> ActivityId
		{
			// Reads the activityid attribute, not base.Id. The setter below keeps the two aligned,
			// but this getter never consults the key.
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("activityid");
			}
			// Keeps the attribute and the record key in step. The raw nullable goes into the
			// attribute bag first, then base.Id is derived from it, and both changes sit inside
			// one Changing/Changed pair.
			set
			{
				this.OnPropertyChanging("ActivityId");
				// The nullable is stored exactly as given, so assigning null leaves null in
				// activityid while the branch below resets the key.
				this.SetAttributeValue("activityid", value);
				// Example: assigning Guid g stores g under activityid and sets base.Id to g.
				// Assigning null stores null and sets base.Id to Guid.Empty, so Id then reads as
				// the empty Guid while ActivityId reads null.
				if (value.HasValue)
				{
					// Writes base.Id directly rather than this.Id. This.Id's setter calls back
					// into this setter, which would recurse without end.
					base.Id = value.Value;
				}
				else
				{
					// The non-nullable key cannot hold null, so absence becomes Guid.Empty. The
					// attribute stays null while Id reports Empty, so the two properties answer
					// differently for the same unset record.
					base.Id = System.Guid.Empty;
				}
				// Only "ActivityId" is announced. No event names "Id", even though the key changed
				// as well, so bindings on Id are not refreshed by this setter.
				this.OnPropertyChanged("ActivityId");
			}
		}
		
		/// <summary>
		/// Overrides the base key so that writes are routed through ActivityId, while reads come
		/// straight from the base.
		/// </summary>
		[AttributeLogicalNameAttribute("activityid")]
		public override System.Guid Id
		{
			get
			{
				// Returns the base key, which the ActivityId setter keeps equal to the activityid
				// value, or to Guid.Empty when that value is null.
				return base.Id;
			}
			set
			{
				// The Guid converts implicitly to a Guid? whose HasValue is true. So even
				// Guid.Empty is stored as a real value in activityid, not as null. Listeners
				// receive "ActivityId" events, never "Id".
				this.ActivityId = value;
			}
		}

		/// <summary>
		/// Select the type of activity.
		/// </summary>
		[AttributeLogicalNameAttribute("activitytypecode")]
		public string ActivityTypeCode
		{
			// Read-only here: there is no setter, so the property only reports whatever value
			// already sits under activitytypecode and never writes it.
			get
			{
				return this.GetAttributeValue<string>("activitytypecode");
			}
		}

		/// <summary>
		/// Shows the total time spent for an activity. This field is best suited for tracking the actual time spent interacting with a customer or performing an activity.
		/// </summary>
		[AttributeLogicalNameAttribute("actualdurationminutes")]
		public System.Nullable<int> ActualDurationMinutes
		{
			// A stored 0 comes back as 0, which is distinct from null. Callers must not treat the
			// two the same.
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("actualdurationminutes");
			}
			// No range check: 90 is stored as 90, and so is -5. The setter accepts any int or
			// null, and it does not compare the new value with the old one before raising events.
			set
			{
				this.OnPropertyChanging("ActualDurationMinutes");
				this.SetAttributeValue("actualdurationminutes", value);
				this.OnPropertyChanged("ActualDurationMinutes");
			}
		}
		
		/// <summary>
		/// Shows the time when the activity was ended.
		/// </summary>
		[AttributeLogicalNameAttribute("actualend")]
		public System.Nullable<System.DateTime> ActualEnd
		{
			// Returns the DateTime as stored. This property does no time-zone conversion in either
			// direction.
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("actualend");
			}
			// Stores the value with its DateTimeKind untouched and does not compare it against
			// ActualStart, so an end earlier than the start is accepted here.
			set
			{
				this.OnPropertyChanging("ActualEnd");
				this.SetAttributeValue("actualend", value);
				this.OnPropertyChanged("ActualEnd");
			}
		}
		
		/// <summary>
		/// Shows the time when the activity was started.
		/// </summary>
		[AttributeLogicalNameAttribute("actualstart")]
		public System.Nullable<System.DateTime> ActualStart
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("actualstart");
			}
			// Independent of ActualEnd and ActualDurationMinutes. Setting a start of 09:00 and an
			// end of 10:30 does not fill in a 90-minute duration anywhere in this class.
			set
			{
				this.OnPropertyChanging("ActualStart");
				this.SetAttributeValue("actualstart", value);
				this.OnPropertyChanged("ActualStart");
			}
		}
		
		/// <summary>
		/// Shows the billing code of the activity used for time accounting purposes.
		/// </summary>
		[AttributeLogicalNameAttribute("billingcode")]
		public string BillingCode
		{
			get
			{
				return this.GetAttributeValue<string>("billingcode");
			}
			// Free text: the setter passes empty strings, whitespace and null through unchanged,
			// with no trimming or format check.
			set
			{
				this.OnPropertyChanging("BillingCode");
				this.SetAttributeValue("billingcode", value);
				this.OnPropertyChanged("BillingCode");
			}
		}
		
		/// <summary>
		/// 'Category'.<br />
		/// Select the category of fax so that it can be routed to the appropriate distribution list, person, or department.
		/// </summary>
		[AttributeLogicalNameAttribute("category")]
		public string Category
		{
			get
			{
				return this.GetAttributeValue<string>("category");
			}
			// A plain string rather than an option set, so any text is accepted. Nothing in this
			// class routes or validates by category.
			set
			{
				this.OnPropertyChanging("Category");
				this.SetAttributeValue("category", value);
				this.OnPropertyChanged("Category");
			}
		}
		
		/// <summary>
		/// Maps coverpagename as a string. Like the other scalar setters, it raises Changing and
		/// Changed around the write even when the new value equals the current one, because no
		/// equality test comes first.
		/// </summary>
		[AttributeLogicalNameAttribute("coverpagename")]
		public string CoverPageName
		{
			get
			{
				return this.GetAttributeValue<string>("coverpagename");
			}
			set
			{
				this.OnPropertyChanging("CoverPageName");
				this.SetAttributeValue("coverpagename", value);
				this.OnPropertyChanged("CoverPageName");
			}
		}
		
		/// <summary>
		/// Unique identifier of the user who created the record.
		/// </summary>
		[AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			// Getter only: the EntityReference under createdby can be read but not assigned
			// through this type. Compare lk_fax_createdby below, which exposes the same column as
			// a related SystemUser.
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}

		/// <summary>
		/// Date and time when the record was created.
		/// </summary>
		[AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			// Read-only, unlike OverriddenCreatedOn further down, which has a setter. Writes to a
			// creation time go through that property, not this one.
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}

		/// <summary>
		/// Unique identifier of the delegate user who created the record.
		/// </summary>
		[AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				// Read-only lookup. lk_fax_createdonbehalfby, further down, views the same column
				// as a related SystemUser and is also getter-only.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}
		
		/// <summary>
		/// 'Description'.<br />
		/// Information about the fax to remind the sender or receiver about what the fax was about.
		/// </summary>
		[AttributeLogicalNameAttribute("description")]
		public string Description
		{
			get
			{
				return this.GetAttributeValue<string>("description");
			}
			// The setter accepts text of any length. Nothing in this class truncates it or checks
			// its size.
			set
			{
				this.OnPropertyChanging("Description");
				this.SetAttributeValue("description", value);
				this.OnPropertyChanged("Description");
			}
		}
		
		/// <summary>
		/// Select whether the fax was incoming or outgoing.
		/// </summary>
		[AttributeLogicalNameAttribute("directioncode")]
		public System.Nullable<bool> DirectionCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("directioncode");
			}
			// Three states, true, false and null. Code that tests this must handle null explicitly
			// rather than assume a missing value means false.
			set
			{
				this.OnPropertyChanging("DirectionCode");
				this.SetAttributeValue("directioncode", value);
				this.OnPropertyChanged("DirectionCode");
			}
		}
		
		/// <summary>
		/// Shows the conversion rate of the record's currency. The exchange rate is used to convert all money fields in the record from the local currency to the system's default currency.
		/// </summary>
		[AttributeLogicalNameAttribute("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				// Read-only decimal?. Nothing in this class computes it from
				// TransactionCurrencyId, so assigning a currency leaves this value as it already
				// was in the attributes.
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}
		
		/// <summary>
		/// 'Fax Number'.<br />
		/// Enter the number of the destination fax machine.
		/// </summary>
		[AttributeLogicalNameAttribute("faxnumber")]
		public string FaxNumber
		{
			get
			{
				return this.GetAttributeValue<string>("faxnumber");
			}
			// Stored verbatim, with no digit filtering or formatting. A number written with spaces
			// and the same digits written without spaces are two different values to anything
			// comparing this attribute.
			set
			{
				this.OnPropertyChanging("FaxNumber");
				this.SetAttributeValue("faxnumber", value);
				this.OnPropertyChanged("FaxNumber");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("from")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> From
		{
			get
			{
				// The from attribute is read as an EntityCollection, the same shape the setter
				// below writes.
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityCollection>("from");
				// Both checks are needed: the attribute may be missing, or present with a null
				// Entities list. Either case yields null.
				if (((collection != null) && (collection.Entities != null)))
				{
					// Enumerable.Cast is lazy. Nothing is checked here, and an element that is not
					// an ActivityParty throws InvalidCastException only when the sequence is
					// enumerated, possibly long after this getter returned.
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					// Returns null, not an empty sequence, so callers must null-check before
					// iterating.
					return default(System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty>);
				}
			}
			// Turns the typed sequence back into an EntityCollection, so the attribute holds the
			// shape the getter expects.
			set
			{
				this.OnPropertyChanging("From");
				// Null stores null. An empty sequence instead stores an empty collection, which
				// the getter hands back as an empty sequence rather than null. The two inputs
				// therefore round-trip differently.
				if ((value == null))
				{
					this.SetAttributeValue("from", value);
				}
				else
				{
					// The List<Entity> constructor enumerates value once, right here.
					// IEnumerable<ActivityParty> converts to IEnumerable<Entity> by covariance.
					// Example: a LINQ query yielding two parties stores a two-element list, and
					// later changes to the query's source don't alter that list.
					this.SetAttributeValue("from", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("From");
			}
		}
		
		/// <summary>
		/// Sequence number of the import that created this record.
		/// </summary>
		[AttributeLogicalNameAttribute("importsequencenumber")]
		public System.Nullable<int> ImportSequenceNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("importsequencenumber");
			}
			// Writable int?, stored as given. The setter does not check that the number is
			// positive or unique.
			set
			{
				this.OnPropertyChanging("ImportSequenceNumber");
				this.SetAttributeValue("importsequencenumber", value);
				this.OnPropertyChanged("ImportSequenceNumber");
			}
		}
		
		/// <summary>
		/// Shows whether the fax was billed as part of contract fulfillment. True if the fax was billed; otherwise, False. The default value is False.
		/// </summary>
		[AttributeLogicalNameAttribute("isbilled")]
		public System.Nullable<bool> IsBilled
		{
			get
			{
				// The getter adds no default of its own. A record where isbilled was never set
				// does not produce false from this code; callers wanting a false default must
				// apply it themselves.
				return this.GetAttributeValue<System.Nullable<bool>>("isbilled");
			}
			set
			{
				this.OnPropertyChanging("IsBilled");
				this.SetAttributeValue("isbilled", value);
				this.OnPropertyChanged("IsBilled");
			}
		}

		/// <summary>
		/// Shows whether the activity is a regular activity type. Set to True if the activity is a regular activity type.
		/// </summary>
		[AttributeLogicalNameAttribute("isregularactivity")]
		public System.Nullable<bool> IsRegularActivity
		{
			get
			{
				// Getter only. Unlike IsWorkflowCreated just below, this flag cannot be assigned
				// through the typed property.
				return this.GetAttributeValue<System.Nullable<bool>>("isregularactivity");
			}
		}
		
		/// <summary>
		/// Shows whether the fax was created by a workflow rule.
		/// </summary>
		[AttributeLogicalNameAttribute("isworkflowcreated")]
		public System.Nullable<bool> IsWorkflowCreated
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isworkflowcreated");
			}
			// Unlike IsRegularActivity, this flag has a setter, so any caller can mark or unmark
			// the record as workflow-created.
			set
			{
				this.OnPropertyChanging("IsWorkflowCreated");
				this.SetAttributeValue("isworkflowcreated", value);
				this.OnPropertyChanged("IsWorkflowCreated");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("lastonholdtime")]
		public System.Nullable<System.DateTime> LastOnHoldTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("lastonholdtime");
			}
			// Writable DateTime?, whereas OnHoldTime below has no setter. Updating this timestamp
			// does not recompute OnHoldTime anywhere in this class.
			set
			{
				this.OnPropertyChanging("LastOnHoldTime");
				this.SetAttributeValue("lastonholdtime", value);
				this.OnPropertyChanged("LastOnHoldTime");
			}
		}
		
		/// <summary>
		/// Unique identifier of the user who modified the record.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				// Read-only lookup; lk_fax_modifiedby exposes the same column as a related
				// SystemUser.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}

		/// <summary>
		/// Date and time when the record was modified.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				// Getter only. Other setters in this class never update it, so local edits leave
				// the loaded modification time unchanged.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}

		/// <summary>
		/// Unique identifier of the delegate user who modified the record.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				// Read-only, paired with the read-only lk_fax_modifiedonbehalfby navigation
				// property below.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}
		
		/// <summary>
		/// 'Number of Pages'.<br />
		/// Enter the number of pages to be sent in the fax.
		/// </summary>
		[AttributeLogicalNameAttribute("numberofpages")]
		public System.Nullable<int> NumberOfPages
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("numberofpages");
			}
			// No bounds: 0 or -3 is stored unchanged, and null is stored as null. Nothing here
			// ties the count to any attachment or document.
			set
			{
				this.OnPropertyChanging("NumberOfPages");
				this.SetAttributeValue("numberofpages", value);
				this.OnPropertyChanged("NumberOfPages");
			}
		}
		
		/// <summary>
		/// Shows the total time the activity has been on hold. The on hold time is used to exclude time intervals from the actual duration so that the exact time spent working on an activity can be measured.  This is a read-only field.
		/// </summary>
		[AttributeLogicalNameAttribute("onholdtime")]
		public System.Nullable<int> OnHoldTime
		{
			get
			{
				// Getter only. It is not derived from LastOnHoldTime or from any of the duration
				// fields in this class.
				return this.GetAttributeValue<System.Nullable<int>>("onholdtime");
			}
		}
		
		/// <summary>
		/// Shows the date and time that the record was migrated.
		/// </summary>
		[AttributeLogicalNameAttribute("overriddencreatedon")]
		public System.Nullable<System.DateTime> OverriddenCreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("overriddencreatedon");
			}
			// Writable counterpart to the read-only CreatedOn. The two are separate attributes,
			// and assigning this one does not change what CreatedOn returns.
			set
			{
				this.OnPropertyChanging("OverriddenCreatedOn");
				this.SetAttributeValue("overriddencreatedon", value);
				this.OnPropertyChanged("OverriddenCreatedOn");
			}
		}
		
		/// <summary>
		/// Owner Id
		/// </summary>
		[AttributeLogicalNameAttribute("ownerid")]
		public Microsoft.Xrm.Sdk.EntityReference OwnerId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid");
			}
			// Writable. However, OwningUser, OwningTeam and OwningBusinessUnit have getters only
			// and are not updated by this setter; they keep whatever the attributes already held.
			set
			{
				this.OnPropertyChanging("OwnerId");
				this.SetAttributeValue("ownerid", value);
				this.OnPropertyChanged("OwnerId");
			}
		}
		
		/// <summary>
		/// Unique identifier for the business unit that owns the record
		/// </summary>
		[AttributeLogicalNameAttribute("owningbusinessunit")]
		public Microsoft.Xrm.Sdk.EntityReference OwningBusinessUnit
		{
			get
			{
				// Read-only lookup; business_unit_fax_activities views the same column as a
				// related BusinessUnit.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit");
			}
		}

		/// <summary>
		/// Unique identifier for the team that owns the record.
		/// </summary>
		[AttributeLogicalNameAttribute("owningteam")]
		public Microsoft.Xrm.Sdk.EntityReference OwningTeam
		{
			get
			{
				// Getter only; team_fax below exposes the same column as a related Team.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam");
			}
		}

		/// <summary>
		/// Unique identifier for the user that owns the record.
		/// </summary>
		[AttributeLogicalNameAttribute("owninguser")]
		public Microsoft.Xrm.Sdk.EntityReference OwningUser
		{
			get
			{
				// Getter only; user_fax below exposes the same column as a related SystemUser.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}
		
		/// <summary>
		/// 'Priority'.<br />
		/// Select the priority of the fax so that it can be attended to as appropriate.
		/// </summary>
		[AttributeLogicalNameAttribute("prioritycode")]
		public Microsoft.Xrm.Sdk.OptionSetValue PriorityCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("prioritycode");
			}
			// Raw OptionSetValue: the integer inside is not mapped to an enum or checked against
			// any list. StateCode, by contrast, converts to FaxState.
			set
			{
				this.OnPropertyChanging("PriorityCode");
				this.SetAttributeValue("prioritycode", value);
				this.OnPropertyChanged("PriorityCode");
			}
		}
		
		/// <summary>
		/// Guid? stored under processid. StageId and TraversedPath are separate properties, and
		/// this setter does not touch them.
		/// </summary>
		[AttributeLogicalNameAttribute("processid")]
		public System.Nullable<System.Guid> ProcessId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("processid");
			}
			set
			{
				this.OnPropertyChanging("ProcessId");
				this.SetAttributeValue("processid", value);
				this.OnPropertyChanged("ProcessId");
			}
		}

		/// <summary>
		/// Choose the record that the fax is regarding.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		public Microsoft.Xrm.Sdk.EntityReference RegardingObjectId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("regardingobjectid");
			}
			// The single lookup column named by the AttributeLogicalNameAttribute of many
			// navigation properties below. Assigning it here does not update any of those
			// related-entity slots.
			set
			{
				this.OnPropertyChanging("RegardingObjectId");
				this.SetAttributeValue("regardingobjectid", value);
				this.OnPropertyChanged("RegardingObjectId");
			}
		}
		
		/// <summary>
		/// Shows the length of the scheduled time.
		/// </summary>
		[AttributeLogicalNameAttribute("scheduleddurationminutes")]
		public System.Nullable<int> ScheduledDurationMinutes
		{
			get
			{
				// Getter only, and not derived from ScheduledStart and ScheduledEnd in this class.
				// A start of 09:00 and an end of 09:45 do not yield 45 here.
				return this.GetAttributeValue<System.Nullable<int>>("scheduleddurationminutes");
			}
		}
		
		/// <summary>
		/// Scheduled end time of the activity.
		/// </summary>
		[AttributeLogicalNameAttribute("scheduledend")]
		public System.Nullable<System.DateTime> ScheduledEnd
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("scheduledend");
			}
			// Accepts any DateTime? with no check against ScheduledStart, so an end before the
			// start is stored as given.
			set
			{
				this.OnPropertyChanging("ScheduledEnd");
				this.SetAttributeValue("scheduledend", value);
				this.OnPropertyChanged("ScheduledEnd");
			}
		}
		
		/// <summary>
		/// Scheduled start time of the activity.
		/// </summary>
		[AttributeLogicalNameAttribute("scheduledstart")]
		public System.Nullable<System.DateTime> ScheduledStart
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("scheduledstart");
			}
			// Written independently of ScheduledEnd. Moving the start here does not shift the end
			// or change ScheduledDurationMinutes.
			set
			{
				this.OnPropertyChanging("ScheduledStart");
				this.SetAttributeValue("scheduledstart", value);
				this.OnPropertyChanged("ScheduledStart");
			}
		}
		
		/// <summary>
		/// Choose the service appointment that corresponds to the fax.
		/// </summary>
		[AttributeLogicalNameAttribute("serviceid")]
		public Microsoft.Xrm.Sdk.EntityReference ServiceId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("serviceid");
			}
			// Writable lookup on serviceid. service_faxes is a separate navigation path on the
			// same column, and this setter does not change it.
			set
			{
				this.OnPropertyChanging("ServiceId");
				this.SetAttributeValue("serviceid", value);
				this.OnPropertyChanged("ServiceId");
			}
		}
		
		/// <summary>
		/// Unique identifier of the service level agreement (SLA) that is associated with the record.
		/// </summary>
		[AttributeLogicalNameAttribute("slaid")]
		public Microsoft.Xrm.Sdk.EntityReference SLAId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("slaid");
			}
			// Writable lookup on slaid, paired with the writable manualsla_fax navigation
			// property. The two are stored separately in this class.
			set
			{
				this.OnPropertyChanging("SLAId");
				this.SetAttributeValue("slaid", value);
				this.OnPropertyChanged("SLAId");
			}
		}
		
		/// <summary>
		/// Shows which Service Level Agreement (SLA) is applied to this activity. This field is for internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("slainvokedid")]
		public Microsoft.Xrm.Sdk.EntityReference SLAInvokedId
		{
			get
			{
				// Getter only, like its navigation twin sla_fax. Code can read which SLA record is
				// referenced but cannot assign it here.
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("slainvokedid");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("sortdate")]
		public System.Nullable<System.DateTime> SortDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("sortdate");
			}
			// Writable DateTime?, stored as given. It is not computed from any other date in this
			// class.
			set
			{
				this.OnPropertyChanging("SortDate");
				this.SetAttributeValue("sortdate", value);
				this.OnPropertyChanged("SortDate");
			}
		}
		
		/// <summary>
		/// Unique identifier of the process stage.
		/// </summary>
		[AttributeLogicalNameAttribute("stageid")]
		public System.Nullable<System.Guid> StageId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("stageid");
			}
			// Writable Guid? on stageid. processstage_faxes also names stageid, but assigning here
			// does not set that related entity.
			set
			{
				this.OnPropertyChanging("StageId");
				this.SetAttributeValue("stageid", value);
				this.OnPropertyChanged("StageId");
			}
		}
		
		/// <summary>
		/// Status of the fax.
		/// </summary>
		[AttributeLogicalNameAttribute("statecode")]
		public Microsoft.Xrm.Sdk.Types.FaxState? StateCode
		{
			get
			{
				// StateCode is the only scalar property that converts its stored value into an
				// enum instead of returning the raw type.
				Microsoft.Xrm.Sdk.OptionSetValue optionSet = this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statecode");
				// A missing option set maps to null rather than to the enum's zero member, so
				// callers can tell an unset state apart from the member whose value is 0.
				if ((optionSet != null))
				{
					// Enum.ToObject does not check that the number names a declared member. A
					// stored 42 returns (FaxState)42 rather than failing.
					return ((Microsoft.Xrm.Sdk.Types.FaxState)(System.Enum.ToObject(typeof(Microsoft.Xrm.Sdk.Types.FaxState), optionSet.Value)));
				}
				else
				{
					return default(Microsoft.Xrm.Sdk.Types.FaxState?);
				}
			}
			// Reverse mapping: wraps the enum's underlying integer in a new OptionSetValue on
			// every assignment.
			set
			{
				this.OnPropertyChanging("StateCode");
				// On a nullable enum, == null tests HasValue. Null stores null rather than an
				// OptionSetValue.
				if ((value == null))
				{
					this.SetAttributeValue("statecode", null);
				}
				else
				{
					// (int)value unwraps the nullable and casts to the underlying integer.
					// Example: a member with value 1 becomes OptionSetValue(1), and the getter
					// maps that 1 back to the same member.
					this.SetAttributeValue("statecode", new Microsoft.Xrm.Sdk.OptionSetValue((int)value));
				}
				this.OnPropertyChanged("StateCode");
			}
		}

		/// <summary>
		/// Reason for the status of the fax.
		/// </summary>
		[AttributeLogicalNameAttribute("statuscode")]
		public Microsoft.Xrm.Sdk.OptionSetValue StatusCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statuscode");
			}
			// Raw OptionSetValue, neither converted to an enum nor checked against StateCode. A
			// status that doesn't fit the current state is accepted here.
			set
			{
				this.OnPropertyChanging("StatusCode");
				this.SetAttributeValue("statuscode", value);
				this.OnPropertyChanged("StatusCode");
			}
		}
		
		/// <summary>
		/// 'Subcategory'.<br />
		/// Select a subcategory of fax for additional filtering, in order to route the fax appropriately.
		/// </summary>
		[AttributeLogicalNameAttribute("subcategory")]
		public string Subcategory
		{
			get
			{
				return this.GetAttributeValue<string>("subcategory");
			}
			// Plain string with no link to Category in this class. A subcategory can be set with
			// no category, and the reverse.
			set
			{
				this.OnPropertyChanging("Subcategory");
				this.SetAttributeValue("subcategory", value);
				this.OnPropertyChanged("Subcategory");
			}
		}
		
		/// <summary>
		/// 'Subject'.<br />
		/// Type a short description about the objective or primary topic of the fax.
		/// </summary>
		[AttributeLogicalNameAttribute("subject")]
		public string Subject
		{
			get
			{
				return this.GetAttributeValue<string>("subject");
			}
			// Free text, stored as given. Changing it raises events under "Subject" even when the
			// text is identical.
			set
			{
				this.OnPropertyChanging("Subject");
				this.SetAttributeValue("subject", value);
				this.OnPropertyChanged("Subject");
			}
		}
		
		/// <summary>
		/// Guid? under subscriptionid, with the same changing, store, changed sequence as the other
		/// scalar setters and no validation.
		/// </summary>
		[AttributeLogicalNameAttribute("subscriptionid")]
		public System.Nullable<System.Guid> SubscriptionId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("subscriptionid");
			}
			set
			{
				this.OnPropertyChanging("SubscriptionId");
				this.SetAttributeValue("subscriptionid", value);
				this.OnPropertyChanged("SubscriptionId");
			}
		}
		
		/// <summary>
		/// Version Number of the Time Zone Rule for a given Time Zone Rule on the Fax that was last synced with the user's Outlook Client.
		/// </summary>
		[AttributeLogicalNameAttribute("timezoneruleversionnumber")]
		public System.Nullable<int> TimeZoneRuleVersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("timezoneruleversionnumber");
			}
			// Writable int?, stored as given. Nothing here ties it to UTCConversionTimeZoneCode or
			// adjusts any dates.
			set
			{
				this.OnPropertyChanging("TimeZoneRuleVersionNumber");
				this.SetAttributeValue("timezoneruleversionnumber", value);
				this.OnPropertyChanged("TimeZoneRuleVersionNumber");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("to")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> To
		{
			get
			{
				// Same reading rule as From, applied to the to attribute. The result is null when
				// the collection or its Entities list is missing; otherwise it is a lazy cast.
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityCollection>("to");
				if (((collection != null) && (collection.Entities != null)))
				{
					// As with From, a non-ActivityParty element surfaces as InvalidCastException
					// during enumeration, not here.
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					// Null rather than empty, so "no recipients recorded" and "recipient list is
					// empty" are distinguishable to callers.
					return default(System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty>);
				}
			}
			set
			{
				this.OnPropertyChanging("To");
				// Null clears the attribute; any other sequence, even an empty one, becomes a
				// collection.
				if ((value == null))
				{
					this.SetAttributeValue("to", value);
				}
				else
				{
					// Materialises value once into a new List<Entity>. Example: three parties in,
					// three entities stored, and later edits to the caller's source sequence don't
					// reach this list.
					this.SetAttributeValue("to", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("To");
			}
		}
		
		/// <summary>
		/// Unique identifier of the currency associated with the entity.
		/// </summary>
		[AttributeLogicalNameAttribute("transactioncurrencyid")]
		public Microsoft.Xrm.Sdk.EntityReference TransactionCurrencyId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("transactioncurrencyid");
			}
			// Writable lookup on transactioncurrencyid. TransactionCurrency_Fax below is a
			// separate navigation path on the same column, and ExchangeRate is not recomputed
			// here.
			set
			{
				this.OnPropertyChanging("TransactionCurrencyId");
				this.SetAttributeValue("transactioncurrencyid", value);
				this.OnPropertyChanged("TransactionCurrencyId");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("traversedpath")]
		public string TraversedPath
		{
			get
			{
				return this.GetAttributeValue<string>("traversedpath");
			}
			// String stored as given. ProcessId and StageId are not checked against it in this
			// class.
			set
			{
				this.OnPropertyChanging("TraversedPath");
				this.SetAttributeValue("traversedpath", value);
				this.OnPropertyChanged("TraversedPath");
			}
		}
		
		/// <summary>
		/// String under tsid, stored without any check, with the usual change notifications.
		/// </summary>
		[AttributeLogicalNameAttribute("tsid")]
		public string Tsid
		{
			get
			{
				return this.GetAttributeValue<string>("tsid");
			}
			set
			{
				this.OnPropertyChanging("Tsid");
				this.SetAttributeValue("tsid", value);
				this.OnPropertyChanged("Tsid");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("utcconversiontimezonecode")]
		public System.Nullable<int> UTCConversionTimeZoneCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("utcconversiontimezonecode");
			}
			// Writable int? with no mapping to a time zone in this class; any integer is accepted.
			set
			{
				this.OnPropertyChanging("UTCConversionTimeZoneCode");
				this.SetAttributeValue("utcconversiontimezonecode", value);
				this.OnPropertyChanged("UTCConversionTimeZoneCode");
			}
		}

		/// <summary>
		/// Version Number
		/// </summary>
		[AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				// Getter only. None of the setters here increments it, so local edits leave it at
				// its loaded value.
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		
		/// <summary>
		/// Navigation view of regardingobjectid when the target is an account. Reads and writes go
		/// to the base related-entity store under the schema name Account_Faxes, with null as the
		/// role argument.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Account_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Account Account_Faxes
		{
			get
			{
				// Does not read regardingobjectid. The lookup is by schema name only, so this can
				// disagree with RegardingObjectId if the two are set separately.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_Faxes", null);
			}
			set
			{
				// Notifications carry the schema name, which equals the property name, so bindings
				// on Account_Faxes refresh.
				this.OnPropertyChanging("Account_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_Faxes", null, value);
				this.OnPropertyChanged("Account_Faxes");
			}
		}
		
		/// <summary>
		/// N:1, activity_pointer_fax
		/// </summary>
		[AttributeLogicalNameAttribute("activityid")]
		[RelationshipSchemaNameAttribute("activity_pointer_fax")]
		public Microsoft.Xrm.Sdk.Types.ActivityPointer activity_pointer_fax
		{
			get
			{
				// Shares activityid with ActivityId and Id, yet the setter goes through
				// SetRelatedEntity only and leaves base.Id untouched.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_fax", null);
			}
			set
			{
				this.OnPropertyChanging("activity_pointer_fax");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_fax", null, value);
				this.OnPropertyChanged("activity_pointer_fax");
			}
		}
		
		/// <summary>
		/// Same regarding pattern, with BookableResourceBooking as the typed target. The schema
		/// name in the getter and setter must match the RelationshipSchemaNameAttribute, or reads
		/// and writes land in different slots.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("bookableresourcebooking_Faxes")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBooking bookableresourcebooking_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_Faxes", null, value);
				this.OnPropertyChanged("bookableresourcebooking_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as BookableResourceBookingHeader. Setting it does not clear
		/// bookableresourcebooking_Faxes or any sibling, since each is keyed by its own schema
		/// name.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("bookableresourcebookingheader_Faxes")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_Faxes", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as BulkOperation, with the same get/set forwarding and null
		/// role argument.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("BulkOperation_Faxes")]
		public Microsoft.Xrm.Sdk.Types.BulkOperation BulkOperation_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("BulkOperation_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("BulkOperation_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("BulkOperation_Faxes", null, value);
				this.OnPropertyChanged("BulkOperation_Faxes");
			}
		}
		
		/// <summary>
		/// N:1, business_unit_fax_activities
		/// </summary>
		[AttributeLogicalNameAttribute("owningbusinessunit")]
		[RelationshipSchemaNameAttribute("business_unit_fax_activities")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit business_unit_fax_activities
		{
			get
			{
				// Getter only, matching OwningBusinessUnit, which also has no setter.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_fax_activities", null);
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Campaign. Several regarding views can hold values at once
		/// in this class; nothing enforces that only one is set.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Campaign_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Campaign Campaign_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("Campaign_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_Faxes", null, value);
				this.OnPropertyChanged("Campaign_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as CampaignActivity. It is stored separately from
		/// Campaign_Faxes even though both name regardingobjectid.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("CampaignActivity_Faxes")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivity CampaignActivity_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignActivity_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_Faxes", null, value);
				this.OnPropertyChanged("CampaignActivity_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Contact, forwarding to the base with schema name
		/// Contact_Faxes.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Contact_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Contact Contact_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("Contact_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_Faxes", null, value);
				this.OnPropertyChanged("Contact_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Contract, with the same schema-name-keyed storage.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Contract_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Contract Contract_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("Contract_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_Faxes", null, value);
				this.OnPropertyChanged("Contract_Faxes");
			}
		}
		
		/// <summary>
		/// N:1, entitlement_Faxes
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("entitlement_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Entitlement entitlement_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_Faxes", null);
			}
			// Writable regarding view typed as Entitlement. Its change events use the
			// lowercase-led name entitlement_Faxes, exactly as declared.
			set
			{
				this.OnPropertyChanging("entitlement_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_Faxes", null, value);
				this.OnPropertyChanged("entitlement_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as EntitlementTemplate, separate from entitlement_Faxes.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("entitlementtemplate_Faxes")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate entitlementtemplate_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplate_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_Faxes", null, value);
				this.OnPropertyChanged("entitlementtemplate_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Incident, forwarding under Incident_Faxes.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Incident_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Incident Incident_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("Incident_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_Faxes", null, value);
				this.OnPropertyChanged("Incident_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Invoice, forwarding under Invoice_Faxes.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Invoice_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Invoice Invoice_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("Invoice_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_Faxes", null, value);
				this.OnPropertyChanged("Invoice_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as KnowledgeArticle.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("KnowledgeArticle_Faxes")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle KnowledgeArticle_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("KnowledgeArticle_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeArticle_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("KnowledgeArticle_Faxes", null, value);
				this.OnPropertyChanged("KnowledgeArticle_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as KnowledgeBaseRecord, kept apart from
		/// KnowledgeArticle_Faxes by its own schema name.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Faxes")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord KnowledgeBaseRecord_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_Faxes", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Lead.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Lead_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Lead Lead_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("Lead_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_Faxes", null, value);
				this.OnPropertyChanged("Lead_Faxes");
			}
		}
		
		/// <summary>
		/// N:1, lk_fax_createdby
		/// </summary>
		[AttributeLogicalNameAttribute("createdby")]
		[RelationshipSchemaNameAttribute("lk_fax_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_fax_createdby
		{
			get
			{
				// Getter only, typed as SystemUser over createdby. Like CreatedBy, it cannot be
				// assigned through this type.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_fax_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_fax_createdonbehalfby
		/// </summary>
		[AttributeLogicalNameAttribute("createdonbehalfby")]
		[RelationshipSchemaNameAttribute("lk_fax_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_fax_createdonbehalfby
		{
			get
			{
				// Getter only over createdonbehalfby, matching the read-only CreatedOnBehalfBy
				// lookup.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_fax_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_fax_modifiedby
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedby")]
		[RelationshipSchemaNameAttribute("lk_fax_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_fax_modifiedby
		{
			get
			{
				// Getter only over modifiedby.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_fax_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_fax_modifiedonbehalfby
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[RelationshipSchemaNameAttribute("lk_fax_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_fax_modifiedonbehalfby
		{
			get
			{
				// Getter only over modifiedonbehalfby.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_fax_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// Writable SLA view on slaid. Contrast sla_fax on slainvokedid, which has no setter, even
		/// though both are typed as SLA.
		/// </summary>
		[AttributeLogicalNameAttribute("slaid")]
		[RelationshipSchemaNameAttribute("manualsla_fax")]
		public Microsoft.Xrm.Sdk.Types.SLA manualsla_fax
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("manualsla_fax", null);
			}
			set
			{
				this.OnPropertyChanging("manualsla_fax");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("manualsla_fax", null, value);
				this.OnPropertyChanged("manualsla_fax");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreement. This and the msdyn_ properties that
		/// follow share one shape: getter and setter forward under a schema name that matches the
		/// property name.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreement_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreement_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreement_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementbookingdate.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingdate_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementbookingincident.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingincident_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementbookingproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementbookingservice.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservice_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservice_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementbookingservicetask.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementbookingsetup.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementinvoicedate.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicedate_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementinvoiceproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_agreementinvoicesetup.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_Faxes", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_bookingalertstatus.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalertstatus_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_Faxes", null, value);
				this.OnPropertyChanged("msdyn_bookingalertstatus_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_bookingrule.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingrule_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingrule_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_Faxes", null, value);
				this.OnPropertyChanged("msdyn_bookingrule_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_bookingtimestamp.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingtimestamp_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_Faxes", null, value);
				this.OnPropertyChanged("msdyn_bookingtimestamp_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_customerasset.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_customerasset_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_customerasset_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_Faxes", null, value);
				this.OnPropertyChanged("msdyn_customerasset_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_fieldservicesetting.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_fieldservicesetting_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicesetting_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_Faxes", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesetting_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_incidenttypecharacteristic.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypecharacteristic_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypecharacteristic_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_Faxes", null, value);
				this.OnPropertyChanged("msdyn_incidenttypecharacteristic_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_incidenttypeproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_incidenttypeservice.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeservice_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservice_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_Faxes", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservice_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_inventoryadjustment.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustment_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustment_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_Faxes", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_inventoryadjustmentproduct, distinct from
		/// msdyn_inventoryadjustment_Faxes above.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustmentproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_inventoryjournal.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryjournal_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryjournal_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_Faxes", null, value);
				this.OnPropertyChanged("msdyn_inventoryjournal_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_inventorytransfer.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventorytransfer_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventorytransfer_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_Faxes", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_payment.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_payment_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_payment_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_Faxes", null, value);
				this.OnPropertyChanged("msdyn_payment_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_paymentdetail.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentdetail_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentdetail_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_Faxes", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_paymentmethod.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentmethod_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentmethod_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_Faxes", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_paymentterm.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentterm_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentterm_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_Faxes", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_Faxes");
			}
		}
		
		/// <summary>
		/// The property and schema name are msdyn_postalbum_Faxes, while the type is
		/// msdyn_PostAlbum. Only the schema name string matters for storage.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postalbum_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalbum_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_Faxes", null, value);
				this.OnPropertyChanged("msdyn_postalbum_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_postalcode.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postalcode_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalcode_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_Faxes", null, value);
				this.OnPropertyChanged("msdyn_postalcode_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_processnotes.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_processnotes_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_processnotes_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_Faxes", null, value);
				this.OnPropertyChanged("msdyn_processnotes_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_productinventory.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_productinventory_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_productinventory_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_Faxes", null, value);
				this.OnPropertyChanged("msdyn_productinventory_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_projectteam.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectteam_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_Faxes", null, value);
				this.OnPropertyChanged("msdyn_projectteam_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_purchaseorder.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorder_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorder_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_Faxes", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_purchaseorderbill.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderbill_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderbill_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_Faxes", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_purchaseorderproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_purchaseorderreceipt.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceipt_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_Faxes", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_purchaseorderreceiptproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceiptproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_purchaseordersubstatus.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseordersubstatus_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_Faxes", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_quotebookingincident.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingincident_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_Faxes", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_quotebookingproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_quotebookingservice.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingservice_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_Faxes", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_quotebookingservicetask.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingservicetask_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_Faxes", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_resourceterritory.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_resourceterritory_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_Faxes", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_rma.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rma_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rma_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_Faxes", null, value);
				this.OnPropertyChanged("msdyn_rma_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_rmaproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmaproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmaproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_rmaproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_rmareceipt.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmareceipt_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_Faxes", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_rmareceiptproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmareceiptproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceiptproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_rmareceiptproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_rmasubstatus.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmasubstatus_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmasubstatus_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_Faxes", null, value);
				this.OnPropertyChanged("msdyn_rmasubstatus_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_rtv.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtv_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtv_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_Faxes", null, value);
				this.OnPropertyChanged("msdyn_rtv_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_rtvproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtvproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_rtvproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_rtvsubstatus.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtvsubstatus_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvsubstatus_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_Faxes", null, value);
				this.OnPropertyChanged("msdyn_rtvsubstatus_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_shipvia.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_shipvia_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_shipvia_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_Faxes", null, value);
				this.OnPropertyChanged("msdyn_shipvia_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_systemuserschedulersetting.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_systemuserschedulersetting_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_systemuserschedulersetting_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_Faxes", null, value);
				this.OnPropertyChanged("msdyn_systemuserschedulersetting_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_timegroup.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroup_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroup_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_Faxes", null, value);
				this.OnPropertyChanged("msdyn_timegroup_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_timegroupdetail.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroupdetail_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroupdetail_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_Faxes", null, value);
				this.OnPropertyChanged("msdyn_timegroupdetail_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_timeoffrequest.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timeoffrequest_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timeoffrequest_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_Faxes", null, value);
				this.OnPropertyChanged("msdyn_timeoffrequest_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_warehouse.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_warehouse_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_warehouse_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_Faxes", null, value);
				this.OnPropertyChanged("msdyn_warehouse_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_workorder. The msdyn_workorder* properties after it
		/// are separate slots, even though they share regardingobjectid.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorder_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorder_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_Faxes", null, value);
				this.OnPropertyChanged("msdyn_workorder_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_workordercharacteristic.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workordercharacteristic_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordercharacteristic_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_Faxes", null, value);
				this.OnPropertyChanged("msdyn_workordercharacteristic_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_workorderincident.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderincident_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderincident_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_Faxes", null, value);
				this.OnPropertyChanged("msdyn_workorderincident_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_workorderproduct.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderproduct_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderproduct_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_Faxes", null, value);
				this.OnPropertyChanged("msdyn_workorderproduct_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_workorderresourcerestriction.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderresourcerestriction_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderresourcerestriction_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_Faxes", null, value);
				this.OnPropertyChanged("msdyn_workorderresourcerestriction_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_workorderservice.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservice_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservice_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_Faxes", null, value);
				this.OnPropertyChanged("msdyn_workorderservice_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as msdyn_workorderservicetask, the last msdyn_ regarding view
		/// in this class.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservicetask_Faxes")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservicetask_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_Faxes", null, value);
				this.OnPropertyChanged("msdyn_workorderservicetask_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Opportunity, forwarding under Opportunity_Faxes.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Opportunity_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Opportunity Opportunity_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("Opportunity_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_Faxes", null, value);
				this.OnPropertyChanged("Opportunity_Faxes");
			}
		}
		
		/// <summary>
		/// Navigation on stageid typed as ProcessStage. Writing it does not assign StageId, and
		/// assigning StageId does not fill this slot.
		/// </summary>
		[AttributeLogicalNameAttribute("stageid")]
		[RelationshipSchemaNameAttribute("processstage_faxes")]
		public Microsoft.Xrm.Sdk.Types.ProcessStage processstage_faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("processstage_faxes", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("processstage_faxes", null, value);
				this.OnPropertyChanged("processstage_faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Quote.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Quote_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Quote Quote_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("Quote_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_Faxes", null, value);
				this.OnPropertyChanged("Quote_Faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as SalesOrder.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("SalesOrder_Faxes")]
		public Microsoft.Xrm.Sdk.Types.SalesOrder SalesOrder_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("SalesOrder_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_Faxes", null, value);
				this.OnPropertyChanged("SalesOrder_Faxes");
			}
		}
		
		/// <summary>
		/// Navigation on serviceid typed as Service. It is independent of the ServiceId lookup
		/// setter in this class.
		/// </summary>
		[AttributeLogicalNameAttribute("serviceid")]
		[RelationshipSchemaNameAttribute("service_faxes")]
		public Microsoft.Xrm.Sdk.Types.Service service_faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("service_faxes", null);
			}
			set
			{
				this.OnPropertyChanging("service_faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("service_faxes", null, value);
				this.OnPropertyChanged("service_faxes");
			}
		}
		
		/// <summary>
		/// Regarding navigation typed as Site, with the same forwarding and null role argument.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("site_Faxes")]
		public Microsoft.Xrm.Sdk.Types.Site site_Faxes
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_Faxes", null);
			}
			set
			{
				this.OnPropertyChanging("site_Faxes");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_Faxes", null, value);
				this.OnPropertyChanged("site_Faxes");
			}
		}
		
		/// <summary>
		/// N:1, sla_fax
		/// </summary>
		[AttributeLogicalNameAttribute("slainvokedid")]
		[RelationshipSchemaNameAttribute("sla_fax")]
		public Microsoft.Xrm.Sdk.Types.SLA sla_fax
		{
			get
			{
				// Getter only over slainvokedid, matching the read-only SLAInvokedId. Only
				// manualsla_fax offers a writable SLA link.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("sla_fax", null);
			}
		}
		
		/// <summary>
		/// N:1, team_fax
		/// </summary>
		[AttributeLogicalNameAttribute("owningteam")]
		[RelationshipSchemaNameAttribute("team_fax")]
		public Microsoft.Xrm.Sdk.Types.Team team_fax
		{
			get
			{
				// Getter only over owningteam, like OwningTeam itself.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("team_fax", null);
			}
		}
		
		/// <summary>
		/// Writable navigation on transactioncurrencyid. Setting it does not change
		/// TransactionCurrencyId or ExchangeRate in this class.
		/// </summary>
		[AttributeLogicalNameAttribute("transactioncurrencyid")]
		[RelationshipSchemaNameAttribute("TransactionCurrency_Fax")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency TransactionCurrency_Fax
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_Fax", null);
			}
			set
			{
				this.OnPropertyChanging("TransactionCurrency_Fax");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_Fax", null, value);
				this.OnPropertyChanged("TransactionCurrency_Fax");
			}
		}
		
		/// <summary>
		/// N:1, user_fax
		/// </summary>
		[AttributeLogicalNameAttribute("owninguser")]
		[RelationshipSchemaNameAttribute("user_fax")]
		public Microsoft.Xrm.Sdk.Types.SystemUser user_fax
		{
			get
			{
				// Getter only over owninguser, like OwningUser.
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("user_fax", null);
			}
		}
		
		/// <summary>
		/// 1:N, fax_actioncard
		/// </summary>
		[RelationshipSchemaNameAttribute("fax_actioncard")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActionCard> fax_actioncard
		{
			get
			{
				// The base call is already typed, so, unlike From and To, no Cast is applied to
				// the result.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("fax_actioncard", null);
			}
			set
			{
				this.OnPropertyChanging("fax_actioncard");
				// Hands the sequence to SetRelatedEntities under fax_actioncard. Unlike the From
				// and To setters, there is no null branch or List copy here, so handling of value
				// is left to the base method.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("fax_actioncard", null, value);
				this.OnPropertyChanged("fax_actioncard");
			}
		}
		
		/// <summary>
		/// 1:N, fax_activity_parties
		/// </summary>
		[RelationshipSchemaNameAttribute("fax_activity_parties")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> fax_activity_parties
		{
			get
			{
				// One-to-many parties kept under fax_activity_parties, a different storage path
				// from the from and to attributes. Reading here doesn't reflect a value assigned
				// through From or To in this class.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("fax_activity_parties", null);
			}
			set
			{
				this.OnPropertyChanging("fax_activity_parties");
				// Setting this collection leaves the from and to attributes as they were.
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("fax_activity_parties", null, value);
				this.OnPropertyChanged("fax_activity_parties");
			}
		}
		
		/// <summary>
		/// 1:N, Fax_Annotation
		/// </summary>
		[RelationshipSchemaNameAttribute("Fax_Annotation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Annotation> Fax_Annotation
		{
			get
			{
				// Typed one-to-many view of annotations, forwarded under Fax_Annotation.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("Fax_Annotation", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_Annotation");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("Fax_Annotation", null, value);
				this.OnPropertyChanged("Fax_Annotation");
			}
		}
		
		/// <summary>
		/// 1:N, Fax_AsyncOperations
		/// </summary>
		[RelationshipSchemaNameAttribute("Fax_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> Fax_AsyncOperations
		{
			get
			{
				// Typed one-to-many view of AsyncOperation records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("Fax_AsyncOperations", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_AsyncOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("Fax_AsyncOperations", null, value);
				this.OnPropertyChanged("Fax_AsyncOperations");
			}
		}
		
		/// <summary>
		/// 1:N, Fax_BulkDeleteFailures
		/// </summary>
		[RelationshipSchemaNameAttribute("Fax_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure> Fax_BulkDeleteFailures
		{
			get
			{
				// Typed one-to-many view of BulkDeleteFailure records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("Fax_BulkDeleteFailures", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_BulkDeleteFailures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("Fax_BulkDeleteFailures", null, value);
				this.OnPropertyChanged("Fax_BulkDeleteFailures");
			}
		}
		
		/// <summary>
		/// 1:N, fax_campaignresponse
		/// </summary>
		[RelationshipSchemaNameAttribute("fax_campaignresponse")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> fax_campaignresponse
		{
			get
			{
				// Typed one-to-many view of CampaignResponse records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("fax_campaignresponse", null);
			}
			set
			{
				this.OnPropertyChanging("fax_campaignresponse");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("fax_campaignresponse", null, value);
				this.OnPropertyChanged("fax_campaignresponse");
			}
		}
		
		/// <summary>
		/// 1:N, fax_connections1
		/// </summary>
		[RelationshipSchemaNameAttribute("fax_connections1")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> fax_connections1
		{
			get
			{
				// First of two Connection collections. It is kept apart from fax_connections2 only
				// by the schema name string, so swapping the two strings would swap their
				// contents.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("fax_connections1", null);
			}
			set
			{
				this.OnPropertyChanging("fax_connections1");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("fax_connections1", null, value);
				this.OnPropertyChanged("fax_connections1");
			}
		}
		
		/// <summary>
		/// 1:N, fax_connections2
		/// </summary>
		[RelationshipSchemaNameAttribute("fax_connections2")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> fax_connections2
		{
			get
			{
				// Second Connection collection, keyed by fax_connections2.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("fax_connections2", null);
			}
			set
			{
				this.OnPropertyChanging("fax_connections2");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("fax_connections2", null, value);
				this.OnPropertyChanged("fax_connections2");
			}
		}
		
		/// <summary>
		/// 1:N, Fax_DuplicateBaseRecord
		/// </summary>
		[RelationshipSchemaNameAttribute("Fax_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> Fax_DuplicateBaseRecord
		{
			get
			{
				// One of two DuplicateRecord collections; Fax_DuplicateMatchingRecord below is a
				// separate slot of the same type.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("Fax_DuplicateBaseRecord", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_DuplicateBaseRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("Fax_DuplicateBaseRecord", null, value);
				this.OnPropertyChanged("Fax_DuplicateBaseRecord");
			}
		}
		
		/// <summary>
		/// 1:N, Fax_DuplicateMatchingRecord
		/// </summary>
		[RelationshipSchemaNameAttribute("Fax_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> Fax_DuplicateMatchingRecord
		{
			get
			{
				// DuplicateRecord collection keyed by Fax_DuplicateMatchingRecord, independent of
				// the base-record collection above.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("Fax_DuplicateMatchingRecord", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_DuplicateMatchingRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("Fax_DuplicateMatchingRecord", null, value);
				this.OnPropertyChanged("Fax_DuplicateMatchingRecord");
			}
		}
		
		/// <summary>
		/// 1:N, fax_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("fax_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess> fax_principalobjectattributeaccess
		{
			get
			{
				// Typed one-to-many view of PrincipalObjectAttributeAccess records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("fax_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("fax_principalobjectattributeaccess");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("fax_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("fax_principalobjectattributeaccess");
			}
		}
		
		/// <summary>
		/// 1:N, Fax_ProcessSessions
		/// </summary>
		[RelationshipSchemaNameAttribute("Fax_ProcessSessions")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProcessSession> Fax_ProcessSessions
		{
			get
			{
				// Typed one-to-many view of ProcessSession records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("Fax_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_ProcessSessions");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("Fax_ProcessSessions", null, value);
				this.OnPropertyChanged("Fax_ProcessSessions");
			}
		}
		
		/// <summary>
		/// 1:N, Fax_QueueItem
		/// </summary>
		[RelationshipSchemaNameAttribute("Fax_QueueItem")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QueueItem> Fax_QueueItem
		{
			get
			{
				// Typed one-to-many view of QueueItem records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("Fax_QueueItem", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_QueueItem");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("Fax_QueueItem", null, value);
				this.OnPropertyChanged("Fax_QueueItem");
			}
		}
		
		/// <summary>
		/// 1:N, Fax_SyncErrors
		/// </summary>
		[RelationshipSchemaNameAttribute("Fax_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> Fax_SyncErrors
		{
			get
			{
				// Typed one-to-many view of SyncError records.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("Fax_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Fax_SyncErrors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("Fax_SyncErrors", null, value);
				this.OnPropertyChanged("Fax_SyncErrors");
			}
		}
		
		/// <summary>
		/// 1:N, slakpiinstance_fax
		/// </summary>
		[RelationshipSchemaNameAttribute("slakpiinstance_fax")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SLAKPIInstance> slakpiinstance_fax
		{
			get
			{
				// Typed one-to-many view of SLAKPIInstance records, separate from the
				// single-valued SLA links above.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SLAKPIInstance>("slakpiinstance_fax", null);
			}
			set
			{
				this.OnPropertyChanging("slakpiinstance_fax");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SLAKPIInstance>("slakpiinstance_fax", null, value);
				this.OnPropertyChanged("slakpiinstance_fax");
			}
		}
		
		/// <summary>
		/// 1:N, userentityinstancedata_fax
		/// </summary>
		[RelationshipSchemaNameAttribute("userentityinstancedata_fax")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> userentityinstancedata_fax
		{
			get
			{
				// Typed one-to-many view of UserEntityInstanceData records, the last collection;
				// its setter raises events under userentityinstancedata_fax like the rest.
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_fax", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_fax");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_fax", null, value);
				this.OnPropertyChanged("userentityinstancedata_fax");
			}
		}
    }
}
#pragma warning restore CS1591
