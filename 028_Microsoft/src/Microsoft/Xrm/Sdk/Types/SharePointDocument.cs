namespace Microsoft.Xrm.Sdk.Types
{
	/// <summary>
	/// In Microsoft Dynamics CRM for phones and tablets, sharepoint documents
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sharepointdocument")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
	public class SharePointDocument : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public SharePointDocument() : 
				base(EntityLogicalName)
		{
		}
		
		public const string EntityLogicalName = "sharepointdocument";
		
		public const int EntityTypeCode = 9507;

		#region Attributes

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

		[AttributeLogicalNameAttribute("absoluteurl")]
		public string AbsoluteUrl
		{
			get
			{
				return this.GetAttributeValue<string>("absoluteurl");
			}
		}

		[AttributeLogicalNameAttribute("appcreatedby")]
		public string AppCreatedBy
		{
			get
			{
				return this.GetAttributeValue<string>("appcreatedby");
			}
		}

		[AttributeLogicalNameAttribute("appmodifiedby")]
		public string AppModifiedBy
		{
			get
			{
				return this.GetAttributeValue<string>("appmodifiedby");
			}
		}

		[AttributeLogicalNameAttribute("author")]
		public string Author
		{
			get
			{
				return this.GetAttributeValue<string>("author");
			}
			set
			{
				this.OnPropertyChanging("Author");
				this.SetAttributeValue("author", value);
				this.OnPropertyChanged("Author");
			}
		}
		
		[AttributeLogicalNameAttribute("businessunitid")]
		public Microsoft.Xrm.Sdk.EntityReference BusinessUnitId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("businessunitid");
			}
			set
			{
				this.OnPropertyChanging("BusinessUnitId");
				this.SetAttributeValue("businessunitid", value);
				this.OnPropertyChanged("BusinessUnitId");
			}
		}

		[AttributeLogicalNameAttribute("checkedoutto")]
		public string CheckedOutTo
		{
			get
			{
				return this.GetAttributeValue<string>("checkedoutto");
			}
		}

		[AttributeLogicalNameAttribute("checkincomment")]
		public string CheckInComment
		{
			get
			{
				return this.GetAttributeValue<string>("checkincomment");
			}
		}

		[AttributeLogicalNameAttribute("childfoldercount")]
		public System.Nullable<int> ChildFolderCount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("childfoldercount");
			}
		}

		[AttributeLogicalNameAttribute("childitemcount")]
		public System.Nullable<int> ChildItemCount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("childitemcount");
			}
		}

		[AttributeLogicalNameAttribute("contenttype")]
		public string ContentType
		{
			get
			{
				return this.GetAttributeValue<string>("contenttype");
			}
		}

		[AttributeLogicalNameAttribute("contenttypeid")]
		public System.Nullable<int> ContentTypeId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("contenttypeid");
			}
		}

		[AttributeLogicalNameAttribute("copysource")]
		public string CopySource
		{
			get
			{
				return this.GetAttributeValue<string>("copysource");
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
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
			}
		}

		/// <summary>
		/// Shows the date and time when the record was created. The date and time are displayed in the time zone selected in Microsoft Dynamics 365.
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
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}

		/// <summary>
		/// Unique identifier for entity instances
		/// </summary>
		[AttributeLogicalNameAttribute("documentid")]
		public System.Nullable<int> DocumentId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("documentid");
			}
		}

		[AttributeLogicalNameAttribute("documentlocationtype")]
		public Microsoft.Xrm.Sdk.OptionSetValue DocumentLocationType
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("documentlocationtype");
			}
		}

		[AttributeLogicalNameAttribute("edit")]
		public string Edit
		{
			get
			{
				return this.GetAttributeValue<string>("edit");
			}
		}

		/// <summary>
		/// Shows the URL address of File.
		/// </summary>
		[AttributeLogicalNameAttribute("editurl")]
		public string EditUrl
		{
			get
			{
				return this.GetAttributeValue<string>("editurl");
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

		[AttributeLogicalNameAttribute("filesize")]
		public System.Nullable<int> FileSize
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("filesize");
			}
		}

		[AttributeLogicalNameAttribute("filetype")]
		public string FileType
		{
			get
			{
				return this.GetAttributeValue<string>("filetype");
			}
		}

		[AttributeLogicalNameAttribute("fullname")]
		public string FullName
		{
			get
			{
				return this.GetAttributeValue<string>("fullname");
			}
		}

		[AttributeLogicalNameAttribute("iconclassname")]
		public string IconClassName
		{
			get
			{
				return this.GetAttributeValue<string>("iconclassname");
			}
		}

		[AttributeLogicalNameAttribute("ischeckedout")]
		public System.Nullable<bool> IsCheckedOut
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("ischeckedout");
			}
		}

		[AttributeLogicalNameAttribute("isfolder")]
		public System.Nullable<bool> IsFolder
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isfolder");
			}
		}

		[AttributeLogicalNameAttribute("isrecursivefetch")]
		public System.Nullable<bool> IsRecursiveFetch
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("isrecursivefetch");
			}
		}

		[AttributeLogicalNameAttribute("locationid")]
		public string LocationId
		{
			get
			{
				return this.GetAttributeValue<string>("locationid");
			}
		}

		[AttributeLogicalNameAttribute("locationname")]
		public string LocationName
		{
			get
			{
				return this.GetAttributeValue<string>("locationname");
			}
		}

		[AttributeLogicalNameAttribute("modified")]
		public System.Nullable<System.DateTime> Modified
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modified");
			}
		}

		/// <summary>
		/// Shows who last updated the record.
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Sdk.EntityReference ModifiedBy
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
			}
		}

		/// <summary>
		/// Shows the date and time when the record was last updated. The date and time are displayed in the time zone selected in Microsoft Dynamics 365.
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
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}

		/// <summary>
		/// Unique identifier of the organization associated with the entity.
		/// </summary>
		[AttributeLogicalNameAttribute("organizationid")]
		public Microsoft.Xrm.Sdk.EntityReference OrganizationId
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("organizationid");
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
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}

		/// <summary>
		/// URL used to read the current document.
		/// </summary>
		[AttributeLogicalNameAttribute("readurl")]
		public string ReadUrl
		{
			get
			{
				return this.GetAttributeValue<string>("readurl");
			}
		}

		/// <summary>
		/// Unique identifier of the object with which the record is associated.
		/// </summary>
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

		[AttributeLogicalNameAttribute("relativelocation")]
		public string RelativeLocation
		{
			get
			{
				return this.GetAttributeValue<string>("relativelocation");
			}
		}

		[AttributeLogicalNameAttribute("servicetype")]
		public Microsoft.Xrm.Sdk.OptionSetValue ServiceType
		{
			get
			{
				return this.GetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("servicetype");
			}
			set
			{
				this.OnPropertyChanging("ServiceType");
				this.SetAttributeValue("servicetype", value);
				this.OnPropertyChanged("ServiceType");
			}
		}

		[AttributeLogicalNameAttribute("sharepointcreatedon")]
		public System.Nullable<System.DateTime> SharePointCreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("sharepointcreatedon");
			}
		}

		/// <summary>
		/// Unique identifier for entity instances
		/// </summary>
		[AttributeLogicalNameAttribute("sharepointdocumentid")]
		public System.Nullable<System.Guid> SharePointDocumentId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("sharepointdocumentid");
			}
			set
			{
				this.OnPropertyChanging("SharePointDocumentId");
				this.SetAttributeValue("sharepointdocumentid", value);
				if (value.HasValue)
				{
					base.Id = value.Value;
				}
				else
				{
					base.Id = System.Guid.Empty;
				}
				this.OnPropertyChanged("SharePointDocumentId");
			}
		}
		
		[AttributeLogicalNameAttribute("sharepointdocumentid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.SharePointDocumentId = value;
			}
		}

		[AttributeLogicalNameAttribute("sharepointmodifiedby")]
		public string SharePointModifiedBy
		{
			get
			{
				return this.GetAttributeValue<string>("sharepointmodifiedby");
			}
		}

		[AttributeLogicalNameAttribute("title")]
		public string Title
		{
			get
			{
				return this.GetAttributeValue<string>("title");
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
		}

		[AttributeLogicalNameAttribute("version")]
		public string Version
		{
			get
			{
				return this.GetAttributeValue<string>("version");
			}
		}

		#endregion

		#region Relationships

		[RelationshipSchemaNameAttribute("SharePointDocument_Annotation")]
		public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.Annotation> SharePointDocument_Annotation
		{
			get
			{
				return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("SharePointDocument_Annotation", null);
			}
			set
			{
				this.OnPropertyChanging("SharePointDocument_Annotation");
				this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.Annotation>("SharePointDocument_Annotation", null, value);
				this.OnPropertyChanged("SharePointDocument_Annotation");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Account_SharepointDocument")]
		public Microsoft.Xrm.Sdk.Types.Account Account_SharepointDocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_SharepointDocument", null);
			}
			set
			{
				this.OnPropertyChanging("Account_SharepointDocument");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Account>("Account_SharepointDocument", null, value);
				this.OnPropertyChanged("Account_SharepointDocument");
			}
		}
		
		/// <summary>
		/// N:1, business_unit_sharepointdocument
		/// </summary>
		[AttributeLogicalNameAttribute("owningbusinessunit")]
		[RelationshipSchemaNameAttribute("business_unit_sharepointdocument")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit business_unit_sharepointdocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_sharepointdocument", null);
			}
		}
		
		/// <summary>
		/// N:1, business_unit_sharepointdocument2
		/// </summary>
		[AttributeLogicalNameAttribute("businessunitid")]
		[RelationshipSchemaNameAttribute("business_unit_sharepointdocument2")]
		public Microsoft.Xrm.Sdk.Types.BusinessUnit business_unit_sharepointdocument2
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_sharepointdocument2", null);
			}
			set
			{
				this.OnPropertyChanging("business_unit_sharepointdocument2");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.BusinessUnit>("business_unit_sharepointdocument2", null, value);
				this.OnPropertyChanged("business_unit_sharepointdocument2");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("KbArticle_SharepointDocument")]
		public Microsoft.Xrm.Sdk.Types.KbArticle KbArticle_SharepointDocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticle>("KbArticle_SharepointDocument", null);
			}
			set
			{
				this.OnPropertyChanging("KbArticle_SharepointDocument");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KbArticle>("KbArticle_SharepointDocument", null, value);
				this.OnPropertyChanged("KbArticle_SharepointDocument");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("knowledgearticle_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.KnowledgeArticle knowledgearticle_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("knowledgearticle_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.KnowledgeArticle>("knowledgearticle_SharePointDocuments", null, value);
				this.OnPropertyChanged("knowledgearticle_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Lead_SharepointDocument")]
		public Microsoft.Xrm.Sdk.Types.Lead Lead_SharepointDocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_SharepointDocument", null);
			}
			set
			{
				this.OnPropertyChanging("Lead_SharepointDocument");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Lead>("Lead_SharepointDocument", null, value);
				this.OnPropertyChanged("Lead_SharepointDocument");
			}
		}
		
		/// <summary>
		/// N:1, lk_sharepointdocumentbase_createdby
		/// </summary>
		[AttributeLogicalNameAttribute("createdby")]
		[RelationshipSchemaNameAttribute("lk_sharepointdocumentbase_createdby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_sharepointdocumentbase_createdby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_sharepointdocumentbase_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_sharepointdocumentbase_createdonbehalfby
		/// </summary>
		[AttributeLogicalNameAttribute("createdonbehalfby")]
		[RelationshipSchemaNameAttribute("lk_sharepointdocumentbase_createdonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_sharepointdocumentbase_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_sharepointdocumentbase_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_sharepointdocumentbase_modifiedby
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedby")]
		[RelationshipSchemaNameAttribute("lk_sharepointdocumentbase_modifiedby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_sharepointdocumentbase_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_sharepointdocumentbase_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_sharepointdocumentbase_modifiedonbehalfby
		/// </summary>
		[AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[RelationshipSchemaNameAttribute("lk_sharepointdocumentbase_modifiedonbehalfby")]
		public Microsoft.Xrm.Sdk.Types.SystemUser lk_sharepointdocumentbase_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SystemUser>("lk_sharepointdocumentbase_modifiedonbehalfby", null);
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreement_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreement_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_agreement_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingdate_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingdate_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingdate_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementbookingsetup_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementbookingsetup_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_agreementbookingsetup_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoicedate_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicedate_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicedate_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_agreementinvoicesetup_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_agreementinvoicesetup_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_agreementinvoicesetup_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_bookingtimestamp_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_bookingtimestamp_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_bookingtimestamp_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_expense_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_expense_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_expense_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_incidenttypeproduct_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_incidenttypeproduct_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_incidenttypeproduct_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustment_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustment_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustment_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventoryadjustmentproduct_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventoryadjustmentproduct_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_inventoryadjustmentproduct_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_inventorytransfer_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_inventorytransfer_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_inventorytransfer_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_project_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_project msdyn_project_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_project_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_project_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorder_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorder_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_purchaseorder_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderproduct_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderproduct_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderproduct_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_purchaseorderreceipt_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_purchaseorderreceipt_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_purchaseorderreceipt_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_resourceterritory_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_resourceterritory_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_resourceterritory_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rma_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rma_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_rma_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rmareceipt_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rmareceipt_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_rmareceipt_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_rtv_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_rtv_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_rtv_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroup_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroup_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_timegroup_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_timegroupdetail_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_timegroupdetail_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_timegroupdetail_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_warehouse_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_warehouse_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_warehouse_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorder_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorder_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_workorder_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderincident_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderincident_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_workorderincident_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderproduct_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderproduct_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_workorderproduct_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservice_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservice_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_workorderservice_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("msdyn_workorderservicetask_SharePointDocuments")]
		public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_SharePointDocuments
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_SharePointDocuments", null);
			}
			set
			{
				this.OnPropertyChanging("msdyn_workorderservicetask_SharePointDocuments");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_SharePointDocuments", null, value);
				this.OnPropertyChanged("msdyn_workorderservicetask_SharePointDocuments");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Opportunity_SharepointDocument")]
		public Microsoft.Xrm.Sdk.Types.Opportunity Opportunity_SharepointDocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_SharepointDocument", null);
			}
			set
			{
				this.OnPropertyChanging("Opportunity_SharepointDocument");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Opportunity>("Opportunity_SharepointDocument", null, value);
				this.OnPropertyChanged("Opportunity_SharepointDocument");
			}
		}
		
		/// <summary>
		/// N:1, organization_sharepointdocument
		/// </summary>
		[AttributeLogicalNameAttribute("organizationid")]
		[RelationshipSchemaNameAttribute("organization_sharepointdocument")]
		public Microsoft.Xrm.Sdk.Types.Organization organization_sharepointdocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Organization>("organization_sharepointdocument", null);
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Product_SharepointDocument")]
		public Microsoft.Xrm.Sdk.Types.Product Product_SharepointDocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Product>("Product_SharepointDocument", null);
			}
			set
			{
				this.OnPropertyChanging("Product_SharepointDocument");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Product>("Product_SharepointDocument", null, value);
				this.OnPropertyChanged("Product_SharepointDocument");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("Quote_SharepointDocument")]
		public Microsoft.Xrm.Sdk.Types.Quote Quote_SharepointDocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_SharepointDocument", null);
			}
			set
			{
				this.OnPropertyChanging("Quote_SharepointDocument");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.Quote>("Quote_SharepointDocument", null, value);
				this.OnPropertyChanged("Quote_SharepointDocument");
			}
		}
		
		[AttributeLogicalNameAttribute("regardingobjectid")]
		[RelationshipSchemaNameAttribute("SalesLiterature_SharepointDocument")]
		public Microsoft.Xrm.Sdk.Types.SalesLiterature SalesLiterature_SharepointDocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiterature>("SalesLiterature_SharepointDocument", null);
			}
			set
			{
				this.OnPropertyChanging("SalesLiterature_SharepointDocument");
				this.SetRelatedEntity<Microsoft.Xrm.Sdk.Types.SalesLiterature>("SalesLiterature_SharepointDocument", null, value);
				this.OnPropertyChanged("SalesLiterature_SharepointDocument");
			}
		}
		
		/// <summary>
		/// N:1, TransactionCurrency_SharePointDocument
		/// </summary>
		[AttributeLogicalNameAttribute("transactioncurrencyid")]
		[RelationshipSchemaNameAttribute("TransactionCurrency_SharePointDocument")]
		public Microsoft.Xrm.Sdk.Types.TransactionCurrency TransactionCurrency_SharePointDocument
		{
			get
			{
				return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.TransactionCurrency>("TransactionCurrency_SharePointDocument", null);
			}
		}

		#endregion
	}
}
