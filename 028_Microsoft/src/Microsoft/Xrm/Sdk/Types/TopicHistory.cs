using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Microsoft.Xrm.Sdk.Client;

namespace Microsoft.Xrm.Sdk.Types
{
    [DataContract]
    [EntityLogicalName("topichistory")]
    [System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "9.0.0.9146")]
    public class TopicHistory : Entity, INotifyPropertyChanging, INotifyPropertyChanged
    {
        public const string EntityLogicalName = "topichistory";
        public const int EntityTypeCode = 9946;

        public TopicHistory() : base(EntityLogicalName)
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

        [AttributeLogicalName("topichistoryid")]
        public Guid? TopicHistoryId
        {
            get => GetAttributeValue<Guid?>("topichistoryid");
            set
            {
                OnPropertyChanging(nameof(TopicHistoryId));
                SetAttributeValue("topichistoryid", value);
                base.Id = value ?? Guid.Empty;
                OnPropertyChanged(nameof(TopicHistoryId));
            }
        }

        [AttributeLogicalName("topichistoryid")]
        public override Guid Id
        {
            get => base.Id;
            set => TopicHistoryId = value;
        }

        [AttributeLogicalName("topicmodelexecutionhistoryid")]
        public EntityReference TopicModelExecutionHistoryId
        {
            get => GetAttributeValue<EntityReference>("topicmodelexecutionhistoryid");
            set
            {
                OnPropertyChanging(nameof(TopicModelExecutionHistoryId));
                SetAttributeValue("topicmodelexecutionhistoryid", value);
                OnPropertyChanged(nameof(TopicModelExecutionHistoryId));
            }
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

        [AttributeLogicalName("weight")]
        public int? Weight
        {
            get => GetAttributeValue<int?>("weight");
            set
            {
                OnPropertyChanging(nameof(Weight));
                SetAttributeValue("weight", value);
                OnPropertyChanged(nameof(Weight));
            }
        }

        [RelationshipSchemaName("topichistory_AsyncOperations")]
        public IEnumerable<AsyncOperation> topichistory_AsyncOperations
        {
            get => GetRelatedEntities<AsyncOperation>("topichistory_AsyncOperations", null);
            set
            {
                OnPropertyChanging(nameof(topichistory_AsyncOperations));
                SetRelatedEntities("topichistory_AsyncOperations", null, value);
                OnPropertyChanged(nameof(topichistory_AsyncOperations));
            }
        }

        [RelationshipSchemaName("topichistory_BulkDeleteFailures")]
        public IEnumerable<BulkDeleteFailure> topichistory_BulkDeleteFailures
        {
            get => GetRelatedEntities<BulkDeleteFailure>("topichistory_BulkDeleteFailures", null);
            set
            {
                OnPropertyChanging(nameof(topichistory_BulkDeleteFailures));
                SetRelatedEntities("topichistory_BulkDeleteFailures", null, value);
                OnPropertyChanged(nameof(topichistory_BulkDeleteFailures));
            }
        }

        [RelationshipSchemaName("topichistory_MailboxTrackingFolders")]
        public IEnumerable<MailboxTrackingFolder> topichistory_MailboxTrackingFolders
        {
            get => GetRelatedEntities<MailboxTrackingFolder>("topichistory_MailboxTrackingFolders", null);
            set
            {
                OnPropertyChanging(nameof(topichistory_MailboxTrackingFolders));
                SetRelatedEntities("topichistory_MailboxTrackingFolders", null, value);
                OnPropertyChanged(nameof(topichistory_MailboxTrackingFolders));
            }
        }

        [RelationshipSchemaName("topichistory_PrincipalObjectAttributeAccesses")]
        public IEnumerable<PrincipalObjectAttributeAccess> topichistory_PrincipalObjectAttributeAccesses
        {
            get => GetRelatedEntities<PrincipalObjectAttributeAccess>("topichistory_PrincipalObjectAttributeAccesses", null);
            set
            {
                OnPropertyChanging(nameof(topichistory_PrincipalObjectAttributeAccesses));
                SetRelatedEntities("topichistory_PrincipalObjectAttributeAccesses", null, value);
                OnPropertyChanged(nameof(topichistory_PrincipalObjectAttributeAccesses));
            }
        }

        [RelationshipSchemaName("topichistory_SyncErrors")]
        public IEnumerable<SyncError> topichistory_SyncErrors
        {
            get => GetRelatedEntities<SyncError>("topichistory_SyncErrors", null);
            set
            {
                OnPropertyChanging(nameof(topichistory_SyncErrors));
                SetRelatedEntities("topichistory_SyncErrors", null, value);
                OnPropertyChanged(nameof(topichistory_SyncErrors));
            }
        }

        [RelationshipSchemaName("topichistory_UserEntityInstanceDatas")]
        public IEnumerable<UserEntityInstanceData> topichistory_UserEntityInstanceDatas
        {
            get => GetRelatedEntities<UserEntityInstanceData>("topichistory_UserEntityInstanceDatas", null);
            set
            {
                OnPropertyChanging(nameof(topichistory_UserEntityInstanceDatas));
                SetRelatedEntities("topichistory_UserEntityInstanceDatas", null, value);
                OnPropertyChanged(nameof(topichistory_UserEntityInstanceDatas));
            }
        }

        [AttributeLogicalName("topicmodelexecutionhistoryid")]
        [RelationshipSchemaName("topicmodelexecutionhistory_topichistory")]
        public TopicModelExecutionHistory topicmodelexecutionhistory_topichistory
        {
            get => GetRelatedEntity<TopicModelExecutionHistory>("topicmodelexecutionhistory_topichistory", null);
            set
            {
                OnPropertyChanging(nameof(topicmodelexecutionhistory_topichistory));
                SetRelatedEntity("topicmodelexecutionhistory_topichistory", null, value);
                OnPropertyChanged(nameof(topicmodelexecutionhistory_topichistory));
            }
        }
    }
}
