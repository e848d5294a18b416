-- PostgreSQL. Creates the multitenant catalog: tenants, organizations, services and the users and resources the landlord keeps.
-- Each table holds the columns its persistable type stores (its PersistableTable and PersistableColumn
-- attributes); <multitenant_db_schema> is replaced by the schema before the script runs. A line holding only GO ends one command.
CREATE SCHEMA IF NOT EXISTS "<multitenant_db_schema>";
GO
-- Selmerel.Core.AccessToken
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."AccessToken"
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
-- Selmerel.Core.Multitenancy.CloudResource
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."CloudResource"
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
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."TenantResource"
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
-- Selmerel.Core.Role
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."Role"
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
-- Selmerel.Core.User, Selmerel.DataContracts.RoleUserWithPermission
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."User"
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
    "Name" CHARACTER VARYING NOT NULL,
    "Description" CHARACTER VARYING,
    "Role" CHARACTER VARYING,
    "ResourcePermissionsID" BIGINT,
    PRIMARY KEY ("Id")
);
GO
-- Selmerel.DataContracts.Invitation
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."Invitation"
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
-- Selmerel.DataContracts.Organization, Selmerel.Licensing.Organization
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."Organization"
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
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."OrganizationLicense"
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
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."RoleUser"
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
-- Selmerel.DataContracts.ServerKey
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."ServerKey"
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
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."ServerPropertiesGeneral"
(
    "PropertiesXml" CHARACTER VARYING
);
GO
-- Selmerel.DataContracts.ServiceInfo
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."ServiceInfo"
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
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."Subscription"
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
-- Selmerel.DataContracts.TenantInfo
CREATE TABLE IF NOT EXISTS "<multitenant_db_schema>"."Tenant"
(
    "Description" CHARACTER VARYING,
    "CurrentWorkerServerId" BIGINT,
    "CurrentListenerServerId" BIGINT,
    "ServerConnectProperties" TEXT,
    "ServerDbInfo" TEXT,
    "VectorDbInfo" TEXT,
    "License" TEXT,
    "LicenseActivationTracking" TEXT,
    "OrganizationId" UUID,
    "StorageContainer" CHARACTER VARYING,
    "DeploymentDirectory" CHARACTER VARYING,
    "StagingDirectory" CHARACTER VARYING,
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
