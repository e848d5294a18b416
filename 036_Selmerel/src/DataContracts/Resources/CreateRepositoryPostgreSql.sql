-- PostgreSQL. Creates the tables of a tenant repository.
-- Each table holds the columns its persistable type stores (its PersistableTable and PersistableColumn
-- attributes); <repo_db_schema> is replaced by the schema before the script runs. A line holding only GO ends one command.
CREATE SCHEMA IF NOT EXISTS "<repo_db_schema>";
GO
-- The job ids: JobQueue and JobBulkWriter reserve them from this sequence (SequenceIdGenerator) before the insert.
CREATE SEQUENCE IF NOT EXISTS "<repo_db_schema>"."JobQueueSequence";
GO
-- Selmerel.Core.AccessToken
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AccessToken"
(
    "Expiration" TIMESTAMP WITHOUT TIME ZONE,
    "UserId" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.AiCache
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AiCache"
(
    "CacheId" BIGSERIAL NOT NULL,
    "ParameterizedPrompt" CHARACTER VARYING NOT NULL,
    "HashedData" CHARACTER VARYING NOT NULL,
    "Result" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("CacheId")
);
GO
-- Selmerel.Core.AIPromptInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AIPromptInfo"
(
    "PromptName" CHARACTER VARYING NOT NULL,
    "PromptXmlInfo" CHARACTER VARYING NOT NULL,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ApiDeploymentInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ApiDeploymentInfo"
(
    "FlowName" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.AS2Certificate
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AS2Certificate"
(
    "AS2ID" CHARACTER VARYING NOT NULL,
    "PartnerURL" CHARACTER VARYING,
    "ClientCertificateId" BIGINT,
    PRIMARY KEY ("AS2ID")
);
GO
-- Selmerel.Core.AUser
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AUser"
(
    "FirstName" CHARACTER VARYING,
    "MiddleName" CHARACTER VARYING,
    "LastName" CHARACTER VARYING,
    "EntityId" BIGINT,
    "IsEntityAdmin" BOOLEAN,
    "IsSuperUser" BOOLEAN,
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.BusinessEntity
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."BusinessEntity"
(
    "ContactName" CHARACTER VARYING,
    "Address" CHARACTER VARYING,
    "Email" CHARACTER VARYING,
    "Phone" CHARACTER VARYING,
    "Fax" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ClientCertificate
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ClientCertificate"
(
    "Id" BIGSERIAL NOT NULL,
    "FriendlyName" CHARACTER VARYING,
    "Domain" CHARACTER VARYING,
    "CertificateFilePath" CHARACTER VARYING,
    "CertificateKeyFilePath" CHARACTER VARYING,
    "CertificateType" CHARACTER VARYING,
    "Expiry" TIMESTAMP WITHOUT TIME ZONE,
    "Issuer" CHARACTER VARYING,
    "PfxFilePassword" TEXT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ClientRolesPermission
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ClientRolesPermission"
(
    "Id" BIGSERIAL NOT NULL,
    "UserId" BIGINT,
    "UserName" CHARACTER VARYING,
    "RoleName" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ClusterSettings, Selmerel.DataContracts.Server.DataGovernanceURLDTO
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ClusterSettings"
(
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "WindowsAuthAddress" TEXT,
    "PythonServerIpAddress" CHARACTER VARYING,
    "PythonServerPort" CHARACTER VARYING,
    "Version" CHARACTER VARYING,
    "IsInstrumentationOn" BOOLEAN,
    "PauseAllServers" BOOLEAN,
    "PauseServersFrom" TIMESTAMP WITHOUT TIME ZONE,
    "PauseServersTo" TIMESTAMP WITHOUT TIME ZONE,
    "LineageFilePath" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "DataGovernanceUrl" CHARACTER VARYING,
    "SendErrorInfoToSelmerel" BOOLEAN,
    "ServerRuntimeAdvanceConfig" TEXT,
    "ServerPathMappings" TEXT,
    "MailSetup" TEXT,
    "AS2Setup" TEXT,
    "OAuth2Authentication" TEXT,
    "AuthenticationSetup" TEXT,
    "PurgeJobInfoAfter" INTEGER,
    "PurgeEventInfoAfter" INTEGER,
    "PurgeRestRequestInfoAfter" INTEGER,
    "StagingDirectory" TEXT,
    "DeploymentDirectory" TEXT,
    "ServerStatusNotification" TEXT,
    "AllowAllUsers" BOOLEAN,
    "ServerKeys" TEXT,
    "EndPointBaseUrl" CHARACTER VARYING,
    "ServerUsers" TEXT,
    "PythonNetEnvironments" TEXT,
    "ClientAndServersShareTheSameFileSystem" BOOLEAN,
    "AllowLocalFiles" BOOLEAN,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ContinuousScheduledJobTransfer, Selmerel.Core.ScheduledJob, Selmerel.Core.ScheduledJobTransfer
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ScheduledTask"
(
    "JobId" BIGINT,
    "Status" CHARACTER VARYING,
    "TotalRecordsWritten" INTEGER,
    "EndTime" TIMESTAMP WITHOUT TIME ZONE,
    "QueuedTime" TIMESTAMP WITHOUT TIME ZONE,
    "DeploymentConfigId" BIGINT,
    "ClaimedProcessId" CHARACTER VARYING,
    "IsDisposable" BOOLEAN,
    "VirtualModelId" BIGINT,
    "VirtualModelEntity" CHARACTER VARYING,
    "VirtualModelCacheType" CHARACTER VARYING,
    "ArchiveStartItem" CHARACTER VARYING,
    "ScheduleDetails" CHARACTER VARYING,
    "ScheduleType" CHARACTER VARYING,
    "ServerName" CHARACTER VARYING,
    "TenantSubdomain" CHARACTER VARYING,
    "NextRunTimer" TIMESTAMP WITH TIME ZONE,
    "LastStarted" TIMESTAMP WITH TIME ZONE,
    "TraceLevel" CHARACTER VARYING,
    "Priority" INTEGER,
    "UserId" CHARACTER VARYING,
    "IsActive" BOOLEAN,
    "IsFile" BOOLEAN,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "DeploymentId" BIGINT,
    "RunAllJobsOnSameServer" BOOLEAN,
    "IsCatalogScheduledJob" BOOLEAN,
    "FilePath" CHARACTER VARYING,
    "UncFilePath" CHARACTER VARYING,
    "TraceFilePath" CHARACTER VARYING,
    "TraceUncFilePath" CHARACTER VARYING,
    "JobGroup" CHARACTER VARYING,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "XmlData" TEXT,
    "Id" BIGSERIAL NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Deployment
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Deployment"
(
    "LorlaviaArchive" CHARACTER VARYING,
    "UserArchiveFilePath" CHARACTER VARYING,
    "ClusterArchiveFilePath" CHARACTER VARYING,
    "UserConfigFilePath" CHARACTER VARYING,
    "ClusterConfigFilePath" CHARACTER VARYING,
    "EncryptFiles" BOOLEAN,
    "Comment" CHARACTER VARYING,
    "ServerName" CHARACTER VARYING,
    "TraceSessionId" BIGINT,
    "IsInternal" BOOLEAN,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Deployment2
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Deployment2"
(
    "ArchivePath" CHARACTER VARYING,
    "ToBeDeleted" BOOLEAN,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.DeploymentVersion
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DeploymentVersion"
(
    "ResourceCatalogArtifactId" BIGINT,
    "Namespace" CHARACTER VARYING,
    "Version" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.DocumentExtractedData
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DocumentExtractedData"
(
    "Id" BIGSERIAL NOT NULL,
    "TrackingId" BIGINT NOT NULL,
    "FieldName" CHARACTER VARYING NOT NULL,
    "FieldValue" CHARACTER VARYING,
    "FieldType" CHARACTER VARYING,
    "FieldConfidence" NUMERIC,
    "FieldValidationMessage" CHARACTER VARYING,
    "FieldValidationStatus" CHARACTER VARYING,
    "FieldPosition" CHARACTER VARYING,
    "FieldPage" INTEGER,
    "ExtractionMethod" CHARACTER VARYING,
    "IsRequired" BOOLEAN,
    "IsVerified" BOOLEAN,
    "VerifiedBy" CHARACTER VARYING,
    "VerifiedDate" TIMESTAMP WITHOUT TIME ZONE,
    "FieldMetadata" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.DocumentProcessingEvents
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DocumentProcessingEvents"
(
    "Id" BIGSERIAL NOT NULL,
    "TrackingId" BIGINT NOT NULL,
    "EventType" CHARACTER VARYING NOT NULL,
    "EventTitle" CHARACTER VARYING NOT NULL,
    "EventMessage" CHARACTER VARYING,
    "EventMetadata" CHARACTER VARYING,
    "EventSeverity" CHARACTER VARYING,
    "EventDateTime" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "NotificationSent" BOOLEAN,
    "NotificationRecipients" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.DocumentProcessingPerformance
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DocumentProcessingPerformance"
(
    "Id" BIGSERIAL NOT NULL,
    "TrackingId" BIGINT NOT NULL,
    "MetricName" CHARACTER VARYING NOT NULL,
    "MetricValue" NUMERIC NOT NULL,
    "MetricUnit" CHARACTER VARYING,
    "MetricMetadata" CHARACTER VARYING,
    "MetricDateTime" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.DocumentProcessingTimeline
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DocumentProcessingTimeline"
(
    "Id" BIGSERIAL NOT NULL,
    "TrackingId" BIGINT NOT NULL,
    "StepName" CHARACTER VARYING NOT NULL,
    "StepDescription" CHARACTER VARYING,
    "StepOrder" INTEGER NOT NULL,
    "StepStatus" CHARACTER VARYING NOT NULL,
    "StartTime" TIMESTAMP WITHOUT TIME ZONE,
    "EndTime" TIMESTAMP WITHOUT TIME ZONE,
    "DurationSeconds" INTEGER,
    "DurationFormatted" CHARACTER VARYING,
    "ProgressPercentage" NUMERIC,
    "ErrorMessage" CHARACTER VARYING,
    "StepMetadata" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Documents
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Documents"
(
    "Id" BIGSERIAL NOT NULL,
    "FileName" CHARACTER VARYING NOT NULL,
    "DocumentType" CHARACTER VARYING NOT NULL,
    "Priority" CHARACTER VARYING NOT NULL,
    "IsScanned" BOOLEAN NOT NULL,
    "NumberOfPages" INTEGER NOT NULL,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "FilePath" TEXT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.DocumentTracking
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DocumentTracking"
(
    "Id" BIGSERIAL NOT NULL,
    "DocumentId" BIGINT NOT NULL,
    "OriginalDocumentId" CHARACTER VARYING,
    "FileName" CHARACTER VARYING NOT NULL,
    "FileType" CHARACTER VARYING NOT NULL,
    "FileSize" BIGINT,
    "FileHash" CHARACTER VARYING,
    "Status" CHARACTER VARYING NOT NULL,
    "DocumentType" CHARACTER VARYING NOT NULL,
    "Priority" CHARACTER VARYING,
    "Source" CHARACTER VARYING,
    "UploadDate" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "LastUpdated" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "ProcessingStartDate" TIMESTAMP WITHOUT TIME ZONE,
    "ProcessingEndDate" TIMESTAMP WITHOUT TIME ZONE,
    "CompletedDate" TIMESTAMP WITHOUT TIME ZONE,
    "ProcessingTimeSeconds" INTEGER,
    "ProcessingTimeFormatted" CHARACTER VARYING,
    "ConfidenceScore" NUMERIC,
    "AccuracyScore" NUMERIC,
    "ProgressPercentage" NUMERIC,
    "AiModelVersion" CHARACTER VARYING,
    "ExtractionEngine" CHARACTER VARYING,
    "TotalFields" INTEGER,
    "ExtractedFields" INTEGER,
    "FailedFields" INTEGER,
    "FieldsAccuracy" NUMERIC,
    "TotalValidations" INTEGER,
    "ValidationsPassed" INTEGER,
    "ValidationsFailed" INTEGER,
    "ValidationScore" NUMERIC,
    "ErrorMessage" CHARACTER VARYING,
    "ErrorCode" CHARACTER VARYING,
    "RetryCount" INTEGER,
    "MaxRetries" INTEGER,
    "UploadedBy" CHARACTER VARYING,
    "AssignedTo" CHARACTER VARYING,
    "WorkflowId" CHARACTER VARYING,
    "WorkflowStep" CHARACTER VARYING,
    "IntegrationSource" CHARACTER VARYING,
    "IntegrationId" CHARACTER VARYING,
    "ExternalReference" CHARACTER VARYING,
    "IsReprocessing" BOOLEAN,
    "ReprocessCount" INTEGER,
    "OriginalProcessingDate" TIMESTAMP WITHOUT TIME ZONE,
    "QualityScore" NUMERIC,
    "ManualReviewRequired" BOOLEAN,
    "ReviewedBy" CHARACTER VARYING,
    "ReviewDate" TIMESTAMP WITHOUT TIME ZONE,
    "ReviewNotes" CHARACTER VARYING,
    "MemoryUsageMb" NUMERIC,
    "CpuUsagePercent" NUMERIC,
    "ProcessingQueuePosition" INTEGER,
    "Tags" CHARACTER VARYING,
    "Metadata" CHARACTER VARYING,
    "CustomFields" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "FilePath" TEXT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.DocumentValidationResults
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DocumentValidationResults"
(
    "Id" BIGSERIAL NOT NULL,
    "TrackingId" BIGINT NOT NULL,
    "ValidationRuleName" CHARACTER VARYING NOT NULL,
    "ValidationStatus" CHARACTER VARYING NOT NULL,
    "ValidationRuleType" CHARACTER VARYING,
    "ValidationMessage" CHARACTER VARYING,
    "ValidationDate" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "ValidatedFields" CHARACTER VARYING,
    "ValidationScore" NUMERIC,
    "ValidationMetadata" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.DownloadPathInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DownloadPathInfo"
(
    "DownloadPath" CHARACTER VARYING,
    "AbsolutePath" CHARACTER VARYING,
    "TimeToLiveHours" INTEGER,
    "UploadedBy" CHARACTER VARYING,
    "UploadDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "AccessPermission" CHARACTER VARYING
);
GO
-- Selmerel.Core.EventData
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."EventData"
(
    "Id" BIGSERIAL NOT NULL,
    "EventId" BIGINT NOT NULL,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Value" TEXT,
    "QueueName" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.EventListener
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."EventListener"
(
    "ActionFilePath" CHARACTER VARYING NOT NULL,
    "ParameterData" CHARACTER VARYING,
    "EventType" CHARACTER VARYING NOT NULL,
    "MqInfo" TEXT,
    "Resource" CHARACTER VARYING,
    "Method" CHARACTER VARYING,
    "ReturnsNothing" BOOLEAN,
    "StorageType" CHARACTER VARYING,
    "LastStatusUpdate" TIMESTAMP WITHOUT TIME ZONE,
    "ServerName" CHARACTER VARYING,
    "RequireAuthentication" BOOLEAN,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.EventQueue
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."EventQueue"
(
    "Id" BIGSERIAL NOT NULL,
    "EventListenerId" BIGINT NOT NULL,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CallbackUrl" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.EventSubscriber
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."EventSubscriber"
(
    "EventListenerId" BIGINT,
    "SubscriberType" CHARACTER VARYING,
    "FlowFilePath" CHARACTER VARYING NOT NULL,
    "ParameterInfo" CHARACTER VARYING,
    "MqInfo" TEXT,
    "StorageType" CHARACTER VARYING,
    "ErrorHandlerAction" CHARACTER VARYING,
    "UseDistributedTransaction" BOOLEAN,
    "MaxConcurrentTransactions" INTEGER,
    "LastStatusUpdate" TIMESTAMP WITHOUT TIME ZONE,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Fields
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Fields"
(
    "Id" UUID NOT NULL,
    "Name" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "DataType" CHARACTER VARYING,
    "ResourceCatalogId" BIGINT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.GeneralConfigurations
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."GeneralConfigurations"
(
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreatedDate" TIMESTAMP WITHOUT TIME ZONE,
    "LastModifiedDate" TIMESTAMP WITHOUT TIME ZONE,
    "LlmConfigurations" TEXT,
    "ApiConfig" TEXT,
    "PythonNetEnvironments" TEXT,
    "GlobalMasterPromptTemplate" TEXT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Glossary
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Glossary"
(
    "GlossaryTerm" CHARACTER VARYING NOT NULL,
    "GlossaryDescription" CHARACTER VARYING,
    "Domain" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.JobInfo, Selmerel.Transfer.Server.OrphanedJobInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."JobInfo"
(
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UserId" CHARACTER VARYING,
    "ServerName" CHARACTER VARYING,
    "WorkerName" CHARACTER VARYING,
    "ProcessType" CHARACTER VARYING,
    "JobSubmissionId" UUID,
    "Id" BIGINT NOT NULL,
    "ParentId" BIGINT,
    "SessionId" BIGINT,
    "EndTime" TIMESTAMP WITHOUT TIME ZONE,
    "MonitoringInfo" TEXT,
    "NotificationStatus" CHARACTER VARYING,
    "JobGroup" CHARACTER VARYING,
    "QueuedTime" TIMESTAMP WITHOUT TIME ZONE,
    "RecordsRead" INTEGER,
    "TotalRecordsWritten" INTEGER,
    "Priority" INTEGER,
    "RecordsWithErrors" INTEGER,
    "RecordsWithWarnings" INTEGER,
    "ScheduledTaskId" BIGINT,
    "Status" CHARACTER VARYING,
    "StartTime" TIMESTAMP WITHOUT TIME ZONE,
    "ErrorDetail" TEXT,
    "ErrorMessage" CHARACTER VARYING,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "TenantName" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.LegacyServerProfile, Selmerel.Core.ServerProfile
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServerProfile"
(
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "MaximumConcurrentJobs" INTEGER NOT NULL,
    "ComponentTypes" CHARACTER VARYING,
    "EventSeverity" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "PublishingProperties" TEXT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.LicenseUser
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."LicenseUser"
(
    "Key" CHARACTER VARYING,
    "IsStaff" BOOLEAN,
    "AccountType" CHARACTER VARYING,
    "FirstName" CHARACTER VARYING,
    "MiddleName" CHARACTER VARYING,
    "LastName" CHARACTER VARYING,
    "UserName" CHARACTER VARYING,
    "IsLockedOut" BOOLEAN,
    "EmailConfirmed" BOOLEAN,
    "EmailAddress" CHARACTER VARYING,
    "SecurityStamp" CHARACTER VARYING,
    "NormalizedEmailAddress" CHARACTER VARYING,
    "PasswordHash" CHARACTER VARYING,
    "XmlData" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.LLMMonitoringInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."LLMMonitoringInfo"
(
    "ProcessId" BIGINT,
    "BestMetric" DOUBLE PRECISION,
    "BestModelCheckpoint" CHARACTER VARYING,
    "Epoch" DOUBLE PRECISION,
    "GlobalStep" INTEGER,
    "IsHyperParamSearch" BOOLEAN,
    "IsLocalProcessZero" BOOLEAN,
    "IsWorldProcessZero" BOOLEAN,
    "LearningRate" DOUBLE PRECISION,
    "Loss" DOUBLE PRECISION,
    "Step" INTEGER,
    "EvalLoss" DOUBLE PRECISION,
    "EvalRuntime" DOUBLE PRECISION,
    "EvalSamplesPerSecond" DOUBLE PRECISION,
    "EvalStepsPerSecond" DOUBLE PRECISION,
    "MaxSteps" INTEGER,
    "NumTrainEpochs" INTEGER,
    "TotalFlos" DOUBLE PRECISION,
    "TrialName" CHARACTER VARYING,
    "TrialParams" CHARACTER VARYING,
    "TrainingStatus" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Mapping
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Mapping"
(
    "SourceFileTypes" CHARACTER VARYING,
    "TargetFlowId" BIGINT,
    "MappingText" CHARACTER VARYING,
    "IsActive" BOOLEAN,
    "EntityId" BIGINT,
    "XmlData" TEXT,
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Multitenancy.CloudResource
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."CloudResource"
(
    "ResourceType" CHARACTER VARYING,
    "Data" CHARACTER VARYING,
    "OrganizationId" UUID,
    "ResourceGroupName" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Multitenancy.TenantResource
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."TenantResource"
(
    "ResourceType" CHARACTER VARYING,
    "TenantId" BIGINT,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.PreviewJobInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."PreviewJobInfo"
(
    "ServerName" CHARACTER VARYING,
    "EndTime" TIMESTAMP WITHOUT TIME ZONE,
    "MonitoringInfo" TEXT,
    "StartTime" TIMESTAMP WITHOUT TIME ZONE,
    "PreviewColumnOptions" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.QueueMessagePayload
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."QueueMessagePayload"
(
    "Data" TEXT,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.RegressionInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."RegressionInfo"
(
    "OutputData" TEXT,
    "FlowName" CHARACTER VARYING,
    "SourceName" CHARACTER VARYING,
    "Status" CHARACTER VARYING,
    "DataChanged" BOOLEAN,
    "RegressionType" CHARACTER VARYING,
    "InputText" CHARACTER VARYING,
    "ServerName" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ResourceCatalogArtifact, Selmerel.Core.ResourcePermissionView
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ResourceCatalogArtifact"
(
    "ProfileQualityInfo" TEXT,
    "ArtifactPath" CHARACTER VARYING NOT NULL,
    "ArtifactType" CHARACTER VARYING NOT NULL,
    "DeploymentId" BIGINT NOT NULL,
    "ProjectCatalogId" UUID,
    "Description" CHARACTER VARYING NOT NULL,
    "FilePath" TEXT NOT NULL,
    "DataQualityDetails" CHARACTER VARYING NOT NULL,
    "AdditionalInfo" CHARACTER VARYING,
    "DataQualityEnabled" BOOLEAN,
    "AlternateKey" CHARACTER VARYING,
    "DataProfileFlowPath" CHARACTER VARYING,
    "DataProfilePath" CHARACTER VARYING,
    "DataProfileLastRun" TIMESTAMP WITHOUT TIME ZONE,
    "DataProfileJobName" CHARACTER VARYING,
    "SizeInBytes" BIGINT,
    "DataQualityId" BIGINT,
    "DataQualityInformation" CHARACTER VARYING,
    "BusinessTitle" CHARACTER VARYING,
    "LongDescription" CHARACTER VARYING,
    "AIToolSignature" TEXT,
    "Keywords" CHARACTER VARYING,
    "AiCategory" CHARACTER VARYING NOT NULL,
    "McpGroupId" UUID,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ResourceCatalogArtifactRequests
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ResourceCatalogArtifactRequests"
(
    "Id" BIGSERIAL NOT NULL,
    "RequestInitiatorId" BIGINT NOT NULL,
    "RequestedArtifactOwnerName" CHARACTER VARYING NOT NULL,
    "RequestedArtifactName" CHARACTER VARYING NOT NULL,
    "RequestedArtifactId" INTEGER NOT NULL,
    "Purpose" CHARACTER VARYING NOT NULL,
    "RequestDate" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "Status" CHARACTER VARYING NOT NULL,
    "RequestFulfilledDate" TIMESTAMP WITHOUT TIME ZONE,
    "AccessRevokedDate" TIMESTAMP WITHOUT TIME ZONE,
    "ExpirationDate" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ResourceCatalogGlossary
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ResourceCatalogGlossary"
(
    "Id" BIGSERIAL NOT NULL,
    "ResourceCatalogArtifactId" BIGINT,
    "GlossaryId" BIGINT,
    "FieldId" UUID,
    "ElementType" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ResourceCatalogWithGlossary
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ResourceCatalogWithGlossary"
(
    "Id" BIGINT,
    "Name" CHARACTER VARYING,
    "ResourceCatalogId" BIGINT,
    "FieldId" UUID
);
GO
-- Selmerel.Core.RestApiDepConfig
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."RestApiDepConfig"
(
    "DeploymentId" BIGINT,
    "DepFilePath" CHARACTER VARYING,
    "Prefix" CHARACTER VARYING,
    "EndPointPath" CHARACTER VARYING,
    "RestMethod" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.RestApiDeployment
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."RestApiDeployment"
(
    "UserArchiveFilePath" CHARACTER VARYING,
    "UserConfigFilePath" CHARACTER VARYING,
    "ClusterArchiveFilePath" CHARACTER VARYING,
    "ClusterConfigFilePath" CHARACTER VARYING,
    "ApiMonitoringInfo" TEXT,
    "Deployments" TEXT,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.RestApiEndpoints
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."RestApiEndpoints"
(
    "DeploymentConfigId" BIGINT,
    "EndPointPath" CHARACTER VARYING,
    "RestMethod" CHARACTER VARYING,
    "FlowPath" CHARACTER VARYING,
    "TraceSessionId" BIGINT,
    "RequestProcessingType" CHARACTER VARYING,
    "RequiresNoAuth" BOOLEAN,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Role
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Role"
(
    "XmlData" TEXT,
    "RoleType" CHARACTER VARYING,
    "IsEntityAdmin" BOOLEAN,
    "IsSuperUser" BOOLEAN,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ScheduleDepConfig
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ScheduleDepConfig"
(
    "DeploymentId" BIGINT,
    "AllowedUsers" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ServerEvent
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServerEvent"
(
    "Id" BIGSERIAL NOT NULL,
    "ServerName" CHARACTER VARYING,
    "Component" CHARACTER VARYING,
    "Severity" CHARACTER VARYING NOT NULL,
    "Message" CHARACTER VARYING,
    "ErrorDetail" TEXT,
    "EventCallStack" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ServerHealthInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServerHealthInfo"
(
    "Id" BIGSERIAL NOT NULL,
    "ServerName" CHARACTER VARYING NOT NULL,
    "ProductName" CHARACTER VARYING,
    "Version" CHARACTER VARYING,
    "OperatingSystem" CHARACTER VARYING,
    "CpuCount" INTEGER,
    "LastStart" TIMESTAMP WITHOUT TIME ZONE,
    "LastCheckIn" TIMESTAMP WITHOUT TIME ZONE,
    "JobsQueued" INTEGER,
    "JobsRunning" INTEGER,
    "MaxJobsAllowed" INTEGER,
    "DbConnectionsOpen" INTEGER,
    "Status" CHARACTER VARYING,
    "FailoverHandler" CHARACTER VARYING,
    "LicenseKey" CHARACTER VARYING,
    "LicenseType" CHARACTER VARYING,
    "Components" TEXT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ServerMonitor
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServerMonitor"
(
    "ServerName" CHARACTER VARYING,
    "RunningJobs" INTEGER,
    "CpuLoad" DOUBLE PRECISION,
    "MyCpuLoad" DOUBLE PRECISION,
    "MyMemoryUsage" DOUBLE PRECISION,
    "TotalServerMemory" DOUBLE PRECISION,
    "ThreadCount" INTEGER,
    "DbConnections" INTEGER,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE
);
GO
-- Selmerel.Core.ServerRequest
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServerRequestQueue"
(
    "Id" BIGSERIAL NOT NULL,
    "JobId" BIGINT NOT NULL,
    "SessionId" BIGINT,
    "ServerName" CHARACTER VARYING NOT NULL,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "RequestType" CHARACTER VARYING,
    "UserId" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.ServerSharedConnection
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServerSharedConnection"
(
    "DeploymentConfigId" BIGINT,
    "SharedConnectionName" CHARACTER VARYING,
    "SharedConnectionType" CHARACTER VARYING,
    "IsAuthorizationApplied" BOOLEAN,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.SharedConnectionsDepConfig
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."SharedConnectionsDepConfig"
(
    "DeploymentId" BIGINT,
    "DepFilePath" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.Submission
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Submission"
(
    "FileType" CHARACTER VARYING,
    "FileName" CHARACTER VARYING,
    "UserId" BIGINT,
    "MappingId" BIGINT,
    "Status" CHARACTER VARYING,
    "LastActionDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.SubmissionAction
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."SubmissionAction"
(
    "SubmissionId" BIGINT,
    "FilePath" CHARACTER VARYING,
    "Action" CHARACTER VARYING,
    "Errors" CHARACTER VARYING,
    "OutputFile" CHARACTER VARYING,
    "Status" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.TargetFlow
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."TargetFlow"
(
    "FlowText" TEXT,
    "IsActive" BOOLEAN,
    "UserId" BIGINT,
    "XmlData" TEXT,
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.TraceItem
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."JobTrace"
(
    "ActionName" CHARACTER VARYING,
    "Message" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Severity" INTEGER,
    "RequestId" CHARACTER VARYING,
    "Level" INTEGER,
    "TraceSessionId" BIGINT,
    "ParentJobId" BIGINT,
    "SessionId" BIGINT,
    "JobId" BIGINT,
    "Id" BIGSERIAL NOT NULL,
    "SubProcessId" BIGINT,
    "Document" CHARACTER VARYING,
    "TraceEvent" CHARACTER VARYING,
    "SqlStatement" CHARACTER VARYING,
    "AdditionalInfoType" CHARACTER VARYING,
    "RestRequestBody" CHARACTER VARYING,
    "RecordText" CHARACTER VARYING,
    "ServerName" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.TraceItemRt
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ApiPublishingTrace"
(
    "RequestId" BIGINT,
    "ServerName" CHARACTER VARYING,
    "Method" CHARACTER VARYING,
    "Url" CHARACTER VARYING,
    "Message" CHARACTER VARYING,
    "ActionName" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "TraceEventRt" CHARACTER VARYING,
    "FileTraceLevelRt" CHARACTER VARYING,
    "Severity" CHARACTER VARYING
);
GO
-- Selmerel.Core.TraceSession
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."TraceSession"
(
    "Id" BIGSERIAL NOT NULL,
    "SessionName" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Document" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.UsageUser
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."UsageUser"
(
    "Key" CHARACTER VARYING,
    "AccountType" CHARACTER VARYING,
    "FirstName" CHARACTER VARYING,
    "MiddleName" CHARACTER VARYING,
    "LastName" CHARACTER VARYING,
    "UserName" CHARACTER VARYING,
    "IsLockedOut" BOOLEAN,
    "EmailConfirmed" BOOLEAN,
    "EmailAddress" CHARACTER VARYING,
    "SecurityStamp" CHARACTER VARYING,
    "NormalizedEmailAddress" CHARACTER VARYING,
    "OrganizationId" UUID,
    "PasswordHash" CHARACTER VARYING,
    "UserAuthenticationProvider" CHARACTER VARYING,
    "Platform" CHARACTER VARYING,
    "XmlData" CHARACTER VARYING,
    "APIProducts" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.User, Selmerel.DataContracts.RoleUserWithPermission (Name may be null: a user registered through the
-- server's account API has only its UserName)
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."User"
(
    "AccountType" CHARACTER VARYING,
    "FirstName" CHARACTER VARYING,
    "MiddleName" CHARACTER VARYING,
    "LastName" CHARACTER VARYING,
    "UserName" CHARACTER VARYING,
    "IsLockedOut" BOOLEAN,
    "EmailConfirmed" BOOLEAN,
    "EmailAddress" CHARACTER VARYING,
    "SecurityStamp" CHARACTER VARYING,
    "NormalizedEmailAddress" CHARACTER VARYING,
    "OrganizationId" UUID,
    "PasswordHash" CHARACTER VARYING,
    "UserAuthenticationProvider" CHARACTER VARYING,
    "Platform" CHARACTER VARYING,
    "XmlData" CHARACTER VARYING,
    "APIProducts" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "Role" CHARACTER VARYING,
    "ResourcePermissionsID" BIGINT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Core.VirtualDataModelInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."VirtualDataModelInfo"
(
    "ViewName" CHARACTER VARYING,
    "VirtualDataModelName" CHARACTER VARYING,
    "PauseCaching" BOOLEAN,
    "CacheDbInfo" TEXT,
    "ServerName" CHARACTER VARYING,
    "TraceSessionId" BIGINT,
    "ArchiveFilePath" TEXT NOT NULL,
    "ConfigFilePath" TEXT,
    "AllowUsers" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.ActionTemplateInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ActionTemplates"
(
    "TemplateName" CHARACTER VARYING NOT NULL,
    "TemplateCategory" CHARACTER VARYING NOT NULL,
    "ShortDescription" CHARACTER VARYING,
    "LongDescription" CHARACTER VARYING,
    "TemplateType" CHARACTER VARYING,
    "Embedding" TEXT,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("TemplateName", "TemplateCategory")
);
GO
-- Selmerel.DataContracts.AiApiUsageLogs
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AiApiUsageLogs"
(
    "Id" BIGSERIAL NOT NULL,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "TotalTokens" BIGINT NOT NULL,
    "UserEmail" CHARACTER VARYING NOT NULL,
    "AiProviderType" CHARACTER VARYING NOT NULL,
    "RequestId" CHARACTER VARYING,
    "Model" CHARACTER VARYING,
    "RequestDuration" BIGINT,
    "OrganizationId" UUID NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.AiSessionInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AiSessionInfo"
(
    "Id" UUID NOT NULL,
    "User" CHARACTER VARYING,
    "AgentName" CHARACTER VARYING,
    "ClientId" UUID,
    "Status" CHARACTER VARYING,
    "LastAgentName" CHARACTER VARYING,
    "AiAgentJobId" BIGINT,
    "TraceSessionId" BIGINT NOT NULL,
    "SessionType" CHARACTER VARYING NOT NULL,
    "AgentType" CHARACTER VARYING NOT NULL,
    "AdditionalData" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.ApiPermissions
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ApiPermissions"
(
    "ResourcePermissionsID" BIGSERIAL NOT NULL,
    "RoleUserId" BIGINT,
    "GroupId" BIGINT,
    "ResourceId" BIGINT NOT NULL,
    "ResourceRequestId" BIGINT,
    "PermissionLevel" CHARACTER VARYING,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("ResourcePermissionsID")
);
GO
-- Selmerel.DataContracts.BotAssistant
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."BotAssistant"
(
    "Id" BIGSERIAL NOT NULL,
    "AssistantName" CHARACTER VARYING,
    "ArtifactPath" CHARACTER VARYING,
    "AppId" CHARACTER VARYING,
    "AppPassword" CHARACTER VARYING,
    "BotType" CHARACTER VARYING,
    "BotChannel" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Chat.AiDashboard
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AiDashboard"
(
    "Id" UUID NOT NULL,
    "UserId" CHARACTER VARYING,
    "Name" CHARACTER VARYING,
    "CreatedAt" TIMESTAMP WITHOUT TIME ZONE,
    "UpdatedAt" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Chat.AiDashboardDetail
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AiDashboardDetail"
(
    "DashboardId" UUID,
    "MessageId" UUID,
    "RequestType" CHARACTER VARYING,
    "Metadata" CHARACTER VARYING,
    "CreatedAt" TIMESTAMP WITHOUT TIME ZONE,
    "UpdatedAt" TIMESTAMP WITHOUT TIME ZONE,
    "Id" UUID NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Chat.BotConversationSession
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."BotConversationSession"
(
    "ConversationId" CHARACTER VARYING NOT NULL,
    "SessionId" UUID NOT NULL,
    "Channel" CHARACTER VARYING NOT NULL,
    "UserId" CHARACTER VARYING,
    "AppId" CHARACTER VARYING,
    "Status" CHARACTER VARYING NOT NULL,
    "IsActive" BOOLEAN,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("SessionId")
);
GO
-- Selmerel.DataContracts.DefaultAgentInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AiDefaultAgents"
(
    "Id" BIGSERIAL NOT NULL,
    "AgentType" CHARACTER VARYING NOT NULL,
    "AgentName" CHARACTER VARYING NOT NULL,
    "AgentResourcePath" CHARACTER VARYING NOT NULL,
    "CreatedAt" TIMESTAMP WITHOUT TIME ZONE,
    "UpdatedAt" TIMESTAMP WITHOUT TIME ZONE,
    "XmlFileData" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.DeploymentConfigPersistable
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DeploymentConfig"
(
    "Instance" TEXT,
    "Name" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Group, Selmerel.DataContracts.Server.ApiPermissionGroup
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Group"
(
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Name" CHARACTER VARYING NOT NULL,
    "GroupCreatorId" BIGINT,
    "Type" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "PermissionLevel" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Invitation
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Invitation"
(
    "Id" BIGSERIAL NOT NULL,
    "Email" CHARACTER VARYING NOT NULL,
    "Token" UUID,
    "Roles" TEXT,
    "Status" CHARACTER VARYING,
    "CreatedAt" TIMESTAMP WITHOUT TIME ZONE,
    "ExpiresAt" TIMESTAMP WITHOUT TIME ZONE,
    "OrganizationId" UUID,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.MyOwnedGroups
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."MyOwnedGroups"
(
    "Id" BIGINT,
    "Name" CHARACTER VARYING,
    "NoOfPermissions" BIGINT,
    "NoOfUsers" BIGINT,
    "Owners" CHARACTER VARYING,
    "Type" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "CreatedBy" CHARACTER VARYING
);
GO
-- Selmerel.DataContracts.MyOwnedGroupsWithoutOwners
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."MyOwnedGroupsWithoutOwners"
(
    "Id" BIGINT,
    "Name" CHARACTER VARYING,
    "NoOfPermissions" BIGINT,
    "NoOfUsers" BIGINT,
    "Type" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "CreatedBy" CHARACTER VARYING
);
GO
-- Selmerel.DataContracts.MyOwnedGroupsWithOwners
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."MyOwnedGroupsWithOwners"
(
    "Id" BIGINT,
    "Name" CHARACTER VARYING,
    "Owners" CHARACTER VARYING
);
GO
-- Selmerel.DataContracts.NoOfRoleUserGroup
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."NoOfRoleUserGroup"
(
    "NoOfUsers" BIGINT
);
GO
-- Selmerel.DataContracts.Organization, Selmerel.Licensing.Organization
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Organization"
(
    "Id" UUID NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "DefaultCloudStorageId" BIGINT,
    "DefaultGitRepositoryId" BIGINT,
    "DefaultResourceGroupId" BIGINT,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    "ChatBotTenantName" CHARACTER VARYING,
    "OrganizationId" BIGSERIAL NOT NULL,
    "OrganizationName" CHARACTER VARYING,
    "MaxClients" INTEGER,
    "UsedClients" INTEGER,
    PRIMARY KEY ("Id", "OrganizationId")
);
GO
-- Selmerel.DataContracts.OrganizationLicense
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."OrganizationLicense"
(
    "Id" BIGSERIAL NOT NULL,
    "OrganizationId" UUID NOT NULL,
    "LicenseKey" CHARACTER VARYING,
    "OrganizationType" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.RoleUser
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."RoleUser"
(
    "RoleUserId" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "FirstName" CHARACTER VARYING,
    "MiddleName" CHARACTER VARYING,
    "LastName" CHARACTER VARYING,
    "RoleUserName" CHARACTER VARYING,
    "EmailAddress" CHARACTER VARYING,
    "NormalizedEmailAddress" CHARACTER VARYING,
    "PasswordHash" CHARACTER VARYING,
    "EmailConfirmed" BOOLEAN,
    "IsLockedOut" BOOLEAN,
    "XmlData" CHARACTER VARYING,
    "SecurityStamp" CHARACTER VARYING,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    PRIMARY KEY ("RoleUserId")
);
GO
-- Selmerel.DataContracts.RoleUserGroup
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."RoleUserGroup"
(
    "RoleUserId" BIGINT,
    "Role" CHARACTER VARYING,
    "GroupId" BIGINT,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE
);
GO
-- Selmerel.DataContracts.Server.EndpointPathSegment
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."EndpointPathSegment"
(
    "ArtifactId" BIGINT,
    "Segment" CHARACTER VARYING,
    "Position" INTEGER,
    "IsParameter" BOOLEAN,
    "Method" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Server.ProjectCatalog
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ProjectCatalog"
(
    "Id" UUID NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "DeploymentId" BIGINT NOT NULL,
    "IsActive" BOOLEAN NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Server.ResourceRequest
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ResourceRequest"
(
    "RoleUserId" BIGINT,
    "GroupId" BIGINT,
    "ResourceRequestId" BIGINT NOT NULL,
    "ResourceId" BIGINT NOT NULL,
    "Purpose" CHARACTER VARYING,
    "PermissionLevel" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Server.TemplateCategoryModel
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."TemplateCategoryModel"
(
    "Id" UUID NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "Icon" CHARACTER VARYING,
    "IsTool" BOOLEAN,
    "Tags" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Server.TemplateModel
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."TemplateModel"
(
    "Id" UUID NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "FilePath" CHARACTER VARYING NOT NULL,
    "ArtifactPath" CHARACTER VARYING NOT NULL,
    "TemplateCategoryModelId" UUID NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.ServerKey
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServerKey"
(
    "XElement" TEXT,
    "Id" BIGSERIAL NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.ServerPropertiesGeneral
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServerPropertiesGeneral"
(
    "PropertiesXml" CHARACTER VARYING
);
GO
-- Selmerel.DataContracts.ServiceInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ServiceInfo"
(
    "IsPrimaryPoller" BOOLEAN,
    "LastHeartBeat" TIMESTAMP WITHOUT TIME ZONE,
    "ServiceType" CHARACTER VARYING,
    "InstanceId" UUID,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Subscription
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Subscription"
(
    "SubscriptionId" UUID NOT NULL,
    "Status" CHARACTER VARYING,
    "IsActive" BOOLEAN,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "NextBillingDate" TIMESTAMP WITHOUT TIME ZONE,
    "ExternalSubscriptionId" CHARACTER VARYING,
    "SubscriptionType" CHARACTER VARYING,
    "BillingInterval" CHARACTER VARYING,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "OrganizationId" UUID,
    PRIMARY KEY ("SubscriptionId")
);
GO
-- Selmerel.DataTransfer.AIFeatures.AiAgent.Session.SinglePromptAgentState
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."SinglePromptAgentState"
(
    "Id" UUID,
    "SessionId" UUID NOT NULL,
    "Key" CHARACTER VARYING NOT NULL,
    "Value" CHARACTER VARYING NOT NULL,
    "Embedding" TEXT NOT NULL,
    PRIMARY KEY ("SessionId", "Key", "Value", "Embedding")
);
GO
-- Selmerel.DataTransfer.McpGroup
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."McpGroup"
(
    "Id" UUID NOT NULL,
    "Name" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "IsActive" BOOLEAN,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataTransfer.MemoryManagement.ContextSharing.ChildAgentAccess
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ChildAgentAccess"
(
    "Id" UUID NOT NULL,
    "SharedContextId" UUID NOT NULL,
    "ChildAgentId" UUID NOT NULL,
    "AccessLevel" INTEGER NOT NULL,
    "GrantedAt" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "GrantedBy" UUID NOT NULL,
    "ExpiresAt" TIMESTAMP WITHOUT TIME ZONE,
    "IsActive" BOOLEAN NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataTransfer.MemoryManagement.ContextSharing.ContextAccessAudit
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ContextAccessAudit"
(
    "Id" UUID NOT NULL,
    "SharedContextId" UUID NOT NULL,
    "AccessingAgentId" UUID NOT NULL,
    "AccessType" CHARACTER VARYING NOT NULL,
    "AccessGranted" BOOLEAN NOT NULL,
    "DenialReason" CHARACTER VARYING,
    "AccessedAt" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataTransfer.MemoryManagement.ContextSharing.SharedContext
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."SharedContexts"
(
    "Id" UUID NOT NULL,
    "UserId" CHARACTER VARYING NOT NULL,
    "ParentAgentId" UUID NOT NULL,
    "SessionId" UUID,
    "Embedding" TEXT,
    "SummaryContent" CHARACTER VARYING NOT NULL,
    "AccessPolicyJson" CHARACTER VARYING,
    "CreatedAt" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "LastUpdated" TIMESTAMP WITHOUT TIME ZONE,
    "ExpiresAt" TIMESTAMP WITHOUT TIME ZONE,
    "Version" INTEGER NOT NULL,
    "IsActive" BOOLEAN NOT NULL,
    "TokenCount" INTEGER NOT NULL,
    "CompressionRatio" REAL NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataTransfer.MemoryManagement.MemoryEntry
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."MemoryEntries"
(
    "Id" UUID NOT NULL,
    "UserId" CHARACTER VARYING NOT NULL,
    "AgentId" UUID,
    "MemoryType" CHARACTER VARYING NOT NULL,
    "Content" CHARACTER VARYING NOT NULL,
    "Embedding" TEXT,
    "Importance" INTEGER NOT NULL,
    "Confidence" REAL NOT NULL,
    "IsShortTerm" BOOLEAN NOT NULL,
    "IsArchived" BOOLEAN NOT NULL,
    "CreatedAt" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "LastAccessed" TIMESTAMP WITHOUT TIME ZONE,
    "ExpiresAt" TIMESTAMP WITHOUT TIME ZONE,
    "SessionId" UUID,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataTransfer.MemoryManagement.MemoryRelationship
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."MemoryRelationships"
(
    "Id" UUID NOT NULL,
    "SourceMemoryId" UUID NOT NULL,
    "TargetMemoryId" UUID NOT NULL,
    "RelationshipType" CHARACTER VARYING NOT NULL,
    "Strength" REAL NOT NULL,
    "CreatedAt" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataTransfer.MemoryManagement.UserPersona
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."UserPersonas"
(
    "Id" UUID NOT NULL,
    "UserId" CHARACTER VARYING NOT NULL,
    "Preferences" CHARACTER VARYING,
    "Demographics" CHARACTER VARYING,
    "PersonalityTraits" CHARACTER VARYING,
    "CommunicationStyle" CHARACTER VARYING,
    "LastUpdated" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataTransfer.Server.PublishingLogItem, Selmerel.Transfer.Server.PublishingLogItem
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Request"
(
    "RequestId" CHARACTER VARYING,
    "ServerName" CHARACTER VARYING,
    "Status" CHARACTER VARYING,
    "ErrorInfo" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Method" CHARACTER VARYING,
    "Url" CHARACTER VARYING,
    "RequestIP" CHARACTER VARYING,
    "RequestContentType" CHARACTER VARYING,
    "ResponseContentType" CHARACTER VARYING,
    "ResponseSize" BIGINT,
    "RequestTime" TIMESTAMP WITHOUT TIME ZONE,
    "DurationMilliSeconds" BIGINT,
    "CallBackUrl" CHARACTER VARYING,
    "Request" CHARACTER VARYING,
    "Response" CHARACTER VARYING,
    "Name" CHARACTER VARYING
);
GO
-- Selmerel.DataTransfer.Server.ResourceCatalog.HierarchicalFields
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."HierarchicalFields"
(
    "FieldLayout" TEXT NOT NULL,
    "Id" BIGINT NOT NULL,
    "ResourceCatalogId" BIGINT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Licensing.Activation
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Activation"
(
    "SerialNumber" CHARACTER VARYING NOT NULL,
    "MachineName" CHARACTER VARYING NOT NULL,
    "DateActivated" TIMESTAMP WITHOUT TIME ZONE,
    "Active" BOOLEAN,
    "MachineProfileHash" CHARACTER VARYING,
    "AllowNewMachine" BOOLEAN,
    PRIMARY KEY ("SerialNumber", "MachineName")
);
GO
-- Selmerel.Licensing.ClientActivation
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ClientActivation"
(
    "ClientActivationId" BIGSERIAL NOT NULL,
    "OrganizationId" BIGINT,
    "MachineName" CHARACTER VARYING,
    "Active" BOOLEAN,
    "SerialNumber" CHARACTER VARYING,
    PRIMARY KEY ("ClientActivationId")
);
GO
-- Selmerel.Licensing.ClientLicenseActivity
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ClientLicenseActivity"
(
    "ClientLicenseActivityId" BIGSERIAL NOT NULL,
    "OrganizationId" BIGINT,
    "SerialNumber" CHARACTER VARYING,
    "ActivityType" CHARACTER VARYING,
    "MachineName" CHARACTER VARYING,
    "ActivityDate" TIMESTAMP WITHOUT TIME ZONE,
    "UserIp" CHARACTER VARYING,
    PRIMARY KEY ("ClientLicenseActivityId")
);
GO
-- Selmerel.Licensing.LicenseSerial
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."LicenseSerial"
(
    "SerialNumber" CHARACTER VARYING NOT NULL,
    "OrganizationId" BIGINT,
    PRIMARY KEY ("SerialNumber")
);
GO
-- Selmerel.Licensing.Registration
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Registration"
(
    "AssemblyName" CHARACTER VARYING,
    "AssemblyVersion" CHARACTER VARYING,
    "IsValid" BOOLEAN,
    "MaxConcurrent" INTEGER,
    "ValidUntil" TIMESTAMP WITHOUT TIME ZONE,
    "ActivityDate" TIMESTAMP WITHOUT TIME ZONE,
    "SerialNumber" CHARACTER VARYING NOT NULL,
    "License" TEXT,
    PRIMARY KEY ("SerialNumber")
);
GO
-- Selmerel.Licensing.SerialActivity
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."SerialActivity"
(
    "ActivityId" BIGSERIAL,
    "ActivityType" CHARACTER VARYING,
    "ActivityDate" TIMESTAMP WITHOUT TIME ZONE,
    "Name" CHARACTER VARYING,
    "Organization" CHARACTER VARYING,
    "MachineName" CHARACTER VARYING,
    "UsageId" CHARACTER VARYING,
    "UserIp" CHARACTER VARYING,
    "SerialNumber" CHARACTER VARYING
);
GO
-- Selmerel.Scheduler.PendingFileDrop
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."PendingFileDrop"
(
    "Id" BIGSERIAL NOT NULL,
    "JobId" BIGINT,
    "SubmissionId" BIGINT,
    "DroppedFilePath" CHARACTER VARYING,
    "RenamedFilePath" CHARACTER VARYING,
    "ScheduledTaskId" BIGINT,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "LastMonitored" TIMESTAMP WITHOUT TIME ZONE,
    "LastMonitoringServer" CHARACTER VARYING,
    "IsFileMissing" BOOLEAN,
    "CreatedBy" CHARACTER VARYING,
    "UniqueKey" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Transfer.AiHibernatedSessionInfo
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AiHibernatedSessions"
(
    "AiAgentJobId" BIGINT NOT NULL,
    "SessionId" UUID NOT NULL,
    "ClientId" UUID,
    "JobId" BIGINT,
    "LastActivityTime" TIMESTAMP WITHOUT TIME ZONE,
    "HibernatedTime" TIMESTAMP WITHOUT TIME ZONE,
    "SessionState" CHARACTER VARYING,
    PRIMARY KEY ("AiAgentJobId")
);
GO
-- Selmerel.Transfer.AtlCacheMetadata
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."AtlCacheMetadata"
(
    "ScriptHash" CHARACTER VARYING NOT NULL,
    "TableName" CHARACTER VARYING NOT NULL,
    "CacheStatus" CHARACTER VARYING NOT NULL,
    "ExpiresAt" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    PRIMARY KEY ("ScriptHash")
);
GO
-- Selmerel.Transfer.DataModelDepConfig
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."DataModelDepConfig"
(
    "DeploymentId" BIGINT,
    "AllowedUsers" CHARACTER VARYING,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Transfer.Memory.Analysis
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."analysis"
(
    "AnalysisId" UUID NOT NULL,
    "Url" CHARACTER VARYING,
    "DataSourceType" CHARACTER VARYING,
    "DataSource" CHARACTER VARYING,
    "PythonCode" CHARACTER VARYING,
    "AnalysisXml" CHARACTER VARYING,
    "DataFormat" CHARACTER VARYING,
    "ShortDescription" CHARACTER VARYING,
    "LongDescription" CHARACTER VARYING,
    "Embedding" TEXT,
    "VisualType" CHARACTER VARYING,
    "GeneratedFlow" CHARACTER VARYING,
    "IsSharable" BOOLEAN,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "IsActive" BOOLEAN,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("AnalysisId")
);
GO
-- Selmerel.Transfer.Memory.Dashboard
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."dashboard"
(
    "DashboardId" UUID NOT NULL,
    "Name" CHARACTER VARYING NOT NULL,
    "Url" CHARACTER VARYING,
    "Description" CHARACTER VARYING,
    "Embedding" TEXT,
    "DashboardXml" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "IsActive" BOOLEAN,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("DashboardId")
);
GO
-- Selmerel.Transfer.Memory.DashboardItem
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."dashboardItem"
(
    "DashboardItemId" UUID NOT NULL,
    "DashboardId" UUID NOT NULL,
    "VisualId" UUID NOT NULL,
    "Coordinates" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "IsActive" BOOLEAN,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("DashboardItemId")
);
GO
-- Selmerel.Transfer.Memory.DashboardPermissions
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."dashboardPermissions"
(
    "PermissionId" UUID NOT NULL,
    "ItemId" UUID NOT NULL,
    "ItemType" CHARACTER VARYING NOT NULL,
    "PermissionType" CHARACTER VARYING NOT NULL,
    "UserId" UUID NOT NULL,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "IsActive" BOOLEAN,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("PermissionId")
);
GO
-- Selmerel.Transfer.PersistedPreviewRecord
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."PersistedPreviewRecord"
(
    "PreviewJobId" BIGINT,
    "Record" CHARACTER VARYING,
    "Meta" CHARACTER VARYING,
    "HasError" BOOLEAN,
    "Id" BIGSERIAL NOT NULL,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "ErrorInfo" TEXT,
    "IsActive" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.Transfer.Server.Chat.AChatMessage
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ChatMessages"
(
    "Id" BIGSERIAL,
    "ChatId" UUID,
    "Content" CHARACTER VARYING,
    "Role" CHARACTER VARYING,
    "Timestamp" TIMESTAMP WITHOUT TIME ZONE,
    "MessageEmbedding" TEXT,
    "TokenCount" INTEGER,
    "ToolCallId" CHARACTER VARYING,
    "ToolCalls" CHARACTER VARYING,
    "ContentType" CHARACTER VARYING,
    "MessageType" CHARACTER VARYING
);
GO
-- Selmerel.Transfer.Server.Chat.Chat
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."Chats"
(
    "Id" BIGSERIAL,
    "UserId" CHARACTER VARYING,
    "Title" CHARACTER VARYING,
    "CreatedAt" TIMESTAMP WITHOUT TIME ZONE,
    "LastUpdated" TIMESTAMP WITHOUT TIME ZONE,
    "SessionId" UUID,
    "IsDeployedAgentChat" BOOLEAN
);
GO
-- Selmerel.Transfer.Server.Interaction.LlmInteraction
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."LlmInteraction"
(
    "UserId" CHARACTER VARYING NOT NULL,
    "AgentId" UUID NOT NULL,
    "Id" BIGSERIAL,
    "SequenceNumber" BIGSERIAL NOT NULL,
    "Timestamp" TIMESTAMP WITHOUT TIME ZONE NOT NULL,
    "Content" CHARACTER VARYING,
    "Role" CHARACTER VARYING NOT NULL,
    "ContentType" CHARACTER VARYING,
    "MessageType" CHARACTER VARYING,
    "MessageEmbedding" TEXT,
    "TokenCount" INTEGER,
    "ToolCallId" CHARACTER VARYING,
    "ToolCalls" CHARACTER VARYING,
    "ParentInteractionId" UUID,
    "SessionId" UUID NOT NULL,
    "NodeName" CHARACTER VARYING
);
GO
-- Selmerel.Transfer.Server.JobData
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."JobData"
(
    "JobSubmissionId" UUID NOT NULL,
    "XmlData" CHARACTER VARYING,
    "AsyncJobResponse" CHARACTER VARYING,
    "ResumeInfo" CHARACTER VARYING,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING,
    PRIMARY KEY ("JobSubmissionId")
);
GO
-- Selmerel.Transfer.Server.JobQueueItem
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."JobQueue"
(
    "JobSubmissionId" UUID,
    "Id" BIGSERIAL,
    "Priority" INTEGER,
    "ParentId" BIGINT,
    "Status" CHARACTER VARYING,
    "ScheduledTaskId" BIGINT,
    "UserId" TEXT,
    "ProcessType" CHARACTER VARYING,
    "QueuedTime" TIMESTAMP WITHOUT TIME ZONE,
    "JobGroup" CHARACTER VARYING,
    "ServerName" CHARACTER VARYING,
    "Taken" BOOLEAN,
    "IsMarkedForDelayedExecution" BOOLEAN,
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "UpdateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "CreatedBy" CHARACTER VARYING,
    "UpdatedBy" CHARACTER VARYING
);
GO
-- Selmerel.Core.ApiClientLogItem (rows written by ApiClientLogWriter; LogId is generated by the database)
CREATE TABLE IF NOT EXISTS "<repo_db_schema>"."ApiLogs"
(
    "LogId" BIGSERIAL NOT NULL,
    "LogType" INTEGER,
    "CreateDtTm" TIMESTAMP WITHOUT TIME ZONE,
    "ServerName" CHARACTER VARYING,
    "Host" CHARACTER VARYING,
    "Method" CHARACTER VARYING,
    "Resource" CHARACTER VARYING,
    "Url" CHARACTER VARYING,
    "CallBackUrl" CHARACTER VARYING,
    "Protocol" CHARACTER VARYING,
    "ProtocolVersion" CHARACTER VARYING,
    "ClientIp" CHARACTER VARYING,
    "RemoteIp" CHARACTER VARYING,
    "RequestTime" TIMESTAMP WITHOUT TIME ZONE,
    "RequestContentType" CHARACTER VARYING,
    "RequestHeadersSerialized" TEXT,
    "RequestHeaderSize" CHARACTER VARYING,
    "BodySize" CHARACTER VARYING,
    "ResponseReceivedAt" TIMESTAMP WITHOUT TIME ZONE,
    "Status" CHARACTER VARYING,
    "DurationMilliSeconds" DOUBLE PRECISION,
    "ResponseContentType" CHARACTER VARYING,
    "ResponseHeadersSerialized" TEXT,
    "ResponseHeaderSize" CHARACTER VARYING,
    "ContentSize" CHARACTER VARYING,
    "ResponseContent" TEXT,
    "ErrorInfo" TEXT,
    PRIMARY KEY ("LogId")
);
GO
