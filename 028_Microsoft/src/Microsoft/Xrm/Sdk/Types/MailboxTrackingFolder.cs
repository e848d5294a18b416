namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// 'MailboxTrackingFolder'.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("mailboxtrackingfolder")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public partial class MailboxTrackingFolder : Microsoft.Xrm.Sdk.Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		public const string EntityLogicalName = "mailboxtrackingfolder";

		public const int EntityTypeCode = 9608;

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

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public MailboxTrackingFolder() : 
				base(EntityLogicalName)
		{
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference CreatedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("mailboxtrackingfolderid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				base.Id = value;
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("mailboxtrackingfolderid")]
		public System.Nullable<System.Guid> MailboxTrackingFolderId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("mailboxtrackingfolderid");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedOnBehalfBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("organizationid")]
		public Microsoft.Xrm.Sdk.EntityReference OrganizationId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("organizationid");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ownerid")]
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

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public Microsoft.Xrm.Sdk.EntityReference OwningBusinessUnit
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		public Microsoft.Xrm.Sdk.EntityReference OwningTeam
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		public Microsoft.Xrm.Sdk.EntityReference OwningUser
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("exchangefolderid")]
		public string ExchangeFolderId
		{
			get
			{
				return this.GetAttributeValue<string>("exchangefolderid");
			}
			set
			{
				this.OnPropertyChanging("ExchangeFolderId");
				this.SetAttributeValue("exchangefolderid", value);
				this.OnPropertyChanged("ExchangeFolderId");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("exchangefoldername")]
		public string ExchangeFolderName
		{
			get
			{
				return this.GetAttributeValue<string>("exchangefoldername");
			}
			set
			{
				this.OnPropertyChanging("ExchangeFolderName");
				this.SetAttributeValue("exchangefoldername", value);
				this.OnPropertyChanged("ExchangeFolderName");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("folderonboardingstatus")]
		public System.Nullable<int> FolderOnboardingStatus
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("folderonboardingstatus");
			}
			set
			{
				this.OnPropertyChanging("FolderOnboardingStatus");
				this.SetAttributeValue("folderonboardingstatus", value);
				this.OnPropertyChanged("FolderOnboardingStatus");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("mailboxid")]
		public Microsoft.Xrm.Sdk.EntityReference MailboxId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("mailboxid");
			}
			set
			{
				this.OnPropertyChanging("MailboxId");
				this.SetAttributeValue("mailboxid", value);
				this.OnPropertyChanged("MailboxId");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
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
		/// N:1, Account_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Account_MailboxTrackingFolder")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Account Account_MailboxTrackingFolder
		{
			get
			{
				return this.GetRelatedEntity<Account>("Account_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("Account_MailboxTrackingFolder");
				this.SetRelatedEntity<Account>("Account_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Account_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, accountleads_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("accountleads_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public AccountLeads accountleads_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<AccountLeads>("accountleads_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("accountleads_MailboxTrackingFolders");
				this.SetRelatedEntity<AccountLeads>("accountleads_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("accountleads_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, AsyncOperation_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("AsyncOperation_MailboxTrackingFolder")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public AsyncOperation AsyncOperation_MailboxTrackingFolder
		{
			get
			{
				return this.GetRelatedEntity<AsyncOperation>("AsyncOperation_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("AsyncOperation_MailboxTrackingFolder");
				this.SetRelatedEntity<AsyncOperation>("AsyncOperation_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("AsyncOperation_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, bookableresource_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresource_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookableResource bookableresource_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookableResource>("bookableresource_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresource_MailboxTrackingFolders");
				this.SetRelatedEntity<BookableResource>("bookableresource_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresource_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, bookableresourcebooking_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcebooking_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookableResourceBooking bookableresourcebooking_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookableResourceBooking>("bookableresourcebooking_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebooking_MailboxTrackingFolders");
				this.SetRelatedEntity<BookableResourceBooking>("bookableresourcebooking_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresourcebooking_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1,
		/// bookableresourcebookingexchangesyncidmapping_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcebookingexchangesyncidmapping_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookableResourceBookingExchangeSyncIdMapping bookableresourcebookingexchangesyncidmapping_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingexchangesyncidmapping_MailboxTrackingFolders");
				this.SetRelatedEntity<BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresourcebookingexchangesyncidmapping_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, bookableresourcebookingheader_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcebookingheader_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookableResourceBookingHeader bookableresourcebookingheader_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookableResourceBookingHeader>("bookableresourcebookingheader_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcebookingheader_MailboxTrackingFolders");
				this.SetRelatedEntity<BookableResourceBookingHeader>("bookableresourcebookingheader_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresourcebookingheader_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, bookableresourcecategory_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecategory_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookableResourceCategory bookableresourcecategory_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookableResourceCategory>("bookableresourcecategory_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecategory_MailboxTrackingFolders");
				this.SetRelatedEntity<BookableResourceCategory>("bookableresourcecategory_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresourcecategory_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1,
		/// bookableresourcecategoryassn_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecategoryassn_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookableResourceCategoryAssn bookableresourcecategoryassn_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookableResourceCategoryAssn>("bookableresourcecategoryassn_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecategoryassn_MailboxTrackingFolders");
				this.SetRelatedEntity<BookableResourceCategoryAssn>("bookableresourcecategoryassn_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresourcecategoryassn_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1,
		/// bookableresourcecharacteristic_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcecharacteristic_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookableResourceCharacteristic bookableresourcecharacteristic_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookableResourceCharacteristic>("bookableresourcecharacteristic_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcecharacteristic_MailboxTrackingFolders");
				this.SetRelatedEntity<BookableResourceCharacteristic>("bookableresourcecharacteristic_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresourcecharacteristic_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, bookableresourcegroup_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookableresourcegroup_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookableResourceGroup bookableresourcegroup_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookableResourceGroup>("bookableresourcegroup_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookableresourcegroup_MailboxTrackingFolders");
				this.SetRelatedEntity<BookableResourceGroup>("bookableresourcegroup_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookableresourcegroup_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, bookingstatus_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bookingstatus_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BookingStatus bookingstatus_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BookingStatus>("bookingstatus_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bookingstatus_MailboxTrackingFolders");
				this.SetRelatedEntity<BookingStatus>("bookingstatus_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bookingstatus_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, BulkOperation_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BulkOperation_MailboxTrackingFolder")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BulkOperation BulkOperation_MailboxTrackingFolder
		{
			get
			{
				return this.GetRelatedEntity<BulkOperation>("BulkOperation_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("BulkOperation_MailboxTrackingFolder");
				this.SetRelatedEntity<BulkOperation>("BulkOperation_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("BulkOperation_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, bulkoperationlog_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bulkoperationlog_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public BulkOperationLog bulkoperationlog_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<BulkOperationLog>("bulkoperationlog_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("bulkoperationlog_MailboxTrackingFolders");
				this.SetRelatedEntity<BulkOperationLog>("bulkoperationlog_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("bulkoperationlog_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, businessunit_mailboxtrackingfolder
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("businessunit_mailboxtrackingfolder")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public BusinessUnit businessunit_mailboxtrackingfolder
		{
			get
			{
				return this.GetRelatedEntity<BusinessUnit>("businessunit_mailboxtrackingfolder", null);
			}
		}
		
		/// <summary>
		/// N:1, Campaign_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Campaign_MailboxTrackingFolder")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Campaign Campaign_MailboxTrackingFolder
		{
			get
			{
				return this.GetRelatedEntity<Campaign>("Campaign_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("Campaign_MailboxTrackingFolder");
				this.SetRelatedEntity<Campaign>("Campaign_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Campaign_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, CampaignActivity_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignActivity_MailboxTrackingFolder")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public CampaignActivity CampaignActivity_MailboxTrackingFolder
		{
			get
			{
				return this.GetRelatedEntity<CampaignActivity>("CampaignActivity_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("CampaignActivity_MailboxTrackingFolder");
				this.SetRelatedEntity<CampaignActivity>("CampaignActivity_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("CampaignActivity_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, campaignactivityitem_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignactivityitem_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public CampaignActivityItem campaignactivityitem_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<CampaignActivityItem>("campaignactivityitem_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("campaignactivityitem_MailboxTrackingFolders");
				this.SetRelatedEntity<CampaignActivityItem>("campaignactivityitem_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("campaignactivityitem_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, campaignitem_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignitem_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public CampaignItem campaignitem_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<CampaignItem>("campaignitem_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("campaignitem_MailboxTrackingFolders");
				this.SetRelatedEntity<CampaignItem>("campaignitem_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("campaignitem_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, campaignresponse_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignresponse_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public CampaignResponse campaignresponse_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<CampaignResponse>("campaignresponse_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("campaignresponse_MailboxTrackingFolders");
				this.SetRelatedEntity<CampaignResponse>("campaignresponse_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("campaignresponse_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, characteristic_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("characteristic_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Characteristic characteristic_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<Characteristic>("characteristic_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("characteristic_MailboxTrackingFolders");
				this.SetRelatedEntity<Characteristic>("characteristic_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("characteristic_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, commitment_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("commitment_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Commitment commitment_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<Commitment>("commitment_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("commitment_MailboxTrackingFolders");
				this.SetRelatedEntity<Commitment>("commitment_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("commitment_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, competitor_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("competitor_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Competitor competitor_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<Competitor>("competitor_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("competitor_MailboxTrackingFolders");
				this.SetRelatedEntity<Competitor>("competitor_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("competitor_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, competitorproduct_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("competitorproduct_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public CompetitorProduct competitorproduct_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<CompetitorProduct>("competitorproduct_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("competitorproduct_MailboxTrackingFolders");
				this.SetRelatedEntity<CompetitorProduct>("competitorproduct_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("competitorproduct_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, competitorsalesliterature_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("competitorsalesliterature_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public CompetitorSalesLiterature competitorsalesliterature_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<CompetitorSalesLiterature>("competitorsalesliterature_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("competitorsalesliterature_MailboxTrackingFolders");
				this.SetRelatedEntity<CompetitorSalesLiterature>("competitorsalesliterature_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("competitorsalesliterature_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, constraintbasedgroup_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("constraintbasedgroup_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public ConstraintBasedGroup constraintbasedgroup_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<ConstraintBasedGroup>("constraintbasedgroup_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("constraintbasedgroup_MailboxTrackingFolders");
				this.SetRelatedEntity<ConstraintBasedGroup>("constraintbasedgroup_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("constraintbasedgroup_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, Contact_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Contact_MailboxTrackingFolder")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Contact Contact_MailboxTrackingFolder
		{
			get
			{
				return this.GetRelatedEntity<Contact>("Contact_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("Contact_MailboxTrackingFolder");
				this.SetRelatedEntity<Contact>("Contact_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Contact_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, contactinvoices_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contactinvoices_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public ContactInvoices contactinvoices_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<ContactInvoices>("contactinvoices_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("contactinvoices_MailboxTrackingFolders");
				this.SetRelatedEntity<ContactInvoices>("contactinvoices_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("contactinvoices_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, contactleads_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contactleads_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public ContactLeads contactleads_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<ContactLeads>("contactleads_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("contactleads_MailboxTrackingFolders");
				this.SetRelatedEntity<ContactLeads>("contactleads_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("contactleads_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, contactorders_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contactorders_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public ContactOrders contactorders_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<ContactOrders>("contactorders_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("contactorders_MailboxTrackingFolders");
				this.SetRelatedEntity<ContactOrders>("contactorders_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("contactorders_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, contactquotes_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contactquotes_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public ContactQuotes contactquotes_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<ContactQuotes>("contactquotes_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("contactquotes_MailboxTrackingFolders");
				this.SetRelatedEntity<ContactQuotes>("contactquotes_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("contactquotes_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, Contract_MailboxTrackingFolder
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Contract_MailboxTrackingFolder")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Contract Contract_MailboxTrackingFolder
		{
			get
			{
				return this.GetRelatedEntity<Contract>("Contract_MailboxTrackingFolder", null);
			}
			set
			{
				this.OnPropertyChanging("Contract_MailboxTrackingFolder");
				this.SetRelatedEntity<Contract>("Contract_MailboxTrackingFolder", null, value);
				this.OnPropertyChanged("Contract_MailboxTrackingFolder");
			}
		}
		
		/// <summary>
		/// N:1, contractdetail_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contractdetail_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public ContractDetail contractdetail_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<ContractDetail>("contractdetail_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("contractdetail_MailboxTrackingFolders");
				this.SetRelatedEntity<ContractDetail>("contractdetail_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("contractdetail_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, contracttemplate_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contracttemplate_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public ContractTemplate contracttemplate_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<ContractTemplate>("contracttemplate_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("contracttemplate_MailboxTrackingFolders");
				this.SetRelatedEntity<ContractTemplate>("contracttemplate_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("contracttemplate_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, customeropportunityrole_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("customeropportunityrole_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public CustomerOpportunityRole customeropportunityrole_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<CustomerOpportunityRole>("customeropportunityrole_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("customeropportunityrole_MailboxTrackingFolders");
				this.SetRelatedEntity<CustomerOpportunityRole>("customeropportunityrole_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("customeropportunityrole_MailboxTrackingFolders");
			}
		}
		
		/// <summary>
		/// N:1, discount_MailboxTrackingFolders
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("discount_MailboxTrackingFolders")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Discount discount_MailboxTrackingFolders
		{
			get
			{
				return this.GetRelatedEntity<Discount>("discount_MailboxTrackingFolders", null);
			}
			set
			{
				this.OnPropertyChanging("discount_MailboxTrackingFolders");
				this.SetRelatedEntity<Discount>("discount_MailboxTrackingFolders", null, value);
				this.OnPropertyChanged("discount_MailboxTrackingFolders");
			}
		}
	}
}
