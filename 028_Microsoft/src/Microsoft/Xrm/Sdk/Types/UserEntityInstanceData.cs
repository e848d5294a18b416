#pragma warning disable CS1591

namespace Microsoft.Xrm.Sdk.Types
{
	
	
	/// <summary>
	/// Contains additional data that is associated with an entity instance for a user.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(), 
	 Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userentityinstancedata")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class UserEntityInstanceData : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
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

	
        /// <summary>Default Constructor.</summary>
		public UserEntityInstanceData() : 
				base(EntityLogicalName)
		{
		}
    
		public const string EntityLogicalName = "userentityinstancedata";
		public const int EntityTypeCode = 2501;

		/// <summary>
		/// End Date and Time for the Event. Filled only in case of All DayEvent.
		/// </summary>
		[AttributeLogicalName("commonend")]
		public System.Nullable<System.DateTime> CommonEnd
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("commonend");
			}
			set
			{
				this.OnPropertyChanging("CommonEnd");
				this.SetAttributeValue("commonend", value);
				this.OnPropertyChanged("CommonEnd");
			}
		}

		/// <summary>
		/// Starting Date and Time for the Event. Filled only in case of All DayEvent.
		/// </summary>
		[AttributeLogicalName("commonstart")]
		public System.Nullable<System.DateTime> CommonStart
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("commonstart");
			}
			set
			{
				this.OnPropertyChanging("CommonStart");
				this.SetAttributeValue("commonstart", value);
				this.OnPropertyChanged("CommonStart");
			}
		}

		/// <summary>
		/// Scheduled end time of the activity.
		/// </summary>
		[AttributeLogicalName("duedate")]
		public System.Nullable<System.DateTime> DueDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("duedate");
			}
			set
			{
				this.OnPropertyChanging("DueDate");
				this.SetAttributeValue("duedate", value);
				this.OnPropertyChanged("DueDate");
			}
		}

		/// <summary>
		/// Date and time when the customer wants to get a reply to or along with a reminder with the text Follow up.
		/// </summary>
		/// <returns>Specifies the date and time by which follow up is required for the e-mail message.</returns>
		[AttributeLogicalName("flagdueby")]
		public System.Nullable<System.DateTime> FlagDueBy
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("flagdueby");
			}
			set
			{
				this.OnPropertyChanging("FlagDueBy");
				this.SetAttributeValue("flagdueby", value);
				this.OnPropertyChanged("FlagDueBy");
			}
		}

		/// <summary>
		/// User input text indicating the desired action to the recipient of the e-mail.
		/// </summary>
		/// <returns>Specifies the follow up that is required for the e-mail message.</returns>
		[AttributeLogicalName("flagrequest")]
		public string FlagRequest
		{
			get
			{
				return this.GetAttributeValue<string>("flagrequest");
			}
			set
			{
				this.OnPropertyChanging("FlagRequest");
				this.SetAttributeValue("flagrequest", value);
				this.OnPropertyChanged("FlagRequest");
			}
		}

		/// <summary>
		/// Select the status of a flag on a message for follow-up.
		/// </summary>
		[AttributeLogicalName("flagstatus")]
		public System.Nullable<int> FlagStatus
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("flagstatus");
			}
			set
			{
				this.OnPropertyChanging("FlagStatus");
				this.SetAttributeValue("flagstatus", value);
				this.OnPropertyChanged("FlagStatus");
			}
		}

		/// <summary>
		/// Unique identifier of the object with which the UserEntityInstanceData entity is associated.
		/// </summary>
		[AttributeLogicalName("objectid")]
		public Microsoft.Xrm.Sdk.EntityReference ObjectId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("objectid");
			}
			set
			{
				this.OnPropertyChanging("ObjectId");
				this.SetAttributeValue("objectid", value);
				this.OnPropertyChanged("ObjectId");
			}
		}

		/// <summary>
		/// Object type code of the object with which the UserEntityInstanceData entity is associated.
		/// </summary>
		[AttributeLogicalName("objecttypecode")]
		public System.Nullable<int> ObjectTypeCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("objecttypecode");
			}
			set
			{
				this.OnPropertyChanging("ObjectTypeCode");
				this.SetAttributeValue("objecttypecode", value);
				this.OnPropertyChanged("ObjectTypeCode");
			}
		}

		/// <summary>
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
		/// Unique identifier for business unit that owns the record.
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
		/// Unique identifier for team that owns the record.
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
		/// All the Categories the Event belongs to
		/// </summary>
		[AttributeLogicalName("personalcategories")]
		public string PersonalCategories
		{
			get
			{
				return this.GetAttributeValue<string>("personalcategories");
			}
			set
			{
				this.OnPropertyChanging("PersonalCategories");
				this.SetAttributeValue("personalcategories", value);
				this.OnPropertyChanged("PersonalCategories");
			}
		}

		/// <summary>
		/// Information about whether to allow sending reminders about the activity.
		/// </summary>
		[AttributeLogicalName("reminderset")]
		public System.Nullable<bool> ReminderSet
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("reminderset");
			}
			set
			{
				this.OnPropertyChanging("ReminderSet");
				this.SetAttributeValue("reminderset", value);
				this.OnPropertyChanged("ReminderSet");
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("remindertime")]
		public System.Nullable<System.DateTime> ReminderTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("remindertime");
			}
			set
			{
				this.OnPropertyChanging("ReminderTime");
				this.SetAttributeValue("remindertime", value);
				this.OnPropertyChanged("ReminderTime");
			}
		}

		/// <summary>
		/// Scheduled start time of the activity.
		/// </summary>
		[AttributeLogicalName("starttime")]
		public System.Nullable<System.DateTime> StartTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("starttime");
			}
			set
			{
				this.OnPropertyChanging("StartTime");
				this.SetAttributeValue("starttime", value);
				this.OnPropertyChanged("StartTime");
			}
		}

		/// <summary>
		/// Flags on a to do item
		/// </summary>
		[AttributeLogicalName("todoitemflags")]
		public System.Nullable<int> ToDoItemFlags
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("todoitemflags");
			}
			set
			{
				this.OnPropertyChanging("ToDoItemFlags");
				this.SetAttributeValue("todoitemflags", value);
				this.OnPropertyChanged("ToDoItemFlags");
			}
		}

		/// <summary>
		/// Used for ordinal sorting
		/// </summary>
		[AttributeLogicalName("todoordinaldate")]
		public System.Nullable<System.DateTime> ToDoOrdinalDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("todoordinaldate");
			}
			set
			{
				this.OnPropertyChanging("ToDoOrdinalDate");
				this.SetAttributeValue("todoordinaldate", value);
				this.OnPropertyChanged("ToDoOrdinalDate");
			}
		}

		/// <summary>
		/// Used for ordinal sorting
		/// </summary>
		[AttributeLogicalName("todosubordinal")]
		public string ToDoSubOrdinal
		{
			get
			{
				return this.GetAttributeValue<string>("todosubordinal");
			}
			set
			{
				this.OnPropertyChanging("ToDoSubOrdinal");
				this.SetAttributeValue("todosubordinal", value);
				this.OnPropertyChanged("ToDoSubOrdinal");
			}
		}

		/// <summary>
		/// Title of the to do item
		/// </summary>
		[AttributeLogicalName("todotitle")]
		public string ToDoTitle
		{
			get
			{
				return this.GetAttributeValue<string>("todotitle");
			}
			set
			{
				this.OnPropertyChanging("ToDoTitle");
				this.SetAttributeValue("todotitle", value);
				this.OnPropertyChanged("ToDoTitle");
			}
		}

		[AttributeLogicalName("userentityinstancedataid")]
		public System.Nullable<System.Guid> UserEntityInstanceDataId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("userentityinstancedataid");
			}
			set
			{
				this.OnPropertyChanging("UserEntityInstanceDataId");
				this.SetAttributeValue("userentityinstancedataid", value);
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("UserEntityInstanceDataId");
			}
		}

		[AttributeLogicalName("userentityinstancedataid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.UserEntityInstanceDataId = value;
			}
		}

		/// <summary>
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
		/// N:1, accountleads_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("accountleads_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.AccountLeads accountleads_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.AccountLeads>("accountleads_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("accountleads_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.AccountLeads>("accountleads_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("accountleads_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookableresource_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresource_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookableResource bookableresource_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("bookableresource_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresource_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResource>("bookableresource_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresource_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookableresourcebooking_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcebooking_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBooking bookableresourcebooking_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBooking>("bookableresourcebooking_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresourcebooking_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookableresourcebookingexchangesyncidmapping_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcebookingexchangesyncidmapping_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping bookableresourcebookingexchangesyncidmapping_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingexchangesyncidmapping_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresourcebookingexchangesyncidmapping_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookableresourcebookingheader_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcebookingheader_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader bookableresourcebookingheader_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceBookingHeader>("bookableresourcebookingheader_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookableresourcecategory_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecategory_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCategory bookableresourcecategory_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("bookableresourcecategory_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecategory_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategory>("bookableresourcecategory_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresourcecategory_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookableresourcecategoryassn_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecategoryassn_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn bookableresourcecategoryassn_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("bookableresourcecategoryassn_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecategoryassn_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCategoryAssn>("bookableresourcecategoryassn_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresourcecategoryassn_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookableresourcecharacteristic_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecharacteristic_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic bookableresourcecharacteristic_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("bookableresourcecharacteristic_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecharacteristic_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceCharacteristic>("bookableresourcecharacteristic_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresourcecharacteristic_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookableresourcegroup_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcegroup_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookableResourceGroup bookableresourcegroup_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("bookableresourcegroup_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcegroup_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookableResourceGroup>("bookableresourcegroup_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookableresourcegroup_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, bookingstatus_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookingstatus_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.BookingStatus bookingstatus_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookingStatus>("bookingstatus_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("bookingstatus_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BookingStatus>("bookingstatus_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("bookingstatus_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, campaignactivityitem_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignactivityitem_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.CampaignActivityItem campaignactivityitem_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivityItem>("campaignactivityitem_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("campaignactivityitem_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignActivityItem>("campaignactivityitem_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("campaignactivityitem_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, campaignitem_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignitem_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.CampaignItem campaignitem_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignItem>("campaignitem_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("campaignitem_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CampaignItem>("campaignitem_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("campaignitem_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, channelaccessprofile_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("channelaccessprofile_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.ChannelAccessProfile channelaccessprofile_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("channelaccessprofile_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("channelaccessprofile_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ChannelAccessProfile>("channelaccessprofile_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("channelaccessprofile_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, characteristic_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("characteristic_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.Characteristic characteristic_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Characteristic>("characteristic_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("characteristic_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Characteristic>("characteristic_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("characteristic_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, competitorproduct_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("competitorproduct_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.CompetitorProduct competitorproduct_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CompetitorProduct>("competitorproduct_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("competitorproduct_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CompetitorProduct>("competitorproduct_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("competitorproduct_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, competitorsalesliterature_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("competitorsalesliterature_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.CompetitorSalesLiterature competitorsalesliterature_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.CompetitorSalesLiterature>("competitorsalesliterature_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("competitorsalesliterature_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.CompetitorSalesLiterature>("competitorsalesliterature_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("competitorsalesliterature_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, contactinvoices_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contactinvoices_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.ContactInvoices contactinvoices_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactInvoices>("contactinvoices_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("contactinvoices_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactInvoices>("contactinvoices_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("contactinvoices_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, contactleads_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contactleads_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.ContactLeads contactleads_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactLeads>("contactleads_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("contactleads_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactLeads>("contactleads_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("contactleads_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, contactorders_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contactorders_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.ContactOrders contactorders_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactOrders>("contactorders_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("contactorders_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactOrders>("contactorders_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("contactorders_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, contactquotes_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contactquotes_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.ContactQuotes contactquotes_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactQuotes>("contactquotes_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("contactquotes_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ContactQuotes>("contactquotes_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("contactquotes_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, ConvertRule_userentityinstancedatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ConvertRule_userentityinstancedatas")]
		public Microsoft.Xrm.Sdk.Types.ConvertRule ConvertRule_userentityinstancedatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConvertRule>("ConvertRule_userentityinstancedatas", null);
			}
			set
			{
				this.OnPropertyChanging("ConvertRule_userentityinstancedatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.ConvertRule>("ConvertRule_userentityinstancedatas", null, value);
				this.OnPropertyChanged("ConvertRule_userentityinstancedatas");
			}
		}

		/// <summary>
		/// N:1, dynamicproperty_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicproperty_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.DynamicProperty dynamicproperty_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicproperty_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicProperty>("dynamicproperty_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("dynamicproperty_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, dynamicpropertyassociation_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyassociation_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation dynamicpropertyassociation_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("dynamicpropertyassociation_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicpropertyassociation_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyAssociation>("dynamicpropertyassociation_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("dynamicpropertyassociation_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, dynamicpropertyinstance_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyinstance_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance dynamicpropertyinstance_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("dynamicpropertyinstance_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicpropertyinstance_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyInstance>("dynamicpropertyinstance_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("dynamicpropertyinstance_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, dynamicpropertyoptionsetitem_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("dynamicpropertyoptionsetitem_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem dynamicpropertyoptionsetitem_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("dynamicpropertyoptionsetitem_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("dynamicpropertyoptionsetitem_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, entitlement_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlement_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.Entitlement entitlement_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("entitlement_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Entitlement>("entitlement_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("entitlement_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, entitlementchannel_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementchannel_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.EntitlementChannel entitlementchannel_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementchannel_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementChannel>("entitlementchannel_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("entitlementchannel_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, entitlementcontacts_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementcontacts_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.EntitlementContacts entitlementcontacts_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementContacts>("entitlementcontacts_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementcontacts_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementContacts>("entitlementcontacts_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("entitlementcontacts_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, entitlementproducts_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementproducts_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.EntitlementProducts entitlementproducts_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementProducts>("entitlementproducts_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementproducts_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementProducts>("entitlementproducts_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("entitlementproducts_UserEntityInstanceDatas");
			}
		}

		/// <summary>
		/// N:1, entitlementtemplate_UserEntityInstanceDatas
		/// </summary>
		[AttributeLogicalName("objectid"), 
		 Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("entitlementtemplate_UserEntityInstanceDatas")]
		public Microsoft.Xrm.Sdk.Types.EntitlementTemplate entitlementtemplate_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_UserEntityInstanceDatas", null);
			}
			set
			{
				this.OnPropertyChanging("entitlementtemplate_UserEntityInstanceDatas");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.EntitlementTemplate>("entitlementtemplate_UserEntityInstanceDatas", null, value);
				this.OnPropertyChanged("entitlementtemplate_UserEntityInstanceDatas");
			}
		}
	}
}
#pragma warning restore CS1591
