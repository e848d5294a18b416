namespace Microsoft.Xrm.Sdk.Types
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    [System.Runtime.Serialization.DataContractAttribute()]
    [Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bulkdeletefailure")]
    public class BulkDeleteFailure : Entity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public BulkDeleteFailure() : 
                base(EntityLogicalName)
        {
        }

        public const string EntityLogicalName = "bulkdeletefailure";
        
        public const int EntityTypeCode = 4425;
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
        
        [AttributeLogicalNameAttribute("asyncoperationid")]
        public Microsoft.Xrm.Sdk.EntityReference AsyncOperationId
        {
            get
            {
                return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("asyncoperationid");
            }
        }
        
        [AttributeLogicalNameAttribute("bulkdeletefailureid")]
        public System.Nullable<System.Guid> BulkDeleteFailureId
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("bulkdeletefailureid");
            }
        }
        
        [AttributeLogicalNameAttribute("bulkdeletefailureid")]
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
        
        [AttributeLogicalNameAttribute("bulkdeleteoperationid")]
        public Microsoft.Xrm.Sdk.EntityReference BulkDeleteOperationId
        {
            get
            {
                return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("bulkdeleteoperationid");
            }
        }
        
        [AttributeLogicalNameAttribute("errordescription")]
        public string ErrorDescription
        {
            get
            {
                return this.GetAttributeValue<string>("errordescription");
            }
        }
        
        [AttributeLogicalNameAttribute("errornumber")]
        public System.Nullable<int> ErrorNumber
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<int>>("errornumber");
            }
        }
        
        [AttributeLogicalNameAttribute("orderedqueryindex")]
        public System.Nullable<int> OrderedQueryIndex
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<int>>("orderedqueryindex");
            }
        }
        
        [AttributeLogicalNameAttribute("ownerid")]
        public Microsoft.Xrm.Sdk.EntityReference OwnerId
        {
            get
            {
                return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid");
            }
        }
        
        [AttributeLogicalNameAttribute("owningbusinessunit")]
        public System.Nullable<System.Guid> OwningBusinessUnit
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("owningbusinessunit");
            }
        }
        
        [AttributeLogicalNameAttribute("owninguser")]
        public System.Nullable<System.Guid> OwningUser
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("owninguser");
            }
        }
        
        [AttributeLogicalNameAttribute("regardingobjectid")]
        public Microsoft.Xrm.Sdk.EntityReference RegardingObjectId
        {
            get
            {
                return this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("regardingobjectid");
            }
        }
        
        [RelationshipSchemaNameAttribute("userentityinstancedata_bulkdeletefailure")]
        public System.Collections.Generic.IEnumerable<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData> userentityinstancedata_bulkdeletefailure
        {
            get
            {
                return this.GetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_bulkdeletefailure", null);
            }
            set
            {
                this.OnPropertyChanging("userentityinstancedata_bulkdeletefailure");
                this.SetRelatedEntities<Microsoft.Xrm.Sdk.Types.UserEntityInstanceData>("userentityinstancedata_bulkdeletefailure", null, value);
                this.OnPropertyChanged("userentityinstancedata_bulkdeletefailure");
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Account_BulkDeleteFailures")]
        public Account Account_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Account>("Account_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("accountleads_BulkDeleteFailures")]
        public AccountLeads accountleads_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<AccountLeads>("accountleads_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ActivityMimeAttachment_BulkDeleteFailures")]
        public ActivityMimeAttachment ActivityMimeAttachment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ActivityMimeAttachment>("ActivityMimeAttachment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ActivityPointer_BulkDeleteFailures")]
        public ActivityPointer ActivityPointer_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ActivityPointer>("ActivityPointer_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Annotation_BulkDeleteFailures")]
        public Annotation Annotation_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Annotation>("Annotation_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("AnnualFiscalCalendar_BulkDeleteFailures")]
        public AnnualFiscalCalendar AnnualFiscalCalendar_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<AnnualFiscalCalendar>("AnnualFiscalCalendar_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Appointment_BulkDeleteFailures")]
        public Appointment Appointment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Appointment>("Appointment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("AttributeMap_BulkDeleteFailures")]
        public AttributeMap AttributeMap_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<AttributeMap>("AttributeMap_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresource_BulkDeleteFailures")]
        public BookableResource bookableresource_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookableResource>("bookableresource_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcebooking_BulkDeleteFailures")]
        public BookableResourceBooking bookableresourcebooking_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookableResourceBooking>("bookableresourcebooking_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcebookingexchangesyncidmapping_BulkDeleteFailures")]
        public BookableResourceBookingExchangeSyncIdMapping bookableresourcebookingexchangesyncidmapping_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookableResourceBookingExchangeSyncIdMapping>("bookableresourcebookingexchangesyncidmapping_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcebookingheader_BulkDeleteFailures")]
        public BookableResourceBookingHeader bookableresourcebookingheader_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookableResourceBookingHeader>("bookableresourcebookingheader_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcecategory_BulkDeleteFailures")]
        public BookableResourceCategory bookableresourcecategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookableResourceCategory>("bookableresourcecategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcecategoryassn_BulkDeleteFailures")]
        public BookableResourceCategoryAssn bookableresourcecategoryassn_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookableResourceCategoryAssn>("bookableresourcecategoryassn_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcecharacteristic_BulkDeleteFailures")]
        public BookableResourceCharacteristic bookableresourcecharacteristic_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookableResourceCharacteristic>("bookableresourcecharacteristic_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcegroup_BulkDeleteFailures")]
        public BookableResourceGroup bookableresourcegroup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookableResourceGroup>("bookableresourcegroup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookingstatus_BulkDeleteFailures")]
        public BookingStatus bookingstatus_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BookingStatus>("bookingstatus_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("bulkdeleteoperationid")]
        [RelationshipSchemaName("BulkDeleteOperation_BulkDeleteFailure")]
        public BulkDeleteOperation BulkDeleteOperation_BulkDeleteFailure
        {
            get
            {
                return this.GetRelatedEntity<BulkDeleteOperation>("BulkDeleteOperation_BulkDeleteFailure", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("BulkOperation_BulkDeleteFailures")]
        public BulkOperation BulkOperation_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BulkOperation>("BulkOperation_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("BulkOperationLog_BulkDeleteFailures")]
        public BulkOperationLog BulkOperationLog_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BulkOperationLog>("BulkOperationLog_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("BusinessUnit_BulkDeleteFailures")]
        public BusinessUnit BusinessUnit_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BusinessUnit>("BusinessUnit_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("BusinessUnitNewsArticle_BulkDeleteFailures")]
        public BusinessUnitNewsArticle BusinessUnitNewsArticle_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<BusinessUnitNewsArticle>("BusinessUnitNewsArticle_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Calendar_BulkDeleteFailures")]
        public Calendar Calendar_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Calendar>("Calendar_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Campaign_BulkDeleteFailures")]
        public Campaign Campaign_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Campaign>("Campaign_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("CampaignActivity_BulkDeleteFailures")]
        public CampaignActivity CampaignActivity_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CampaignActivity>("CampaignActivity_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("campaignactivityitem_BulkDeleteFailures")]
        public CampaignActivityItem campaignactivityitem_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CampaignActivityItem>("campaignactivityitem_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("campaignitem_BulkDeleteFailures")]
        public CampaignItem campaignitem_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CampaignItem>("campaignitem_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("CampaignResponse_BulkDeleteFailures")]
        public CampaignResponse CampaignResponse_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CampaignResponse>("CampaignResponse_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("channelaccessprofile_BulkDeleteFailures")]
        public ChannelAccessProfile channelaccessprofile_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ChannelAccessProfile>("channelaccessprofile_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("characteristic_BulkDeleteFailures")]
        public Characteristic characteristic_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Characteristic>("characteristic_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("commitment_BulkDeleteFailures")]
        public Commitment commitment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Commitment>("commitment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Competitor_BulkDeleteFailures")]
        public Competitor Competitor_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Competitor>("Competitor_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("competitorproduct_BulkDeleteFailures")]
        public CompetitorProduct competitorproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CompetitorProduct>("competitorproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("competitorsalesliterature_BulkDeleteFailures")]
        public CompetitorSalesLiterature competitorsalesliterature_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CompetitorSalesLiterature>("competitorsalesliterature_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ConstraintBasedGroup_BulkDeleteFailures")]
        public ConstraintBasedGroup ConstraintBasedGroup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ConstraintBasedGroup>("ConstraintBasedGroup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Contact_BulkDeleteFailures")]
        public Contact Contact_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Contact>("Contact_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("contactinvoices_BulkDeleteFailures")]
        public ContactInvoices contactinvoices_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ContactInvoices>("contactinvoices_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("contactleads_BulkDeleteFailures")]
        public ContactLeads contactleads_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ContactLeads>("contactleads_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("contactorders_BulkDeleteFailures")]
        public ContactOrders contactorders_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ContactOrders>("contactorders_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("contactquotes_BulkDeleteFailures")]
        public ContactQuotes contactquotes_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ContactQuotes>("contactquotes_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Contract_BulkDeleteFailures")]
        public Contract Contract_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Contract>("Contract_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ContractDetail_BulkDeleteFailures")]
        public ContractDetail ContractDetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ContractDetail>("ContractDetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ContractTemplate_BulkDeleteFailures")]
        public ContractTemplate ContractTemplate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ContractTemplate>("ContractTemplate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("CustomerAddress_BulkDeleteFailures")]
        public CustomerAddress CustomerAddress_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CustomerAddress>("CustomerAddress_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("CustomerOpportunityRole_BulkDeleteFailures")]
        public CustomerOpportunityRole CustomerOpportunityRole_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CustomerOpportunityRole>("CustomerOpportunityRole_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("CustomerRelationship_BulkDeleteFailures")]
        public CustomerRelationship CustomerRelationship_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<CustomerRelationship>("CustomerRelationship_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Discount_BulkDeleteFailures")]
        public Discount Discount_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Discount>("Discount_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("DiscountType_BulkDeleteFailures")]
        public DiscountType DiscountType_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<DiscountType>("DiscountType_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("DisplayString_BulkDeleteFailures")]
        public DisplayString DisplayString_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<DisplayString>("DisplayString_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("dynamicproperty_BulkDeleteFailures")]
        public DynamicProperty dynamicproperty_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<DynamicProperty>("dynamicproperty_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("dynamicpropertyassociation_BulkDeleteFailures")]
        public DynamicPropertyAssociation dynamicpropertyassociation_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<DynamicPropertyAssociation>("dynamicpropertyassociation_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("dynamicpropertyinstance_BulkDeleteFailures")]
        public DynamicPropertyInstance dynamicpropertyinstance_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<DynamicPropertyInstance>("dynamicpropertyinstance_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("dynamicpropertyoptionsetitem_BulkDeleteFailures")]
        public DynamicPropertyOptionSetItem dynamicpropertyoptionsetitem_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<DynamicPropertyOptionSetItem>("dynamicpropertyoptionsetitem_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Email_BulkDeleteFailures")]
        public Email Email_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Email>("Email_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("emailserverprofile_bulkdeletefailures")]
        public EmailServerProfile emailserverprofile_bulkdeletefailures
        {
            get
            {
                return this.GetRelatedEntity<EmailServerProfile>("emailserverprofile_bulkdeletefailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlement_BulkDeleteFailures")]
        public Entitlement entitlement_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Entitlement>("entitlement_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlementchannel_BulkDeleteFailures")]
        public EntitlementChannel entitlementchannel_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<EntitlementChannel>("entitlementchannel_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlementcontacts_BulkDeleteFailures")]
        public EntitlementContacts entitlementcontacts_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<EntitlementContacts>("entitlementcontacts_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlementproducts_BulkDeleteFailures")]
        public EntitlementProducts entitlementproducts_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<EntitlementProducts>("entitlementproducts_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlementtemplate_BulkDeleteFailures")]
        public EntitlementTemplate entitlementtemplate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<EntitlementTemplate>("entitlementtemplate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlementtemplatechannel_BulkDeleteFailures")]
        public EntitlementTemplateChannel entitlementtemplatechannel_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<EntitlementTemplateChannel>("entitlementtemplatechannel_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlementtemplateproducts_BulkDeleteFailures")]
        public EntitlementTemplateProducts entitlementtemplateproducts_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<EntitlementTemplateProducts>("entitlementtemplateproducts_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("EntityMap_BulkDeleteFailures")]
        public EntityMap EntityMap_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<EntityMap>("EntityMap_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Equipment_BulkDeleteFailures")]
        public Equipment Equipment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Equipment>("Equipment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("externalparty_BulkDeleteFailures")]
        public ExternalParty externalparty_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ExternalParty>("externalparty_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("externalpartyitem_BulkDeleteFailures")]
        public ExternalPartyItem externalpartyitem_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ExternalPartyItem>("externalpartyitem_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Fax_BulkDeleteFailures")]
        public Fax Fax_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Fax>("Fax_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("FixedMonthlyFiscalCalendar_BulkDeleteFailures")]
        public FixedMonthlyFiscalCalendar FixedMonthlyFiscalCalendar_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<FixedMonthlyFiscalCalendar>("FixedMonthlyFiscalCalendar_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Import_BulkDeleteFailures")]
        public Import Import_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Import>("Import_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ImportFile_BulkDeleteFailures")]
        public ImportFile ImportFile_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ImportFile>("ImportFile_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ImportLog_BulkDeleteFailures")]
        public ImportLog ImportLog_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ImportLog>("ImportLog_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ImportMap_BulkDeleteFailures")]
        public ImportMap ImportMap_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ImportMap>("ImportMap_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Incident_BulkDeleteFailures")]
        public Incident Incident_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Incident>("Incident_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("incidentknowledgebaserecord_BulkDeleteFailures")]
        public IncidentKnowledgeBaseRecord incidentknowledgebaserecord_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<IncidentKnowledgeBaseRecord>("incidentknowledgebaserecord_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("IncidentResolution_BulkDeleteFailures")]
        public IncidentResolution IncidentResolution_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<IncidentResolution>("IncidentResolution_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Invoice_BulkDeleteFailures")]
        public Invoice Invoice_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Invoice>("Invoice_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("InvoiceDetail_BulkDeleteFailures")]
        public InvoiceDetail InvoiceDetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<InvoiceDetail>("InvoiceDetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("IsvConfig_BulkDeleteFailures")]
        public IsvConfig IsvConfig_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<IsvConfig>("IsvConfig_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("KbArticle_BulkDeleteFailures")]
        public KbArticle KbArticle_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<KbArticle>("KbArticle_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("KbArticleComment_BulkDeleteFailures")]
        public KbArticleComment KbArticleComment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<KbArticleComment>("KbArticleComment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("KbArticleTemplate_BulkDeleteFailures")]
        public KbArticleTemplate KbArticleTemplate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<KbArticleTemplate>("KbArticleTemplate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("knowledgearticle_BulkDeleteFailures")]
        public KnowledgeArticle knowledgearticle_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<KnowledgeArticle>("knowledgearticle_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("knowledgearticleincident_BulkDeleteFailures")]
        public KnowledgeArticleIncident knowledgearticleincident_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<KnowledgeArticleIncident>("knowledgearticleincident_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("KnowledgeBaseRecord_BulkDeleteFailures")]
        public KnowledgeBaseRecord KnowledgeBaseRecord_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<KnowledgeBaseRecord>("KnowledgeBaseRecord_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Lead_BulkDeleteFailures")]
        public Lead Lead_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Lead>("Lead_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("leadaddress_BulkDeleteFailures")]
        public LeadAddress leadaddress_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<LeadAddress>("leadaddress_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("leadcompetitors_BulkDeleteFailures")]
        public LeadCompetitors leadcompetitors_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<LeadCompetitors>("leadcompetitors_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("leadproduct_BulkDeleteFailures")]
        public LeadProduct leadproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<LeadProduct>("leadproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("leadtoopportunitysalesprocess_BulkDeleteFailures")]
        public LeadToOpportunitySalesProcess leadtoopportunitysalesprocess_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<LeadToOpportunitySalesProcess>("leadtoopportunitysalesprocess_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Letter_BulkDeleteFailures")]
        public Letter Letter_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Letter>("Letter_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("List_BulkDeleteFailures")]
        public List List_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<List>("List_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("listmember_BulkDeleteFailures")]
        public ListMember listmember_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ListMember>("listmember_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("MonthlyFiscalCalendar_BulkDeleteFailures")]
        public MonthlyFiscalCalendar MonthlyFiscalCalendar_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<MonthlyFiscalCalendar>("MonthlyFiscalCalendar_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_accountpricelist_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist msdyn_accountpricelist_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_accountpricelist>("msdyn_accountpricelist_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_actual_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_actual msdyn_actual_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_actual>("msdyn_actual_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreement_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreement msdyn_agreement_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreement>("msdyn_agreement_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingdate_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate msdyn_agreementbookingdate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingdate>("msdyn_agreementbookingdate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingincident_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident msdyn_agreementbookingincident_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingincident>("msdyn_agreementbookingincident_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct msdyn_agreementbookingproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingservice_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice msdyn_agreementbookingservice_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservice>("msdyn_agreementbookingservice_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingservicetask_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingsetup_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup msdyn_agreementbookingsetup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementinvoicedate_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate msdyn_agreementinvoicedate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementinvoiceproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementinvoicesetup_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementsubstatus_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus msdyn_agreementsubstatus_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_agreementsubstatus>("msdyn_agreementsubstatus_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_approval_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_approval msdyn_approval_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_approval>("msdyn_approval_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_batchjob_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_batchjob msdyn_batchjob_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_batchjob>("msdyn_batchjob_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingalert_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingalert msdyn_bookingalert_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalert>("msdyn_bookingalert_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingalertstatus_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus msdyn_bookingalertstatus_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingalertstatus>("msdyn_bookingalertstatus_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingchange_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingchange msdyn_bookingchange_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingchange>("msdyn_bookingchange_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingjournal_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal msdyn_bookingjournal_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingjournal>("msdyn_bookingjournal_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingrule_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingrule msdyn_bookingrule_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingrule>("msdyn_bookingrule_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingsetupmetadata_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata msdyn_bookingsetupmetadata_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingsetupmetadata>("msdyn_bookingsetupmetadata_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingtimestamp_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp msdyn_bookingtimestamp_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bookingtimestamp>("msdyn_bookingtimestamp_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799 msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_2c5fe86acc8b414b8322ae571000c799>("msdyn_bpf_2c5fe86acc8b414b8322ae571000c799_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b>("msdyn_bpf_477c16f59170487b8b4dc895c5dcd09b_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82 msdyn_bpf_665e73aa18c247d886bfc50499c73b82_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_665e73aa18c247d886bfc50499c73b82>("msdyn_bpf_665e73aa18c247d886bfc50499c73b82_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bpf_989e9b1857e24af18787d5143b67523b_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b msdyn_bpf_989e9b1857e24af18787d5143b67523b_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_989e9b1857e24af18787d5143b67523b>("msdyn_bpf_989e9b1857e24af18787d5143b67523b_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3 msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3>("msdyn_bpf_baa0a411a239410cb8bded8b5fdd88e3_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39 msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39>("msdyn_bpf_d3d97bac8c294105840e99e37a9d1c39_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d>("msdyn_bpf_d8f9dc7f099f44db9d641dd81fbd470d_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_characteristicreqforteammember_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_clientextension_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_clientextension msdyn_clientextension_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_clientextension>("msdyn_clientextension_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_configuration_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_Configuration msdyn_configuration_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_Configuration>("msdyn_configuration_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_contactpricelist_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist msdyn_contactpricelist_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contactpricelist>("msdyn_contactpricelist_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_contractlineinvoiceschedule_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule msdyn_contractlineinvoiceschedule_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlineinvoiceschedule>("msdyn_contractlineinvoiceschedule_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_contractlinescheduleofvalue_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue msdyn_contractlinescheduleofvalue_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_contractlinescheduleofvalue>("msdyn_contractlinescheduleofvalue_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_customerasset_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_customerasset msdyn_customerasset_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_customerasset>("msdyn_customerasset_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_dataexport_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_dataexport msdyn_dataexport_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_dataexport>("msdyn_dataexport_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_delegation_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_delegation msdyn_delegation_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_delegation>("msdyn_delegation_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_estimate_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_estimate msdyn_estimate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimate>("msdyn_estimate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_estimateline_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_estimateline msdyn_estimateline_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_estimateline>("msdyn_estimateline_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_expense_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expense msdyn_expense_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expense>("msdyn_expense_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_expensecategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expensecategory msdyn_expensecategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensecategory>("msdyn_expensecategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_expensereceipt_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt msdyn_expensereceipt_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_expensereceipt>("msdyn_expensereceipt_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_fact_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fact msdyn_fact_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fact>("msdyn_fact_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_fieldcomputation_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation msdyn_fieldcomputation_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldcomputation>("msdyn_fieldcomputation_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_fieldservicepricelistitem_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem msdyn_fieldservicepricelistitem_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicepricelistitem>("msdyn_fieldservicepricelistitem_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_fieldservicesetting_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting msdyn_fieldservicesetting_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesetting>("msdyn_fieldservicesetting_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_fieldservicesystemjob_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob msdyn_fieldservicesystemjob_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_fieldservicesystemjob>("msdyn_fieldservicesystemjob_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_findworkevent_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_findworkevent msdyn_findworkevent_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_findworkevent>("msdyn_findworkevent_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_incidenttype_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttype msdyn_incidenttype_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttype>("msdyn_incidenttype_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_incidenttypecharacteristic_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_incidenttypeproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct msdyn_incidenttypeproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_incidenttypeservice_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice msdyn_incidenttypeservice_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservice>("msdyn_incidenttypeservice_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_incidenttypeservicetask_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask msdyn_incidenttypeservicetask_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_incidenttypeservicetask>("msdyn_incidenttypeservicetask_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_integrationjob_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_integrationjob msdyn_integrationjob_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjob>("msdyn_integrationjob_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_integrationjobdetail_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail msdyn_integrationjobdetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_integrationjobdetail>("msdyn_integrationjobdetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_inventoryadjustment_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment msdyn_inventoryadjustment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustment>("msdyn_inventoryadjustment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_inventoryadjustmentproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_inventoryjournal_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal msdyn_inventoryjournal_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventoryjournal>("msdyn_inventoryjournal_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_inventorytransfer_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer msdyn_inventorytransfer_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_inventorytransfer>("msdyn_inventorytransfer_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_invoicefrequency_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency msdyn_invoicefrequency_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequency>("msdyn_invoicefrequency_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_invoicefrequencydetail_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail msdyn_invoicefrequencydetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicefrequencydetail>("msdyn_invoicefrequencydetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_invoicelinetransaction_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction msdyn_invoicelinetransaction_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_iotalert_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotalert msdyn_iotalert_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotalert>("msdyn_iotalert_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_iotdevice_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotdevice msdyn_iotdevice_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevice>("msdyn_iotdevice_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_iotdevicecategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory msdyn_iotdevicecategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecategory>("msdyn_iotdevicecategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_iotdevicecommand_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand msdyn_iotdevicecommand_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdevicecommand>("msdyn_iotdevicecommand_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_iotdeviceregistrationhistory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_journal_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_journal msdyn_journal_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journal>("msdyn_journal_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_journalline_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_journalline msdyn_journalline_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_journalline>("msdyn_journalline_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_mlresultcache_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache msdyn_mlresultcache_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_mlresultcache>("msdyn_mlresultcache_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_opportunitylineresourcecategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_opportunitylinetransaction_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_opportunitylinetransactioncategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_opportunitylinetransactionclassificatio_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_opportunitypricelist_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist msdyn_opportunitypricelist_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_opportunitypricelist>("msdyn_opportunitypricelist_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderinvoicingdate_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate msdyn_orderinvoicingdate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingdate>("msdyn_orderinvoicingdate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderinvoicingproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct msdyn_orderinvoicingproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingproduct>("msdyn_orderinvoicingproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderinvoicingsetup_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup msdyn_orderinvoicingsetup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetup>("msdyn_orderinvoicingsetup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderinvoicingsetupdate_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate msdyn_orderinvoicingsetupdate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderinvoicingsetupdate>("msdyn_orderinvoicingsetupdate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderlineresourcecategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderlinetransaction_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction msdyn_orderlinetransaction_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransaction>("msdyn_orderlinetransaction_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderlinetransactioncategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderlinetransactionclassification_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_orderpricelist_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist msdyn_orderpricelist_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_orderpricelist>("msdyn_orderpricelist_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_organizationalunit_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit msdyn_organizationalunit_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_organizationalunit>("msdyn_organizationalunit_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_payment_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_payment msdyn_payment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_payment>("msdyn_payment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_paymentdetail_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail msdyn_paymentdetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentdetail>("msdyn_paymentdetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_paymentmethod_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod msdyn_paymentmethod_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentmethod>("msdyn_paymentmethod_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_paymentterm_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_paymentterm msdyn_paymentterm_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_paymentterm>("msdyn_paymentterm_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_postalbum_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum msdyn_postalbum_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostAlbum>("msdyn_postalbum_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_postalcode_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_postalcode msdyn_postalcode_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_postalcode>("msdyn_postalcode_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_postconfig_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_PostConfig msdyn_postconfig_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostConfig>("msdyn_postconfig_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_postruleconfig_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig msdyn_postruleconfig_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_PostRuleConfig>("msdyn_postruleconfig_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_priority_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_priority msdyn_priority_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_priority>("msdyn_priority_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_processnotes_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_processnotes msdyn_processnotes_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_processnotes>("msdyn_processnotes_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_productinventory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_productinventory msdyn_productinventory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_productinventory>("msdyn_productinventory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_project_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_project msdyn_project_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_project>("msdyn_project_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projectapproval_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projectapproval msdyn_projectapproval_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectapproval>("msdyn_projectapproval_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projectparameter_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projectparameter msdyn_projectparameter_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameter>("msdyn_projectparameter_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projectparameterpricelist_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist msdyn_projectparameterpricelist_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projectpricelist_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist msdyn_projectpricelist_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectpricelist>("msdyn_projectpricelist_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projecttask_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projecttask msdyn_projecttask_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttask>("msdyn_projecttask_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projecttaskdependency_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency msdyn_projecttaskdependency_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskdependency>("msdyn_projecttaskdependency_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projecttaskstatususer_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer msdyn_projecttaskstatususer_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projectteam_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projectteam msdyn_projectteam_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteam>("msdyn_projectteam_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projectteammembersignup_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup msdyn_projectteammembersignup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projectteammembersignup>("msdyn_projectteammembersignup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projecttransactioncategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory msdyn_projecttransactioncategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorder_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder msdyn_purchaseorder_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorder>("msdyn_purchaseorder_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorderbill_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill msdyn_purchaseorderbill_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderbill>("msdyn_purchaseorderbill_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorderproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct msdyn_purchaseorderproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorderreceipt_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseordersubstatus_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingincident_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident msdyn_quotebookingincident_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingincident>("msdyn_quotebookingincident_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct msdyn_quotebookingproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingproduct>("msdyn_quotebookingproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingservice_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice msdyn_quotebookingservice_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservice>("msdyn_quotebookingservice_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingservicetask_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask msdyn_quotebookingservicetask_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingsetup_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup msdyn_quotebookingsetup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotebookingsetup>("msdyn_quotebookingsetup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quoteinvoicingproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct msdyn_quoteinvoicingproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingproduct>("msdyn_quoteinvoicingproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quoteinvoicingsetup_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup msdyn_quoteinvoicingsetup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quoteinvoicingsetup>("msdyn_quoteinvoicingsetup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotelineanalyticsbreakdown_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown msdyn_quotelineanalyticsbreakdown_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineanalyticsbreakdown>("msdyn_quotelineanalyticsbreakdown_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotelineinvoiceschedule_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule msdyn_quotelineinvoiceschedule_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineinvoiceschedule>("msdyn_quotelineinvoiceschedule_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotelineresourcecategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotelinescheduleofvalue_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue msdyn_quotelinescheduleofvalue_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinescheduleofvalue>("msdyn_quotelinescheduleofvalue_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotelinetransaction_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction msdyn_quotelinetransaction_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransaction>("msdyn_quotelinetransaction_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotelinetransactioncategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotelinetransactionclassification_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotepricelist_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist msdyn_quotepricelist_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_quotepricelist>("msdyn_quotepricelist_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_requirementcharacteristic_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic msdyn_requirementcharacteristic_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_requirementorganizationunit_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit msdyn_requirementorganizationunit_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementorganizationunit>("msdyn_requirementorganizationunit_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_requirementresourcecategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory msdyn_requirementresourcecategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_requirementresourcepreference_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference msdyn_requirementresourcepreference_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_requirementstatus_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus msdyn_requirementstatus_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_requirementstatus>("msdyn_requirementstatus_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourceassignment_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment msdyn_resourceassignment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignment>("msdyn_resourceassignment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourceassignmentdetail_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail msdyn_resourceassignmentdetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceassignmentdetail>("msdyn_resourceassignmentdetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourcecategorypricelevel_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourcepaytype_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype msdyn_resourcepaytype_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcepaytype>("msdyn_resourcepaytype_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourcerequest_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest msdyn_resourcerequest_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequest>("msdyn_resourcerequest_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourcerequirement_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement msdyn_resourcerequirement_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirement>("msdyn_resourcerequirement_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourcerequirementdetail_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourceterritory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory msdyn_resourceterritory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_resourceterritory>("msdyn_resourceterritory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rma_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rma msdyn_rma_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rma>("msdyn_rma_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rmaproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct msdyn_rmaproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmaproduct>("msdyn_rmaproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rmareceipt_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt msdyn_rmareceipt_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceipt>("msdyn_rmareceipt_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rmareceiptproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct msdyn_rmareceiptproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rmasubstatus_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus msdyn_rmasubstatus_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rmasubstatus>("msdyn_rmasubstatus_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rolecompetencyrequirement_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_roleutilization_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_roleutilization msdyn_roleutilization_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_roleutilization>("msdyn_roleutilization_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rtv_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rtv msdyn_rtv_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtv>("msdyn_rtv_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rtvproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct msdyn_rtvproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvproduct>("msdyn_rtvproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rtvsubstatus_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus msdyn_rtvsubstatus_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_rtvsubstatus>("msdyn_rtvsubstatus_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_scheduleboardsetting_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting msdyn_scheduleboardsetting_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_scheduleboardsetting>("msdyn_scheduleboardsetting_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_schedulingparameter_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter msdyn_schedulingparameter_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_schedulingparameter>("msdyn_schedulingparameter_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_servicetasktype_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype msdyn_servicetasktype_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_servicetasktype>("msdyn_servicetasktype_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_shipvia_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_shipvia msdyn_shipvia_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_shipvia>("msdyn_shipvia_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_systemuserschedulersetting_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_taxcode_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_taxcode msdyn_taxcode_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcode>("msdyn_taxcode_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_taxcodedetail_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail msdyn_taxcodedetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_taxcodedetail>("msdyn_taxcodedetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_timeentry_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timeentry msdyn_timeentry_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeentry>("msdyn_timeentry_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_timegroup_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timegroup msdyn_timegroup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroup>("msdyn_timegroup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_timegroupdetail_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail msdyn_timegroupdetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timegroupdetail>("msdyn_timegroupdetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_timeoffcalendar_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar msdyn_timeoffcalendar_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffcalendar>("msdyn_timeoffcalendar_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_timeoffrequest_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest msdyn_timeoffrequest_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_timeoffrequest>("msdyn_timeoffrequest_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_transactioncategory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory msdyn_transactioncategory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategory>("msdyn_transactioncategory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_transactioncategoryclassification_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_transactioncategoryhierarchyelement_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_transactioncategorypricelevel_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_transactionconnection_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection msdyn_transactionconnection_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionconnection>("msdyn_transactionconnection_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_transactionorigin_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin msdyn_transactionorigin_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactionorigin>("msdyn_transactionorigin_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_transactiontype_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_transactiontype msdyn_transactiontype_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_transactiontype>("msdyn_transactiontype_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_uniquenumber_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber msdyn_uniquenumber_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_uniquenumber>("msdyn_uniquenumber_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_userworkhistory_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory msdyn_userworkhistory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_userworkhistory>("msdyn_userworkhistory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_wallsavedquery_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery msdyn_wallsavedquery_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedquery>("msdyn_wallsavedquery_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_wallsavedqueryusersettings_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings msdyn_wallsavedqueryusersettings_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_wallsavedqueryusersettings>("msdyn_wallsavedqueryusersettings_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_warehouse_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_warehouse msdyn_warehouse_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_warehouse>("msdyn_warehouse_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workhourtemplate_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate msdyn_workhourtemplate_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workhourtemplate>("msdyn_workhourtemplate_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorder_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorder msdyn_workorder_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorder>("msdyn_workorder_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workordercharacteristic_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic msdyn_workordercharacteristic_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordercharacteristic>("msdyn_workordercharacteristic_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderdetailsgenerationqueue_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue msdyn_workorderdetailsgenerationqueue_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderdetailsgenerationqueue>("msdyn_workorderdetailsgenerationqueue_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderincident_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderincident msdyn_workorderincident_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderincident>("msdyn_workorderincident_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderproduct_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct msdyn_workorderproduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderproduct>("msdyn_workorderproduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderresourcerestriction_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderservice_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderservice msdyn_workorderservice_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservice>("msdyn_workorderservice_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderservicetask_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask msdyn_workorderservicetask_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workorderservicetask>("msdyn_workorderservicetask_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workordersubstatus_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus msdyn_workordersubstatus_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordersubstatus>("msdyn_workordersubstatus_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workordertype_BulkDeleteFailures")]
        public Microsoft.Xrm.Sdk.Types.msdyn_workordertype msdyn_workordertype_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Microsoft.Xrm.Sdk.Types.msdyn_workordertype>("msdyn_workordertype_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Opportunity_BulkDeleteFailures")]
        public Opportunity Opportunity_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Opportunity>("Opportunity_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("OpportunityClose_BulkDeleteFailures")]
        public OpportunityClose OpportunityClose_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<OpportunityClose>("OpportunityClose_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("opportunitycompetitors_BulkDeleteFailures")]
        public OpportunityCompetitors opportunitycompetitors_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<OpportunityCompetitors>("opportunitycompetitors_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("OpportunityProduct_BulkDeleteFailures")]
        public OpportunityProduct OpportunityProduct_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<OpportunityProduct>("OpportunityProduct_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("opportunitysalesprocess_BulkDeleteFailures")]
        public OpportunitySalesProcess opportunitysalesprocess_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<OpportunitySalesProcess>("opportunitysalesprocess_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("OrderClose_BulkDeleteFailures")]
        public OrderClose OrderClose_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<OrderClose>("OrderClose_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Organization_BulkDeleteFailures")]
        public Organization Organization_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Organization>("Organization_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("PhoneCall_BulkDeleteFailures")]
        public PhoneCall PhoneCall_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<PhoneCall>("PhoneCall_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("phonetocaseprocess_BulkDeleteFailures")]
        public PhoneToCaseProcess phonetocaseprocess_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<PhoneToCaseProcess>("phonetocaseprocess_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("post_BulkDeleteFailures")]
        public Post post_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Post>("post_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("PriceLevel_BulkDeleteFailures")]
        public PriceLevel PriceLevel_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<PriceLevel>("PriceLevel_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Privilege_BulkDeleteFailures")]
        public Privilege Privilege_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Privilege>("Privilege_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Product_BulkDeleteFailures")]
        public Product Product_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Product>("Product_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("productassociation_BulkDeleteFailures")]
        public ProductAssociation productassociation_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ProductAssociation>("productassociation_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ProductPriceLevel_BulkDeleteFailures")]
        public ProductPriceLevel ProductPriceLevel_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ProductPriceLevel>("ProductPriceLevel_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("productsalesliterature_BulkDeleteFailures")]
        public ProductSalesLiterature productsalesliterature_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ProductSalesLiterature>("productsalesliterature_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ProductSubstitute_BulkDeleteFailures")]
        public ProductSubstitute ProductSubstitute_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ProductSubstitute>("ProductSubstitute_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("profilerule_BulkDeleteFailures")]
        public ChannelAccessProfileRule profilerule_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ChannelAccessProfileRule>("profilerule_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("QuarterlyFiscalCalendar_BulkDeleteFailures")]
        public QuarterlyFiscalCalendar QuarterlyFiscalCalendar_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<QuarterlyFiscalCalendar>("QuarterlyFiscalCalendar_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Queue_BulkDeleteFailures")]
        public Queue Queue_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Queue>("Queue_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("QueueItem_BulkDeleteFailures")]
        public QueueItem QueueItem_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<QueueItem>("QueueItem_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Quote_BulkDeleteFailures")]
        public Quote Quote_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Quote>("Quote_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("QuoteClose_BulkDeleteFailures")]
        public QuoteClose QuoteClose_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<QuoteClose>("QuoteClose_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("QuoteDetail_BulkDeleteFailures")]
        public QuoteDetail QuoteDetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<QuoteDetail>("QuoteDetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ratingmodel_BulkDeleteFailures")]
        public RatingModel ratingmodel_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<RatingModel>("ratingmodel_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ratingvalue_BulkDeleteFailures")]
        public RatingValue ratingvalue_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<RatingValue>("ratingvalue_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("RecurringAppointmentMaster_BulkDeleteFailures")]
        public RecurringAppointmentMaster RecurringAppointmentMaster_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<RecurringAppointmentMaster>("RecurringAppointmentMaster_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("RelationshipRole_BulkDeleteFailures")]
        public RelationshipRole RelationshipRole_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<RelationshipRole>("RelationshipRole_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("RelationshipRoleMap_BulkDeleteFailures")]
        public RelationshipRoleMap RelationshipRoleMap_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<RelationshipRoleMap>("RelationshipRoleMap_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Resource_BulkDeleteFailures")]
        public Resource Resource_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Resource>("Resource_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ResourceGroup_BulkDeleteFailures")]
        public ResourceGroup ResourceGroup_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ResourceGroup>("ResourceGroup_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ResourceSpec_BulkDeleteFailures")]
        public ResourceSpec ResourceSpec_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ResourceSpec>("ResourceSpec_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Role_BulkDeleteFailures")]
        public Role Role_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Role>("Role_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("routingrule_BulkDeleteFailures")]
        public RoutingRule routingrule_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<RoutingRule>("routingrule_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("routingruleitem_BulkDeleteFailures")]
        public RoutingRuleItem routingruleitem_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<RoutingRuleItem>("routingruleitem_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SalesLiterature_BulkDeleteFailures")]
        public SalesLiterature SalesLiterature_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SalesLiterature>("SalesLiterature_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SalesLiteratureItem_BulkDeleteFailures")]
        public SalesLiteratureItem SalesLiteratureItem_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SalesLiteratureItem>("SalesLiteratureItem_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SalesOrder_BulkDeleteFailures")]
        public SalesOrder SalesOrder_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SalesOrder>("SalesOrder_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SalesOrderDetail_BulkDeleteFailures")]
        public SalesOrderDetail SalesOrderDetail_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SalesOrderDetail>("SalesOrderDetail_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SavedQuery_BulkDeleteFailures")]
        public SavedQuery SavedQuery_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SavedQuery>("SavedQuery_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SemiAnnualFiscalCalendar_BulkDeleteFailures")]
        public SemiAnnualFiscalCalendar SemiAnnualFiscalCalendar_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SemiAnnualFiscalCalendar>("SemiAnnualFiscalCalendar_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Service_BulkDeleteFailures")]
        public Service Service_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Service>("Service_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("ServiceAppointment_BulkDeleteFailures")]
        public ServiceAppointment ServiceAppointment_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ServiceAppointment>("ServiceAppointment_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("servicecontractcontacts_BulkDeleteFailures")]
        public ServiceContractContacts servicecontractcontacts_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<ServiceContractContacts>("servicecontractcontacts_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Site_BulkDeleteFailures")]
        public Site Site_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Site>("Site_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("slabase_BulkDeleteFailures")]
        public SLA slabase_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SLA>("slabase_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SocialActivity_BulkDeleteFailures")]
        public SocialActivity SocialActivity_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SocialActivity>("SocialActivity_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Subject_BulkDeleteFailures")]
        public Subject Subject_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Subject>("Subject_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SystemForm_BulkDeleteFailures")]
        public SystemForm SystemForm_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SystemForm>("SystemForm_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SystemUser_BulkDeleteFailures")]
        public SystemUser SystemUser_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<SystemUser>("SystemUser_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Task_BulkDeleteFailures")]
        public Task Task_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Task>("Task_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Team_BulkDeleteFailures")]
        public Team Team_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Team>("Team_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Template_BulkDeleteFailures")]
        public Template Template_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Template>("Template_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Territory_BulkDeleteFailures")]
        public Territory Territory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Territory>("Territory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("theme_BulkDeleteFailures")]
        public Theme theme_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Theme>("theme_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("topic_BulkDeleteFailures")]
        public Topic topic_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<Topic>("topic_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("topichistory_BulkDeleteFailures")]
        public TopicHistory topichistory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<TopicHistory>("topichistory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("topicmodel_BulkDeleteFailures")]
        public TopicModel topicmodel_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<TopicModel>("topicmodel_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("topicmodelconfiguration_BulkDeleteFailures")]
        public TopicModelConfiguration topicmodelconfiguration_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<TopicModelConfiguration>("topicmodelconfiguration_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("topicmodelexecutionhistory_BulkDeleteFailures")]
        public TopicModelExecutionHistory topicmodelexecutionhistory_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<TopicModelExecutionHistory>("topicmodelexecutionhistory_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("UoM_BulkDeleteFailures")]
        public UoM UoM_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<UoM>("UoM_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("UoMSchedule_BulkDeleteFailures")]
        public UoMSchedule UoMSchedule_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<UoMSchedule>("UoMSchedule_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("UserForm_BulkDeleteFailures")]
        public UserForm UserForm_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<UserForm>("UserForm_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("usermapping_BulkDeleteFailures")]
        public UserMapping usermapping_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<UserMapping>("usermapping_BulkDeleteFailures", null);
            }
        }
        
        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("UserQuery_BulkDeleteFailures")]
        public UserQuery UserQuery_BulkDeleteFailures
        {
            get
            {
                return this.GetRelatedEntity<UserQuery>("UserQuery_BulkDeleteFailures", null);
            }
        }
        #endregion
    }
}
