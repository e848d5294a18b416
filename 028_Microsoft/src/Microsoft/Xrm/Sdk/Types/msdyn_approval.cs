namespace Microsoft.Xrm.Sdk.Types
{
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_approval")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_approval : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		public const string EntityLogicalName = "msdyn_approval";
		public const int EntityTypeCode = 10032;
		public msdyn_approval() : 
				base(EntityLogicalName)
		{
		}
		/// <summary>
		/// [Required] Unique identifier of the activity associated with the tracking information.
		/// </summary>
		[AttributeLogicalNameAttribute("activityid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.ActivityId = value;
			}
		}
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		private void OnPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		private void OnPropertyChanging(string propertyName)
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
			}
		}
		[AttributeLogicalNameAttribute("activityadditionalparams")]
		public string ActivityAdditionalParams
		{
			get
			{
				return this.GetAttributeValue<string>("activityadditionalparams");
			}
			set
			{
				this.OnPropertyChanging("ActivityAdditionalParams");
				this.SetAttributeValue("activityadditionalparams", value);
				this.OnPropertyChanged("ActivityAdditionalParams");
			}
		}
		
		/// <summary>
		/// [Required] Unique identifier of the activity associated with the tracking information.
		/// </summary>
		[AttributeLogicalNameAttribute("activityid")]
		public System.Nullable<System.Guid> ActivityId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("activityid");
			}
			set
			{
				this.OnPropertyChanging("ActivityId");
				this.SetAttributeValue("activityid", value);
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("ActivityId");
			}
		}
		
		[AttributeLogicalNameAttribute("activitytypecode")]
		public string ActivityTypeCode
		{
			get
			{
				return this.GetAttributeValue<string>("activitytypecode");
			}
		}

		
		/// <summary>
		/// [Range: -2147483648 - 2147483647] Sum of activity duration in minutes that actually occurred.
		/// </summary>
		[AttributeLogicalNameAttribute("actualdurationminutes")]
		public System.Nullable<int> ActualDurationMinutes
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("actualdurationminutes");
			}
			set
			{
				this.OnPropertyChanging("ActualDurationMinutes");
				this.SetAttributeValue("actualdurationminutes", value);
				this.OnPropertyChanged("ActualDurationMinutes");
			}
		}
		
		[AttributeLogicalNameAttribute("actualend")]
		public System.Nullable<System.DateTime> ActualEnd
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("actualend");
			}
			set
			{
				this.OnPropertyChanging("ActualEnd");
				this.SetAttributeValue("actualend", value);
				this.OnPropertyChanged("ActualEnd");
			}
		}
		
		[AttributeLogicalNameAttribute("actualstart")]
		public System.Nullable<System.DateTime> ActualStart
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("actualstart");
			}
			set
			{
				this.OnPropertyChanging("ActualStart");
				this.SetAttributeValue("actualstart", value);
				this.OnPropertyChanged("ActualStart");
			}
		}
		
		/// <summary>
		/// Information about the list of recipients who were sent a blind carbon copy of the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("bcc")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Bcc
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("bcc");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("Bcc");
				if ((value == null))
				{
					this.SetAttributeValue("bcc", value);
				}
				else
				{
					this.SetAttributeValue("bcc", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
				}
				this.OnPropertyChanged("Bcc");
			}
		}
		
		/// <summary>
		/// Information about the list of recipients who were copied on the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("cc")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Cc
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("cc");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("Cc");
				if ((value == null))
				{
					this.SetAttributeValue("cc", value);
				}
				else
				{
					this.SetAttributeValue("cc", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
				}
				this.OnPropertyChanged("Cc");
			}
		}
		
		[AttributeLogicalNameAttribute("community")]
		public Microsoft.Xrm.Sdk.OptionSetValue Community
		{
			get
			{
				return this.GetAttributeValue<OptionSetValue>("community");
			}
			set
			{
				this.OnPropertyChanging("Community");
				this.SetAttributeValue("community", value);
				this.OnPropertyChanged("Community");
			}
		}
		
		/// <summary>
		/// Shows who created the record.
		/// </summary>
		[AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("createdby");
			}
		}
		
		/// <summary>
		/// Shows the date and time that the record was created. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		/// <summary>
		/// Shows who created the record on behalf of another user.
		/// </summary>
		[AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("createdonbehalfby");
			}
		}
		
		/// <summary>
		/// Information about the list of accounts and contacts associated with the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("customers")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Customers
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("customers");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("Customers");
				if ((value == null))
				{
					this.SetAttributeValue("customers", value);
				}
				else
				{
					this.SetAttributeValue("customers", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
				}
				this.OnPropertyChanged("Customers");
			}
		}
		
		/// <summary>
		/// Shows the last date and time when the activity was sent. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalNameAttribute("deliverylastattemptedon")]
		public System.Nullable<System.DateTime> DeliveryLastAttemptedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("deliverylastattemptedon");
			}
		}
		
		[AttributeLogicalNameAttribute("deliveryprioritycode")]
		public Microsoft.Xrm.Sdk.OptionSetValue DeliveryPriorityCode
		{
			get
			{
				return this.GetAttributeValue<OptionSetValue>("deliveryprioritycode");
			}
			set
			{
				this.OnPropertyChanging("DeliveryPriorityCode");
				this.SetAttributeValue("deliveryprioritycode", value);
				this.OnPropertyChanged("DeliveryPriorityCode");
			}
		}
		
		/// <summary>
		/// Information about the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("description")]
		public string Description
		{
			get
			{
				return this.GetAttributeValue<string>("description");
			}
			set
			{
				this.OnPropertyChanging("Description");
				this.SetAttributeValue("description", value);
				this.OnPropertyChanged("Description");
			}
		}
		
		/// <summary>
		/// [Maximum Length: 200] Exchange Item ID
		/// </summary>
		[AttributeLogicalNameAttribute("exchangeitemid")]
		public string ExchangeItemId
		{
			get
			{
				return this.GetAttributeValue<string>("exchangeitemid");
			}
			set
			{
				this.OnPropertyChanging("ExchangeItemId");
				this.SetAttributeValue("exchangeitemid", value);
				this.OnPropertyChanged("ExchangeItemId");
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
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}
		
		/// <summary>
		/// [Maximum Length: 1000] URL for showing the record in a web browser.
		/// </summary>
		[AttributeLogicalNameAttribute("exchangeweblink")]
		public string ExchangeWebLink
		{
			get
			{
				return this.GetAttributeValue<string>("exchangeweblink");
			}
			set
			{
				this.OnPropertyChanging("ExchangeWebLink");
				this.SetAttributeValue("exchangeweblink", value);
				this.OnPropertyChanged("ExchangeWebLink");
			}
		}
		
		/// <summary>
		/// Information about who the approval is from.
		/// </summary>
		[AttributeLogicalNameAttribute("from")]
		public System.Collections.Generic.IEnumerable<ActivityParty> From
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("from");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("From");
				if ((value == null))
				{
					this.SetAttributeValue("from", value);
				}
				else
				{
					this.SetAttributeValue("from", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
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
			set
			{
				this.OnPropertyChanging("ImportSequenceNumber");
				this.SetAttributeValue("importsequencenumber", value);
				this.OnPropertyChanged("ImportSequenceNumber");
			}
		}
		
		[AttributeLogicalNameAttribute("instancetypecode")]
		public Microsoft.Xrm.Sdk.OptionSetValue InstanceTypeCode
		{
			get
			{
				return this.GetAttributeValue<OptionSetValue>("instancetypecode");
			}
		}
		
		/// <summary>
		/// Information about whether the approval was billed as part of resolving a case.
		/// </summary>
		[AttributeLogicalNameAttribute("isbilled")]
		public System.Nullable<bool> IsBilled
		{
			get
			{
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
		/// Information about whether to exclude email content from integration with Microsoft Exchange.
		/// </summary>
		[AttributeLogicalNameAttribute("ismapiprivate")]
		public System.Nullable<bool> IsMapiPrivate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("ismapiprivate");
			}
			set
			{
				this.OnPropertyChanging("IsMapiPrivate");
				this.SetAttributeValue("ismapiprivate", value);
				this.OnPropertyChanged("IsMapiPrivate");
			}
		}
		
		[AttributeLogicalNameAttribute("isregularactivity")]
		public System.Nullable<bool> IsRegularActivity
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isregularactivity");
			}
		}
		
		/// <summary>
		/// Information about whether the approval is created by a workflow rule.
		/// </summary>
		[AttributeLogicalNameAttribute("isworkflowcreated")]
		public System.Nullable<bool> IsWorkflowCreated
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isworkflowcreated");
			}
			set
			{
				this.OnPropertyChanging("IsWorkflowCreated");
				this.SetAttributeValue("isworkflowcreated", value);
				this.OnPropertyChanged("IsWorkflowCreated");
			}
		}
		
		/// <summary>
		/// Shows when task was put on hold. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalNameAttribute("lastonholdtime")]
		public System.Nullable<System.DateTime> LastOnHoldTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("lastonholdtime");
			}
			set
			{
				this.OnPropertyChanging("LastOnHoldTime");
				this.SetAttributeValue("lastonholdtime", value);
				this.OnPropertyChanged("LastOnHoldTime");
			}
		}
		
		[AttributeLogicalNameAttribute("leftvoicemail")]
		public System.Nullable<bool> LeftVoiceMail
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("leftvoicemail");
			}
			set
			{
				this.OnPropertyChanging("LeftVoiceMail");
				this.SetAttributeValue("leftvoicemail", value);
				this.OnPropertyChanged("LeftVoiceMail");
			}
		}
		
		/// <summary>
		/// Shows who updated the record.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("modifiedby");
			}
		}
		
		/// <summary>
		/// Shows the date and time that the record was last updated. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		/// <summary>
		/// Shows who last updated the record on behalf of another user.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("modifiedonbehalfby");
			}
		}
		
		[AttributeLogicalNameAttribute("msdyn_approvalstatus")]
		public Microsoft.Xrm.Sdk.OptionSetValue msdyn_approvalstatus
		{
			get
			{
				return this.GetAttributeValue<OptionSetValue>("msdyn_approvalstatus");
			}
			set
			{
				this.OnPropertyChanging("msdyn_approvalstatus");
				this.SetAttributeValue("msdyn_approvalstatus", value);
				this.OnPropertyChanged("msdyn_approvalstatus");
			}
		}
		
		[AttributeLogicalNameAttribute("msdyn_characteristic")]
		public Microsoft.Xrm.Sdk.EntityReference msdyn_Characteristic
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("msdyn_characteristic");
			}
			set
			{
				this.OnPropertyChanging("msdyn_Characteristic");
				this.SetAttributeValue("msdyn_characteristic", value);
				this.OnPropertyChanged("msdyn_Characteristic");
			}
		}
		
		/// <summary>
		/// Information about the total time that task is put on hold.
		/// </summary>
		[AttributeLogicalNameAttribute("onholdtime")]
		public System.Nullable<int> OnHoldTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("onholdtime");
			}
		}
		
		/// <summary>
		/// Information about the list of attendees that are invited to the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("optionalattendees")]
		public System.Collections.Generic.IEnumerable<ActivityParty> OptionalAttendees
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("optionalattendees");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("OptionalAttendees");
				if ((value == null))
				{
					this.SetAttributeValue("optionalattendees", value);
				}
				else
				{
					this.SetAttributeValue("optionalattendees", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
				}
				this.OnPropertyChanged("OptionalAttendees");
			}
		}
		
		/// <summary>
		/// Information about the owner of the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("organizer")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Organizer
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("organizer");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("Organizer");
				if ((value == null))
				{
					this.SetAttributeValue("organizer", value);
				}
				else
				{
					this.SetAttributeValue("organizer", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
				}
				this.OnPropertyChanged("Organizer");
			}
		}
		
		/// <summary>
		/// Actual created on date of the record for data migration.
		/// </summary>
		[AttributeLogicalNameAttribute("overriddencreatedon")]
		public System.Nullable<System.DateTime> OverriddenCreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("overriddencreatedon");
			}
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
				return this.GetAttributeValue<EntityReference>("ownerid");
			}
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
				return this.GetAttributeValue<EntityReference>("owningbusinessunit");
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
				return this.GetAttributeValue<EntityReference>("owningteam");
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
				return this.GetAttributeValue<EntityReference>("owninguser");
			}
		}
		
		/// <summary>
		/// Information about the list of users that are associated with the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("partners")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Partners
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("partners");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("Partners");
				if ((value == null))
				{
					this.SetAttributeValue("partners", value);
				}
				else
				{
					this.SetAttributeValue("partners", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
				}
				this.OnPropertyChanged("Partners");
			}
		}
		
		/// <summary>
		/// Shows the date and time when the approval is postponed for processing internally. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalNameAttribute("postponeactivityprocessinguntil")]
		public System.Nullable<System.DateTime> PostponeActivityProcessingUntil
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("postponeactivityprocessinguntil");
			}
		}
		
		/// <summary>
		/// Priority
		/// </summary>
		[AttributeLogicalNameAttribute("prioritycode")]
		public Microsoft.Xrm.Sdk.OptionSetValue PriorityCode
		{
			get
			{
				return this.GetAttributeValue<OptionSetValue>("prioritycode");
			}
			set
			{
				this.OnPropertyChanging("PriorityCode");
				this.SetAttributeValue("prioritycode", value);
				this.OnPropertyChanged("PriorityCode");
			}
		}
		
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
		/// Choose the record that the approval relates to.
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		public Microsoft.Xrm.Sdk.EntityReference RegardingObjectId
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("regardingobjectid");
			}
			set
			{
				this.OnPropertyChanging("RegardingObjectId");
				this.SetAttributeValue("regardingobjectid", value);
				this.OnPropertyChanged("RegardingObjectId");
			}
		}
		
		/// <summary>
		/// Information about the list of required attendees for the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("requiredattendees")]
		public System.Collections.Generic.IEnumerable<ActivityParty> RequiredAttendees
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("requiredattendees");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("RequiredAttendees");
				if ((value == null))
				{
					this.SetAttributeValue("requiredattendees", value);
				}
				else
				{
					this.SetAttributeValue("requiredattendees", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
				}
				this.OnPropertyChanged("RequiredAttendees");
			}
		}
		
		/// <summary>
		/// Information about the list of resources scheduled for the activity.
		/// </summary>
		[AttributeLogicalNameAttribute("resources")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Resources
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("resources");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("Resources");
				if ((value == null))
				{
					this.SetAttributeValue("resources", value);
				}
				else
				{
					this.SetAttributeValue("resources", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
				}
				this.OnPropertyChanged("Resources");
			}
		}
		
		/// <summary>
		/// [Range: -2147483648 - 2147483647] Scheduled duration of the approval in minutes.
		/// </summary>
		[AttributeLogicalNameAttribute("scheduleddurationminutes")]
		public System.Nullable<int> ScheduledDurationMinutes
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("scheduleddurationminutes");
			}
			set
			{
				this.OnPropertyChanging("ScheduledDurationMinutes");
				this.SetAttributeValue("scheduleddurationminutes", value);
				this.OnPropertyChanged("ScheduledDurationMinutes");
			}
		}
		
		/// <summary>
		/// Scheduled end time of the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("scheduledend")]
		public System.Nullable<System.DateTime> ScheduledEnd
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("scheduledend");
			}
			set
			{
				this.OnPropertyChanging("ScheduledEnd");
				this.SetAttributeValue("scheduledend", value);
				this.OnPropertyChanged("ScheduledEnd");
			}
		}
		
		/// <summary>
		/// Scheduled start time of the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("scheduledstart")]
		public System.Nullable<System.DateTime> ScheduledStart
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("scheduledstart");
			}
			set
			{
				this.OnPropertyChanging("ScheduledStart");
				this.SetAttributeValue("scheduledstart", value);
				this.OnPropertyChanged("ScheduledStart");
			}
		}
		
		/// <summary>
		/// Unique identifier for the mailbox for the sender of the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("sendermailboxid")]
		public Microsoft.Xrm.Sdk.EntityReference SenderMailboxId
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("sendermailboxid");
			}
		}
		
		/// <summary>
		/// Shows the date and time when the activity was sent. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		[AttributeLogicalNameAttribute("senton")]
		public System.Nullable<System.DateTime> SentOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("senton");
			}
		}

		
		/// <summary>
		/// Unique identifier for the series to which the task instance belongs.
		/// </summary>
		[AttributeLogicalNameAttribute("seriesid")]
		public System.Nullable<System.Guid> SeriesId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("seriesid");
			}
		}
		
		/// <summary>
		/// Unique identifier of the service associated with the activity.
		/// </summary>
		[AttributeLogicalNameAttribute("serviceid")]
		public Microsoft.Xrm.Sdk.EntityReference ServiceId
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("serviceid");
			}
			set
			{
				this.OnPropertyChanging("ServiceId");
				this.SetAttributeValue("serviceid", value);
				this.OnPropertyChanged("ServiceId");
			}
		}
		
		/// <summary>
		/// Unique identifier of the SLA that applies to the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("slaid")]
		public Microsoft.Xrm.Sdk.EntityReference SLAId
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("slaid");
			}
			set
			{
				this.OnPropertyChanging("SLAId");
				this.SetAttributeValue("slaid", value);
				this.OnPropertyChanged("SLAId");
			}
		}
		
		/// <summary>
		/// Shows the last SLA that was applied to this record. This field is for internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("slainvokedid")]
		public Microsoft.Xrm.Sdk.EntityReference SLAInvokedId
		{
			get
			{
				return this.GetAttributeValue<EntityReference>("slainvokedid");
			}
		}
		
		/// <summary>
		/// Sort date for MBOX record
		/// </summary>
		[AttributeLogicalNameAttribute("sortdate")]
		public System.Nullable<System.DateTime> SortDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("sortdate");
			}
			set
			{
				this.OnPropertyChanging("SortDate");
				this.SetAttributeValue("sortdate", value);
				this.OnPropertyChanged("SortDate");
			}
		}
		
		/// <summary>
		/// Shows the ID of the process stage.
		/// </summary>
		[AttributeLogicalNameAttribute("stageid")]
		public System.Nullable<System.Guid> StageId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("stageid");
			}
			set
			{
				this.OnPropertyChanging("StageId");
				this.SetAttributeValue("stageid", value);
				this.OnPropertyChanged("StageId");
			}
		}

		
		/// <summary>
		/// Status of the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("statecode")]
		public msdyn_approvalState? StateCode
		{
			get
			{
				Microsoft.Xrm.Sdk.OptionSetValue optionSet = this.GetAttributeValue<OptionSetValue>("statecode");
				if ((optionSet != null))
				{
					return ((msdyn_approvalState)(System.Enum.ToObject(typeof(msdyn_approvalState), optionSet.Value)));
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("StateCode");
				if ((value == null))
				{
					this.SetAttributeValue("statecode", null);
				}
				else
				{
					this.SetAttributeValue("statecode", new Microsoft.Xrm.Sdk.OptionSetValue((int)value));
				}
				this.OnPropertyChanged("StateCode");
			}
		}
		
		[AttributeLogicalNameAttribute("statuscode")]
		public Microsoft.Xrm.Sdk.OptionSetValue StatusCode
		{
			get
			{
				return this.GetAttributeValue<OptionSetValue>("statuscode");
			}
			set
			{
				this.OnPropertyChanging("StatusCode");
				this.SetAttributeValue("statuscode", value);
				this.OnPropertyChanged("StatusCode");
			}
		}
		
		/// <summary>
		/// Enter a subject for the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("subject")]
		public string Subject
		{
			get
			{
				return this.GetAttributeValue<string>("subject");
			}
			set
			{
				this.OnPropertyChanging("Subject");
				this.SetAttributeValue("subject", value);
				this.OnPropertyChanged("Subject");
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalNameAttribute("timezoneruleversionnumber")]
		public System.Nullable<int> TimeZoneRuleVersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("timezoneruleversionnumber");
			}
			set
			{
				this.OnPropertyChanging("TimeZoneRuleVersionNumber");
				this.SetAttributeValue("timezoneruleversionnumber", value);
				this.OnPropertyChanged("TimeZoneRuleVersionNumber");
			}
		}
		
		/// <summary>
		/// Information about the list of recipients of the approval.
		/// </summary>
		[AttributeLogicalNameAttribute("to")]
		public System.Collections.Generic.IEnumerable<ActivityParty> To
		{
			get
			{
				Microsoft.Xrm.Sdk.EntityCollection collection = this.GetAttributeValue<EntityCollection>("to");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return System.Linq.Enumerable.Cast<ActivityParty>(collection.Entities);
				}
				else
				{
					return null;
				}
			}
			set
			{
				this.OnPropertyChanging("To");
				if ((value == null))
				{
					this.SetAttributeValue("to", value);
				}
				else
				{
					this.SetAttributeValue("to", new Microsoft.Xrm.Sdk.EntityCollection(new System.Collections.Generic.List<Microsoft.Xrm.Sdk.Entity>(value)));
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
				return this.GetAttributeValue<EntityReference>("transactioncurrencyid");
			}
			set
			{
				this.OnPropertyChanging("TransactionCurrencyId");
				this.SetAttributeValue("transactioncurrencyid", value);
				this.OnPropertyChanged("TransactionCurrencyId");
			}
		}
		
		/// <summary>
		/// A comma-separated list of string values representing the unique identifiers of stages in a Business Process Flow Instance in the order that they occur.
		/// </summary>
		[AttributeLogicalNameAttribute("traversedpath")]
		public string TraversedPath
		{
			get
			{
				return this.GetAttributeValue<string>("traversedpath");
			}
			set
			{
				this.OnPropertyChanging("TraversedPath");
				this.SetAttributeValue("traversedpath", value);
				this.OnPropertyChanged("TraversedPath");
			}
		}
		
		/// <summary>
		/// Time zone code that was in use when the record was created.
		/// </summary>
		[AttributeLogicalNameAttribute("utcconversiontimezonecode")]
		public System.Nullable<int> UTCConversionTimeZoneCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("utcconversiontimezonecode");
			}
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
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		
		/// <summary>
		/// 1:N, CampaignResponse_msdyn_approvals
		/// </summary>
		[RelationshipSchemaNameAttribute("CampaignResponse_msdyn_approvals")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> CampaignResponse_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("CampaignResponse_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignResponse_msdyn_approvals");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("CampaignResponse_msdyn_approvals", null, value);
				this.OnPropertyChanged("CampaignResponse_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_ActionCards
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_ActionCards")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActionCard> msdyn_approval_ActionCards
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("msdyn_approval_ActionCards", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_ActionCards");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("msdyn_approval_ActionCards", null, value);
				this.OnPropertyChanged("msdyn_approval_ActionCards");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_activity_parties
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_activity_parties")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> msdyn_approval_activity_parties
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("msdyn_approval_activity_parties", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_activity_parties");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("msdyn_approval_activity_parties", null, value);
				this.OnPropertyChanged("msdyn_approval_activity_parties");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_Annotations
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_Annotations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Annotation> msdyn_approval_Annotations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("msdyn_approval_Annotations", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_Annotations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("msdyn_approval_Annotations", null, value);
				this.OnPropertyChanged("msdyn_approval_Annotations");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_AsyncOperations
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> msdyn_approval_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("msdyn_approval_AsyncOperations", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_AsyncOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("msdyn_approval_AsyncOperations", null, value);
				this.OnPropertyChanged("msdyn_approval_AsyncOperations");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_BulkDeleteFailures
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure> msdyn_approval_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("msdyn_approval_BulkDeleteFailures", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_BulkDeleteFailures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("msdyn_approval_BulkDeleteFailures", null, value);
				this.OnPropertyChanged("msdyn_approval_BulkDeleteFailures");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_connections1
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_connections1")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> msdyn_approval_connections1
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("msdyn_approval_connections1", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_connections1");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("msdyn_approval_connections1", null, value);
				this.OnPropertyChanged("msdyn_approval_connections1");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_connections2
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_connections2")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> msdyn_approval_connections2
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("msdyn_approval_connections2", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_connections2");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("msdyn_approval_connections2", null, value);
				this.OnPropertyChanged("msdyn_approval_connections2");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_DuplicateBaseRecord
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> msdyn_approval_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("msdyn_approval_DuplicateBaseRecord", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_DuplicateBaseRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("msdyn_approval_DuplicateBaseRecord", null, value);
				this.OnPropertyChanged("msdyn_approval_DuplicateBaseRecord");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_DuplicateMatchingRecord
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> msdyn_approval_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("msdyn_approval_DuplicateMatchingRecord", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_DuplicateMatchingRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("msdyn_approval_DuplicateMatchingRecord", null, value);
				this.OnPropertyChanged("msdyn_approval_DuplicateMatchingRecord");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_MailboxTrackingFolders
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_MailboxTrackingFolders")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder> msdyn_approval_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder>("msdyn_approval_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_MailboxTrackingFolders");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder>("msdyn_approval_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_approval_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_PrincipalObjectAttributeAccesses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess> msdyn_approval_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("msdyn_approval_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("msdyn_approval_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_approval_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_ProcessSession
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_ProcessSession")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProcessSession> msdyn_approval_ProcessSession
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("msdyn_approval_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_ProcessSession");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("msdyn_approval_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_approval_ProcessSession");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_QueueItems
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_QueueItems")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QueueItem> msdyn_approval_QueueItems
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("msdyn_approval_QueueItems", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_QueueItems");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("msdyn_approval_QueueItems", null, value);
				this.OnPropertyChanged("msdyn_approval_QueueItems");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_SyncErrors
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> msdyn_approval_SyncErrors
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("msdyn_approval_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_SyncErrors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("msdyn_approval_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_approval_SyncErrors");
			}
		}
		
		/// <summary>
		/// 1:N, msdyn_approval_UserEntityInstanceDatas
		/// </summary>
		[RelationshipSchemaNameAttribute("msdyn_approval_UserEntityInstanceDatas")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> msdyn_approval_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("msdyn_approval_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_UserEntityInstanceDatas");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("msdyn_approval_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_approval_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// N:1, account_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("account_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Account account_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("account_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("account_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("account_msdyn_approvals", null, value);
				this.OnPropertyChanged("account_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, activity_pointer_msdyn_approval
		/// </summary>
		[AttributeLogicalNameAttribute("activityid")]
		[RelationshipSchemaNameAttribute("activity_pointer_msdyn_approval")]
		public Microsoft.Xrm.Sdk.Types.ActivityPointer activity_pointer_msdyn_approval
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_msdyn_approval", null);
			}
			set
			{
				this.OnPropertyChanging("activity_pointer_msdyn_approval");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_msdyn_approval", null, value);
				this.OnPropertyChanged("activity_pointer_msdyn_approval");
			}
		}
		
		/// <summary>
		/// N:1, bookableresourcebooking_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("bookableresourcebooking_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBooking bookableresourcebooking_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_msdyn_approvals", null, value);
				this.OnPropertyChanged("bookableresourcebooking_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, bookableresourcebookingheader_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("bookableresourcebookingheader_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_msdyn_approvals", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, bulkoperation_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("bulkoperation_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.BulkOperation bulkoperation_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("bulkoperation_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("bulkoperation_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("bulkoperation_msdyn_approvals", null, value);
				this.OnPropertyChanged("bulkoperation_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, campaign_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("campaign_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Campaign campaign_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("campaign_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("campaign_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("campaign_msdyn_approvals", null, value);
				this.OnPropertyChanged("campaign_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, campaignactivity_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("campaignactivity_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivity campaignactivity_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("campaignactivity_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("campaignactivity_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("campaignactivity_msdyn_approvals", null, value);
				this.OnPropertyChanged("campaignactivity_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, contact_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("contact_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Contact contact_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("contact_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("contact_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("contact_msdyn_approvals", null, value);
				this.OnPropertyChanged("contact_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, contract_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("contract_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Contract contract_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("contract_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("contract_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("contract_msdyn_approvals", null, value);
				this.OnPropertyChanged("contract_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, entitlement_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("entitlement_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Entitlement entitlement_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("entitlement_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_msdyn_approvals", null, value);
				this.OnPropertyChanged("entitlement_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, entitlementtemplate_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("entitlementtemplate_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate entitlementtemplate_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplate_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_msdyn_approvals", null, value);
				this.OnPropertyChanged("entitlementtemplate_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, incident_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("incident_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Incident incident_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("incident_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("incident_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("incident_msdyn_approvals", null, value);
				this.OnPropertyChanged("incident_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, interactionforemail_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("interactionforemail_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.InteractionForEmail interactionforemail_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.InteractionForEmail>("interactionforemail_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("interactionforemail_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.InteractionForEmail>("interactionforemail_msdyn_approvals", null, value);
				this.OnPropertyChanged("interactionforemail_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, invoice_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("invoice_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Invoice invoice_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("invoice_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("invoice_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("invoice_msdyn_approvals", null, value);
				this.OnPropertyChanged("invoice_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, knowledgearticle_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("knowledgearticle_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle knowledgearticle_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgearticle_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_msdyn_approvals", null, value);
				this.OnPropertyChanged("knowledgearticle_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, knowledgebaserecord_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("knowledgebaserecord_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord knowledgebaserecord_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("knowledgebaserecord_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("knowledgebaserecord_msdyn_approvals", null, value);
				this.OnPropertyChanged("knowledgebaserecord_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, lead_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("lead_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Lead lead_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("lead_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("lead_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("lead_msdyn_approvals", null, value);
				this.OnPropertyChanged("lead_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreement_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreement_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreement_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreement_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingdate_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingdate_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingincident_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingincident_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservice_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservice_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservice_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingservicetask_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementbookingsetup_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicedate_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicedate_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoiceproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_agreementinvoicesetup_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_businessunit_owningbusinessunit
		/// </summary>
		[AttributeLogicalNameAttribute("owningbusinessunit")]
		[RelationshipSchemaNameAttribute("msdyn_approval_businessunit_owningbusinessunit")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit msdyn_approval_businessunit_owningbusinessunit
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("msdyn_approval_businessunit_owningbusinessunit", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_mailbox_sendermailboxid
		/// </summary>
		[AttributeLogicalNameAttribute("sendermailboxid")]
		[RelationshipSchemaNameAttribute("msdyn_approval_mailbox_sendermailboxid")]
		public Microsoft.Xrm.Sdk.Types.Mailbox msdyn_approval_mailbox_sendermailboxid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("msdyn_approval_mailbox_sendermailboxid", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_service_serviceid
		/// </summary>
		[AttributeLogicalNameAttribute("serviceid")]
		[RelationshipSchemaNameAttribute("msdyn_approval_service_serviceid")]
		public Microsoft.Xrm.Sdk.Types.Service msdyn_approval_service_serviceid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("msdyn_approval_service_serviceid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_service_serviceid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("msdyn_approval_service_serviceid", null, value);
				this.OnPropertyChanged("msdyn_approval_service_serviceid");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_sla_slaid
		/// </summary>
		[AttributeLogicalNameAttribute("slaid")]
		[RelationshipSchemaNameAttribute("msdyn_approval_sla_slaid")]
		public Microsoft.Xrm.Sdk.Types.SLA msdyn_approval_sla_slaid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("msdyn_approval_sla_slaid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_sla_slaid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("msdyn_approval_sla_slaid", null, value);
				this.OnPropertyChanged("msdyn_approval_sla_slaid");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_sla_slainvokedid
		/// </summary>
		[AttributeLogicalNameAttribute("slainvokedid")]
		[RelationshipSchemaNameAttribute("msdyn_approval_sla_slainvokedid")]
		public Microsoft.Xrm.Sdk.Types.SLA msdyn_approval_sla_slainvokedid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("msdyn_approval_sla_slainvokedid", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_systemuser_createdby
		/// </summary>
		[AttributeLogicalNameAttribute("createdby")]
		[RelationshipSchemaNameAttribute("msdyn_approval_systemuser_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_approval_systemuser_createdby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_approval_systemuser_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_systemuser_createdonbehalfby
		/// </summary>
		[AttributeLogicalNameAttribute("createdonbehalfby")]
		[RelationshipSchemaNameAttribute("msdyn_approval_systemuser_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_approval_systemuser_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_approval_systemuser_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_systemuser_modifiedby
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedby")]
		[RelationshipSchemaNameAttribute("msdyn_approval_systemuser_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_approval_systemuser_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_approval_systemuser_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_systemuser_modifiedonbehalfby
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[RelationshipSchemaNameAttribute("msdyn_approval_systemuser_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_approval_systemuser_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_approval_systemuser_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_systemuser_owninguser
		/// </summary>
		[AttributeLogicalNameAttribute("owninguser")]
		[RelationshipSchemaNameAttribute("msdyn_approval_systemuser_owninguser")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_approval_systemuser_owninguser
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_approval_systemuser_owninguser", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_team_owningteam
		/// </summary>
		[AttributeLogicalNameAttribute("owningteam")]
		[RelationshipSchemaNameAttribute("msdyn_approval_team_owningteam")]
		public Microsoft.Xrm.Sdk.Types.Team msdyn_approval_team_owningteam
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("msdyn_approval_team_owningteam", null);
			}
		}
		
		/// <summary>
		/// N:1, msdyn_approval_transactioncurrency_transactioncurrencyid
		/// </summary>
		[AttributeLogicalNameAttribute("transactioncurrencyid")]
		[RelationshipSchemaNameAttribute("msdyn_approval_transactioncurrency_transactioncurrencyid")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency msdyn_approval_transactioncurrency_transactioncurrencyid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("msdyn_approval_transactioncurrency_transactioncurrencyid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_approval_transactioncurrency_transactioncurrencyid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("msdyn_approval_transactioncurrency_transactioncurrencyid", null, value);
				this.OnPropertyChanged("msdyn_approval_transactioncurrency_transactioncurrencyid");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookableresourcecharacteristic_msdyn_approval_Characteristic
		/// </summary>
		[AttributeLogicalNameAttribute("msdyn_characteristic")]
		[RelationshipSchemaNameAttribute("msdyn_bookableresourcecharacteristic_msdyn_approval_Characteristic")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic msdyn_bookableresourcecharacteristic_msdyn_approval_Characteristic
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("msdyn_bookableresourcecharacteristic_msdyn_approval_Characteristic", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookableresourcecharacteristic_msdyn_approval_Characteristic");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("msdyn_bookableresourcecharacteristic_msdyn_approval_Characteristic", null, value);
				this.OnPropertyChanged("msdyn_bookableresourcecharacteristic_msdyn_approval_Characteristic");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingalertstatus_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalertstatus_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_bookingalertstatus_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingrule_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingrule_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingrule_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_bookingrule_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_bookingtimestamp_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingtimestamp_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_bookingtimestamp_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_customerasset_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_customerasset_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_customerasset_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_customerasset_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_fieldservicesetting_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_fieldservicesetting_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicesetting_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesetting_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_incidenttypecharacteristic_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypecharacteristic_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypecharacteristic_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_incidenttypecharacteristic_msdyn_approvals");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_incidenttypeservice_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeservice_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservice_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservice_msdyn_approvals");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustment_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustment_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_inventoryadjustmentproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustmentproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_inventoryjournal_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryjournal_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryjournal_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_inventoryjournal_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_inventorytransfer_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventorytransfer_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventorytransfer_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_msdyn_approvals");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_payment_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_payment_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_payment_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_paymentdetail_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentdetail_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentdetail_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_paymentmethod_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentmethod_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentmethod_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_paymentterm_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentterm_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentterm_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_postalbum_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postalbum_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalbum_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_postalbum_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_postalcode_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postalcode_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalcode_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_postalcode_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_processnotes_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_processnotes_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_processnotes_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_processnotes_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_productinventory_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_productinventory_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_productinventory_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_productinventory_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_projectteam_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectteam_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_projectteam_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorder_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorder_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorder_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorderbill_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderbill_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderbill_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorderproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorderreceipt_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceipt_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseorderreceiptproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceiptproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_purchaseordersubstatus_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseordersubstatus_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingincident_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingincident_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingservice_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingservice_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_quotebookingservicetask_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingservicetask_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_resourceterritory_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_resourceterritory_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_msdyn_approvals");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rma_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rma_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_rma_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_rmaproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmaproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmaproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_rmaproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_rmareceipt_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmareceipt_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_rmareceiptproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmareceiptproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceiptproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_rmareceiptproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_rmasubstatus_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmasubstatus_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmasubstatus_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_rmasubstatus_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_rtv_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtv_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtv_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_rtv_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_rtvproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtvproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_rtvproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_rtvsubstatus_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtvsubstatus_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvsubstatus_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_rtvsubstatus_msdyn_approvals");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_shipvia_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_shipvia_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_shipvia_msdyn_approvals");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_systemuserschedulersetting_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_systemuserschedulersetting_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_systemuserschedulersetting_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_timegroup_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroup_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroup_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_timegroup_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_timegroupdetail_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroupdetail_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroupdetail_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_timegroupdetail_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_timeoffrequest_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timeoffrequest_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timeoffrequest_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_timeoffrequest_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_warehouse_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_warehouse_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_warehouse_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_warehouse_msdyn_approvals");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorder_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorder_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_workorder_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_workordercharacteristic_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workordercharacteristic_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordercharacteristic_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_workordercharacteristic_msdyn_approvals");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderincident_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderincident_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_workorderincident_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_workorderproduct_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderproduct_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderproduct_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_workorderproduct_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_workorderresourcerestriction_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderresourcerestriction_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderresourcerestriction_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_workorderresourcerestriction_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_workorderservice_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservice_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservice_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_workorderservice_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, msdyn_workorderservicetask_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservicetask_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservicetask_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_msdyn_approvals", null, value);
				this.OnPropertyChanged("msdyn_workorderservicetask_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, opportunity_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("opportunity_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Opportunity opportunity_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("opportunity_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("opportunity_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("opportunity_msdyn_approvals", null, value);
				this.OnPropertyChanged("opportunity_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, quote_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("quote_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Quote quote_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("quote_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("quote_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("quote_msdyn_approvals", null, value);
				this.OnPropertyChanged("quote_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, salesorder_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("salesorder_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.SalesOrder salesorder_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("salesorder_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("salesorder_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("salesorder_msdyn_approvals", null, value);
				this.OnPropertyChanged("salesorder_msdyn_approvals");
			}
		}
		
		/// <summary>
		/// N:1, site_msdyn_approvals
		/// </summary>
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("site_msdyn_approvals")]
		public Microsoft.Xrm.Sdk.Types.Site site_msdyn_approvals
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_msdyn_approvals", null);
			}
			set
			{
				this.OnPropertyChanging("site_msdyn_approvals");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_msdyn_approvals", null, value);
				this.OnPropertyChanged("site_msdyn_approvals");
			}
		}
	}
}
