using System.Linq;

namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'msdyn_bookingalert'.<br />
	/// Bookings are for customers to book resources to service their enquiries.  By creating an alert, a task can be assigned to an agent to follow up with the customer to make bookings to their enquiry.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("msdyn_bookingalert")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class msdyn_bookingalert : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public msdyn_bookingalert() : 
				base(EntityLogicalName)
		{
		}

		public const string EntityLogicalName = "msdyn_bookingalert";

		public const int EntityTypeCode = 10007;

		#region Events
        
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
		#endregion
		
		
		/// <summary>
		/// 'ActivityAdditionalParams'.<br />
		/// Additional Parameters
		/// </summary>
		[AttributeLogicalName("activityadditionalparams")]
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
		/// 'ActivityId'.<br />
		/// Unique identifier of the activity.
		/// </summary>
		[AttributeLogicalName("activityid")]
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
		
		[AttributeLogicalName("activityid")]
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
		
		/// <summary>
		/// 'ActivityTypeCode'.<br />
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("activitytypecode")]
		public string ActivityTypeCode
		{
			get
			{
				return this.GetAttributeValue<string>("activitytypecode");
			}
		}
		
		/// <summary>
		/// 'ActualDurationMinutes'.<br />
		/// Shows the amount of time spent on the activity during this call, in minutes.
		/// </summary>
		[AttributeLogicalName("actualdurationminutes")]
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
		
		/// <summary>
		/// 'ActualEnd'.<br />
		/// Shows the actual end time of the activity.
		/// </summary>
		[AttributeLogicalName("actualend")]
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
		
		/// <summary>
		/// 'ActualStart'.<br />
		/// Shows the actual start time of the activity.
		/// </summary>
		[AttributeLogicalName("actualstart")]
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
		/// 'Bcc'.<br />
		/// Shows who was blind copied on the email.
		/// </summary>
		[AttributeLogicalName("bcc")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Bcc
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("bcc");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("bcc", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("Bcc");
			}
		}
		
		/// <summary>
		/// 'Cc'.<br />
		/// Shows who was copied on the email.
		/// </summary>
		[AttributeLogicalName("cc")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Cc
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("cc");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("cc", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("Cc");
			}
		}
		
		/// <summary>
		/// 'Community'.<br />
		/// Community of the sender and recipient
		/// </summary>
		[AttributeLogicalName("community")]
		public Microsoft.Xrm.Sdk.OptionSetValue Community
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("community");
			}
			set
			{
				this.OnPropertyChanging("Community");
				this.SetAttributeValue("community", value);
				this.OnPropertyChanged("Community");
			}
		}
		
		/// <summary>
		/// 'CreatedBy'.<br />
		/// Shows who created the record.
		/// </summary>
		[AttributeLogicalName("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}
		
		/// <summary>
		/// 'CreatedOn'.<br />
		/// Shows the date and time when the record was created. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		/// <remarks>
		/// Systemdatetime
		/// </remarks>
		[AttributeLogicalName("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		/// <summary>
		/// 'CreatedOnBehalfBy'.<br />
		/// Shows who created the record on behalf of another user.
		/// </summary>
		[AttributeLogicalName("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}
		
		/// <summary>
		/// 'Customers'.<br />
		/// Shows the user or contact.
		/// </summary>
		[AttributeLogicalName("customers")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Customers
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("customers");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("customers", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("Customers");
			}
		}
		
		/// <summary>
		/// 'DeliveryLastAttemptedOn'.<br />
		/// Scheduled date and time when the activity was last sent.
		/// </summary>
		[AttributeLogicalName("deliverylastattemptedon")]
		public System.Nullable<System.DateTime> DeliveryLastAttemptedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("deliverylastattemptedon");
			}
		}
		
		/// <summary>
		/// 'DeliveryPriorityCode'.<br />
		/// Select the priority so the service manager can be advised of the urgency. Priority can be Low, Normal, or High.
		/// </summary>
		[AttributeLogicalName("deliveryprioritycode")]
		public Microsoft.Xrm.Sdk.OptionSetValue DeliveryPriorityCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("deliveryprioritycode");
			}
			set
			{
				this.OnPropertyChanging("DeliveryPriorityCode");
				this.SetAttributeValue("deliveryprioritycode", value);
				this.OnPropertyChanged("DeliveryPriorityCode");
			}
		}
		
		/// <summary>
		/// 'Description'.<br />
		/// Type additional information to describe the call, such as the primary topic and message.
		/// </summary>
		[AttributeLogicalName("description")]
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
		/// 'ExchangeItemId'.<br />
		/// Unique identifier for an item, appointment, or instance of a recurring appointment in Microsoft Exchange.
		/// </summary>
		[AttributeLogicalName("exchangeitemid")]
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
		/// 'ExchangeRate'.<br />
		/// Shows the exchange rate for the currency associated with the entity with respect to the base currency.
		/// </summary>
		[AttributeLogicalName("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}
		
		/// <summary>
		/// 'ExchangeWebLink'.<br />
		/// Specifies the URL to an item, appointment, or instance of a recurring appointment in Microsoft Exchange.
		/// </summary>
		[AttributeLogicalName("exchangeweblink")]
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
		/// 'From'.<br />
		/// Shows who sent the email.
		/// </summary>
		[AttributeLogicalName("from")]
		public System.Collections.Generic.IEnumerable<ActivityParty> From
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("from");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("from", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("From");
			}
		}
		
		/// <summary>
		/// 'ImportSequenceNumber'.<br />
		/// Unique identifier of the data import or data migration that created this record.
		/// </summary>
		[AttributeLogicalName("importsequencenumber")]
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
		
		/// <summary>
		/// 'InstanceTypeCode'.<br />
		/// Whether exception dates and times are defined for the message.
		/// </summary>
		[AttributeLogicalName("instancetypecode")]
		public Microsoft.Xrm.Sdk.OptionSetValue InstanceTypeCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("instancetypecode");
			}
		}
		
		/// <summary>
		/// 'IsBilled'.<br />
		/// Information about whether the activity is billed.
		/// </summary>
		[AttributeLogicalName("isbilled")]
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
		/// 'IsMapiPrivate'.<br />
		/// Whether the activity is private.
		/// </summary>
		[AttributeLogicalName("ismapiprivate")]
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
		
		/// <summary>
		/// 'IsRegularActivity'.<br />
		/// Information about whether the activity is a regular activity type or event type.
		/// </summary>
		[AttributeLogicalName("isregularactivity")]
		public System.Nullable<bool> IsRegularActivity
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isregularactivity");
			}
		}
		
		/// <summary>
		/// 'IsWorkflowCreated'.<br />
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("isworkflowcreated")]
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
		/// 'LastOnHoldTime'.<br />
		/// Contains the date and time stamp of the last on hold time.
		/// </summary>
		[AttributeLogicalName("lastonholdtime")]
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
		
		/// <summary>
		/// 'LeftVoiceMail'.<br />
		/// Shows whether the caller left a voicemail message.
		/// </summary>
		[AttributeLogicalName("leftvoicemail")]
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
		/// 'ModifiedBy'.<br />
		/// Shows who last updated the record.
		/// </summary>
		[AttributeLogicalName("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}
		
		/// <summary>
		/// 'ModifiedOn'.<br />
		/// Shows the date and time when the record was last modified. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
		/// </summary>
		/// <remarks>
		/// Systemdatetime
		/// </remarks>
		[AttributeLogicalName("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		/// <summary>
		/// 'ModifiedOnBehalfBy'.<br />
		/// Shows who last updated the record on behalf of another user.
		/// </summary>
		[AttributeLogicalName("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}
		
		/// <summary>
		/// 'OnHoldTime'.<br />
		/// Shows how long, in minutes, the record was on hold.
		/// </summary>
		[AttributeLogicalName("onholdtime")]
		public System.Nullable<int> OnHoldTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("onholdtime");
			}
		}
		
		/// <summary>
		/// 'OptionalAttendees'.<br />
		/// Shows the optional attendees.
		/// </summary>
		[AttributeLogicalName("optionalattendees")]
		public System.Collections.Generic.IEnumerable<ActivityParty> OptionalAttendees
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("optionalattendees");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("optionalattendees", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("OptionalAttendees");
			}
		}
		
		/// <summary>
		/// 'Organizer'.<br />
		/// Shows the organizer of the appointment.
		/// </summary>
		[AttributeLogicalName("organizer")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Organizer
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("organizer");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("organizer", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("Organizer");
			}
		}
		
		/// <summary>
		/// 'OverriddenCreatedOn'.<br />
		/// Shows the date and time that the record was migrated.
		/// </summary>
		/// <remarks>
		/// Systemdatetime
		/// </remarks>
		[AttributeLogicalName("overriddencreatedon")]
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
		/// 'OwnerId'.<br />
		/// Owner Id
		/// </summary>
		[AttributeLogicalName("ownerid")]
		public Microsoft.Xrm.Sdk.EntityReference OwnerId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid");
			}
			set
			{
				this.OnPropertyChanging("OwnerId");
				this.SetAttributeValue("ownerid", value);
				this.OnPropertyChanged("OwnerId");
			}
		}
		
		/// <summary>
		/// 'OwningBusinessUnit'.<br />
		/// Unique identifier for the business unit that owns the record
		/// </summary>
		[AttributeLogicalName("owningbusinessunit")]
		public Microsoft.Xrm.Sdk.EntityReference OwningBusinessUnit
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit");
			}
		}
		
		/// <summary>
		/// 'OwningTeam'.<br />
		/// Unique identifier for the team that owns the record.
		/// </summary>
		[AttributeLogicalName("owningteam")]
		public Microsoft.Xrm.Sdk.EntityReference OwningTeam
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam");
			}
		}
		
		/// <summary>
		/// 'OwningUser'.<br />
		/// Unique identifier for the user that owns the record.
		/// </summary>
		[AttributeLogicalName("owninguser")]
		public Microsoft.Xrm.Sdk.EntityReference OwningUser
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}
		
		/// <summary>
		/// 'Partners'.<br />
		/// Partners that support the service appointment.
		/// </summary>
		[AttributeLogicalName("partners")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Partners
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("partners");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("partners", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("Partners");
			}
		}
		
		/// <summary>
		/// 'PostponeActivityProcessingUntil'.<br />
		/// Date until which an activity is exempt from asynchronous processing.
		/// </summary>
		/// <remarks>
		/// Systemdatetime
		/// </remarks>
		[AttributeLogicalName("postponeactivityprocessinguntil")]
		public System.Nullable<System.DateTime> PostponeActivityProcessingUntil
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("postponeactivityprocessinguntil");
			}
		}
		
		/// <summary>
		/// 'PriorityCode'.<br />
		/// Bookings only support normal and high. Low is added but not supported.
		/// </summary>
		[AttributeLogicalName("prioritycode")]
		public Microsoft.Xrm.Sdk.OptionSetValue PriorityCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("prioritycode");
			}
			set
			{
				this.OnPropertyChanging("PriorityCode");
				this.SetAttributeValue("prioritycode", value);
				this.OnPropertyChanged("PriorityCode");
			}
		}
		
		/// <summary>
		/// 'ProcessId'.<br />
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("processid")]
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
		/// 'RegardingObjectId'.<br />
		/// Subject
		/// </summary>
		[AttributeLogicalName("regardingobjectid")]
		public Microsoft.Xrm.Sdk.EntityReference RegardingObjectId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("regardingobjectid");
			}
			set
			{
				this.OnPropertyChanging("RegardingObjectId");
				this.SetAttributeValue("regardingobjectid", value);
				this.OnPropertyChanged("RegardingObjectId");
			}
		}
		
		/// <summary>
		/// 'RequiredAttendees'.<br />
		/// Shows the required attendees.
		/// </summary>
		[AttributeLogicalName("requiredattendees")]
		public System.Collections.Generic.IEnumerable<ActivityParty> RequiredAttendees
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("requiredattendees");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("requiredattendees", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("RequiredAttendees");
			}
		}
		
		/// <summary>
		/// 'Resources'.<br />
		/// Shows the booking units assigned to the alert.
		/// </summary>
		[AttributeLogicalName("resources")]
		public System.Collections.Generic.IEnumerable<ActivityParty> Resources
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("resources");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("resources", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("Resources");
			}
		}
		
		/// <summary>
		/// 'ScheduledDurationMinutes'.<br />
		/// Shows the scheduled duration of the activity, specified in minutes.
		/// </summary>
		[AttributeLogicalName("scheduleddurationminutes")]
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
		/// 'ScheduledEnd'.<br />
		/// Shows the scheduled end time of the activity.
		/// </summary>
		[AttributeLogicalName("scheduledend")]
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
		/// 'ScheduledStart'.<br />
		/// Shows the scheduled start time of the activity.
		/// </summary>
		[AttributeLogicalName("scheduledstart")]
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
		/// 'SenderMailboxId'.<br />
		/// Shows the mailbox of the person who is sending the email.
		/// </summary>
		[AttributeLogicalName("sendermailboxid")]
		public Microsoft.Xrm.Sdk.EntityReference SenderMailboxId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("sendermailboxid");
			}
		}
		
		/// <summary>
		/// 'SentOn'.<br />
		/// Shows the date and time when the email was sent.
		/// </summary>
		/// <remarks>
		/// Systemdatetime
		/// </remarks>
		[AttributeLogicalName("senton")]
		public System.Nullable<System.DateTime> SentOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("senton");
			}
		}
		
		/// <summary>
		/// 'SeriesId'.<br />
		/// Unique identifier of an email's thread. Can be used to support email threading based on unique identifiers.
		/// </summary>
		[AttributeLogicalName("seriesid")]
		public System.Nullable<System.Guid> SeriesId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("seriesid");
			}
		}
		
		/// <summary>
		/// 'ServiceId'.<br />
		/// The service booked or invoked as part of the service appointment.
		/// </summary>
		[AttributeLogicalName("serviceid")]
		public Microsoft.Xrm.Sdk.EntityReference ServiceId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("serviceid");
			}
			set
			{
				this.OnPropertyChanging("ServiceId");
				this.SetAttributeValue("serviceid", value);
				this.OnPropertyChanged("ServiceId");
			}
		}
		
		/// <summary>
		/// 'SLAId'.<br />
		/// Shows the SLA that is applied to the case.
		/// </summary>
		[AttributeLogicalName("slaid")]
		public Microsoft.Xrm.Sdk.EntityReference SLAId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("slaid");
			}
			set
			{
				this.OnPropertyChanging("SLAId");
				this.SetAttributeValue("slaid", value);
				this.OnPropertyChanged("SLAId");
			}
		}
		
		/// <summary>
		/// 'SLAInvokedId'.<br />
		/// Latest SLA that was applied to this case. This field is for internal use only.
		/// </summary>
		[AttributeLogicalName("slainvokedid")]
		public Microsoft.Xrm.Sdk.EntityReference SLAInvokedId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("slainvokedid");
			}
		}
		
		/// <summary>
		/// 'SortDate'.<br />
		/// Shows the date by which the activities are sorted.
		/// </summary>
		[AttributeLogicalName("sortdate")]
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
		/// 'StageId'.<br />
		/// Contains the id of the process stage.
		/// </summary>
		[AttributeLogicalName("stageid")]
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
		/// 'StateCode'.<br />
		/// Shows whether the record is in an active or inactive state. Active records are editable. Inactive records are read-only.
		/// </summary>
		[AttributeLogicalName("statecode")]
		public msdyn_bookingalertState? StateCode
		{
			get
			{
				Microsoft.Xrm.Sdk.OptionSetValue optionSet = this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statecode");
				if ((optionSet != null))
				{
					return ((msdyn_bookingalertState)(System.Enum.ToObject(typeof(msdyn_bookingalertState), optionSet.Value)));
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
		
		/// <summary>
		/// 'StatusCode'.<br />
		/// Select the service appointment's status.
		/// </summary>
		[AttributeLogicalName("statuscode")]
		public Microsoft.Xrm.Sdk.OptionSetValue StatusCode
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statuscode");
			}
			set
			{
				this.OnPropertyChanging("StatusCode");
				this.SetAttributeValue("statuscode", value);
				this.OnPropertyChanged("StatusCode");
			}
		}
		
		/// <summary>
		/// 'Subject'.<br />
		/// Type a short description about the objective or primary topic of the call.
		/// </summary>
		[AttributeLogicalName("subject")]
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
		/// 'TimeZoneRuleVersionNumber'.<br />
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("timezoneruleversionnumber")]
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
		/// 'To'.<br />
		/// Shows who received the email.
		/// </summary>
		[AttributeLogicalName("to")]
		public System.Collections.Generic.IEnumerable<ActivityParty> To
		{
			get
			{
				EntityCollection collection = this.GetAttributeValue<EntityCollection>("to");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<ActivityParty>();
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
					this.SetAttributeValue("to", new EntityCollection(new System.Collections.Generic.List<Entity>(value)));
				}
				this.OnPropertyChanged("To");
			}
		}
		
		/// <summary>
		/// 'TransactionCurrencyId'.<br />
		/// Shows the currency associated with the entity.
		/// </summary>
		[AttributeLogicalName("transactioncurrencyid")]
		public Microsoft.Xrm.Sdk.EntityReference TransactionCurrencyId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("transactioncurrencyid");
			}
			set
			{
				this.OnPropertyChanging("TransactionCurrencyId");
				this.SetAttributeValue("transactioncurrencyid", value);
				this.OnPropertyChanged("TransactionCurrencyId");
			}
		}
		
		/// <summary>
		/// 'TraversedPath'.<br />
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("traversedpath")]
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
		/// 'UTCConversionTimeZoneCode'.<br />
		/// Shows the time zone code that was in use when the record was created.
		/// </summary>
		[AttributeLogicalName("utcconversiontimezonecode")]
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
		/// 'VersionNumber'.<br />
		/// Version Number
		/// </summary>
		[AttributeLogicalName("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}

		/// <summary>
		/// 1:N, 'CampaignResponse_msdyn_bookingalerts'
		/// </summary>
		[RelationshipSchemaName("CampaignResponse_msdyn_bookingalerts")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> CampaignResponse_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("CampaignResponse_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignResponse_msdyn_bookingalerts");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("CampaignResponse_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("CampaignResponse_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_ActionCards'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_ActionCards")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActionCard> msdyn_bookingalert_ActionCards
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("msdyn_bookingalert_ActionCards", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_ActionCards");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("msdyn_bookingalert_ActionCards", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_ActionCards");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_activity_parties'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_activity_parties")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> msdyn_bookingalert_activity_parties
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("msdyn_bookingalert_activity_parties", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_activity_parties");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("msdyn_bookingalert_activity_parties", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_activity_parties");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_Annotations'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_Annotations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Annotation> msdyn_bookingalert_Annotations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("msdyn_bookingalert_Annotations", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_Annotations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("msdyn_bookingalert_Annotations", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_Annotations");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_AsyncOperations'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> msdyn_bookingalert_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("msdyn_bookingalert_AsyncOperations", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_AsyncOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("msdyn_bookingalert_AsyncOperations", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_AsyncOperations");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_BulkDeleteFailures'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure> msdyn_bookingalert_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("msdyn_bookingalert_BulkDeleteFailures", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_BulkDeleteFailures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("msdyn_bookingalert_BulkDeleteFailures", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_BulkDeleteFailures");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_connections1'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_connections1")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> msdyn_bookingalert_connections1
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("msdyn_bookingalert_connections1", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_connections1");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("msdyn_bookingalert_connections1", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_connections1");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_connections2'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_connections2")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> msdyn_bookingalert_connections2
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("msdyn_bookingalert_connections2", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_connections2");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("msdyn_bookingalert_connections2", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_connections2");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_DuplicateBaseRecord'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> msdyn_bookingalert_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("msdyn_bookingalert_DuplicateBaseRecord", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_DuplicateBaseRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("msdyn_bookingalert_DuplicateBaseRecord", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_DuplicateBaseRecord");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_DuplicateMatchingRecord'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> msdyn_bookingalert_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("msdyn_bookingalert_DuplicateMatchingRecord", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_DuplicateMatchingRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("msdyn_bookingalert_DuplicateMatchingRecord", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_DuplicateMatchingRecord");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_MailboxTrackingFolders'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_MailboxTrackingFolders")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder> msdyn_bookingalert_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder>("msdyn_bookingalert_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_MailboxTrackingFolders");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.MailboxTrackingFolder>("msdyn_bookingalert_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_PrincipalObjectAttributeAccesses'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_PrincipalObjectAttributeAccesses")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess> msdyn_bookingalert_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("msdyn_bookingalert_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_PrincipalObjectAttributeAccesses");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("msdyn_bookingalert_PrincipalObjectAttributeAccesses", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_PrincipalObjectAttributeAccesses");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_ProcessSession'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_ProcessSession")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProcessSession> msdyn_bookingalert_ProcessSession
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("msdyn_bookingalert_ProcessSession", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_ProcessSession");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("msdyn_bookingalert_ProcessSession", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_ProcessSession");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_QueueItems'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_QueueItems")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QueueItem> msdyn_bookingalert_QueueItems
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("msdyn_bookingalert_QueueItems", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_QueueItems");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("msdyn_bookingalert_QueueItems", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_QueueItems");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_SyncErrors'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> msdyn_bookingalert_SyncErrors
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("msdyn_bookingalert_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_SyncErrors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("msdyn_bookingalert_SyncErrors", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_SyncErrors");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_bookingalert_UserEntityInstanceDatas'
		/// </summary>
		[RelationshipSchemaName("msdyn_bookingalert_UserEntityInstanceDatas")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> msdyn_bookingalert_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("msdyn_bookingalert_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_UserEntityInstanceDatas");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("msdyn_bookingalert_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_UserEntityInstanceDatas");
			}
		}
		
		/// <summary>
		/// 1:N, 'msdyn_msdyn_bookingalert_msdyn_bookingalertstatus_BookingAlert'
		/// </summary>
		[RelationshipSchemaName("msdyn_msdyn_bookingalert_msdyn_bookingalertstatus_BookingAlert")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus> msdyn_msdyn_bookingalert_msdyn_bookingalertstatus_BookingAlert
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_msdyn_bookingalert_msdyn_bookingalertstatus_BookingAlert", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_msdyn_bookingalert_msdyn_bookingalertstatus_BookingAlert");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_msdyn_bookingalert_msdyn_bookingalertstatus_BookingAlert", null, value);
				this.OnPropertyChanged("msdyn_msdyn_bookingalert_msdyn_bookingalertstatus_BookingAlert");
			}
		}
		
		/// <summary>
		/// N:1, 'account_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("account_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Account account_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("account_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("account_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("account_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("account_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// 1:1, 'activity_pointer_msdyn_bookingalert'
		/// </summary>
		[AttributeLogicalName("activityid"), RelationshipSchemaName("activity_pointer_msdyn_bookingalert")]
		public Microsoft.Xrm.Sdk.Types.ActivityPointer activity_pointer_msdyn_bookingalert
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_msdyn_bookingalert", null);
			}
			set
			{
				this.OnPropertyChanging("activity_pointer_msdyn_bookingalert");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_msdyn_bookingalert", null, value);
				this.OnPropertyChanged("activity_pointer_msdyn_bookingalert");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebooking_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("bookableresourcebooking_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBooking bookableresourcebooking_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("bookableresourcebooking_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'bookableresourcebookingheader_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("bookableresourcebookingheader_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_msdyn_bookingalerts");
			}
		}

		/// <summary>
		/// N:1, 'bulkoperation_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("bulkoperation_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.BulkOperation bulkoperation_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("bulkoperation_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("bulkoperation_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("bulkoperation_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("bulkoperation_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'campaign_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("campaign_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Campaign campaign_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("campaign_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("campaign_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("campaign_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("campaign_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'campaignactivity_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("campaignactivity_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivity campaignactivity_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("campaignactivity_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("campaignactivity_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("campaignactivity_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("campaignactivity_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'contact_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("contact_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Contact contact_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("contact_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("contact_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("contact_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("contact_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'contract_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("contract_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Contract contract_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("contract_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("contract_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("contract_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("contract_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'entitlement_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("entitlement_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Entitlement entitlement_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("entitlement_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("entitlement_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'entitlementtemplate_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("entitlementtemplate_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate entitlementtemplate_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplate_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("entitlementtemplate_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'incident_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("incident_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Incident incident_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("incident_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("incident_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("incident_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("incident_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'interactionforemail_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("interactionforemail_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.InteractionForEmail interactionforemail_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.InteractionForEmail>("interactionforemail_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("interactionforemail_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.InteractionForEmail>("interactionforemail_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("interactionforemail_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'invoice_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("invoice_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Invoice invoice_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("invoice_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("invoice_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("invoice_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("invoice_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'knowledgearticle_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("knowledgearticle_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle knowledgearticle_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgearticle_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("knowledgearticle_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'knowledgebaserecord_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("knowledgebaserecord_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord knowledgebaserecord_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("knowledgebaserecord_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgebaserecord_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("knowledgebaserecord_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("knowledgebaserecord_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'lead_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("lead_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Lead lead_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("lead_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("lead_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("lead_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("lead_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreement_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreement_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreement_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreement_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingdate_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingdate_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingdate_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingincident_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingincident_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingincident_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingservice_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingservice_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservice_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservice_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingservicetask_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingservicetask_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementbookingsetup_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementbookingsetup_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementinvoicedate_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementinvoicedate_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicedate_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementinvoiceproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementinvoiceproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_agreementinvoicesetup_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_agreementinvoicesetup_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_businessunit_owningbusinessunit'
		/// </summary>
		[AttributeLogicalName("owningbusinessunit"), RelationshipSchemaName("msdyn_bookingalert_businessunit_owningbusinessunit")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit msdyn_bookingalert_businessunit_owningbusinessunit
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("msdyn_bookingalert_businessunit_owningbusinessunit", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_mailbox_sendermailboxid'
		/// </summary>
		[AttributeLogicalName("sendermailboxid"), RelationshipSchemaName("msdyn_bookingalert_mailbox_sendermailboxid")]
		public Microsoft.Xrm.Sdk.Types.Mailbox msdyn_bookingalert_mailbox_sendermailboxid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("msdyn_bookingalert_mailbox_sendermailboxid", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_service_serviceid'
		/// </summary>
		[AttributeLogicalName("serviceid"), RelationshipSchemaName("msdyn_bookingalert_service_serviceid")]
		public Microsoft.Xrm.Sdk.Types.Service msdyn_bookingalert_service_serviceid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("msdyn_bookingalert_service_serviceid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_service_serviceid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("msdyn_bookingalert_service_serviceid", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_service_serviceid");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_sla_slaid'
		/// </summary>
		[AttributeLogicalName("slaid"), RelationshipSchemaName("msdyn_bookingalert_sla_slaid")]
		public Microsoft.Xrm.Sdk.Types.SLA msdyn_bookingalert_sla_slaid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("msdyn_bookingalert_sla_slaid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_sla_slaid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("msdyn_bookingalert_sla_slaid", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_sla_slaid");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_sla_slainvokedid'
		/// </summary>
		[AttributeLogicalName("slainvokedid"), RelationshipSchemaName("msdyn_bookingalert_sla_slainvokedid")]
		public Microsoft.Xrm.Sdk.Types.SLA msdyn_bookingalert_sla_slainvokedid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("msdyn_bookingalert_sla_slainvokedid", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_systemuser_createdby'
		/// </summary>
		[AttributeLogicalName("createdby"), RelationshipSchemaName("msdyn_bookingalert_systemuser_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_bookingalert_systemuser_createdby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_bookingalert_systemuser_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_systemuser_createdonbehalfby'
		/// </summary>
		[AttributeLogicalName("createdonbehalfby"), RelationshipSchemaName("msdyn_bookingalert_systemuser_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_bookingalert_systemuser_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_bookingalert_systemuser_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_systemuser_modifiedby'
		/// </summary>
		[AttributeLogicalName("modifiedby"), RelationshipSchemaName("msdyn_bookingalert_systemuser_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_bookingalert_systemuser_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_bookingalert_systemuser_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_systemuser_modifiedonbehalfby'
		/// </summary>
		[AttributeLogicalName("modifiedonbehalfby"), RelationshipSchemaName("msdyn_bookingalert_systemuser_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_bookingalert_systemuser_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_bookingalert_systemuser_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_systemuser_owninguser'
		/// </summary>
		[AttributeLogicalName("owninguser"), RelationshipSchemaName("msdyn_bookingalert_systemuser_owninguser")]
		public Microsoft.Xrm.Sdk.Types.SystemUser msdyn_bookingalert_systemuser_owninguser
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("msdyn_bookingalert_systemuser_owninguser", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_team_owningteam'
		/// </summary>
		[AttributeLogicalName("owningteam"), RelationshipSchemaName("msdyn_bookingalert_team_owningteam")]
		public Microsoft.Xrm.Sdk.Types.Team msdyn_bookingalert_team_owningteam
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("msdyn_bookingalert_team_owningteam", null);
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalert_transactioncurrency_transactioncurrencyid'
		/// </summary>
		[AttributeLogicalName("transactioncurrencyid"), RelationshipSchemaName("msdyn_bookingalert_transactioncurrency_transactioncurrencyid")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency msdyn_bookingalert_transactioncurrency_transactioncurrencyid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("msdyn_bookingalert_transactioncurrency_transactioncurrencyid", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalert_transactioncurrency_transactioncurrencyid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("msdyn_bookingalert_transactioncurrency_transactioncurrencyid", null, value);
				this.OnPropertyChanged("msdyn_bookingalert_transactioncurrency_transactioncurrencyid");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingalertstatus_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_bookingalertstatus_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalertstatus_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_bookingalertstatus_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingrule_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_bookingrule_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingrule_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_bookingrule_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_bookingtimestamp_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_bookingtimestamp_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingtimestamp_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_bookingtimestamp_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_customerasset_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_customerasset_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_customerasset_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_customerasset_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_fieldservicesetting_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_fieldservicesetting_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicesetting_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesetting_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypecharacteristic_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypecharacteristic_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypecharacteristic_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_incidenttypecharacteristic_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypeproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_incidenttypeservice_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_incidenttypeservice_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservice_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservice_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustment_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryadjustment_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustment_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryadjustmentproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryadjustmentproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventoryjournal_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventoryjournal_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryjournal_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_inventoryjournal_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_inventorytransfer_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_inventorytransfer_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventorytransfer_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_msdyn_bookingalerts");
			}
		}

		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_payment_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_payment_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_payment_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentdetail_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentdetail_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentdetail_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentmethod_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentmethod_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentmethod_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_paymentterm_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_paymentterm_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentterm_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_postalbum_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_postalbum_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalbum_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_postalbum_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_postalcode_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_postalcode_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalcode_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_postalcode_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_processnotes_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_processnotes_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_processnotes_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_processnotes_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_productinventory_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_productinventory_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_productinventory_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_productinventory_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_projectteam_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_projectteam_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_projectteam_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorder_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorder_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorder_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderbill_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderbill_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderbill_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderreceipt_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderreceipt_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseorderreceiptproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_purchaseordersubstatus_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_purchaseordersubstatus_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingincident_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingincident_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingservice_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingservice_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_quotebookingservicetask_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_quotebookingservicetask_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_resourceterritory_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_resourceterritory_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rma_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rma_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rma_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_rma_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rmaproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmaproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmaproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_rmaproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rmareceipt_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmareceipt_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rmareceiptproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmareceiptproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceiptproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_rmareceiptproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rmasubstatus_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rmasubstatus_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmasubstatus_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_rmasubstatus_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rtv_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtv_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtv_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_rtv_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rtvproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtvproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_rtvproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_rtvsubstatus_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_rtvsubstatus_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvsubstatus_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_rtvsubstatus_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_shipvia_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_shipvia_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_shipvia_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_shipvia_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_systemuserschedulersetting_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_systemuserschedulersetting_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_systemuserschedulersetting_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_systemuserschedulersetting_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_timegroup_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timegroup_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroup_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_timegroup_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_timegroupdetail_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timegroupdetail_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroupdetail_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_timegroupdetail_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_timeoffrequest_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_timeoffrequest_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timeoffrequest_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_timeoffrequest_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_warehouse_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_warehouse_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_warehouse_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_warehouse_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorder_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorder_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorder_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_workorder_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workordercharacteristic_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workordercharacteristic_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordercharacteristic_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_workordercharacteristic_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderincident_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderincident_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderincident_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_workorderincident_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderproduct_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderproduct_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderproduct_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_workorderproduct_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderresourcerestriction_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderresourcerestriction_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderresourcerestriction_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_workorderresourcerestriction_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderservice_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderservice_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservice_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_workorderservice_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'msdyn_workorderservicetask_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("msdyn_workorderservicetask_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservicetask_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("msdyn_workorderservicetask_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'opportunity_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("opportunity_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Opportunity opportunity_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("opportunity_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("opportunity_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("opportunity_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("opportunity_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'quote_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("quote_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Quote quote_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("quote_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("quote_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("quote_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("quote_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'salesorder_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("salesorder_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.SalesOrder salesorder_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("salesorder_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("salesorder_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("salesorder_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("salesorder_msdyn_bookingalerts");
			}
		}
		
		/// <summary>
		/// N:1, 'site_msdyn_bookingalerts'
		/// </summary>
		[AttributeLogicalName("regardingobjectid"), RelationshipSchemaName("site_msdyn_bookingalerts")]
		public Microsoft.Xrm.Sdk.Types.Site site_msdyn_bookingalerts
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_msdyn_bookingalerts", null);
			}
			set
			{
				this.OnPropertyChanging("site_msdyn_bookingalerts");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_msdyn_bookingalerts", null, value);
				this.OnPropertyChanged("site_msdyn_bookingalerts");
			}
		}
	}
}
