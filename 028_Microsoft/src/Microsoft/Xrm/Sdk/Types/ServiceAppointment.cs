using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Microsoft.Xrm.Sdk.Types
{
    [DataContract]
    [EntityLogicalName("serviceappointment")]
    [GeneratedCode("CrmSvcUtil", "9.0.0.9146")]
    public class ServiceAppointment : Entity, INotifyPropertyChanging, INotifyPropertyChanged
    {
        public const string EntityLogicalName = "serviceappointment";
        public const int EntityTypeCode = 4214;

        public ServiceAppointment() : base("serviceappointment")
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnPropertyChanging(string propertyName)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        private IEnumerable<ActivityParty> GetActivityParties(string attributeName)
        {
            EntityCollection collection = GetAttributeValue<EntityCollection>(attributeName);
            if (collection != null && collection.Entities != null)
            {
                return collection.Entities.Cast<ActivityParty>();
            }
            return null;
        }

        private void SetActivityParties(string attributeName, string propertyName, IEnumerable<ActivityParty> value)
        {
            OnPropertyChanging(propertyName);
            if (value == null)
            {
                SetAttributeValue(attributeName, null);
            }
            else
            {
                SetAttributeValue(attributeName, new EntityCollection(new List<Entity>(value)));
            }
            OnPropertyChanged(propertyName);
        }

        private void SetValue(string attributeName, string propertyName, object value)
        {
            OnPropertyChanging(propertyName);
            SetAttributeValue(attributeName, value);
            OnPropertyChanged(propertyName);
        }

        private IEnumerable<T> GetRelatedList<T>(string relationshipName) where T : Entity
        {
            return GetRelatedEntities<T>(relationshipName, null);
        }

        private void SetRelatedList<T>(string relationshipName, IEnumerable<T> value) where T : Entity
        {
            OnPropertyChanging(relationshipName);
            SetRelatedEntities<T>(relationshipName, null, value);
            OnPropertyChanged(relationshipName);
        }

        private T GetRelated<T>(string relationshipName) where T : Entity
        {
            return GetRelatedEntity<T>(relationshipName, null);
        }

        private void SetRelated<T>(string relationshipName, T value) where T : Entity
        {
            OnPropertyChanging(relationshipName);
            SetRelatedEntity<T>(relationshipName, null, value);
            OnPropertyChanged(relationshipName);
        }

        [AttributeLogicalName("activityadditionalparams")]
        public string ActivityAdditionalParams
        {
            get { return GetAttributeValue<string>("activityadditionalparams"); }
            set { SetValue("activityadditionalparams", "ActivityAdditionalParams", value); }
        }

        [AttributeLogicalName("activityid")]
        public Guid? ActivityId
        {
            get { return GetAttributeValue<Guid?>("activityid"); }
            set
            {
                OnPropertyChanging("ActivityId");
                SetAttributeValue("activityid", value);
                if (value.HasValue)
                {
                    base.Id = value.Value;
                }
                else
                {
                    base.Id = Guid.Empty;
                }
                OnPropertyChanged("ActivityId");
            }
        }

        [AttributeLogicalName("activityid")]
        public override Guid Id
        {
            get { return base.Id; }
            set { ActivityId = value; }
        }

        [AttributeLogicalName("activitytypecode")]
        public string ActivityTypeCode
        {
            get { return GetAttributeValue<string>("activitytypecode"); }
        }

        [AttributeLogicalName("actualdurationminutes")]
        public int? ActualDurationMinutes
        {
            get { return GetAttributeValue<int?>("actualdurationminutes"); }
            set { SetValue("actualdurationminutes", "ActualDurationMinutes", value); }
        }

        [AttributeLogicalName("actualend")]
        public DateTime? ActualEnd
        {
            get { return GetAttributeValue<DateTime?>("actualend"); }
            set { SetValue("actualend", "ActualEnd", value); }
        }

        [AttributeLogicalName("actualstart")]
        public DateTime? ActualStart
        {
            get { return GetAttributeValue<DateTime?>("actualstart"); }
            set { SetValue("actualstart", "ActualStart", value); }
        }

        [AttributeLogicalName("bcc")]
        public IEnumerable<ActivityParty> Bcc
        {
            get { return GetActivityParties("bcc"); }
            set { SetActivityParties("bcc", "Bcc", value); }
        }

        [AttributeLogicalName("category")]
        public string Category
        {
            get { return GetAttributeValue<string>("category"); }
            set { SetValue("category", "Category", value); }
        }

        [AttributeLogicalName("cc")]
        public IEnumerable<ActivityParty> Cc
        {
            get { return GetActivityParties("cc"); }
            set { SetActivityParties("cc", "Cc", value); }
        }

        [AttributeLogicalName("community")]
        public OptionSetValue Community
        {
            get { return GetAttributeValue<OptionSetValue>("community"); }
            set { SetValue("community", "Community", value); }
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

        [AttributeLogicalName("customers")]
        public IEnumerable<ActivityParty> Customers
        {
            get { return GetActivityParties("customers"); }
            set { SetActivityParties("customers", "Customers", value); }
        }

        [AttributeLogicalName("deliverylastattemptedon")]
        public DateTime? DeliveryLastAttemptedOn
        {
            get { return GetAttributeValue<DateTime?>("deliverylastattemptedon"); }
        }

        [AttributeLogicalName("deliveryprioritycode")]
        public OptionSetValue DeliveryPriorityCode
        {
            get { return GetAttributeValue<OptionSetValue>("deliveryprioritycode"); }
            set { SetValue("deliveryprioritycode", "DeliveryPriorityCode", value); }
        }

        [AttributeLogicalName("description")]
        public string Description
        {
            get { return GetAttributeValue<string>("description"); }
            set { SetValue("description", "Description", value); }
        }

        [AttributeLogicalName("exchangeitemid")]
        public string ExchangeItemId
        {
            get { return GetAttributeValue<string>("exchangeitemid"); }
            set { SetValue("exchangeitemid", "ExchangeItemId", value); }
        }

        [AttributeLogicalName("exchangerate")]
        public decimal? ExchangeRate
        {
            get { return GetAttributeValue<decimal?>("exchangerate"); }
        }

        [AttributeLogicalName("exchangeweblink")]
        public string ExchangeWebLink
        {
            get { return GetAttributeValue<string>("exchangeweblink"); }
            set { SetValue("exchangeweblink", "ExchangeWebLink", value); }
        }

        [AttributeLogicalName("from")]
        public IEnumerable<ActivityParty> From
        {
            get { return GetActivityParties("from"); }
            set { SetActivityParties("from", "From", value); }
        }

        [AttributeLogicalName("importsequencenumber")]
        public int? ImportSequenceNumber
        {
            get { return GetAttributeValue<int?>("importsequencenumber"); }
            set { SetValue("importsequencenumber", "ImportSequenceNumber", value); }
        }

        [AttributeLogicalName("instancetypecode")]
        public OptionSetValue InstanceTypeCode
        {
            get { return GetAttributeValue<OptionSetValue>("instancetypecode"); }
        }

        [AttributeLogicalName("isalldayevent")]
        public bool? IsAllDayEvent
        {
            get { return GetAttributeValue<bool?>("isalldayevent"); }
            set { SetValue("isalldayevent", "IsAllDayEvent", value); }
        }

        [AttributeLogicalName("isbilled")]
        public bool? IsBilled
        {
            get { return GetAttributeValue<bool?>("isbilled"); }
            set { SetValue("isbilled", "IsBilled", value); }
        }

        [AttributeLogicalName("ismapiprivate")]
        public bool? IsMapiPrivate
        {
            get { return GetAttributeValue<bool?>("ismapiprivate"); }
            set { SetValue("ismapiprivate", "IsMapiPrivate", value); }
        }

        [AttributeLogicalName("isregularactivity")]
        public bool? IsRegularActivity
        {
            get { return GetAttributeValue<bool?>("isregularactivity"); }
        }

        [AttributeLogicalName("isworkflowcreated")]
        public bool? IsWorkflowCreated
        {
            get { return GetAttributeValue<bool?>("isworkflowcreated"); }
            set { SetValue("isworkflowcreated", "IsWorkflowCreated", value); }
        }

        [AttributeLogicalName("lastonholdtime")]
        public DateTime? LastOnHoldTime
        {
            get { return GetAttributeValue<DateTime?>("lastonholdtime"); }
            set { SetValue("lastonholdtime", "LastOnHoldTime", value); }
        }

        [AttributeLogicalName("leftvoicemail")]
        public bool? LeftVoiceMail
        {
            get { return GetAttributeValue<bool?>("leftvoicemail"); }
            set { SetValue("leftvoicemail", "LeftVoiceMail", value); }
        }

        [AttributeLogicalName("location")]
        public string Location
        {
            get { return GetAttributeValue<string>("location"); }
            set { SetValue("location", "Location", value); }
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

        [AttributeLogicalName("onholdtime")]
        public int? OnHoldTime
        {
            get { return GetAttributeValue<int?>("onholdtime"); }
        }

        [AttributeLogicalName("optionalattendees")]
        public IEnumerable<ActivityParty> OptionalAttendees
        {
            get { return GetActivityParties("optionalattendees"); }
            set { SetActivityParties("optionalattendees", "OptionalAttendees", value); }
        }

        [AttributeLogicalName("organizer")]
        public IEnumerable<ActivityParty> Organizer
        {
            get { return GetActivityParties("organizer"); }
            set { SetActivityParties("organizer", "Organizer", value); }
        }

        [AttributeLogicalName("overriddencreatedon")]
        public DateTime? OverriddenCreatedOn
        {
            get { return GetAttributeValue<DateTime?>("overriddencreatedon"); }
            set { SetValue("overriddencreatedon", "OverriddenCreatedOn", value); }
        }

        [AttributeLogicalName("ownerid")]
        public EntityReference OwnerId
        {
            get { return GetAttributeValue<EntityReference>("ownerid"); }
            set { SetValue("ownerid", "OwnerId", value); }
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

        [AttributeLogicalName("partners")]
        public IEnumerable<ActivityParty> Partners
        {
            get { return GetActivityParties("partners"); }
            set { SetActivityParties("partners", "Partners", value); }
        }

        [AttributeLogicalName("postponeactivityprocessinguntil")]
        public DateTime? PostponeActivityProcessingUntil
        {
            get { return GetAttributeValue<DateTime?>("postponeactivityprocessinguntil"); }
        }

        [AttributeLogicalName("prioritycode")]
        public OptionSetValue PriorityCode
        {
            get { return GetAttributeValue<OptionSetValue>("prioritycode"); }
            set { SetValue("prioritycode", "PriorityCode", value); }
        }

        [AttributeLogicalName("processid")]
        public Guid? ProcessId
        {
            get { return GetAttributeValue<Guid?>("processid"); }
            set { SetValue("processid", "ProcessId", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        public EntityReference RegardingObjectId
        {
            get { return GetAttributeValue<EntityReference>("regardingobjectid"); }
            set { SetValue("regardingobjectid", "RegardingObjectId", value); }
        }

        [AttributeLogicalName("requiredattendees")]
        public IEnumerable<ActivityParty> RequiredAttendees
        {
            get { return GetActivityParties("requiredattendees"); }
            set { SetActivityParties("requiredattendees", "RequiredAttendees", value); }
        }

        [AttributeLogicalName("resources")]
        public IEnumerable<ActivityParty> Resources
        {
            get { return GetActivityParties("resources"); }
            set { SetActivityParties("resources", "Resources", value); }
        }

        [AttributeLogicalName("scheduleddurationminutes")]
        public int? ScheduledDurationMinutes
        {
            get { return GetAttributeValue<int?>("scheduleddurationminutes"); }
            set { SetValue("scheduleddurationminutes", "ScheduledDurationMinutes", value); }
        }

        [AttributeLogicalName("scheduledend")]
        public DateTime? ScheduledEnd
        {
            get { return GetAttributeValue<DateTime?>("scheduledend"); }
            set { SetValue("scheduledend", "ScheduledEnd", value); }
        }

        [AttributeLogicalName("scheduledstart")]
        public DateTime? ScheduledStart
        {
            get { return GetAttributeValue<DateTime?>("scheduledstart"); }
            set { SetValue("scheduledstart", "ScheduledStart", value); }
        }

        [AttributeLogicalName("sendermailboxid")]
        public EntityReference SenderMailboxId
        {
            get { return GetAttributeValue<EntityReference>("sendermailboxid"); }
        }

        [AttributeLogicalName("senton")]
        public DateTime? SentOn
        {
            get { return GetAttributeValue<DateTime?>("senton"); }
        }

        [AttributeLogicalName("seriesid")]
        public Guid? SeriesId
        {
            get { return GetAttributeValue<Guid?>("seriesid"); }
        }

        [AttributeLogicalName("serviceid")]
        public EntityReference ServiceId
        {
            get { return GetAttributeValue<EntityReference>("serviceid"); }
            set { SetValue("serviceid", "ServiceId", value); }
        }

        [AttributeLogicalName("siteid")]
        public EntityReference SiteId
        {
            get { return GetAttributeValue<EntityReference>("siteid"); }
            set { SetValue("siteid", "SiteId", value); }
        }

        [AttributeLogicalName("slaid")]
        public EntityReference SLAId
        {
            get { return GetAttributeValue<EntityReference>("slaid"); }
            set { SetValue("slaid", "SLAId", value); }
        }

        [AttributeLogicalName("slainvokedid")]
        public EntityReference SLAInvokedId
        {
            get { return GetAttributeValue<EntityReference>("slainvokedid"); }
        }

        [AttributeLogicalName("sortdate")]
        public DateTime? SortDate
        {
            get { return GetAttributeValue<DateTime?>("sortdate"); }
            set { SetValue("sortdate", "SortDate", value); }
        }

        [AttributeLogicalName("stageid")]
        public Guid? StageId
        {
            get { return GetAttributeValue<Guid?>("stageid"); }
            set { SetValue("stageid", "StageId", value); }
        }

        [AttributeLogicalName("statecode")]
        public ServiceAppointmentState? StateCode
        {
            get
            {
                OptionSetValue option = GetAttributeValue<OptionSetValue>("statecode");
                if (option != null)
                {
                    return (ServiceAppointmentState)Enum.ToObject(typeof(ServiceAppointmentState), option.Value);
                }
                return null;
            }
            set
            {
                OnPropertyChanging("StateCode");
                if (!value.HasValue)
                {
                    SetAttributeValue("statecode", null);
                }
                else
                {
                    SetAttributeValue("statecode", new OptionSetValue((int)value.Value));
                }
                OnPropertyChanged("StateCode");
            }
        }

        [AttributeLogicalName("statuscode")]
        public OptionSetValue StatusCode
        {
            get { return GetAttributeValue<OptionSetValue>("statuscode"); }
            set { SetValue("statuscode", "StatusCode", value); }
        }

        [AttributeLogicalName("subcategory")]
        public string Subcategory
        {
            get { return GetAttributeValue<string>("subcategory"); }
            set { SetValue("subcategory", "Subcategory", value); }
        }

        [AttributeLogicalName("subject")]
        public string Subject
        {
            get { return GetAttributeValue<string>("subject"); }
            set { SetValue("subject", "Subject", value); }
        }

        [AttributeLogicalName("subscriptionid")]
        public Guid? SubscriptionId
        {
            get { return GetAttributeValue<Guid?>("subscriptionid"); }
            set { SetValue("subscriptionid", "SubscriptionId", value); }
        }

        [AttributeLogicalName("timezoneruleversionnumber")]
        public int? TimeZoneRuleVersionNumber
        {
            get { return GetAttributeValue<int?>("timezoneruleversionnumber"); }
            set { SetValue("timezoneruleversionnumber", "TimeZoneRuleVersionNumber", value); }
        }

        [AttributeLogicalName("to")]
        public IEnumerable<ActivityParty> To
        {
            get { return GetActivityParties("to"); }
            set { SetActivityParties("to", "To", value); }
        }

        [AttributeLogicalName("transactioncurrencyid")]
        public EntityReference TransactionCurrencyId
        {
            get { return GetAttributeValue<EntityReference>("transactioncurrencyid"); }
            set { SetValue("transactioncurrencyid", "TransactionCurrencyId", value); }
        }

        [AttributeLogicalName("traversedpath")]
        public string TraversedPath
        {
            get { return GetAttributeValue<string>("traversedpath"); }
            set { SetValue("traversedpath", "TraversedPath", value); }
        }

        [AttributeLogicalName("utcconversiontimezonecode")]
        public int? UTCConversionTimeZoneCode
        {
            get { return GetAttributeValue<int?>("utcconversiontimezonecode"); }
            set { SetValue("utcconversiontimezonecode", "UTCConversionTimeZoneCode", value); }
        }

        [AttributeLogicalName("versionnumber")]
        public long? VersionNumber
        {
            get { return GetAttributeValue<long?>("versionnumber"); }
        }

        [RelationshipSchemaName("CampaignResponse_ServiceAppointments")]
        public IEnumerable<CampaignResponse> CampaignResponse_ServiceAppointments
        {
            get { return GetRelatedList<CampaignResponse>("CampaignResponse_ServiceAppointments"); }
            set { SetRelatedList("CampaignResponse_ServiceAppointments", value); }
        }

        [RelationshipSchemaName("serviceappointment_actioncard")]
        public IEnumerable<ActionCard> serviceappointment_actioncard
        {
            get { return GetRelatedList<ActionCard>("serviceappointment_actioncard"); }
            set { SetRelatedList("serviceappointment_actioncard", value); }
        }

        [RelationshipSchemaName("serviceappointment_activity_parties")]
        public IEnumerable<ActivityParty> serviceappointment_activity_parties
        {
            get { return GetRelatedList<ActivityParty>("serviceappointment_activity_parties"); }
            set { SetRelatedList("serviceappointment_activity_parties", value); }
        }

        [RelationshipSchemaName("ServiceAppointment_Annotation")]
        public IEnumerable<Annotation> ServiceAppointment_Annotation
        {
            get { return GetRelatedList<Annotation>("ServiceAppointment_Annotation"); }
            set { SetRelatedList("ServiceAppointment_Annotation", value); }
        }

        [RelationshipSchemaName("ServiceAppointment_AsyncOperations")]
        public IEnumerable<AsyncOperation> ServiceAppointment_AsyncOperations
        {
            get { return GetRelatedList<AsyncOperation>("ServiceAppointment_AsyncOperations"); }
            set { SetRelatedList("ServiceAppointment_AsyncOperations", value); }
        }

        [RelationshipSchemaName("ServiceAppointment_BulkDeleteFailures")]
        public IEnumerable<BulkDeleteFailure> ServiceAppointment_BulkDeleteFailures
        {
            get { return GetRelatedList<BulkDeleteFailure>("ServiceAppointment_BulkDeleteFailures"); }
            set { SetRelatedList("ServiceAppointment_BulkDeleteFailures", value); }
        }

        [RelationshipSchemaName("serviceappointment_connections1")]
        public IEnumerable<Connection> serviceappointment_connections1
        {
            get { return GetRelatedList<Connection>("serviceappointment_connections1"); }
            set { SetRelatedList("serviceappointment_connections1", value); }
        }

        [RelationshipSchemaName("serviceappointment_connections2")]
        public IEnumerable<Connection> serviceappointment_connections2
        {
            get { return GetRelatedList<Connection>("serviceappointment_connections2"); }
            set { SetRelatedList("serviceappointment_connections2", value); }
        }

        [RelationshipSchemaName("serviceappointment_MailboxTrackingFolders")]
        public IEnumerable<MailboxTrackingFolder> serviceappointment_MailboxTrackingFolders
        {
            get { return GetRelatedList<MailboxTrackingFolder>("serviceappointment_MailboxTrackingFolders"); }
            set { SetRelatedList("serviceappointment_MailboxTrackingFolders", value); }
        }

        [RelationshipSchemaName("serviceappointment_principalobjectattributeaccess")]
        public IEnumerable<PrincipalObjectAttributeAccess> serviceappointment_principalobjectattributeaccess
        {
            get { return GetRelatedList<PrincipalObjectAttributeAccess>("serviceappointment_principalobjectattributeaccess"); }
            set { SetRelatedList("serviceappointment_principalobjectattributeaccess", value); }
        }

        [RelationshipSchemaName("ServiceAppointment_ProcessSessions")]
        public IEnumerable<ProcessSession> ServiceAppointment_ProcessSessions
        {
            get { return GetRelatedList<ProcessSession>("ServiceAppointment_ProcessSessions"); }
            set { SetRelatedList("ServiceAppointment_ProcessSessions", value); }
        }

        [RelationshipSchemaName("ServiceAppointment_QueueItem")]
        public IEnumerable<QueueItem> ServiceAppointment_QueueItem
        {
            get { return GetRelatedList<QueueItem>("ServiceAppointment_QueueItem"); }
            set { SetRelatedList("ServiceAppointment_QueueItem", value); }
        }

        [RelationshipSchemaName("ServiceAppointment_SyncErrors")]
        public IEnumerable<SyncError> ServiceAppointment_SyncErrors
        {
            get { return GetRelatedList<SyncError>("ServiceAppointment_SyncErrors"); }
            set { SetRelatedList("ServiceAppointment_SyncErrors", value); }
        }

        [RelationshipSchemaName("slakpiinstance_serviceappointment")]
        public IEnumerable<SLAKPIInstance> slakpiinstance_serviceappointment
        {
            get { return GetRelatedList<SLAKPIInstance>("slakpiinstance_serviceappointment"); }
            set { SetRelatedList("slakpiinstance_serviceappointment", value); }
        }

        [RelationshipSchemaName("userentityinstancedata_serviceappointment")]
        public IEnumerable<UserEntityInstanceData> userentityinstancedata_serviceappointment
        {
            get { return GetRelatedList<UserEntityInstanceData>("userentityinstancedata_serviceappointment"); }
            set { SetRelatedList("userentityinstancedata_serviceappointment", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Account_ServiceAppointments")]
        public Account Account_ServiceAppointments
        {
            get { return GetRelated<Account>("Account_ServiceAppointments"); }
            set { SetRelated("Account_ServiceAppointments", value); }
        }

        [AttributeLogicalName("activityid")]
        [RelationshipSchemaName("activity_pointer_service_appointment")]
        public ActivityPointer activity_pointer_service_appointment
        {
            get { return GetRelated<ActivityPointer>("activity_pointer_service_appointment"); }
            set { SetRelated("activity_pointer_service_appointment", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcebooking_ServiceAppointments")]
        public BookableResourceBooking bookableresourcebooking_ServiceAppointments
        {
            get { return GetRelated<BookableResourceBooking>("bookableresourcebooking_ServiceAppointments"); }
            set { SetRelated("bookableresourcebooking_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bookableresourcebookingheader_ServiceAppointments")]
        public BookableResourceBookingHeader bookableresourcebookingheader_ServiceAppointments
        {
            get { return GetRelated<BookableResourceBookingHeader>("bookableresourcebookingheader_ServiceAppointments"); }
            set { SetRelated("bookableresourcebookingheader_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("bulkoperation_ServiceAppointments")]
        public BulkOperation bulkoperation_ServiceAppointments
        {
            get { return GetRelated<BulkOperation>("bulkoperation_ServiceAppointments"); }
            set { SetRelated("bulkoperation_ServiceAppointments", value); }
        }

        [AttributeLogicalName("owningbusinessunit")]
        [RelationshipSchemaName("business_unit_service_appointments")]
        public BusinessUnit business_unit_service_appointments
        {
            get { return GetRelated<BusinessUnit>("business_unit_service_appointments"); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Campaign_ServiceAppointments")]
        public Campaign Campaign_ServiceAppointments
        {
            get { return GetRelated<Campaign>("Campaign_ServiceAppointments"); }
            set { SetRelated("Campaign_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("campaignactivity_ServiceAppointments")]
        public CampaignActivity campaignactivity_ServiceAppointments
        {
            get { return GetRelated<CampaignActivity>("campaignactivity_ServiceAppointments"); }
            set { SetRelated("campaignactivity_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Contact_ServiceAppointments")]
        public Contact Contact_ServiceAppointments
        {
            get { return GetRelated<Contact>("Contact_ServiceAppointments"); }
            set { SetRelated("Contact_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Contract_ServiceAppointments")]
        public Contract Contract_ServiceAppointments
        {
            get { return GetRelated<Contract>("Contract_ServiceAppointments"); }
            set { SetRelated("Contract_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlement_ServiceAppointments")]
        public Entitlement entitlement_ServiceAppointments
        {
            get { return GetRelated<Entitlement>("entitlement_ServiceAppointments"); }
            set { SetRelated("entitlement_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("entitlementtemplate_ServiceAppointments")]
        public EntitlementTemplate entitlementtemplate_ServiceAppointments
        {
            get { return GetRelated<EntitlementTemplate>("entitlementtemplate_ServiceAppointments"); }
            set { SetRelated("entitlementtemplate_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Incident_ServiceAppointments")]
        public Incident Incident_ServiceAppointments
        {
            get { return GetRelated<Incident>("Incident_ServiceAppointments"); }
            set { SetRelated("Incident_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("interactionforemail_ServiceAppointments")]
        public InteractionForEmail interactionforemail_ServiceAppointments
        {
            get { return GetRelated<InteractionForEmail>("interactionforemail_ServiceAppointments"); }
            set { SetRelated("interactionforemail_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Invoice_ServiceAppointments")]
        public Invoice Invoice_ServiceAppointments
        {
            get { return GetRelated<Invoice>("Invoice_ServiceAppointments"); }
            set { SetRelated("Invoice_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("KnowledgeArticle_ServiceAppointments")]
        public KnowledgeArticle KnowledgeArticle_ServiceAppointments
        {
            get { return GetRelated<KnowledgeArticle>("KnowledgeArticle_ServiceAppointments"); }
            set { SetRelated("KnowledgeArticle_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("KnowledgeBaseRecord_ServiceAppointments")]
        public KnowledgeBaseRecord KnowledgeBaseRecord_ServiceAppointments
        {
            get { return GetRelated<KnowledgeBaseRecord>("KnowledgeBaseRecord_ServiceAppointments"); }
            set { SetRelated("KnowledgeBaseRecord_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Lead_ServiceAppointments")]
        public Lead Lead_ServiceAppointments
        {
            get { return GetRelated<Lead>("Lead_ServiceAppointments"); }
            set { SetRelated("Lead_ServiceAppointments", value); }
        }

        [AttributeLogicalName("createdby")]
        [RelationshipSchemaName("lk_serviceappointment_createdby")]
        public SystemUser lk_serviceappointment_createdby
        {
            get { return GetRelated<SystemUser>("lk_serviceappointment_createdby"); }
        }

        [AttributeLogicalName("createdonbehalfby")]
        [RelationshipSchemaName("lk_serviceappointment_createdonbehalfby")]
        public SystemUser lk_serviceappointment_createdonbehalfby
        {
            get { return GetRelated<SystemUser>("lk_serviceappointment_createdonbehalfby"); }
        }

        [AttributeLogicalName("modifiedby")]
        [RelationshipSchemaName("lk_serviceappointment_modifiedby")]
        public SystemUser lk_serviceappointment_modifiedby
        {
            get { return GetRelated<SystemUser>("lk_serviceappointment_modifiedby"); }
        }

        [AttributeLogicalName("modifiedonbehalfby")]
        [RelationshipSchemaName("lk_serviceappointment_modifiedonbehalfby")]
        public SystemUser lk_serviceappointment_modifiedonbehalfby
        {
            get { return GetRelated<SystemUser>("lk_serviceappointment_modifiedonbehalfby"); }
        }

        [AttributeLogicalName("slaid")]
        [RelationshipSchemaName("manualsla_serviceappointment")]
        public SLA manualsla_serviceappointment
        {
            get { return GetRelated<SLA>("manualsla_serviceappointment"); }
            set { SetRelated("manualsla_serviceappointment", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreement_ServiceAppointments")]
        public msdyn_agreement msdyn_agreement_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreement>("msdyn_agreement_ServiceAppointments"); }
            set { SetRelated("msdyn_agreement_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingdate_ServiceAppointments")]
        public msdyn_agreementbookingdate msdyn_agreementbookingdate_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementbookingdate>("msdyn_agreementbookingdate_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementbookingdate_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingincident_ServiceAppointments")]
        public msdyn_agreementbookingincident msdyn_agreementbookingincident_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementbookingincident>("msdyn_agreementbookingincident_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementbookingincident_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingproduct_ServiceAppointments")]
        public msdyn_agreementbookingproduct msdyn_agreementbookingproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementbookingproduct>("msdyn_agreementbookingproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementbookingproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingservice_ServiceAppointments")]
        public msdyn_agreementbookingservice msdyn_agreementbookingservice_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementbookingservice>("msdyn_agreementbookingservice_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementbookingservice_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingservicetask_ServiceAppointments")]
        public msdyn_agreementbookingservicetask msdyn_agreementbookingservicetask_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementbookingservicetask>("msdyn_agreementbookingservicetask_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementbookingservicetask_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementbookingsetup_ServiceAppointments")]
        public msdyn_agreementbookingsetup msdyn_agreementbookingsetup_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementbookingsetup>("msdyn_agreementbookingsetup_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementbookingsetup_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementinvoicedate_ServiceAppointments")]
        public msdyn_agreementinvoicedate msdyn_agreementinvoicedate_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementinvoicedate>("msdyn_agreementinvoicedate_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementinvoicedate_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementinvoiceproduct_ServiceAppointments")]
        public msdyn_agreementinvoiceproduct msdyn_agreementinvoiceproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementinvoiceproduct>("msdyn_agreementinvoiceproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementinvoiceproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_agreementinvoicesetup_ServiceAppointments")]
        public msdyn_agreementinvoicesetup msdyn_agreementinvoicesetup_ServiceAppointments
        {
            get { return GetRelated<msdyn_agreementinvoicesetup>("msdyn_agreementinvoicesetup_ServiceAppointments"); }
            set { SetRelated("msdyn_agreementinvoicesetup_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingalertstatus_ServiceAppointments")]
        public msdyn_bookingalertstatus msdyn_bookingalertstatus_ServiceAppointments
        {
            get { return GetRelated<msdyn_bookingalertstatus>("msdyn_bookingalertstatus_ServiceAppointments"); }
            set { SetRelated("msdyn_bookingalertstatus_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingrule_ServiceAppointments")]
        public msdyn_bookingrule msdyn_bookingrule_ServiceAppointments
        {
            get { return GetRelated<msdyn_bookingrule>("msdyn_bookingrule_ServiceAppointments"); }
            set { SetRelated("msdyn_bookingrule_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_bookingtimestamp_ServiceAppointments")]
        public msdyn_bookingtimestamp msdyn_bookingtimestamp_ServiceAppointments
        {
            get { return GetRelated<msdyn_bookingtimestamp>("msdyn_bookingtimestamp_ServiceAppointments"); }
            set { SetRelated("msdyn_bookingtimestamp_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_customerasset_ServiceAppointments")]
        public msdyn_customerasset msdyn_customerasset_ServiceAppointments
        {
            get { return GetRelated<msdyn_customerasset>("msdyn_customerasset_ServiceAppointments"); }
            set { SetRelated("msdyn_customerasset_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_fieldservicesetting_ServiceAppointments")]
        public msdyn_fieldservicesetting msdyn_fieldservicesetting_ServiceAppointments
        {
            get { return GetRelated<msdyn_fieldservicesetting>("msdyn_fieldservicesetting_ServiceAppointments"); }
            set { SetRelated("msdyn_fieldservicesetting_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_incidenttypecharacteristic_ServiceAppointments")]
        public msdyn_incidenttypecharacteristic msdyn_incidenttypecharacteristic_ServiceAppointments
        {
            get { return GetRelated<msdyn_incidenttypecharacteristic>("msdyn_incidenttypecharacteristic_ServiceAppointments"); }
            set { SetRelated("msdyn_incidenttypecharacteristic_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_incidenttypeproduct_ServiceAppointments")]
        public msdyn_incidenttypeproduct msdyn_incidenttypeproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_incidenttypeproduct>("msdyn_incidenttypeproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_incidenttypeproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_incidenttypeservice_ServiceAppointments")]
        public msdyn_incidenttypeservice msdyn_incidenttypeservice_ServiceAppointments
        {
            get { return GetRelated<msdyn_incidenttypeservice>("msdyn_incidenttypeservice_ServiceAppointments"); }
            set { SetRelated("msdyn_incidenttypeservice_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_inventoryadjustment_ServiceAppointments")]
        public msdyn_inventoryadjustment msdyn_inventoryadjustment_ServiceAppointments
        {
            get { return GetRelated<msdyn_inventoryadjustment>("msdyn_inventoryadjustment_ServiceAppointments"); }
            set { SetRelated("msdyn_inventoryadjustment_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_inventoryadjustmentproduct_ServiceAppointments")]
        public msdyn_inventoryadjustmentproduct msdyn_inventoryadjustmentproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_inventoryadjustmentproduct>("msdyn_inventoryadjustmentproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_inventoryadjustmentproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_inventoryjournal_ServiceAppointments")]
        public msdyn_inventoryjournal msdyn_inventoryjournal_ServiceAppointments
        {
            get { return GetRelated<msdyn_inventoryjournal>("msdyn_inventoryjournal_ServiceAppointments"); }
            set { SetRelated("msdyn_inventoryjournal_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_inventorytransfer_ServiceAppointments")]
        public msdyn_inventorytransfer msdyn_inventorytransfer_ServiceAppointments
        {
            get { return GetRelated<msdyn_inventorytransfer>("msdyn_inventorytransfer_ServiceAppointments"); }
            set { SetRelated("msdyn_inventorytransfer_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_payment_ServiceAppointments")]
        public msdyn_payment msdyn_payment_ServiceAppointments
        {
            get { return GetRelated<msdyn_payment>("msdyn_payment_ServiceAppointments"); }
            set { SetRelated("msdyn_payment_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_paymentdetail_ServiceAppointments")]
        public msdyn_paymentdetail msdyn_paymentdetail_ServiceAppointments
        {
            get { return GetRelated<msdyn_paymentdetail>("msdyn_paymentdetail_ServiceAppointments"); }
            set { SetRelated("msdyn_paymentdetail_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_paymentmethod_ServiceAppointments")]
        public msdyn_paymentmethod msdyn_paymentmethod_ServiceAppointments
        {
            get { return GetRelated<msdyn_paymentmethod>("msdyn_paymentmethod_ServiceAppointments"); }
            set { SetRelated("msdyn_paymentmethod_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_paymentterm_ServiceAppointments")]
        public msdyn_paymentterm msdyn_paymentterm_ServiceAppointments
        {
            get { return GetRelated<msdyn_paymentterm>("msdyn_paymentterm_ServiceAppointments"); }
            set { SetRelated("msdyn_paymentterm_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_postalbum_ServiceAppointments")]
        public msdyn_PostAlbum msdyn_postalbum_ServiceAppointments
        {
            get { return GetRelated<msdyn_PostAlbum>("msdyn_postalbum_ServiceAppointments"); }
            set { SetRelated("msdyn_postalbum_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_postalcode_ServiceAppointments")]
        public msdyn_postalcode msdyn_postalcode_ServiceAppointments
        {
            get { return GetRelated<msdyn_postalcode>("msdyn_postalcode_ServiceAppointments"); }
            set { SetRelated("msdyn_postalcode_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_processnotes_ServiceAppointments")]
        public msdyn_processnotes msdyn_processnotes_ServiceAppointments
        {
            get { return GetRelated<msdyn_processnotes>("msdyn_processnotes_ServiceAppointments"); }
            set { SetRelated("msdyn_processnotes_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_productinventory_ServiceAppointments")]
        public msdyn_productinventory msdyn_productinventory_ServiceAppointments
        {
            get { return GetRelated<msdyn_productinventory>("msdyn_productinventory_ServiceAppointments"); }
            set { SetRelated("msdyn_productinventory_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_projectteam_ServiceAppointments")]
        public msdyn_projectteam msdyn_projectteam_ServiceAppointments
        {
            get { return GetRelated<msdyn_projectteam>("msdyn_projectteam_ServiceAppointments"); }
            set { SetRelated("msdyn_projectteam_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorder_ServiceAppointments")]
        public msdyn_purchaseorder msdyn_purchaseorder_ServiceAppointments
        {
            get { return GetRelated<msdyn_purchaseorder>("msdyn_purchaseorder_ServiceAppointments"); }
            set { SetRelated("msdyn_purchaseorder_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorderbill_ServiceAppointments")]
        public msdyn_purchaseorderbill msdyn_purchaseorderbill_ServiceAppointments
        {
            get { return GetRelated<msdyn_purchaseorderbill>("msdyn_purchaseorderbill_ServiceAppointments"); }
            set { SetRelated("msdyn_purchaseorderbill_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorderproduct_ServiceAppointments")]
        public msdyn_purchaseorderproduct msdyn_purchaseorderproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_purchaseorderproduct>("msdyn_purchaseorderproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_purchaseorderproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorderreceipt_ServiceAppointments")]
        public msdyn_purchaseorderreceipt msdyn_purchaseorderreceipt_ServiceAppointments
        {
            get { return GetRelated<msdyn_purchaseorderreceipt>("msdyn_purchaseorderreceipt_ServiceAppointments"); }
            set { SetRelated("msdyn_purchaseorderreceipt_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseorderreceiptproduct_ServiceAppointments")]
        public msdyn_purchaseorderreceiptproduct msdyn_purchaseorderreceiptproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_purchaseorderreceiptproduct>("msdyn_purchaseorderreceiptproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_purchaseorderreceiptproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_purchaseordersubstatus_ServiceAppointments")]
        public msdyn_purchaseordersubstatus msdyn_purchaseordersubstatus_ServiceAppointments
        {
            get { return GetRelated<msdyn_purchaseordersubstatus>("msdyn_purchaseordersubstatus_ServiceAppointments"); }
            set { SetRelated("msdyn_purchaseordersubstatus_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingincident_ServiceAppointments")]
        public msdyn_quotebookingincident msdyn_quotebookingincident_ServiceAppointments
        {
            get { return GetRelated<msdyn_quotebookingincident>("msdyn_quotebookingincident_ServiceAppointments"); }
            set { SetRelated("msdyn_quotebookingincident_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingproduct_ServiceAppointments")]
        public msdyn_quotebookingproduct msdyn_quotebookingproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_quotebookingproduct>("msdyn_quotebookingproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_quotebookingproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingservice_ServiceAppointments")]
        public msdyn_quotebookingservice msdyn_quotebookingservice_ServiceAppointments
        {
            get { return GetRelated<msdyn_quotebookingservice>("msdyn_quotebookingservice_ServiceAppointments"); }
            set { SetRelated("msdyn_quotebookingservice_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_quotebookingservicetask_ServiceAppointments")]
        public msdyn_quotebookingservicetask msdyn_quotebookingservicetask_ServiceAppointments
        {
            get { return GetRelated<msdyn_quotebookingservicetask>("msdyn_quotebookingservicetask_ServiceAppointments"); }
            set { SetRelated("msdyn_quotebookingservicetask_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_resourceterritory_ServiceAppointments")]
        public msdyn_resourceterritory msdyn_resourceterritory_ServiceAppointments
        {
            get { return GetRelated<msdyn_resourceterritory>("msdyn_resourceterritory_ServiceAppointments"); }
            set { SetRelated("msdyn_resourceterritory_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rma_ServiceAppointments")]
        public msdyn_rma msdyn_rma_ServiceAppointments
        {
            get { return GetRelated<msdyn_rma>("msdyn_rma_ServiceAppointments"); }
            set { SetRelated("msdyn_rma_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rmaproduct_ServiceAppointments")]
        public msdyn_rmaproduct msdyn_rmaproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_rmaproduct>("msdyn_rmaproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_rmaproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rmareceipt_ServiceAppointments")]
        public msdyn_rmareceipt msdyn_rmareceipt_ServiceAppointments
        {
            get { return GetRelated<msdyn_rmareceipt>("msdyn_rmareceipt_ServiceAppointments"); }
            set { SetRelated("msdyn_rmareceipt_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rmareceiptproduct_ServiceAppointments")]
        public msdyn_rmareceiptproduct msdyn_rmareceiptproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_rmareceiptproduct>("msdyn_rmareceiptproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_rmareceiptproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rmasubstatus_ServiceAppointments")]
        public msdyn_rmasubstatus msdyn_rmasubstatus_ServiceAppointments
        {
            get { return GetRelated<msdyn_rmasubstatus>("msdyn_rmasubstatus_ServiceAppointments"); }
            set { SetRelated("msdyn_rmasubstatus_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rtv_ServiceAppointments")]
        public msdyn_rtv msdyn_rtv_ServiceAppointments
        {
            get { return GetRelated<msdyn_rtv>("msdyn_rtv_ServiceAppointments"); }
            set { SetRelated("msdyn_rtv_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rtvproduct_ServiceAppointments")]
        public msdyn_rtvproduct msdyn_rtvproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_rtvproduct>("msdyn_rtvproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_rtvproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_rtvsubstatus_ServiceAppointments")]
        public msdyn_rtvsubstatus msdyn_rtvsubstatus_ServiceAppointments
        {
            get { return GetRelated<msdyn_rtvsubstatus>("msdyn_rtvsubstatus_ServiceAppointments"); }
            set { SetRelated("msdyn_rtvsubstatus_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_shipvia_ServiceAppointments")]
        public msdyn_shipvia msdyn_shipvia_ServiceAppointments
        {
            get { return GetRelated<msdyn_shipvia>("msdyn_shipvia_ServiceAppointments"); }
            set { SetRelated("msdyn_shipvia_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_systemuserschedulersetting_ServiceAppointments")]
        public msdyn_systemuserschedulersetting msdyn_systemuserschedulersetting_ServiceAppointments
        {
            get { return GetRelated<msdyn_systemuserschedulersetting>("msdyn_systemuserschedulersetting_ServiceAppointments"); }
            set { SetRelated("msdyn_systemuserschedulersetting_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_timegroup_ServiceAppointments")]
        public msdyn_timegroup msdyn_timegroup_ServiceAppointments
        {
            get { return GetRelated<msdyn_timegroup>("msdyn_timegroup_ServiceAppointments"); }
            set { SetRelated("msdyn_timegroup_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_timegroupdetail_ServiceAppointments")]
        public msdyn_timegroupdetail msdyn_timegroupdetail_ServiceAppointments
        {
            get { return GetRelated<msdyn_timegroupdetail>("msdyn_timegroupdetail_ServiceAppointments"); }
            set { SetRelated("msdyn_timegroupdetail_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_timeoffrequest_ServiceAppointments")]
        public msdyn_timeoffrequest msdyn_timeoffrequest_ServiceAppointments
        {
            get { return GetRelated<msdyn_timeoffrequest>("msdyn_timeoffrequest_ServiceAppointments"); }
            set { SetRelated("msdyn_timeoffrequest_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_warehouse_ServiceAppointments")]
        public msdyn_warehouse msdyn_warehouse_ServiceAppointments
        {
            get { return GetRelated<msdyn_warehouse>("msdyn_warehouse_ServiceAppointments"); }
            set { SetRelated("msdyn_warehouse_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorder_ServiceAppointments")]
        public msdyn_workorder msdyn_workorder_ServiceAppointments
        {
            get { return GetRelated<msdyn_workorder>("msdyn_workorder_ServiceAppointments"); }
            set { SetRelated("msdyn_workorder_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workordercharacteristic_ServiceAppointments")]
        public msdyn_workordercharacteristic msdyn_workordercharacteristic_ServiceAppointments
        {
            get { return GetRelated<msdyn_workordercharacteristic>("msdyn_workordercharacteristic_ServiceAppointments"); }
            set { SetRelated("msdyn_workordercharacteristic_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderincident_ServiceAppointments")]
        public msdyn_workorderincident msdyn_workorderincident_ServiceAppointments
        {
            get { return GetRelated<msdyn_workorderincident>("msdyn_workorderincident_ServiceAppointments"); }
            set { SetRelated("msdyn_workorderincident_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderproduct_ServiceAppointments")]
        public msdyn_workorderproduct msdyn_workorderproduct_ServiceAppointments
        {
            get { return GetRelated<msdyn_workorderproduct>("msdyn_workorderproduct_ServiceAppointments"); }
            set { SetRelated("msdyn_workorderproduct_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderresourcerestriction_ServiceAppointments")]
        public msdyn_workorderresourcerestriction msdyn_workorderresourcerestriction_ServiceAppointments
        {
            get { return GetRelated<msdyn_workorderresourcerestriction>("msdyn_workorderresourcerestriction_ServiceAppointments"); }
            set { SetRelated("msdyn_workorderresourcerestriction_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderservice_ServiceAppointments")]
        public msdyn_workorderservice msdyn_workorderservice_ServiceAppointments
        {
            get { return GetRelated<msdyn_workorderservice>("msdyn_workorderservice_ServiceAppointments"); }
            set { SetRelated("msdyn_workorderservice_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("msdyn_workorderservicetask_ServiceAppointments")]
        public msdyn_workorderservicetask msdyn_workorderservicetask_ServiceAppointments
        {
            get { return GetRelated<msdyn_workorderservicetask>("msdyn_workorderservicetask_ServiceAppointments"); }
            set { SetRelated("msdyn_workorderservicetask_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Opportunity_ServiceAppointments")]
        public Opportunity Opportunity_ServiceAppointments
        {
            get { return GetRelated<Opportunity>("Opportunity_ServiceAppointments"); }
            set { SetRelated("Opportunity_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("Quote_ServiceAppointments")]
        public Quote Quote_ServiceAppointments
        {
            get { return GetRelated<Quote>("Quote_ServiceAppointments"); }
            set { SetRelated("Quote_ServiceAppointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("SalesOrder_ServiceAppointments")]
        public SalesOrder SalesOrder_ServiceAppointments
        {
            get { return GetRelated<SalesOrder>("SalesOrder_ServiceAppointments"); }
            set { SetRelated("SalesOrder_ServiceAppointments", value); }
        }

        [AttributeLogicalName("serviceid")]
        [RelationshipSchemaName("service_service_appointments")]
        public Service service_service_appointments
        {
            get { return GetRelated<Service>("service_service_appointments"); }
            set { SetRelated("service_service_appointments", value); }
        }

        [AttributeLogicalName("sendermailboxid")]
        [RelationshipSchemaName("serviceappointment_mailbox_sendermailboxid")]
        public Mailbox serviceappointment_mailbox_sendermailboxid
        {
            get { return GetRelated<Mailbox>("serviceappointment_mailbox_sendermailboxid"); }
        }

        [AttributeLogicalName("siteid")]
        [RelationshipSchemaName("site_service_appointments")]
        public Site site_service_appointments
        {
            get { return GetRelated<Site>("site_service_appointments"); }
            set { SetRelated("site_service_appointments", value); }
        }

        [AttributeLogicalName("regardingobjectid")]
        [RelationshipSchemaName("site_ServiceAppointments")]
        public Site site_ServiceAppointments
        {
            get { return GetRelated<Site>("site_ServiceAppointments"); }
            set { SetRelated("site_ServiceAppointments", value); }
        }

        [AttributeLogicalName("slainvokedid")]
        [RelationshipSchemaName("sla_serviceappointment")]
        public SLA sla_serviceappointment
        {
            get { return GetRelated<SLA>("sla_serviceappointment"); }
        }

        [AttributeLogicalName("owninguser")]
        [RelationshipSchemaName("system_user_service_appointments")]
        public SystemUser system_user_service_appointments
        {
            get { return GetRelated<SystemUser>("system_user_service_appointments"); }
        }

        [AttributeLogicalName("owningteam")]
        [RelationshipSchemaName("team_service_appointments")]
        public Team team_service_appointments
        {
            get { return GetRelated<Team>("team_service_appointments"); }
        }

        [AttributeLogicalName("transactioncurrencyid")]
        [RelationshipSchemaName("TransactionCurrency_ServiceAppointment")]
        public TransactionCurrency TransactionCurrency_ServiceAppointment
        {
            get { return GetRelated<TransactionCurrency>("TransactionCurrency_ServiceAppointment"); }
            set { SetRelated("TransactionCurrency_ServiceAppointment", value); }
        }
    }
}
