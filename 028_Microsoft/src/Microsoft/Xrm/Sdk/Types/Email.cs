using System.Linq;

namespace Microsoft.Xrm.Sdk.Types
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("email")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public class Email : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public Email() : 
				base(EntityLogicalName)
		{
		}
		
		public const string EntityLogicalName = "email";
		
		public const int EntityTypeCode = 4202;
		
		#region Event

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		#region On Property Changed/Changing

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
		#endregion
		
		#region Attributes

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

		[AttributeLogicalNameAttribute("activitytypecode")]
		public string ActivityTypeCode
		{
			get
			{
				return this.GetAttributeValue<string>("activitytypecode");
			}
		}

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

		[AttributeLogicalNameAttribute("attachmentcount")]
		public System.Nullable<int> AttachmentCount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("attachmentcount");
			}
		}

		[AttributeLogicalNameAttribute("attachmentopencount")]
		public System.Nullable<int> AttachmentOpenCount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("attachmentopencount");
			}
			set
			{
				this.OnPropertyChanging("AttachmentOpenCount");
				this.SetAttributeValue("attachmentopencount", value);
				this.OnPropertyChanged("AttachmentOpenCount");
			}
		}

		[AttributeLogicalNameAttribute("baseconversationindexhash")]
		public System.Nullable<int> BaseConversationIndexHash
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("baseconversationindexhash");
			}
			set
			{
				this.OnPropertyChanging("BaseConversationIndexHash");
				this.SetAttributeValue("baseconversationindexhash", value);
				this.OnPropertyChanged("BaseConversationIndexHash");
			}
		}

		[AttributeLogicalNameAttribute("bcc")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> Bcc
		{
			get
			{
				var collection = this.GetAttributeValue<EntityCollection>("bcc");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<Microsoft.Xrm.Sdk.Types.ActivityParty>();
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

		[AttributeLogicalNameAttribute("category")]
		public string Category
		{
			get
			{
				return this.GetAttributeValue<string>("category");
			}
			set
			{
				this.OnPropertyChanging("Category");
				this.SetAttributeValue("category", value);
				this.OnPropertyChanged("Category");
			}
		}

		[AttributeLogicalNameAttribute("cc")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> Cc
		{
			get
			{
				var collection = this.GetAttributeValue<EntityCollection>("cc");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<Microsoft.Xrm.Sdk.Types.ActivityParty>();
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

		[AttributeLogicalNameAttribute("compressed")]
		public System.Nullable<bool> Compressed
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("compressed");
			}
		}

		[AttributeLogicalNameAttribute("conversationindex")]
		public string ConversationIndex
		{
			get
			{
				return this.GetAttributeValue<string>("conversationindex");
			}
		}

		[AttributeLogicalNameAttribute("conversationtrackingid")]
		public System.Nullable<System.Guid> ConversationTrackingId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("conversationtrackingid");
			}
			set
			{
				this.OnPropertyChanging("ConversationTrackingId");
				this.SetAttributeValue("conversationtrackingid", value);
				this.OnPropertyChanged("ConversationTrackingId");
			}
		}

		[AttributeLogicalNameAttribute("correlationmethod")]
		public Microsoft.Xrm.Sdk.OptionSetValue CorrelationMethod
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("correlationmethod");
			}
		}

		[AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}

		[AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}

		[AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}

		[AttributeLogicalNameAttribute("delayedemailsendtime")]
		public System.Nullable<System.DateTime> DelayedEmailSendTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("delayedemailsendtime");
			}
			set
			{
				this.OnPropertyChanging("DelayedEmailSendTime");
				this.SetAttributeValue("delayedemailsendtime", value);
				this.OnPropertyChanged("DelayedEmailSendTime");
			}
		}

		[AttributeLogicalNameAttribute("deliveryattempts")]
		public System.Nullable<int> DeliveryAttempts
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("deliveryattempts");
			}
			set
			{
				this.OnPropertyChanging("DeliveryAttempts");
				this.SetAttributeValue("deliveryattempts", value);
				this.OnPropertyChanged("DeliveryAttempts");
			}
		}

		[AttributeLogicalNameAttribute("deliveryprioritycode")]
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

		[AttributeLogicalNameAttribute("deliveryreceiptrequested")]
		public System.Nullable<bool> DeliveryReceiptRequested
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("deliveryreceiptrequested");
			}
			set
			{
				this.OnPropertyChanging("DeliveryReceiptRequested");
				this.SetAttributeValue("deliveryreceiptrequested", value);
				this.OnPropertyChanged("DeliveryReceiptRequested");
			}
		}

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

		[AttributeLogicalNameAttribute("directioncode")]
		public System.Nullable<bool> DirectionCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("directioncode");
			}
			set
			{
				this.OnPropertyChanging("DirectionCode");
				this.SetAttributeValue("directioncode", value);
				this.OnPropertyChanged("DirectionCode");
			}
		}

		[AttributeLogicalNameAttribute("emailreminderexpirytime")]
		public System.Nullable<System.DateTime> EmailReminderExpiryTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("emailreminderexpirytime");
			}
			set
			{
				this.OnPropertyChanging("EmailReminderExpiryTime");
				this.SetAttributeValue("emailreminderexpirytime", value);
				this.OnPropertyChanged("EmailReminderExpiryTime");
			}
		}

		[AttributeLogicalNameAttribute("emailreminderstatus")]
		public Microsoft.Xrm.Sdk.OptionSetValue EmailReminderStatus
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("emailreminderstatus");
			}
		}

		[AttributeLogicalNameAttribute("emailremindertext")]
		public string EmailReminderText
		{
			get
			{
				return this.GetAttributeValue<string>("emailremindertext");
			}
			set
			{
				this.OnPropertyChanging("EmailReminderText");
				this.SetAttributeValue("emailremindertext", value);
				this.OnPropertyChanged("EmailReminderText");
			}
		}

		[AttributeLogicalNameAttribute("emailremindertype")]
		public Microsoft.Xrm.Sdk.OptionSetValue EmailReminderType
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("emailremindertype");
			}
			set
			{
				this.OnPropertyChanging("EmailReminderType");
				this.SetAttributeValue("emailremindertype", value);
				this.OnPropertyChanged("EmailReminderType");
			}
		}

		[AttributeLogicalNameAttribute("emailsender")]
		public Microsoft.Xrm.Sdk.EntityReference EmailSender
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("emailsender");
			}
		}

		[AttributeLogicalNameAttribute("emailtrackingid")]
		public System.Nullable<System.Guid> EmailTrackingId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("emailtrackingid");
			}
			set
			{
				this.OnPropertyChanging("EmailTrackingId");
				this.SetAttributeValue("emailtrackingid", value);
				this.OnPropertyChanged("EmailTrackingId");
			}
		}

		[AttributeLogicalNameAttribute("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}

		[AttributeLogicalNameAttribute("followemailuserpreference")]
		public System.Nullable<bool> FollowEmailUserPreference
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("followemailuserpreference");
			}
			set
			{
				this.OnPropertyChanging("FollowEmailUserPreference");
				this.SetAttributeValue("followemailuserpreference", value);
				this.OnPropertyChanged("FollowEmailUserPreference");
			}
		}

		[AttributeLogicalNameAttribute("from")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> From
		{
			get
			{
				var collection = this.GetAttributeValue<EntityCollection>("from");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<Microsoft.Xrm.Sdk.Types.ActivityParty>();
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

		[AttributeLogicalNameAttribute("inreplyto")]
		public string InReplyTo
		{
			get
			{
				return this.GetAttributeValue<string>("inreplyto");
			}
		}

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

		[AttributeLogicalNameAttribute("isemailfollowed")]
		public System.Nullable<bool> IsEmailFollowed
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isemailfollowed");
			}
		}

		[AttributeLogicalNameAttribute("isemailreminderset")]
		public System.Nullable<bool> IsEmailReminderSet
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isemailreminderset");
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

		[AttributeLogicalNameAttribute("isunsafe")]
		public System.Nullable<int> IsUnsafe
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("isunsafe");
			}
		}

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

		[AttributeLogicalNameAttribute("lastopenedtime")]
		public System.Nullable<System.DateTime> LastOpenedTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("lastopenedtime");
			}
			set
			{
				this.OnPropertyChanging("LastOpenedTime");
				this.SetAttributeValue("lastopenedtime", value);
				this.OnPropertyChanged("LastOpenedTime");
			}
		}

		[AttributeLogicalNameAttribute("linksclickedcount")]
		public System.Nullable<int> LinksClickedCount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("linksclickedcount");
			}
			set
			{
				this.OnPropertyChanging("LinksClickedCount");
				this.SetAttributeValue("linksclickedcount", value);
				this.OnPropertyChanged("LinksClickedCount");
			}
		}

		[AttributeLogicalNameAttribute("messageid")]
		public string MessageId
		{
			get
			{
				return this.GetAttributeValue<string>("messageid");
			}
			set
			{
				this.OnPropertyChanging("MessageId");
				this.SetAttributeValue("messageid", value);
				this.OnPropertyChanged("MessageId");
			}
		}

		[System.Obsolete()]
		[AttributeLogicalNameAttribute("messageiddupcheck")]
		public System.Nullable<System.Guid> MessageIdDupCheck
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("messageiddupcheck");
			}
			set
			{
				this.OnPropertyChanging("MessageIdDupCheck");
				this.SetAttributeValue("messageiddupcheck", value);
				this.OnPropertyChanged("MessageIdDupCheck");
			}
		}

		[AttributeLogicalNameAttribute("mimetype")]
		public string MimeType
		{
			get
			{
				return this.GetAttributeValue<string>("mimetype");
			}
			set
			{
				this.OnPropertyChanging("MimeType");
				this.SetAttributeValue("mimetype", value);
				this.OnPropertyChanged("MimeType");
			}
		}

		[AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}

		[AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}

		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}

		[AttributeLogicalNameAttribute("notifications")]
		public Microsoft.Xrm.Sdk.OptionSetValue Notifications
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("notifications");
			}
			set
			{
				this.OnPropertyChanging("Notifications");
				this.SetAttributeValue("notifications", value);
				this.OnPropertyChanged("Notifications");
			}
		}

		[AttributeLogicalNameAttribute("onholdtime")]
		public System.Nullable<int> OnHoldTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("onholdtime");
			}
		}

		[AttributeLogicalNameAttribute("opencount")]
		public System.Nullable<int> OpenCount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("opencount");
			}
			set
			{
				this.OnPropertyChanging("OpenCount");
				this.SetAttributeValue("opencount", value);
				this.OnPropertyChanged("OpenCount");
			}
		}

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

		[AttributeLogicalNameAttribute("ownerid")]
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

		[AttributeLogicalNameAttribute("owningbusinessunit")]
		public Microsoft.Xrm.Sdk.EntityReference OwningBusinessUnit
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit");
			}
		}

		[AttributeLogicalNameAttribute("owningteam")]
		public Microsoft.Xrm.Sdk.EntityReference OwningTeam
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam");
			}
		}

		[AttributeLogicalNameAttribute("owninguser")]
		public Microsoft.Xrm.Sdk.EntityReference OwningUser
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}

		[AttributeLogicalNameAttribute("parentactivityid")]
		public Microsoft.Xrm.Sdk.EntityReference ParentActivityId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("parentactivityid");
			}
			set
			{
				this.OnPropertyChanging("ParentActivityId");
				this.SetAttributeValue("parentactivityid", value);
				this.OnPropertyChanged("ParentActivityId");
			}
		}

		[AttributeLogicalNameAttribute("postponeemailprocessinguntil")]
		public System.Nullable<System.DateTime> PostponeEmailProcessingUntil
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("postponeemailprocessinguntil");
			}
		}

		[AttributeLogicalNameAttribute("prioritycode")]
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

		[AttributeLogicalNameAttribute("readreceiptrequested")]
		public System.Nullable<bool> ReadReceiptRequested
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("readreceiptrequested");
			}
			set
			{
				this.OnPropertyChanging("ReadReceiptRequested");
				this.SetAttributeValue("readreceiptrequested", value);
				this.OnPropertyChanged("ReadReceiptRequested");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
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

		[AttributeLogicalNameAttribute("reminderactioncardid")]
		public System.Nullable<System.Guid> ReminderActionCardId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("reminderactioncardid");
			}
			set
			{
				this.OnPropertyChanging("ReminderActionCardId");
				this.SetAttributeValue("reminderactioncardid", value);
				this.OnPropertyChanged("ReminderActionCardId");
			}
		}

		[AttributeLogicalNameAttribute("replycount")]
		public System.Nullable<int> ReplyCount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("replycount");
			}
		}

		[AttributeLogicalNameAttribute("scheduleddurationminutes")]
		public System.Nullable<int> ScheduledDurationMinutes
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("scheduleddurationminutes");
			}
		}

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

		[AttributeLogicalNameAttribute("sender")]
		public string Sender
		{
			get
			{
				return this.GetAttributeValue<string>("sender");
			}
			set
			{
				this.OnPropertyChanging("Sender");
				this.SetAttributeValue("sender", value);
				this.OnPropertyChanged("Sender");
			}
		}

		[AttributeLogicalNameAttribute("sendermailboxid")]
		public Microsoft.Xrm.Sdk.EntityReference SenderMailboxId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("sendermailboxid");
			}
		}

		[AttributeLogicalNameAttribute("sendersaccount")]
		public Microsoft.Xrm.Sdk.EntityReference SendersAccount
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("sendersaccount");
			}
		}

		[AttributeLogicalNameAttribute("senton")]
		public System.Nullable<System.DateTime> SentOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("senton");
			}
		}

		[AttributeLogicalNameAttribute("serviceid")]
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

		[AttributeLogicalNameAttribute("slaid")]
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

		[AttributeLogicalNameAttribute("slainvokedid")]
		public Microsoft.Xrm.Sdk.EntityReference SLAInvokedId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("slainvokedid");
			}
		}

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

		[AttributeLogicalNameAttribute("statecode")]
		public Microsoft.Xrm.Sdk.Types.EmailState? StateCode
		{
			get
			{
				if ((this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statecode") != null))
				{
					return ((Microsoft.Xrm.Sdk.Types.EmailState)(System.Enum.ToObject(typeof(Microsoft.Xrm.Sdk.Types.EmailState), this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statecode").Value)));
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
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statuscode");
			}
			set
			{
				this.OnPropertyChanging("StatusCode");
				this.SetAttributeValue("statuscode", value);
				this.OnPropertyChanged("StatusCode");
			}
		}

		[AttributeLogicalNameAttribute("subcategory")]
		public string Subcategory
		{
			get
			{
				return this.GetAttributeValue<string>("subcategory");
			}
			set
			{
				this.OnPropertyChanging("Subcategory");
				this.SetAttributeValue("subcategory", value);
				this.OnPropertyChanged("Subcategory");
			}
		}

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

		[AttributeLogicalNameAttribute("submittedby")]
		public string SubmittedBy
		{
			get
			{
				return this.GetAttributeValue<string>("submittedby");
			}
			set
			{
				this.OnPropertyChanging("SubmittedBy");
				this.SetAttributeValue("submittedby", value);
				this.OnPropertyChanged("SubmittedBy");
			}
		}

		[AttributeLogicalNameAttribute("templateid")]
		public Microsoft.Xrm.Sdk.EntityReference TemplateId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("templateid");
			}
			set
			{
				this.OnPropertyChanging("TemplateId");
				this.SetAttributeValue("templateid", value);
				this.OnPropertyChanged("TemplateId");
			}
		}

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

		[AttributeLogicalNameAttribute("to")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> To
		{
			get
			{
				var collection = this.GetAttributeValue<EntityCollection>("to");
				if (((collection != null) 
							&& (collection.Entities != null)))
				{
					return collection.Entities.Cast<Microsoft.Xrm.Sdk.Types.ActivityParty>();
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

		[AttributeLogicalNameAttribute("torecipients")]
		public string ToRecipients
		{
			get
			{
				return this.GetAttributeValue<string>("torecipients");
			}
			set
			{
				this.OnPropertyChanging("ToRecipients");
				this.SetAttributeValue("torecipients", value);
				this.OnPropertyChanged("ToRecipients");
			}
		}

		[AttributeLogicalNameAttribute("trackingtoken")]
		public string TrackingToken
		{
			get
			{
				return this.GetAttributeValue<string>("trackingtoken");
			}
			set
			{
				this.OnPropertyChanging("TrackingToken");
				this.SetAttributeValue("trackingtoken", value);
				this.OnPropertyChanged("TrackingToken");
			}
		}

		[AttributeLogicalNameAttribute("transactioncurrencyid")]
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

		[AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		#endregion
		
		#region Relationships

		[RelationshipSchemaNameAttribute("email_actioncard")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActionCard> email_actioncard
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("email_actioncard", null);
			}
			set
			{
				this.OnPropertyChanging("email_actioncard");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActionCard>("email_actioncard", null, value);
				this.OnPropertyChanged("email_actioncard");
			}
		}
		
		[RelationshipSchemaNameAttribute("email_activity_mime_attachment")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityMimeAttachment> email_activity_mime_attachment
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityMimeAttachment>("email_activity_mime_attachment", null);
			}
			set
			{
				this.OnPropertyChanging("email_activity_mime_attachment");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityMimeAttachment>("email_activity_mime_attachment", null, value);
				this.OnPropertyChanged("email_activity_mime_attachment");
			}
		}
		
		[RelationshipSchemaNameAttribute("email_activity_parties")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ActivityParty> email_activity_parties
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("email_activity_parties", null);
			}
			set
			{
				this.OnPropertyChanging("email_activity_parties");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ActivityParty>("email_activity_parties", null, value);
				this.OnPropertyChanged("email_activity_parties");
			}
		}
		
		[RelationshipSchemaNameAttribute("Email_Annotation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Annotation> Email_Annotation
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("Email_Annotation", null);
			}
			set
			{
				this.OnPropertyChanging("Email_Annotation");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("Email_Annotation", null, value);
				this.OnPropertyChanged("Email_Annotation");
			}
		}
		
		[RelationshipSchemaNameAttribute("Email_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.AsyncOperation> Email_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("Email_AsyncOperations", null);
			}
			set
			{
				this.OnPropertyChanging("Email_AsyncOperations");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.AsyncOperation>("Email_AsyncOperations", null, value);
				this.OnPropertyChanged("Email_AsyncOperations");
			}
		}
		
		[RelationshipSchemaNameAttribute("Email_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure> Email_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("Email_BulkDeleteFailures", null);
			}
			set
			{
				this.OnPropertyChanging("Email_BulkDeleteFailures");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.BulkDeleteFailure>("Email_BulkDeleteFailures", null, value);
				this.OnPropertyChanged("Email_BulkDeleteFailures");
			}
		}
		
		[RelationshipSchemaNameAttribute("email_campaignresponse")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.CampaignResponse> email_campaignresponse
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("email_campaignresponse", null);
			}
			set
			{
				this.OnPropertyChanging("email_campaignresponse");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.CampaignResponse>("email_campaignresponse", null, value);
				this.OnPropertyChanged("email_campaignresponse");
			}
		}
		
		[RelationshipSchemaNameAttribute("email_connections1")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> email_connections1
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("email_connections1", null);
			}
			set
			{
				this.OnPropertyChanging("email_connections1");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("email_connections1", null, value);
				this.OnPropertyChanged("email_connections1");
			}
		}
		
		[RelationshipSchemaNameAttribute("email_connections2")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Connection> email_connections2
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("email_connections2", null);
			}
			set
			{
				this.OnPropertyChanging("email_connections2");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Connection>("email_connections2", null, value);
				this.OnPropertyChanged("email_connections2");
			}
		}
		
		[RelationshipSchemaNameAttribute("Email_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> Email_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("Email_DuplicateBaseRecord", null);
			}
			set
			{
				this.OnPropertyChanging("Email_DuplicateBaseRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("Email_DuplicateBaseRecord", null, value);
				this.OnPropertyChanged("Email_DuplicateBaseRecord");
			}
		}
		
		[RelationshipSchemaNameAttribute("Email_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.DuplicateRecord> Email_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("Email_DuplicateMatchingRecord", null);
			}
			set
			{
				this.OnPropertyChanging("Email_DuplicateMatchingRecord");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.DuplicateRecord>("Email_DuplicateMatchingRecord", null, value);
				this.OnPropertyChanged("Email_DuplicateMatchingRecord");
			}
		}
		
		[RelationshipSchemaNameAttribute("email_email_parentactivityid", EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Email> Referencedemail_email_parentactivityid
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("email_email_parentactivityid", EntityRole.Referenced);
			}
			set
			{
				this.OnPropertyChanging("Referencedemail_email_parentactivityid");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Email>("email_email_parentactivityid", EntityRole.Referenced, value);
				this.OnPropertyChanged("Referencedemail_email_parentactivityid");
			}
		}
		
		[RelationshipSchemaNameAttribute("email_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess> email_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("email_principalobjectattributeaccess", null);
			}
			set
			{
				this.OnPropertyChanging("email_principalobjectattributeaccess");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.PrincipalObjectAttributeAccess>("email_principalobjectattributeaccess", null, value);
				this.OnPropertyChanged("email_principalobjectattributeaccess");
			}
		}
		
		[RelationshipSchemaNameAttribute("Email_ProcessSessions")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.ProcessSession> Email_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("Email_ProcessSessions", null);
			}
			set
			{
				this.OnPropertyChanging("Email_ProcessSessions");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.ProcessSession>("Email_ProcessSessions", null, value);
				this.OnPropertyChanged("Email_ProcessSessions");
			}
		}
		
		[RelationshipSchemaNameAttribute("Email_QueueItem")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.QueueItem> Email_QueueItem
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("Email_QueueItem", null);
			}
			set
			{
				this.OnPropertyChanging("Email_QueueItem");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.QueueItem>("Email_QueueItem", null, value);
				this.OnPropertyChanged("Email_QueueItem");
			}
		}
		
		[RelationshipSchemaNameAttribute("Email_SyncErrors")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SyncError> Email_SyncErrors
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("Email_SyncErrors", null);
			}
			set
			{
				this.OnPropertyChanging("Email_SyncErrors");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SyncError>("Email_SyncErrors", null, value);
				this.OnPropertyChanged("Email_SyncErrors");
			}
		}
		
		[RelationshipSchemaNameAttribute("slakpiinstance_email")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.SLAKPIInstance> slakpiinstance_email
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.SLAKPIInstance>("slakpiinstance_email", null);
			}
			set
			{
				this.OnPropertyChanging("slakpiinstance_email");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.SLAKPIInstance>("slakpiinstance_email", null, value);
				this.OnPropertyChanged("slakpiinstance_email");
			}
		}
		
		[RelationshipSchemaNameAttribute("userentityinstancedata_email")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> userentityinstancedata_email
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_email", null);
			}
			set
			{
				this.OnPropertyChanging("userentityinstancedata_email");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_email", null, value);
				this.OnPropertyChanged("userentityinstancedata_email");
			}
		}
		
		[AttributeLogicalNameAttribute("emailsender")]
		[RelationshipSchemaNameAttribute("Account_Email_EmailSender")]
		public Microsoft.Xrm.Sdk.Types.Account Account_Email_EmailSender
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_Email_EmailSender", null);
			}
		}

		[AttributeLogicalNameAttribute("sendersaccount")]
		[RelationshipSchemaNameAttribute("Account_Email_SendersAccount")]
		public Microsoft.Xrm.Sdk.Types.Account Account_Email_SendersAccount
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_Email_SendersAccount", null);
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Account_Emails")]
		public Microsoft.Xrm.Sdk.Types.Account Account_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Account_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_Emails", null, value);
				this.OnPropertyChanged("Account_Emails");
			}
		}

		[AttributeLogicalNameAttribute("activityid")]
		[RelationshipSchemaNameAttribute("activity_pointer_email")]
		public Microsoft.Xrm.Sdk.Types.ActivityPointer activity_pointer_email
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_email", null);
			}
			set
			{
				this.OnPropertyChanging("activity_pointer_email");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ActivityPointer>("activity_pointer_email", null, value);
				this.OnPropertyChanged("activity_pointer_email");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("AsyncOperation_Emails")]
		public Microsoft.Xrm.Sdk.Types.AsyncOperation AsyncOperation_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.AsyncOperation>("AsyncOperation_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("AsyncOperation_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.AsyncOperation>("AsyncOperation_Emails", null, value);
				this.OnPropertyChanged("AsyncOperation_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("bookableresourcebooking_Emails")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBooking bookableresourcebooking_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_Emails", null, value);
				this.OnPropertyChanged("bookableresourcebooking_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("bookableresourcebookingheader_Emails")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_Emails", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("BulkOperation_Email")]
		public Microsoft.Xrm.Sdk.Types.BulkOperation BulkOperation_Email
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("BulkOperation_Email", null);
			}
			set
			{
				this.OnPropertyChanging("BulkOperation_Email");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BulkOperation>("BulkOperation_Email", null, value);
				this.OnPropertyChanged("BulkOperation_Email");
			}
		}

		[AttributeLogicalNameAttribute("owningbusinessunit")]
		[RelationshipSchemaNameAttribute("business_unit_email_activities")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit business_unit_email_activities
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_email_activities", null);
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Campaign_Emails")]
		public Microsoft.Xrm.Sdk.Types.Campaign Campaign_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Campaign_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Campaign>("Campaign_Emails", null, value);
				this.OnPropertyChanged("Campaign_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("CampaignActivity_Emails")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivity CampaignActivity_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignActivity_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivity>("CampaignActivity_Emails", null, value);
				this.OnPropertyChanged("CampaignActivity_Emails");
			}
		}

		[AttributeLogicalNameAttribute("emailsender")]
		[RelationshipSchemaNameAttribute("Contact_Email_EmailSender")]
		public Microsoft.Xrm.Sdk.Types.Contact Contact_Email_EmailSender
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_Email_EmailSender", null);
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Contact_Emails")]
		public Microsoft.Xrm.Sdk.Types.Contact Contact_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Contact_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contact>("Contact_Emails", null, value);
				this.OnPropertyChanged("Contact_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Contract_Emails")]
		public Microsoft.Xrm.Sdk.Types.Contract Contract_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Contract_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Contract>("Contract_Emails", null, value);
				this.OnPropertyChanged("Contract_Emails");
			}
		}

		[AttributeLogicalNameAttribute("parentactivityid")]
		[RelationshipSchemaNameAttribute("email_email_parentactivityid", EntityRole.Referencing)]
		public Microsoft.Xrm.Sdk.Types.Email Referencingemail_email_parentactivityid
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Email>("email_email_parentactivityid", EntityRole.Referencing);
			}
			set
			{
				this.OnPropertyChanging("Referencingemail_email_parentactivityid");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Email>("email_email_parentactivityid", EntityRole.Referencing, value);
				this.OnPropertyChanged("Referencingemail_email_parentactivityid");
			}
		}

		[AttributeLogicalNameAttribute("templateid")]
		[RelationshipSchemaNameAttribute("Email_EmailTemplate")]
		public Microsoft.Xrm.Sdk.Types.Template Email_EmailTemplate
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Template>("Email_EmailTemplate", null);
			}
			set
			{
				this.OnPropertyChanging("Email_EmailTemplate");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Template>("Email_EmailTemplate", null, value);
				this.OnPropertyChanged("Email_EmailTemplate");
			}
		}

		[AttributeLogicalNameAttribute("sendermailboxid")]
		[RelationshipSchemaNameAttribute("email_sendermailboxid_mailbox")]
		public Microsoft.Xrm.Sdk.Types.Mailbox email_sendermailboxid_mailbox
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Mailbox>("email_sendermailboxid_mailbox", null);
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("entitlement_Emails")]
		public Microsoft.Xrm.Sdk.Types.Entitlement entitlement_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("entitlement_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_Emails", null, value);
				this.OnPropertyChanged("entitlement_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("entitlementtemplate_Emails")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate entitlementtemplate_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplate_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_Emails", null, value);
				this.OnPropertyChanged("entitlementtemplate_Emails");
			}
		}

		[AttributeLogicalNameAttribute("emailsender")]
		[RelationshipSchemaNameAttribute("Equipment_Email_EmailSender")]
		public Microsoft.Xrm.Sdk.Types.Equipment Equipment_Email_EmailSender
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Equipment>("Equipment_Email_EmailSender", null);
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Incident_Emails")]
		public Microsoft.Xrm.Sdk.Types.Incident Incident_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Incident_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Incident>("Incident_Emails", null, value);
				this.OnPropertyChanged("Incident_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Invoice_Emails")]
		public Microsoft.Xrm.Sdk.Types.Invoice Invoice_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Invoice_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Invoice>("Invoice_Emails", null, value);
				this.OnPropertyChanged("Invoice_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("KnowledgeArticle_Emails")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle KnowledgeArticle_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("KnowledgeArticle_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeArticle_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("KnowledgeArticle_Emails", null, value);
				this.OnPropertyChanged("KnowledgeArticle_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("KnowledgeBaseRecord_Emails")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord KnowledgeBaseRecord_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("KnowledgeBaseRecord_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeBaseRecord>("KnowledgeBaseRecord_Emails", null, value);
				this.OnPropertyChanged("KnowledgeBaseRecord_Emails");
			}
		}

		[AttributeLogicalNameAttribute("emailsender")]
		[RelationshipSchemaNameAttribute("Lead_Email_EmailSender")]
		public Microsoft.Xrm.Sdk.Types.Lead Lead_Email_EmailSender
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_Email_EmailSender", null);
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Lead_Emails")]
		public Microsoft.Xrm.Sdk.Types.Lead Lead_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Lead_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_Emails", null, value);
				this.OnPropertyChanged("Lead_Emails");
			}
		}

		[AttributeLogicalNameAttribute("createdby")]
		[RelationshipSchemaNameAttribute("lk_email_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_email_createdby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_email_createdby", null);
			}
		}

		[AttributeLogicalNameAttribute("createdonbehalfby")]
		[RelationshipSchemaNameAttribute("lk_email_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_email_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_email_createdonbehalfby", null);
			}
		}

		[AttributeLogicalNameAttribute("modifiedby")]
		[RelationshipSchemaNameAttribute("lk_email_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_email_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_email_modifiedby", null);
			}
		}

		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[RelationshipSchemaNameAttribute("lk_email_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_email_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_email_modifiedonbehalfby", null);
			}
		}

		[AttributeLogicalNameAttribute("slaid")]
		[RelationshipSchemaNameAttribute("manualsla_email")]
		public Microsoft.Xrm.Sdk.Types.SLA manualsla_email
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("manualsla_email", null);
			}
			set
			{
				this.OnPropertyChanging("manualsla_email");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("manualsla_email", null, value);
				this.OnPropertyChanged("manualsla_email");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreement_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreement_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreement_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingdate_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingincident_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingincident_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingincident_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingservice_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservice_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservice_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingservicetask_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingservicetask_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingservicetask_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicedate_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoiceproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoiceproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoiceproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_Emails", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingalertstatus_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingalertstatus_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_Emails", null, value);
				this.OnPropertyChanged("msdyn_bookingalertstatus_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingrule_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingrule_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_Emails", null, value);
				this.OnPropertyChanged("msdyn_bookingrule_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingtimestamp_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_Emails", null, value);
				this.OnPropertyChanged("msdyn_bookingtimestamp_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_customerasset_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_customerasset_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_Emails", null, value);
				this.OnPropertyChanged("msdyn_customerasset_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_fieldservicesetting_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_fieldservicesetting_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_Emails", null, value);
				this.OnPropertyChanged("msdyn_fieldservicesetting_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypecharacteristic_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypecharacteristic_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_Emails", null, value);
				this.OnPropertyChanged("msdyn_incidenttypecharacteristic_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeservice_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeservice_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_Emails", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeservice_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustment_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustment_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_Emails", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustmentproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryjournal_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryjournal_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_Emails", null, value);
				this.OnPropertyChanged("msdyn_inventoryjournal_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventorytransfer_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventorytransfer_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_Emails", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_payment_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_payment_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_Emails", null, value);
				this.OnPropertyChanged("msdyn_payment_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentdetail_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentdetail_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_Emails", null, value);
				this.OnPropertyChanged("msdyn_paymentdetail_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentmethod_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentmethod_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_Emails", null, value);
				this.OnPropertyChanged("msdyn_paymentmethod_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_paymentterm_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_paymentterm_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_Emails", null, value);
				this.OnPropertyChanged("msdyn_paymentterm_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postalbum_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalbum_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_Emails", null, value);
				this.OnPropertyChanged("msdyn_postalbum_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_postalcode_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_postalcode_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_Emails", null, value);
				this.OnPropertyChanged("msdyn_postalcode_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_processnotes_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_processnotes_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_Emails", null, value);
				this.OnPropertyChanged("msdyn_processnotes_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_productinventory_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_productinventory_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_Emails", null, value);
				this.OnPropertyChanged("msdyn_productinventory_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_projectteam_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_projectteam_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_Emails", null, value);
				this.OnPropertyChanged("msdyn_projectteam_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorder_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorder_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_Emails", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderbill_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderbill_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_Emails", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderbill_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceipt_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_Emails", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceiptproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceiptproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceiptproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseordersubstatus_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseordersubstatus_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_Emails", null, value);
				this.OnPropertyChanged("msdyn_purchaseordersubstatus_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingincident_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingincident_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_Emails", null, value);
				this.OnPropertyChanged("msdyn_quotebookingincident_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_quotebookingproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingservice_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservice_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_Emails", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservice_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_quotebookingservicetask_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_quotebookingservicetask_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_Emails", null, value);
				this.OnPropertyChanged("msdyn_quotebookingservicetask_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_resourceterritory_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_Emails", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rma_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rma_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_Emails", null, value);
				this.OnPropertyChanged("msdyn_rma_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmaproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmaproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_rmaproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmareceipt_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_Emails", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmareceiptproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceiptproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_rmareceiptproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmasubstatus_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmasubstatus_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_Emails", null, value);
				this.OnPropertyChanged("msdyn_rmasubstatus_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtv_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtv_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_Emails", null, value);
				this.OnPropertyChanged("msdyn_rtv_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtvproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_rtvproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtvsubstatus_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtvsubstatus_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_Emails", null, value);
				this.OnPropertyChanged("msdyn_rtvsubstatus_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_shipvia_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_shipvia_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_Emails", null, value);
				this.OnPropertyChanged("msdyn_shipvia_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_systemuserschedulersetting_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_systemuserschedulersetting_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_Emails", null, value);
				this.OnPropertyChanged("msdyn_systemuserschedulersetting_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroup_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroup_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_Emails", null, value);
				this.OnPropertyChanged("msdyn_timegroup_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroupdetail_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroupdetail_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_Emails", null, value);
				this.OnPropertyChanged("msdyn_timegroupdetail_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timeoffrequest_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timeoffrequest_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_Emails", null, value);
				this.OnPropertyChanged("msdyn_timeoffrequest_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_warehouse_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_warehouse_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_Emails", null, value);
				this.OnPropertyChanged("msdyn_warehouse_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorder_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorder_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_Emails", null, value);
				this.OnPropertyChanged("msdyn_workorder_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workordercharacteristic_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workordercharacteristic_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_Emails", null, value);
				this.OnPropertyChanged("msdyn_workordercharacteristic_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderincident_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderincident_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_Emails", null, value);
				this.OnPropertyChanged("msdyn_workorderincident_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderproduct_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderproduct_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_Emails", null, value);
				this.OnPropertyChanged("msdyn_workorderproduct_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderresourcerestriction_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderresourcerestriction_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_Emails", null, value);
				this.OnPropertyChanged("msdyn_workorderresourcerestriction_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservice_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservice_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_Emails", null, value);
				this.OnPropertyChanged("msdyn_workorderservice_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservicetask_Emails")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservicetask_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_Emails", null, value);
				this.OnPropertyChanged("msdyn_workorderservicetask_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Opportunity_Emails")]
		public Microsoft.Xrm.Sdk.Types.Opportunity Opportunity_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Opportunity_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_Emails", null, value);
				this.OnPropertyChanged("Opportunity_Emails");
			}
		}

		[AttributeLogicalNameAttribute("stageid")]
		[RelationshipSchemaNameAttribute("processstage_emails")]
		public Microsoft.Xrm.Sdk.Types.ProcessStage processstage_emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("processstage_emails", null);
			}
			set
			{
				this.OnPropertyChanging("processstage_emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ProcessStage>("processstage_emails", null, value);
				this.OnPropertyChanged("processstage_emails");
			}
		}

		[AttributeLogicalNameAttribute("emailsender")]
		[RelationshipSchemaNameAttribute("Queue_Email_EmailSender")]
		public Microsoft.Xrm.Sdk.Types.Queue Queue_Email_EmailSender
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Queue>("Queue_Email_EmailSender", null);
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Quote_Emails")]
		public Microsoft.Xrm.Sdk.Types.Quote Quote_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("Quote_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_Emails", null, value);
				this.OnPropertyChanged("Quote_Emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("SalesOrder_Emails")]
		public Microsoft.Xrm.Sdk.Types.SalesOrder SalesOrder_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("SalesOrder_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesOrder>("SalesOrder_Emails", null, value);
				this.OnPropertyChanged("SalesOrder_Emails");
			}
		}

		[AttributeLogicalNameAttribute("serviceid")]
		[RelationshipSchemaNameAttribute("service_emails")]
		public Microsoft.Xrm.Sdk.Types.Service service_emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("service_emails", null);
			}
			set
			{
				this.OnPropertyChanging("service_emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Service>("service_emails", null, value);
				this.OnPropertyChanged("service_emails");
			}
		}

		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("site_Emails")]
		public Microsoft.Xrm.Sdk.Types.Site site_Emails
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_Emails", null);
			}
			set
			{
				this.OnPropertyChanging("site_Emails");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Site>("site_Emails", null, value);
				this.OnPropertyChanged("site_Emails");
			}
		}

		[AttributeLogicalNameAttribute("slainvokedid")]
		[RelationshipSchemaNameAttribute("sla_email")]
		public Microsoft.Xrm.Sdk.Types.SLA sla_email
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SLA>("sla_email", null);
			}
		}

		[AttributeLogicalNameAttribute("emailsender")]
		[RelationshipSchemaNameAttribute("SystemUser_Email_EmailSender")]
		public Microsoft.Xrm.Sdk.Types.SystemUser SystemUser_Email_EmailSender
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("SystemUser_Email_EmailSender", null);
			}
		}

		[AttributeLogicalNameAttribute("owningteam")]
		[RelationshipSchemaNameAttribute("team_email")]
		public Microsoft.Xrm.Sdk.Types.Team team_email
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Team>("team_email", null);
			}
		}

		[AttributeLogicalNameAttribute("transactioncurrencyid")]
		[RelationshipSchemaNameAttribute("TransactionCurrency_Email")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency TransactionCurrency_Email
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_Email", null);
			}
			set
			{
				this.OnPropertyChanging("TransactionCurrency_Email");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_Email", null, value);
				this.OnPropertyChanged("TransactionCurrency_Email");
			}
		}

		[AttributeLogicalNameAttribute("owninguser")]
		[RelationshipSchemaNameAttribute("user_email")]
		public Microsoft.Xrm.Sdk.Types.SystemUser user_email
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("user_email", null);
			}
		}
		#endregion
	}
}
