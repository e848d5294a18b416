using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Selmerel.Core;

namespace Selmerel.NoSql;

/// <summary>
/// A DynamoDB client built from a connection's access key, secret key and region; with IsAssumeRole
/// the keys assume the role DynamoDBARN (with DynamoDBExternalID) first.
/// </summary>
public class DynamoDbConnection
{
    public DynamoDbConnection(DatabaseInfo dbInfo)
    {
        DbInfo = dbInfo;
        AWSCredentials credentials = new BasicAWSCredentials(dbInfo.DynamoDBAccessKey, dbInfo.DynamoDBSecretKey);
        if (dbInfo.IsAssumeRole)
        {
            var options = new AssumeRoleAWSCredentialsOptions();
            if (!string.IsNullOrEmpty(dbInfo.DynamoDBExternalID))
                options.ExternalId = dbInfo.DynamoDBExternalID;
            credentials = new AssumeRoleAWSCredentials(credentials, dbInfo.DynamoDBARN, "Selmerel", options);
        }

        DynamoClient = string.IsNullOrEmpty(dbInfo.RegionEndpoint)
            ? new AmazonDynamoDBClient(credentials)
            : new AmazonDynamoDBClient(credentials, RegionEndpoint.GetBySystemName(dbInfo.RegionEndpoint));
    }

    public DatabaseInfo DbInfo { get; }

    public AmazonDynamoDBClient DynamoClient { get; }

    /// <summary>
    /// Contacts the service with the connection's credentials and region; throws when it can't.
    /// </summary>
    public void Ping()
    {
        DynamoClient.ListTablesAsync(new ListTablesRequest { Limit = 1 }).GetAwaiter().GetResult();
    }
}
