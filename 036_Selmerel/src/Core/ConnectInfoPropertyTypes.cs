/*
 * Keys for connection settings, covering credentials, server location, timeouts, cloud-provider
 * fields and file paths. Values follow declaration order from User at 0 to ServiceAccountFilePath
 * at 49, so a member inserted mid-list renumbers every later key.
 */
namespace Selmerel.Core
{
    public enum ConnectInfoPropertyTypes
    {
        User,
        Password,
        Server,
        Account,
        Port,
        Database,
        RetrieveDeleted,
        WebProxy,
        FilePath,
        UseIntegratedAuthentication,
        ConnectionTimeout,
        CommandTimeout,
        ConnectionString,
        AdditionalConnectionString,
        Protocol, //FTP, Sftp, etc...
        SecurityToken,
        NetService,
        DataSource,
        OdbcDataSource,
        /// <summary>
        /// The four DynamoDB keys are consecutive, taking values 19 to 22.
        /// </summary>
        DynamoDBAccessKey,
        DynamoDBSecretKey,
        DynamoDBExternalID,
        DynamoDBARN,
        IsAssumeRole,
        RegionEndpoint,
        Policy,
        UseSandbox,
        IsOnPremise,
        ServiceName,
        Host,
        Client,
        SystemID,
        SystemNumber,
        OdbcConnectionType,
        Schema,
        TableName,
        TableSchema,
        UseS3ForStaging,
        Warehouse,
        Role,
        IsReplicaEnabled,
        /// <summary>
        /// UseTLS, 41, and UseSSL, 42, are separate keys.
        /// </summary>
        UseTLS,
        UseSSL,
        Keyspace,
        ReplicaServers,
        AuthenticationDatabase,
        CursorTimeOut,
        NumberOfRecordsToScan,
        TNSNamesFilePath,
        ServiceAccountFilePath
    }
}
