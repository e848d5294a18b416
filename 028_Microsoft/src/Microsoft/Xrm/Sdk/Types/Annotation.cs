using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Microsoft.Xrm.Sdk.Client;

namespace Microsoft.Xrm.Sdk.Types
{
    [DataContract]
    [EntityLogicalName("annotation")]
    [GeneratedCode("CrmSvcUtil", "9.0.0.9146")]
    public class Annotation : Entity, INotifyPropertyChanging, INotifyPropertyChanged
    {
        public const string EntityLogicalName = "annotation";
        public const int EntityTypeCode = 5;

        public Annotation() : base("annotation")
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnPropertyChanging(string propertyName)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        private void SetAttributeWithNotification(string propertyName, string attributeName, object value)
        {
            OnPropertyChanging(propertyName);
            SetAttributeValue(attributeName, value);
            OnPropertyChanged(propertyName);
        }

        private void SetRelatedEntityWithNotification<TEntity>(string relationshipName, TEntity value) where TEntity : Entity
        {
            OnPropertyChanging(relationshipName);
            SetRelatedEntity(relationshipName, null, value);
            OnPropertyChanged(relationshipName);
        }

        private void SetRelatedEntitiesWithNotification<TEntity>(string relationshipName, IEnumerable<TEntity> value) where TEntity : Entity
        {
            OnPropertyChanging(relationshipName);
            SetRelatedEntities(relationshipName, null, value);
            OnPropertyChanged(relationshipName);
        }

        #region Attributes

        [AttributeLogicalName("annotationid")]
        public Guid? AnnotationId
        {
            get { return GetAttributeValue<Guid?>("annotationid"); }
            set
            {
                OnPropertyChanging("AnnotationId");
                SetAttributeValue("annotationid", value);
                if (value.HasValue)
                {
                    base.Id = value.Value;
                }
                else
                {
                    base.Id = Guid.Empty;
                }
                OnPropertyChanged("AnnotationId");
            }
        }

        [AttributeLogicalName("annotationid")]
        public override Guid Id
        {
            get { return base.Id; }
            set { AnnotationId = value; }
        }

        [AttributeLogicalName("createdby")]
        public EntityReference CreatedBy
        {
            get { return GetAttributeValue<EntityReference>("createdby"); }
        }

        [AttributeLogicalName("createdon")]
        public DateTime? CreatedOn
        {
            get { return GetAttributeValue<DateTime?>("createdon"); }
        }

        [AttributeLogicalName("createdonbehalfby")]
        public EntityReference CreatedOnBehalfBy
        {
            get { return GetAttributeValue<EntityReference>("createdonbehalfby"); }
        }

        [AttributeLogicalName("documentbody")]
        public string DocumentBody
        {
            get { return GetAttributeValue<string>("documentbody"); }
            set { SetAttributeWithNotification("DocumentBody", "documentbody", value); }
        }

        [AttributeLogicalName("filename")]
        public string FileName
        {
            get { return GetAttributeValue<string>("filename"); }
            set { SetAttributeWithNotification("FileName", "filename", value); }
        }

        [AttributeLogicalName("filesize")]
        public int? FileSize
        {
            get { return GetAttributeValue<int?>("filesize"); }
        }

        [AttributeLogicalName("importsequencenumber")]
        public int? ImportSequenceNumber
        {
            get { return GetAttributeValue<int?>("importsequencenumber"); }
            set { SetAttributeWithNotification("ImportSequenceNumber", "importsequencenumber", value); }
        }

        [AttributeLogicalName("isdocument")]
        public bool? IsDocument
        {
            get { return GetAttributeValue<bool?>("isdocument"); }
            set { SetAttributeWithNotification("IsDocument", "isdocument", value); }
        }

        [AttributeLogicalName("langid")]
        public string LangId
        {
            get { return GetAttributeValue<string>("langid"); }
            set { SetAttributeWithNotification("LangId", "langid", value); }
        }

        [AttributeLogicalName("mimetype")]
        public string MimeType
        {
            get { return GetAttributeValue<string>("mimetype"); }
            set { SetAttributeWithNotification("MimeType", "mimetype", value); }
        }

        [AttributeLogicalName("modifiedby")]
        public EntityReference ModifiedBy
        {
            get { return GetAttributeValue<EntityReference>("modifiedby"); }
        }

        [AttributeLogicalName("modifiedon")]
        public DateTime? ModifiedOn
        {
            get { return GetAttributeValue<DateTime?>("modifiedon"); }
        }

        [AttributeLogicalName("modifiedonbehalfby")]
        public EntityReference ModifiedOnBehalfBy
        {
            get { return GetAttributeValue<EntityReference>("modifiedonbehalfby"); }
        }

        [AttributeLogicalName("notetext")]
        public string NoteText
        {
            get { return GetAttributeValue<string>("notetext"); }
            set { SetAttributeWithNotification("NoteText", "notetext", value); }
        }

        [AttributeLogicalName("objectid")]
        public EntityReference ObjectId
        {
            get { return GetAttributeValue<EntityReference>("objectid"); }
            set { SetAttributeWithNotification("ObjectId", "objectid", value); }
        }

        [AttributeLogicalName("objecttypecode")]
        public string ObjectTypeCode
        {
            get { return GetAttributeValue<string>("objecttypecode"); }
            set { SetAttributeWithNotification("ObjectTypeCode", "objecttypecode", value); }
        }

        [AttributeLogicalName("overriddencreatedon")]
        public DateTime? OverriddenCreatedOn
        {
            get { return GetAttributeValue<DateTime?>("overriddencreatedon"); }
            set { SetAttributeWithNotification("OverriddenCreatedOn", "overriddencreatedon", value); }
        }

        [AttributeLogicalName("ownerid")]
        public EntityReference OwnerId
        {
            get { return GetAttributeValue<EntityReference>("ownerid"); }
            set { SetAttributeWithNotification("OwnerId", "ownerid", value); }
        }

        [AttributeLogicalName("owningbusinessunit")]
        public EntityReference OwningBusinessUnit
        {
            get { return GetAttributeValue<EntityReference>("owningbusinessunit"); }
        }

        [AttributeLogicalName("owningteam")]
        public EntityReference OwningTeam
        {
            get { return GetAttributeValue<EntityReference>("owningteam"); }
        }

        [AttributeLogicalName("owninguser")]
        public EntityReference OwningUser
        {
            get { return GetAttributeValue<EntityReference>("owninguser"); }
        }

        [AttributeLogicalName("stepid")]
        public string StepId
        {
            get { return GetAttributeValue<string>("stepid"); }
            set { SetAttributeWithNotification("StepId", "stepid", value); }
        }

        [AttributeLogicalName("subject")]
        public string Subject
        {
            get { return GetAttributeValue<string>("subject"); }
            set { SetAttributeWithNotification("Subject", "subject", value); }
        }

        [AttributeLogicalName("versionnumber")]
        public long? VersionNumber
        {
            get { return GetAttributeValue<long?>("versionnumber"); }
        }

        #endregion

        #region One-to-many relationships

        [RelationshipSchemaName("Annotation_AsyncOperations")]
        public IEnumerable<AsyncOperation> Annotation_AsyncOperations
        {
            get { return GetRelatedEntities<AsyncOperation>("Annotation_AsyncOperations", null); }
            set { SetRelatedEntitiesWithNotification("Annotation_AsyncOperations", value); }
        }

        [RelationshipSchemaName("Annotation_BulkDeleteFailures")]
        public IEnumerable<BulkDeleteFailure> Annotation_BulkDeleteFailures
        {
            get { return GetRelatedEntities<BulkDeleteFailure>("Annotation_BulkDeleteFailures", null); }
            set { SetRelatedEntitiesWithNotification("Annotation_BulkDeleteFailures", value); }
        }

        [RelationshipSchemaName("Annotation_ProcessSessions")]
        public IEnumerable<ProcessSession> Annotation_ProcessSessions
        {
            get { return GetRelatedEntities<ProcessSession>("Annotation_ProcessSessions", null); }
            set { SetRelatedEntitiesWithNotification("Annotation_ProcessSessions", value); }
        }

        [RelationshipSchemaName("Annotation_SyncErrors")]
        public IEnumerable<SyncError> Annotation_SyncErrors
        {
            get { return GetRelatedEntities<SyncError>("Annotation_SyncErrors", null); }
            set { SetRelatedEntitiesWithNotification("Annotation_SyncErrors", value); }
        }

        [RelationshipSchemaName("userentityinstancedata_annotation")]
        public IEnumerable<UserEntityInstanceData> userentityinstancedata_annotation
        {
            get { return GetRelatedEntities<UserEntityInstanceData>("userentityinstancedata_annotation", null); }
            set { SetRelatedEntitiesWithNotification("userentityinstancedata_annotation", value); }
        }

        #endregion

        #region Many-to-one relationships

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Account_Annotation")]
        public Account Account_Annotation
        {
            get { return GetRelatedEntity<Account>("Account_Annotation", null); }
            set { SetRelatedEntityWithNotification("Account_Annotation", value); }
        }

        [AttributeLogicalName("owninguser")]
        [RelationshipSchemaName("annotation_owning_user")]
        public SystemUser annotation_owning_user
        {
            get { return GetRelatedEntity<SystemUser>("annotation_owning_user", null); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Appointment_Annotation")]
        public Appointment Appointment_Annotation
        {
            get { return GetRelatedEntity<Appointment>("Appointment_Annotation", null); }
            set { SetRelatedEntityWithNotification("Appointment_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("bookableresource_Annotations")]
        public BookableResource bookableresource_Annotations
        {
            get { return GetRelatedEntity<BookableResource>("bookableresource_Annotations", null); }
            set { SetRelatedEntityWithNotification("bookableresource_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("bookableresourcebooking_Annotations")]
        public BookableResourceBooking bookableresourcebooking_Annotations
        {
            get { return GetRelatedEntity<BookableResourceBooking>("bookableresourcebooking_Annotations", null); }
            set { SetRelatedEntityWithNotification("bookableresourcebooking_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("bookableresourcebookingheader_Annotations")]
        public BookableResourceBookingHeader bookableresourcebookingheader_Annotations
        {
            get { return GetRelatedEntity<BookableResourceBookingHeader>("bookableresourcebookingheader_Annotations", null); }
            set { SetRelatedEntityWithNotification("bookableresourcebookingheader_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("bookableresourcecategoryassn_Annotations")]
        public BookableResourceCategoryAssn bookableresourcecategoryassn_Annotations
        {
            get { return GetRelatedEntity<BookableResourceCategoryAssn>("bookableresourcecategoryassn_Annotations", null); }
            set { SetRelatedEntityWithNotification("bookableresourcecategoryassn_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("bookableresourcecharacteristic_Annotations")]
        public BookableResourceCharacteristic bookableresourcecharacteristic_Annotations
        {
            get { return GetRelatedEntity<BookableResourceCharacteristic>("bookableresourcecharacteristic_Annotations", null); }
            set { SetRelatedEntityWithNotification("bookableresourcecharacteristic_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("bookableresourcegroup_Annotations")]
        public BookableResourceGroup bookableresourcegroup_Annotations
        {
            get { return GetRelatedEntity<BookableResourceGroup>("bookableresourcegroup_Annotations", null); }
            set { SetRelatedEntityWithNotification("bookableresourcegroup_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("bulkoperation_Annotations")]
        public BulkOperation bulkoperation_Annotations
        {
            get { return GetRelatedEntity<BulkOperation>("bulkoperation_Annotations", null); }
            set { SetRelatedEntityWithNotification("bulkoperation_Annotations", value); }
        }

        [AttributeLogicalName("owningbusinessunit")]
        [RelationshipSchemaName("business_unit_annotations")]
        public BusinessUnit business_unit_annotations
        {
            get { return GetRelatedEntity<BusinessUnit>("business_unit_annotations", null); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Calendar_Annotation")]
        public Calendar Calendar_Annotation
        {
            get { return GetRelatedEntity<Calendar>("Calendar_Annotation", null); }
            set { SetRelatedEntityWithNotification("Calendar_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Campaign_Annotation")]
        public Campaign Campaign_Annotation
        {
            get { return GetRelatedEntity<Campaign>("Campaign_Annotation", null); }
            set { SetRelatedEntityWithNotification("Campaign_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("CampaignActivity_Annotation")]
        public CampaignActivity CampaignActivity_Annotation
        {
            get { return GetRelatedEntity<CampaignActivity>("CampaignActivity_Annotation", null); }
            set { SetRelatedEntityWithNotification("CampaignActivity_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("CampaignResponse_Annotation")]
        public CampaignResponse CampaignResponse_Annotation
        {
            get { return GetRelatedEntity<CampaignResponse>("CampaignResponse_Annotation", null); }
            set { SetRelatedEntityWithNotification("CampaignResponse_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("channelaccessprofile_Annotations")]
        public ChannelAccessProfile channelaccessprofile_Annotations
        {
            get { return GetRelatedEntity<ChannelAccessProfile>("channelaccessprofile_Annotations", null); }
            set { SetRelatedEntityWithNotification("channelaccessprofile_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Commitment_Annotation")]
        public Commitment Commitment_Annotation
        {
            get { return GetRelatedEntity<Commitment>("Commitment_Annotation", null); }
            set { SetRelatedEntityWithNotification("Commitment_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Competitor_Annotation")]
        public Competitor Competitor_Annotation
        {
            get { return GetRelatedEntity<Competitor>("Competitor_Annotation", null); }
            set { SetRelatedEntityWithNotification("Competitor_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Contact_Annotation")]
        public Contact Contact_Annotation
        {
            get { return GetRelatedEntity<Contact>("Contact_Annotation", null); }
            set { SetRelatedEntityWithNotification("Contact_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Contract_Annotation")]
        public Contract Contract_Annotation
        {
            get { return GetRelatedEntity<Contract>("Contract_Annotation", null); }
            set { SetRelatedEntityWithNotification("Contract_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("ContractDetail_Annotation")]
        public ContractDetail ContractDetail_Annotation
        {
            get { return GetRelatedEntity<ContractDetail>("ContractDetail_Annotation", null); }
            set { SetRelatedEntityWithNotification("ContractDetail_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("ConvertRule_Annotation")]
        public ConvertRule ConvertRule_Annotation
        {
            get { return GetRelatedEntity<ConvertRule>("ConvertRule_Annotation", null); }
            set { SetRelatedEntityWithNotification("ConvertRule_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("DuplicateRule_Annotation")]
        public DuplicateRule DuplicateRule_Annotation
        {
            get { return GetRelatedEntity<DuplicateRule>("DuplicateRule_Annotation", null); }
            set { SetRelatedEntityWithNotification("DuplicateRule_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Email_Annotation")]
        public Email Email_Annotation
        {
            get { return GetRelatedEntity<Email>("Email_Annotation", null); }
            set { SetRelatedEntityWithNotification("Email_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("EmailServerProfile_Annotation")]
        public EmailServerProfile EmailServerProfile_Annotation
        {
            get { return GetRelatedEntity<EmailServerProfile>("EmailServerProfile_Annotation", null); }
            set { SetRelatedEntityWithNotification("EmailServerProfile_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("entitlement_Annotations")]
        public Entitlement entitlement_Annotations
        {
            get { return GetRelatedEntity<Entitlement>("entitlement_Annotations", null); }
            set { SetRelatedEntityWithNotification("entitlement_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("entitlementchannel_Annotations")]
        public EntitlementChannel entitlementchannel_Annotations
        {
            get { return GetRelatedEntity<EntitlementChannel>("entitlementchannel_Annotations", null); }
            set { SetRelatedEntityWithNotification("entitlementchannel_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("entitlementtemplate_Annotations")]
        public EntitlementTemplate entitlementtemplate_Annotations
        {
            get { return GetRelatedEntity<EntitlementTemplate>("entitlementtemplate_Annotations", null); }
            set { SetRelatedEntityWithNotification("entitlementtemplate_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Equipment_Annotation")]
        public Equipment Equipment_Annotation
        {
            get { return GetRelatedEntity<Equipment>("Equipment_Annotation", null); }
            set { SetRelatedEntityWithNotification("Equipment_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Fax_Annotation")]
        public Fax Fax_Annotation
        {
            get { return GetRelatedEntity<Fax>("Fax_Annotation", null); }
            set { SetRelatedEntityWithNotification("Fax_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Goal_Annotation")]
        public Goal Goal_Annotation
        {
            get { return GetRelatedEntity<Goal>("Goal_Annotation", null); }
            set { SetRelatedEntityWithNotification("Goal_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Incident_Annotation")]
        public Incident Incident_Annotation
        {
            get { return GetRelatedEntity<Incident>("Incident_Annotation", null); }
            set { SetRelatedEntityWithNotification("Incident_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("IncidentResolution_Annotation")]
        public IncidentResolution IncidentResolution_Annotation
        {
            get { return GetRelatedEntity<IncidentResolution>("IncidentResolution_Annotation", null); }
            set { SetRelatedEntityWithNotification("IncidentResolution_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Invoice_Annotation")]
        public Invoice Invoice_Annotation
        {
            get { return GetRelatedEntity<Invoice>("Invoice_Annotation", null); }
            set { SetRelatedEntityWithNotification("Invoice_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("KbArticle_Annotation")]
        public KbArticle KbArticle_Annotation
        {
            get { return GetRelatedEntity<KbArticle>("KbArticle_Annotation", null); }
            set { SetRelatedEntityWithNotification("KbArticle_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("knowledgearticle_Annotations")]
        public KnowledgeArticle knowledgearticle_Annotations
        {
            get { return GetRelatedEntity<KnowledgeArticle>("knowledgearticle_Annotations", null); }
            set { SetRelatedEntityWithNotification("knowledgearticle_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("KnowledgeBaseRecord_Annotations")]
        public KnowledgeBaseRecord KnowledgeBaseRecord_Annotations
        {
            get { return GetRelatedEntity<KnowledgeBaseRecord>("KnowledgeBaseRecord_Annotations", null); }
            set { SetRelatedEntityWithNotification("KnowledgeBaseRecord_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Lead_Annotation")]
        public Lead Lead_Annotation
        {
            get { return GetRelatedEntity<Lead>("Lead_Annotation", null); }
            set { SetRelatedEntityWithNotification("Lead_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Letter_Annotation")]
        public Letter Letter_Annotation
        {
            get { return GetRelatedEntity<Letter>("Letter_Annotation", null); }
            set { SetRelatedEntityWithNotification("Letter_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("List_Annotation")]
        public List List_Annotation
        {
            get { return GetRelatedEntity<List>("List_Annotation", null); }
            set { SetRelatedEntityWithNotification("List_Annotation", value); }
        }

        [AttributeLogicalName("createdby")]
        [RelationshipSchemaName("lk_annotationbase_createdby")]
        public SystemUser lk_annotationbase_createdby
        {
            get { return GetRelatedEntity<SystemUser>("lk_annotationbase_createdby", null); }
        }

        [AttributeLogicalName("createdonbehalfby")]
        [RelationshipSchemaName("lk_annotationbase_createdonbehalfby")]
        public SystemUser lk_annotationbase_createdonbehalfby
        {
            get { return GetRelatedEntity<SystemUser>("lk_annotationbase_createdonbehalfby", null); }
        }

        [AttributeLogicalName("modifiedby")]
        [RelationshipSchemaName("lk_annotationbase_modifiedby")]
        public SystemUser lk_annotationbase_modifiedby
        {
            get { return GetRelatedEntity<SystemUser>("lk_annotationbase_modifiedby", null); }
        }

        [AttributeLogicalName("modifiedonbehalfby")]
        [RelationshipSchemaName("lk_annotationbase_modifiedonbehalfby")]
        public SystemUser lk_annotationbase_modifiedonbehalfby
        {
            get { return GetRelatedEntity<SystemUser>("lk_annotationbase_modifiedonbehalfby", null); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Mailbox_Annotation")]
        public Mailbox Mailbox_Annotation
        {
            get { return GetRelatedEntity<Mailbox>("Mailbox_Annotation", null); }
            set { SetRelatedEntityWithNotification("Mailbox_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_accountpricelist_Annotations")]
        public msdyn_accountpricelist msdyn_accountpricelist_Annotations
        {
            get { return GetRelatedEntity<msdyn_accountpricelist>("msdyn_accountpricelist_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_accountpricelist_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_actual_Annotations")]
        public msdyn_actual msdyn_actual_Annotations
        {
            get { return GetRelatedEntity<msdyn_actual>("msdyn_actual_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_actual_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreement_Annotations")]
        public msdyn_agreement msdyn_agreement_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreement>("msdyn_agreement_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreement_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementbookingdate_Annotations")]
        public msdyn_agreementbookingdate msdyn_agreementbookingdate_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementbookingdate>("msdyn_agreementbookingdate_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementbookingdate_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementbookingincident_Annotations")]
        public msdyn_agreementbookingincident msdyn_agreementbookingincident_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementbookingincident>("msdyn_agreementbookingincident_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementbookingincident_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementbookingproduct_Annotations")]
        public msdyn_agreementbookingproduct msdyn_agreementbookingproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementbookingproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementbookingservice_Annotations")]
        public msdyn_agreementbookingservice msdyn_agreementbookingservice_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementbookingservice>("msdyn_agreementbookingservice_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementbookingservice_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementbookingservicetask_Annotations")]
        public msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementbookingservicetask_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementbookingsetup_Annotations")]
        public msdyn_agreementbookingsetup msdyn_agreementbookingsetup_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementbookingsetup_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementinvoicedate_Annotations")]
        public msdyn_agreementinvoicedate msdyn_agreementinvoicedate_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementinvoicedate_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementinvoiceproduct_Annotations")]
        public msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementinvoiceproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementinvoicesetup_Annotations")]
        public msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementinvoicesetup_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_agreementsubstatus_Annotations")]
        public msdyn_agreementsubstatus msdyn_agreementsubstatus_Annotations
        {
            get { return GetRelatedEntity<msdyn_agreementsubstatus>("msdyn_agreementsubstatus_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_agreementsubstatus_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_approval_Annotations")]
        public msdyn_approval msdyn_approval_Annotations
        {
            get { return GetRelatedEntity<msdyn_approval>("msdyn_approval_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_approval_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_bookingalert_Annotations")]
        public msdyn_bookingalert msdyn_bookingalert_Annotations
        {
            get { return GetRelatedEntity<msdyn_bookingalert>("msdyn_bookingalert_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_bookingalert_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_bookingalertstatus_Annotations")]
        public msdyn_bookingalertstatus msdyn_bookingalertstatus_Annotations
        {
            get { return GetRelatedEntity<msdyn_bookingalertstatus>("msdyn_bookingalertstatus_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_bookingalertstatus_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_bookingjournal_Annotations")]
        public msdyn_bookingjournal msdyn_bookingjournal_Annotations
        {
            get { return GetRelatedEntity<msdyn_bookingjournal>("msdyn_bookingjournal_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_bookingjournal_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_bookingrule_Annotations")]
        public msdyn_bookingrule msdyn_bookingrule_Annotations
        {
            get { return GetRelatedEntity<msdyn_bookingrule>("msdyn_bookingrule_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_bookingrule_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_bookingtimestamp_Annotations")]
        public msdyn_bookingtimestamp msdyn_bookingtimestamp_Annotations
        {
            get { return GetRelatedEntity<msdyn_bookingtimestamp>("msdyn_bookingtimestamp_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_bookingtimestamp_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_characteristicreqforteammember_Annotations")]
        public msdyn_characteristicreqforteammember msdyn_characteristicreqforteammember_Annotations
        {
            get { return GetRelatedEntity<msdyn_characteristicreqforteammember>("msdyn_characteristicreqforteammember_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_characteristicreqforteammember_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_contactpricelist_Annotations")]
        public msdyn_contactpricelist msdyn_contactpricelist_Annotations
        {
            get { return GetRelatedEntity<msdyn_contactpricelist>("msdyn_contactpricelist_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_contactpricelist_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_customerasset_Annotations")]
        public msdyn_customerasset msdyn_customerasset_Annotations
        {
            get { return GetRelatedEntity<msdyn_customerasset>("msdyn_customerasset_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_customerasset_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_dataexport_Annotations")]
        public msdyn_dataexport msdyn_dataexport_Annotations
        {
            get { return GetRelatedEntity<msdyn_dataexport>("msdyn_dataexport_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_dataexport_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_delegation_Annotations")]
        public msdyn_delegation msdyn_delegation_Annotations
        {
            get { return GetRelatedEntity<msdyn_delegation>("msdyn_delegation_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_delegation_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_estimate_Annotations")]
        public msdyn_estimate msdyn_estimate_Annotations
        {
            get { return GetRelatedEntity<msdyn_estimate>("msdyn_estimate_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_estimate_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_estimateline_Annotations")]
        public msdyn_estimateline msdyn_estimateline_Annotations
        {
            get { return GetRelatedEntity<msdyn_estimateline>("msdyn_estimateline_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_estimateline_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_expense_Annotations")]
        public msdyn_expense msdyn_expense_Annotations
        {
            get { return GetRelatedEntity<msdyn_expense>("msdyn_expense_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_expense_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_expensecategory_Annotations")]
        public msdyn_expensecategory msdyn_expensecategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_expensecategory>("msdyn_expensecategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_expensecategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_expensereceipt_Annotations")]
        public msdyn_expensereceipt msdyn_expensereceipt_Annotations
        {
            get { return GetRelatedEntity<msdyn_expensereceipt>("msdyn_expensereceipt_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_expensereceipt_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_fact_Annotations")]
        public msdyn_fact msdyn_fact_Annotations
        {
            get { return GetRelatedEntity<msdyn_fact>("msdyn_fact_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_fact_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_fieldservicesetting_Annotations")]
        public msdyn_fieldservicesetting msdyn_fieldservicesetting_Annotations
        {
            get { return GetRelatedEntity<msdyn_fieldservicesetting>("msdyn_fieldservicesetting_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_fieldservicesetting_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_findworkevent_Annotations")]
        public msdyn_findworkevent msdyn_findworkevent_Annotations
        {
            get { return GetRelatedEntity<msdyn_findworkevent>("msdyn_findworkevent_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_findworkevent_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_incidenttype_Annotations")]
        public msdyn_incidenttype msdyn_incidenttype_Annotations
        {
            get { return GetRelatedEntity<msdyn_incidenttype>("msdyn_incidenttype_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_incidenttype_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_incidenttypecharacteristic_Annotations")]
        public msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_Annotations
        {
            get { return GetRelatedEntity<msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_incidenttypecharacteristic_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_incidenttypeproduct_Annotations")]
        public msdyn_incidenttypeproduct msdyn_incidenttypeproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_incidenttypeproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_incidenttypeservice_Annotations")]
        public msdyn_incidenttypeservice msdyn_incidenttypeservice_Annotations
        {
            get { return GetRelatedEntity<msdyn_incidenttypeservice>("msdyn_incidenttypeservice_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_incidenttypeservice_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_inventoryadjustment_Annotations")]
        public msdyn_inventoryadjustment msdyn_inventoryadjustment_Annotations
        {
            get { return GetRelatedEntity<msdyn_inventoryadjustment>("msdyn_inventoryadjustment_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_inventoryadjustment_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_inventoryadjustmentproduct_Annotations")]
        public msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_inventoryadjustmentproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_inventoryjournal_Annotations")]
        public msdyn_inventoryjournal msdyn_inventoryjournal_Annotations
        {
            get { return GetRelatedEntity<msdyn_inventoryjournal>("msdyn_inventoryjournal_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_inventoryjournal_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_inventorytransfer_Annotations")]
        public msdyn_inventorytransfer msdyn_inventorytransfer_Annotations
        {
            get { return GetRelatedEntity<msdyn_inventorytransfer>("msdyn_inventorytransfer_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_inventorytransfer_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_invoicelinetransaction_Annotations")]
        public msdyn_invoicelinetransaction msdyn_invoicelinetransaction_Annotations
        {
            get { return GetRelatedEntity<msdyn_invoicelinetransaction>("msdyn_invoicelinetransaction_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_invoicelinetransaction_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_iotalert_Annotations")]
        public msdyn_iotalert msdyn_iotalert_Annotations
        {
            get { return GetRelatedEntity<msdyn_iotalert>("msdyn_iotalert_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_iotalert_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_iotdevice_Annotations")]
        public msdyn_iotdevice msdyn_iotdevice_Annotations
        {
            get { return GetRelatedEntity<msdyn_iotdevice>("msdyn_iotdevice_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_iotdevice_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_iotdevicecategory_Annotations")]
        public msdyn_iotdevicecategory msdyn_iotdevicecategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_iotdevicecategory>("msdyn_iotdevicecategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_iotdevicecategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_iotdevicecommand_Annotations")]
        public msdyn_iotdevicecommand msdyn_iotdevicecommand_Annotations
        {
            get { return GetRelatedEntity<msdyn_iotdevicecommand>("msdyn_iotdevicecommand_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_iotdevicecommand_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_iotdeviceregistrationhistory_Annotations")]
        public msdyn_iotdeviceregistrationhistory msdyn_iotdeviceregistrationhistory_Annotations
        {
            get { return GetRelatedEntity<msdyn_iotdeviceregistrationhistory>("msdyn_iotdeviceregistrationhistory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_iotdeviceregistrationhistory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_journal_Annotations")]
        public msdyn_journal msdyn_journal_Annotations
        {
            get { return GetRelatedEntity<msdyn_journal>("msdyn_journal_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_journal_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_journalline_Annotations")]
        public msdyn_journalline msdyn_journalline_Annotations
        {
            get { return GetRelatedEntity<msdyn_journalline>("msdyn_journalline_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_journalline_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_opportunitylineresourcecategory_Annotations")]
        public msdyn_opportunitylineresourcecategory msdyn_opportunitylineresourcecategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_opportunitylineresourcecategory>("msdyn_opportunitylineresourcecategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_opportunitylineresourcecategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_opportunitylinetransaction_Annotations")]
        public msdyn_opportunitylinetransaction msdyn_opportunitylinetransaction_Annotations
        {
            get { return GetRelatedEntity<msdyn_opportunitylinetransaction>("msdyn_opportunitylinetransaction_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_opportunitylinetransaction_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_opportunitylinetransactioncategory_Annotations")]
        public msdyn_opportunitylinetransactioncategory msdyn_opportunitylinetransactioncategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_opportunitylinetransactioncategory>("msdyn_opportunitylinetransactioncategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_opportunitylinetransactioncategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_opportunitylinetransactionclassificatio_Annotations")]
        public msdyn_opportunitylinetransactionclassificatio msdyn_opportunitylinetransactionclassificatio_Annotations
        {
            get { return GetRelatedEntity<msdyn_opportunitylinetransactionclassificatio>("msdyn_opportunitylinetransactionclassificatio_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_opportunitylinetransactionclassificatio_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_opportunitypricelist_Annotations")]
        public msdyn_opportunitypricelist msdyn_opportunitypricelist_Annotations
        {
            get { return GetRelatedEntity<msdyn_opportunitypricelist>("msdyn_opportunitypricelist_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_opportunitypricelist_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_orderlineresourcecategory_Annotations")]
        public msdyn_orderlineresourcecategory msdyn_orderlineresourcecategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_orderlineresourcecategory>("msdyn_orderlineresourcecategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_orderlineresourcecategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_orderlinetransaction_Annotations")]
        public msdyn_orderlinetransaction msdyn_orderlinetransaction_Annotations
        {
            get { return GetRelatedEntity<msdyn_orderlinetransaction>("msdyn_orderlinetransaction_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_orderlinetransaction_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_orderlinetransactioncategory_Annotations")]
        public msdyn_orderlinetransactioncategory msdyn_orderlinetransactioncategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_orderlinetransactioncategory>("msdyn_orderlinetransactioncategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_orderlinetransactioncategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_orderlinetransactionclassification_Annotations")]
        public msdyn_orderlinetransactionclassification msdyn_orderlinetransactionclassification_Annotations
        {
            get { return GetRelatedEntity<msdyn_orderlinetransactionclassification>("msdyn_orderlinetransactionclassification_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_orderlinetransactionclassification_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_orderpricelist_Annotations")]
        public msdyn_orderpricelist msdyn_orderpricelist_Annotations
        {
            get { return GetRelatedEntity<msdyn_orderpricelist>("msdyn_orderpricelist_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_orderpricelist_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_organizationalunit_Annotations")]
        public msdyn_organizationalunit msdyn_organizationalunit_Annotations
        {
            get { return GetRelatedEntity<msdyn_organizationalunit>("msdyn_organizationalunit_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_organizationalunit_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_payment_Annotations")]
        public msdyn_payment msdyn_payment_Annotations
        {
            get { return GetRelatedEntity<msdyn_payment>("msdyn_payment_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_payment_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_paymentdetail_Annotations")]
        public msdyn_paymentdetail msdyn_paymentdetail_Annotations
        {
            get { return GetRelatedEntity<msdyn_paymentdetail>("msdyn_paymentdetail_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_paymentdetail_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_paymentmethod_Annotations")]
        public msdyn_paymentmethod msdyn_paymentmethod_Annotations
        {
            get { return GetRelatedEntity<msdyn_paymentmethod>("msdyn_paymentmethod_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_paymentmethod_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_paymentterm_Annotations")]
        public msdyn_paymentterm msdyn_paymentterm_Annotations
        {
            get { return GetRelatedEntity<msdyn_paymentterm>("msdyn_paymentterm_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_paymentterm_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_postalbum_Annotations")]
        public msdyn_PostAlbum msdyn_postalbum_Annotations
        {
            get { return GetRelatedEntity<msdyn_PostAlbum>("msdyn_postalbum_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_postalbum_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_postalcode_Annotations")]
        public msdyn_postalcode msdyn_postalcode_Annotations
        {
            get { return GetRelatedEntity<msdyn_postalcode>("msdyn_postalcode_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_postalcode_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_priority_Annotations")]
        public msdyn_priority msdyn_priority_Annotations
        {
            get { return GetRelatedEntity<msdyn_priority>("msdyn_priority_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_priority_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_processnotes_Annotations")]
        public msdyn_processnotes msdyn_processnotes_Annotations
        {
            get { return GetRelatedEntity<msdyn_processnotes>("msdyn_processnotes_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_processnotes_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_productinventory_Annotations")]
        public msdyn_productinventory msdyn_productinventory_Annotations
        {
            get { return GetRelatedEntity<msdyn_productinventory>("msdyn_productinventory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_productinventory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_project_Annotations")]
        public msdyn_project msdyn_project_Annotations
        {
            get { return GetRelatedEntity<msdyn_project>("msdyn_project_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_project_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projectapproval_Annotations")]
        public msdyn_projectapproval msdyn_projectapproval_Annotations
        {
            get { return GetRelatedEntity<msdyn_projectapproval>("msdyn_projectapproval_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projectapproval_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projectparameter_Annotations")]
        public msdyn_projectparameter msdyn_projectparameter_Annotations
        {
            get { return GetRelatedEntity<msdyn_projectparameter>("msdyn_projectparameter_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projectparameter_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projectparameterpricelist_Annotations")]
        public msdyn_projectparameterpricelist msdyn_projectparameterpricelist_Annotations
        {
            get { return GetRelatedEntity<msdyn_projectparameterpricelist>("msdyn_projectparameterpricelist_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projectparameterpricelist_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projectpricelist_Annotations")]
        public msdyn_projectpricelist msdyn_projectpricelist_Annotations
        {
            get { return GetRelatedEntity<msdyn_projectpricelist>("msdyn_projectpricelist_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projectpricelist_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projecttask_Annotations")]
        public msdyn_projecttask msdyn_projecttask_Annotations
        {
            get { return GetRelatedEntity<msdyn_projecttask>("msdyn_projecttask_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projecttask_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projecttaskdependency_Annotations")]
        public msdyn_projecttaskdependency msdyn_projecttaskdependency_Annotations
        {
            get { return GetRelatedEntity<msdyn_projecttaskdependency>("msdyn_projecttaskdependency_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projecttaskdependency_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projecttaskstatususer_Annotations")]
        public msdyn_projecttaskstatususer msdyn_projecttaskstatususer_Annotations
        {
            get { return GetRelatedEntity<msdyn_projecttaskstatususer>("msdyn_projecttaskstatususer_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projecttaskstatususer_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projectteam_Annotations")]
        public msdyn_projectteam msdyn_projectteam_Annotations
        {
            get { return GetRelatedEntity<msdyn_projectteam>("msdyn_projectteam_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projectteam_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projectteammembersignup_Annotations")]
        public msdyn_projectteammembersignup msdyn_projectteammembersignup_Annotations
        {
            get { return GetRelatedEntity<msdyn_projectteammembersignup>("msdyn_projectteammembersignup_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projectteammembersignup_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_projecttransactioncategory_Annotations")]
        public msdyn_projecttransactioncategory msdyn_projecttransactioncategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_projecttransactioncategory>("msdyn_projecttransactioncategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_projecttransactioncategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_purchaseorder_Annotations")]
        public msdyn_purchaseorder msdyn_purchaseorder_Annotations
        {
            get { return GetRelatedEntity<msdyn_purchaseorder>("msdyn_purchaseorder_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_purchaseorder_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_purchaseorderbill_Annotations")]
        public msdyn_purchaseorderbill msdyn_purchaseorderbill_Annotations
        {
            get { return GetRelatedEntity<msdyn_purchaseorderbill>("msdyn_purchaseorderbill_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_purchaseorderbill_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_purchaseorderproduct_Annotations")]
        public msdyn_purchaseorderproduct msdyn_purchaseorderproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_purchaseorderproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_purchaseorderreceipt_Annotations")]
        public msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_Annotations
        {
            get { return GetRelatedEntity<msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_purchaseorderreceipt_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_Annotations")]
        public msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_purchaseorderreceiptproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_purchaseordersubstatus_Annotations")]
        public msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_Annotations
        {
            get { return GetRelatedEntity<msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_purchaseordersubstatus_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotebookingincident_Annotations")]
        public msdyn_quotebookingincident msdyn_quotebookingincident_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotebookingincident>("msdyn_quotebookingincident_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotebookingincident_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotebookingproduct_Annotations")]
        public msdyn_quotebookingproduct msdyn_quotebookingproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotebookingproduct>("msdyn_quotebookingproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotebookingproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotebookingservice_Annotations")]
        public msdyn_quotebookingservice msdyn_quotebookingservice_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotebookingservice>("msdyn_quotebookingservice_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotebookingservice_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotebookingservicetask_Annotations")]
        public msdyn_quotebookingservicetask msdyn_quotebookingservicetask_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotebookingservicetask_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotelineresourcecategory_Annotations")]
        public msdyn_quotelineresourcecategory msdyn_quotelineresourcecategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotelineresourcecategory>("msdyn_quotelineresourcecategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotelineresourcecategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotelinetransaction_Annotations")]
        public msdyn_quotelinetransaction msdyn_quotelinetransaction_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotelinetransaction>("msdyn_quotelinetransaction_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotelinetransaction_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotelinetransactioncategory_Annotations")]
        public msdyn_quotelinetransactioncategory msdyn_quotelinetransactioncategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotelinetransactioncategory>("msdyn_quotelinetransactioncategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotelinetransactioncategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotelinetransactionclassification_Annotations")]
        public msdyn_quotelinetransactionclassification msdyn_quotelinetransactionclassification_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotelinetransactionclassification>("msdyn_quotelinetransactionclassification_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotelinetransactionclassification_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_quotepricelist_Annotations")]
        public msdyn_quotepricelist msdyn_quotepricelist_Annotations
        {
            get { return GetRelatedEntity<msdyn_quotepricelist>("msdyn_quotepricelist_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_quotepricelist_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_requirementcharacteristic_Annotations")]
        public msdyn_requirementcharacteristic msdyn_requirementcharacteristic_Annotations
        {
            get { return GetRelatedEntity<msdyn_requirementcharacteristic>("msdyn_requirementcharacteristic_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_requirementcharacteristic_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_requirementresourcecategory_Annotations")]
        public msdyn_requirementresourcecategory msdyn_requirementresourcecategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_requirementresourcecategory>("msdyn_requirementresourcecategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_requirementresourcecategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_requirementresourcepreference_Annotations")]
        public msdyn_requirementresourcepreference msdyn_requirementresourcepreference_Annotations
        {
            get { return GetRelatedEntity<msdyn_requirementresourcepreference>("msdyn_requirementresourcepreference_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_requirementresourcepreference_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_requirementstatus_Annotations")]
        public msdyn_requirementstatus msdyn_requirementstatus_Annotations
        {
            get { return GetRelatedEntity<msdyn_requirementstatus>("msdyn_requirementstatus_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_requirementstatus_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_resourcecategorypricelevel_Annotations")]
        public msdyn_resourcecategorypricelevel msdyn_resourcecategorypricelevel_Annotations
        {
            get { return GetRelatedEntity<msdyn_resourcecategorypricelevel>("msdyn_resourcecategorypricelevel_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_resourcecategorypricelevel_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_resourcepaytype_Annotations")]
        public msdyn_resourcepaytype msdyn_resourcepaytype_Annotations
        {
            get { return GetRelatedEntity<msdyn_resourcepaytype>("msdyn_resourcepaytype_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_resourcepaytype_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_resourcerequest_Annotations")]
        public msdyn_resourcerequest msdyn_resourcerequest_Annotations
        {
            get { return GetRelatedEntity<msdyn_resourcerequest>("msdyn_resourcerequest_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_resourcerequest_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_resourcerequirement_Annotations")]
        public msdyn_resourcerequirement msdyn_resourcerequirement_Annotations
        {
            get { return GetRelatedEntity<msdyn_resourcerequirement>("msdyn_resourcerequirement_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_resourcerequirement_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_resourcerequirementdetail_Annotations")]
        public msdyn_resourcerequirementdetail msdyn_resourcerequirementdetail_Annotations
        {
            get { return GetRelatedEntity<msdyn_resourcerequirementdetail>("msdyn_resourcerequirementdetail_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_resourcerequirementdetail_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_resourceterritory_Annotations")]
        public msdyn_resourceterritory msdyn_resourceterritory_Annotations
        {
            get { return GetRelatedEntity<msdyn_resourceterritory>("msdyn_resourceterritory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_resourceterritory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rma_Annotations")]
        public msdyn_rma msdyn_rma_Annotations
        {
            get { return GetRelatedEntity<msdyn_rma>("msdyn_rma_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rma_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rmaproduct_Annotations")]
        public msdyn_rmaproduct msdyn_rmaproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_rmaproduct>("msdyn_rmaproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rmaproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rmareceipt_Annotations")]
        public msdyn_rmareceipt msdyn_rmareceipt_Annotations
        {
            get { return GetRelatedEntity<msdyn_rmareceipt>("msdyn_rmareceipt_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rmareceipt_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rmareceiptproduct_Annotations")]
        public msdyn_rmareceiptproduct msdyn_rmareceiptproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rmareceiptproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rmasubstatus_Annotations")]
        public msdyn_rmasubstatus msdyn_rmasubstatus_Annotations
        {
            get { return GetRelatedEntity<msdyn_rmasubstatus>("msdyn_rmasubstatus_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rmasubstatus_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rolecompetencyrequirement_Annotations")]
        public msdyn_rolecompetencyrequirement msdyn_rolecompetencyrequirement_Annotations
        {
            get { return GetRelatedEntity<msdyn_rolecompetencyrequirement>("msdyn_rolecompetencyrequirement_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rolecompetencyrequirement_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rtv_Annotations")]
        public msdyn_rtv msdyn_rtv_Annotations
        {
            get { return GetRelatedEntity<msdyn_rtv>("msdyn_rtv_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rtv_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rtvproduct_Annotations")]
        public msdyn_rtvproduct msdyn_rtvproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_rtvproduct>("msdyn_rtvproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rtvproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_rtvsubstatus_Annotations")]
        public msdyn_rtvsubstatus msdyn_rtvsubstatus_Annotations
        {
            get { return GetRelatedEntity<msdyn_rtvsubstatus>("msdyn_rtvsubstatus_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_rtvsubstatus_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_servicetasktype_Annotations")]
        public msdyn_servicetasktype msdyn_servicetasktype_Annotations
        {
            get { return GetRelatedEntity<msdyn_servicetasktype>("msdyn_servicetasktype_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_servicetasktype_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_shipvia_Annotations")]
        public msdyn_shipvia msdyn_shipvia_Annotations
        {
            get { return GetRelatedEntity<msdyn_shipvia>("msdyn_shipvia_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_shipvia_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_systemuserschedulersetting_Annotations")]
        public msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_Annotations
        {
            get { return GetRelatedEntity<msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_systemuserschedulersetting_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_taxcode_Annotations")]
        public msdyn_taxcode msdyn_taxcode_Annotations
        {
            get { return GetRelatedEntity<msdyn_taxcode>("msdyn_taxcode_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_taxcode_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_taxcodedetail_Annotations")]
        public msdyn_taxcodedetail msdyn_taxcodedetail_Annotations
        {
            get { return GetRelatedEntity<msdyn_taxcodedetail>("msdyn_taxcodedetail_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_taxcodedetail_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_timeentry_Annotations")]
        public msdyn_timeentry msdyn_timeentry_Annotations
        {
            get { return GetRelatedEntity<msdyn_timeentry>("msdyn_timeentry_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_timeentry_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_timegroup_Annotations")]
        public msdyn_timegroup msdyn_timegroup_Annotations
        {
            get { return GetRelatedEntity<msdyn_timegroup>("msdyn_timegroup_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_timegroup_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_timegroupdetail_Annotations")]
        public msdyn_timegroupdetail msdyn_timegroupdetail_Annotations
        {
            get { return GetRelatedEntity<msdyn_timegroupdetail>("msdyn_timegroupdetail_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_timegroupdetail_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_timeoffrequest_Annotations")]
        public msdyn_timeoffrequest msdyn_timeoffrequest_Annotations
        {
            get { return GetRelatedEntity<msdyn_timeoffrequest>("msdyn_timeoffrequest_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_timeoffrequest_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_transactioncategory_Annotations")]
        public msdyn_transactioncategory msdyn_transactioncategory_Annotations
        {
            get { return GetRelatedEntity<msdyn_transactioncategory>("msdyn_transactioncategory_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_transactioncategory_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_transactioncategoryclassification_Annotations")]
        public msdyn_transactioncategoryclassification msdyn_transactioncategoryclassification_Annotations
        {
            get { return GetRelatedEntity<msdyn_transactioncategoryclassification>("msdyn_transactioncategoryclassification_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_transactioncategoryclassification_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_transactioncategoryhierarchyelement_Annotations")]
        public msdyn_transactioncategoryhierarchyelement msdyn_transactioncategoryhierarchyelement_Annotations
        {
            get { return GetRelatedEntity<msdyn_transactioncategoryhierarchyelement>("msdyn_transactioncategoryhierarchyelement_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_transactioncategoryhierarchyelement_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_transactioncategorypricelevel_Annotations")]
        public msdyn_transactioncategorypricelevel msdyn_transactioncategorypricelevel_Annotations
        {
            get { return GetRelatedEntity<msdyn_transactioncategorypricelevel>("msdyn_transactioncategorypricelevel_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_transactioncategorypricelevel_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_transactionconnection_Annotations")]
        public msdyn_transactionconnection msdyn_transactionconnection_Annotations
        {
            get { return GetRelatedEntity<msdyn_transactionconnection>("msdyn_transactionconnection_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_transactionconnection_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_transactionorigin_Annotations")]
        public msdyn_transactionorigin msdyn_transactionorigin_Annotations
        {
            get { return GetRelatedEntity<msdyn_transactionorigin>("msdyn_transactionorigin_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_transactionorigin_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_transactiontype_Annotations")]
        public msdyn_transactiontype msdyn_transactiontype_Annotations
        {
            get { return GetRelatedEntity<msdyn_transactiontype>("msdyn_transactiontype_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_transactiontype_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_warehouse_Annotations")]
        public msdyn_warehouse msdyn_warehouse_Annotations
        {
            get { return GetRelatedEntity<msdyn_warehouse>("msdyn_warehouse_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_warehouse_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workhourtemplate_Annotations")]
        public msdyn_workhourtemplate msdyn_workhourtemplate_Annotations
        {
            get { return GetRelatedEntity<msdyn_workhourtemplate>("msdyn_workhourtemplate_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workhourtemplate_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workorder_Annotations")]
        public msdyn_workorder msdyn_workorder_Annotations
        {
            get { return GetRelatedEntity<msdyn_workorder>("msdyn_workorder_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workorder_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workordercharacteristic_Annotations")]
        public msdyn_workordercharacteristic msdyn_workordercharacteristic_Annotations
        {
            get { return GetRelatedEntity<msdyn_workordercharacteristic>("msdyn_workordercharacteristic_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workordercharacteristic_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workorderincident_Annotations")]
        public msdyn_workorderincident msdyn_workorderincident_Annotations
        {
            get { return GetRelatedEntity<msdyn_workorderincident>("msdyn_workorderincident_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workorderincident_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workorderproduct_Annotations")]
        public msdyn_workorderproduct msdyn_workorderproduct_Annotations
        {
            get { return GetRelatedEntity<msdyn_workorderproduct>("msdyn_workorderproduct_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workorderproduct_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workorderresourcerestriction_Annotations")]
        public msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_Annotations
        {
            get { return GetRelatedEntity<msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workorderresourcerestriction_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workorderservice_Annotations")]
        public msdyn_workorderservice msdyn_workorderservice_Annotations
        {
            get { return GetRelatedEntity<msdyn_workorderservice>("msdyn_workorderservice_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workorderservice_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workorderservicetask_Annotations")]
        public msdyn_workorderservicetask msdyn_workorderservicetask_Annotations
        {
            get { return GetRelatedEntity<msdyn_workorderservicetask>("msdyn_workorderservicetask_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workorderservicetask_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("msdyn_workordersubstatus_Annotations")]
        public msdyn_workordersubstatus msdyn_workordersubstatus_Annotations
        {
            get { return GetRelatedEntity<msdyn_workordersubstatus>("msdyn_workordersubstatus_Annotations", null); }
            set { SetRelatedEntityWithNotification("msdyn_workordersubstatus_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Opportunity_Annotation")]
        public Opportunity Opportunity_Annotation
        {
            get { return GetRelatedEntity<Opportunity>("Opportunity_Annotation", null); }
            set { SetRelatedEntityWithNotification("Opportunity_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("OpportunityClose_Annotation")]
        public OpportunityClose OpportunityClose_Annotation
        {
            get { return GetRelatedEntity<OpportunityClose>("OpportunityClose_Annotation", null); }
            set { SetRelatedEntityWithNotification("OpportunityClose_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("OrderClose_Annotation")]
        public OrderClose OrderClose_Annotation
        {
            get { return GetRelatedEntity<OrderClose>("OrderClose_Annotation", null); }
            set { SetRelatedEntityWithNotification("OrderClose_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("PhoneCall_Annotation")]
        public PhoneCall PhoneCall_Annotation
        {
            get { return GetRelatedEntity<PhoneCall>("PhoneCall_Annotation", null); }
            set { SetRelatedEntityWithNotification("PhoneCall_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Product_Annotation")]
        public Product Product_Annotation
        {
            get { return GetRelatedEntity<Product>("Product_Annotation", null); }
            set { SetRelatedEntityWithNotification("Product_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("profilerule_Annotations")]
        public ChannelAccessProfileRule profilerule_Annotations
        {
            get { return GetRelatedEntity<ChannelAccessProfileRule>("profilerule_Annotations", null); }
            set { SetRelatedEntityWithNotification("profilerule_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("profileruleitem_Annotations")]
        public ChannelAccessProfileRuleItem profileruleitem_Annotations
        {
            get { return GetRelatedEntity<ChannelAccessProfileRuleItem>("profileruleitem_Annotations", null); }
            set { SetRelatedEntityWithNotification("profileruleitem_Annotations", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Quote_Annotation")]
        public Quote Quote_Annotation
        {
            get { return GetRelatedEntity<Quote>("Quote_Annotation", null); }
            set { SetRelatedEntityWithNotification("Quote_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("QuoteClose_Annotation")]
        public QuoteClose QuoteClose_Annotation
        {
            get { return GetRelatedEntity<QuoteClose>("QuoteClose_Annotation", null); }
            set { SetRelatedEntityWithNotification("QuoteClose_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("RecurringAppointmentMaster_Annotation")]
        public RecurringAppointmentMaster RecurringAppointmentMaster_Annotation
        {
            get { return GetRelatedEntity<RecurringAppointmentMaster>("RecurringAppointmentMaster_Annotation", null); }
            set { SetRelatedEntityWithNotification("RecurringAppointmentMaster_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("ResourceSpec_Annotation")]
        public ResourceSpec ResourceSpec_Annotation
        {
            get { return GetRelatedEntity<ResourceSpec>("ResourceSpec_Annotation", null); }
            set { SetRelatedEntityWithNotification("ResourceSpec_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("routingrule_Annotation")]
        public RoutingRule routingrule_Annotation
        {
            get { return GetRelatedEntity<RoutingRule>("routingrule_Annotation", null); }
            set { SetRelatedEntityWithNotification("routingrule_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("routingruleitem_Annotation")]
        public RoutingRuleItem routingruleitem_Annotation
        {
            get { return GetRelatedEntity<RoutingRuleItem>("routingruleitem_Annotation", null); }
            set { SetRelatedEntityWithNotification("routingruleitem_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("SalesOrder_Annotation")]
        public SalesOrder SalesOrder_Annotation
        {
            get { return GetRelatedEntity<SalesOrder>("SalesOrder_Annotation", null); }
            set { SetRelatedEntityWithNotification("SalesOrder_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Service_Annotation")]
        public Service Service_Annotation
        {
            get { return GetRelatedEntity<Service>("Service_Annotation", null); }
            set { SetRelatedEntityWithNotification("Service_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("ServiceAppointment_Annotation")]
        public ServiceAppointment ServiceAppointment_Annotation
        {
            get { return GetRelatedEntity<ServiceAppointment>("ServiceAppointment_Annotation", null); }
            set { SetRelatedEntityWithNotification("ServiceAppointment_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("SharePointDocument_Annotation")]
        public SharePointDocument SharePointDocument_Annotation
        {
            get { return GetRelatedEntity<SharePointDocument>("SharePointDocument_Annotation", null); }
            set { SetRelatedEntityWithNotification("SharePointDocument_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("sla_Annotation")]
        public SLA sla_Annotation
        {
            get { return GetRelatedEntity<SLA>("sla_Annotation", null); }
            set { SetRelatedEntityWithNotification("sla_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("SocialActivity_Annotation")]
        public SocialActivity SocialActivity_Annotation
        {
            get { return GetRelatedEntity<SocialActivity>("SocialActivity_Annotation", null); }
            set { SetRelatedEntityWithNotification("SocialActivity_Annotation", value); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Task_Annotation")]
        public Task Task_Annotation
        {
            get { return GetRelatedEntity<Task>("Task_Annotation", null); }
            set { SetRelatedEntityWithNotification("Task_Annotation", value); }
        }

        [AttributeLogicalName("owningteam")]
        [RelationshipSchemaName("team_annotations")]
        public Team team_annotations
        {
            get { return GetRelatedEntity<Team>("team_annotations", null); }
        }

        [AttributeLogicalName("objectid")]
        [RelationshipSchemaName("Workflow_Annotation")]
        public Workflow Workflow_Annotation
        {
            get { return GetRelatedEntity<Workflow>("Workflow_Annotation", null); }
            set { SetRelatedEntityWithNotification("Workflow_Annotation", value); }
        }

        #endregion
    }
}
