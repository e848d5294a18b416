using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Microsoft.Xrm.Sdk.Client;

namespace Microsoft.Xrm.Sdk.Types
{
    [DataContract]
    [EntityLogicalName("topic")]
    [System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "9.0.0.9146")]
    public class Topic : Entity, INotifyPropertyChanging, INotifyPropertyChanged
    {
        public const string EntityLogicalName = "topic";
        public const int EntityTypeCode = 9948;

        public Topic() : base(EntityLogicalName)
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

        [AttributeLogicalName("importsequencenumber")]
        public int? ImportSequenceNumber
        {
            get => GetAttributeValue<int?>("importsequencenumber");
            set
            {
                OnPropertyChanging(nameof(ImportSequenceNumber));
                SetAttributeValue("importsequencenumber", value);
                OnPropertyChanged(nameof(ImportSequenceNumber));
            }
        }

        [AttributeLogicalName("incidentid")]
        public EntityReference IncidentId
        {
            get => GetAttributeValue<EntityReference>("incidentid");
            set
            {
                OnPropertyChanging(nameof(IncidentId));
                SetAttributeValue("incidentid", value);
                OnPropertyChanged(nameof(IncidentId));
            }
        }

        [AttributeLogicalName("keyphrase")]
        public string KeyPhrase
        {
            get => GetAttributeValue<string>("keyphrase");
            set
            {
                OnPropertyChanging(nameof(KeyPhrase));
                SetAttributeValue("keyphrase", value);
                OnPropertyChanged(nameof(KeyPhrase));
            }
        }

        [AttributeLogicalName("name")]
        public string Name
        {
            get => GetAttributeValue<string>("name");
            set
            {
                OnPropertyChanging(nameof(Name));
                SetAttributeValue("name", value);
                OnPropertyChanged(nameof(Name));
            }
        }

        [AttributeLogicalName("overriddencreatedon")]
        public DateTime? OverriddenCreatedOn
        {
            get => GetAttributeValue<DateTime?>("overriddencreatedon");
            set
            {
                OnPropertyChanging(nameof(OverriddenCreatedOn));
                SetAttributeValue("overriddencreatedon", value);
                OnPropertyChanged(nameof(OverriddenCreatedOn));
            }
        }

        [AttributeLogicalName("score")]
        public int? Score
        {
            get => GetAttributeValue<int?>("score");
            set
            {
                OnPropertyChanging(nameof(Score));
                SetAttributeValue("score", value);
                OnPropertyChanged(nameof(Score));
            }
        }

        [AttributeLogicalName("timezoneruleversionnumber")]
        public int? TimeZoneRuleVersionNumber
        {
            get => GetAttributeValue<int?>("timezoneruleversionnumber");
            set
            {
                OnPropertyChanging(nameof(TimeZoneRuleVersionNumber));
                SetAttributeValue("timezoneruleversionnumber", value);
                OnPropertyChanged(nameof(TimeZoneRuleVersionNumber));
            }
        }

        [AttributeLogicalName("topicid")]
        public Guid? TopicId
        {
            get => GetAttributeValue<Guid?>("topicid");
            set
            {
                OnPropertyChanging(nameof(TopicId));
                SetAttributeValue("topicid", value);
                base.Id = value ?? Guid.Empty;
                OnPropertyChanged(nameof(TopicId));
            }
        }

        [AttributeLogicalName("topicid")]
        public override Guid Id
        {
            get => base.Id;
            set => TopicId = value;
        }

        [AttributeLogicalName("utcconversiontimezonecode")]
        public int? UTCConversionTimeZoneCode
        {
            get => GetAttributeValue<int?>("utcconversiontimezonecode");
            set
            {
                OnPropertyChanging(nameof(UTCConversionTimeZoneCode));
                SetAttributeValue("utcconversiontimezonecode", value);
                OnPropertyChanged(nameof(UTCConversionTimeZoneCode));
            }
        }

        [AttributeLogicalName("versionnumber")]
        public long? VersionNumber => GetAttributeValue<long?>("versionnumber");

        [RelationshipSchemaName("topic_AsyncOperations")]
        public IEnumerable<AsyncOperation> topic_AsyncOperations
        {
            get => GetRelatedEntities<AsyncOperation>("topic_AsyncOperations", null);
            set
            {
                OnPropertyChanging(nameof(topic_AsyncOperations));
                SetRelatedEntities("topic_AsyncOperations", null, value);
                OnPropertyChanged(nameof(topic_AsyncOperations));
            }
        }

        [RelationshipSchemaName("topic_BulkDeleteFailures")]
        public IEnumerable<BulkDeleteFailure> topic_BulkDeleteFailures
        {
            get => GetRelatedEntities<BulkDeleteFailure>("topic_BulkDeleteFailures", null);
            set
            {
                OnPropertyChanging(nameof(topic_BulkDeleteFailures));
                SetRelatedEntities("topic_BulkDeleteFailures", null, value);
                OnPropertyChanged(nameof(topic_BulkDeleteFailures));
            }
        }

        [RelationshipSchemaName("topic_MailboxTrackingFolders")]
        public IEnumerable<MailboxTrackingFolder> topic_MailboxTrackingFolders
        {
            get => GetRelatedEntities<MailboxTrackingFolder>("topic_MailboxTrackingFolders", null);
            set
            {
                OnPropertyChanging(nameof(topic_MailboxTrackingFolders));
                SetRelatedEntities("topic_MailboxTrackingFolders", null, value);
                OnPropertyChanged(nameof(topic_MailboxTrackingFolders));
            }
        }

        [RelationshipSchemaName("topic_PrincipalObjectAttributeAccesses")]
        public IEnumerable<PrincipalObjectAttributeAccess> topic_PrincipalObjectAttributeAccesses
        {
            get => GetRelatedEntities<PrincipalObjectAttributeAccess>("topic_PrincipalObjectAttributeAccesses", null);
            set
            {
                OnPropertyChanging(nameof(topic_PrincipalObjectAttributeAccesses));
                SetRelatedEntities("topic_PrincipalObjectAttributeAccesses", null, value);
                OnPropertyChanged(nameof(topic_PrincipalObjectAttributeAccesses));
            }
        }

        [RelationshipSchemaName("topic_SyncErrors")]
        public IEnumerable<SyncError> topic_SyncErrors
        {
            get => GetRelatedEntities<SyncError>("topic_SyncErrors", null);
            set
            {
                OnPropertyChanging(nameof(topic_SyncErrors));
                SetRelatedEntities("topic_SyncErrors", null, value);
                OnPropertyChanged(nameof(topic_SyncErrors));
            }
        }

        [RelationshipSchemaName("topic_UserEntityInstanceDatas")]
        public IEnumerable<UserEntityInstanceData> topic_UserEntityInstanceDatas
        {
            get => GetRelatedEntities<UserEntityInstanceData>("topic_UserEntityInstanceDatas", null);
            set
            {
                OnPropertyChanging(nameof(topic_UserEntityInstanceDatas));
                SetRelatedEntities("topic_UserEntityInstanceDatas", null, value);
                OnPropertyChanged(nameof(topic_UserEntityInstanceDatas));
            }
        }

        [AttributeLogicalName("incidentid")]
        [RelationshipSchemaName("incident_topic")]
        public Incident incident_topic
        {
            get => GetRelatedEntity<Incident>("incident_topic", null);
            set
            {
                OnPropertyChanging(nameof(incident_topic));
                SetRelatedEntity("incident_topic", null, value);
                OnPropertyChanged(nameof(incident_topic));
            }
        }
    }
}
