using Amazon;
using Amazon.DynamoDBv2.Model;
using Selmerel.Core;

namespace Selmerel.NoSql;

/// <summary>
/// Reads table names, table descriptions and sample items of a DynamoDB connection.
/// </summary>
public static class DynamoDbMetaDataHelper
{
    /// <summary>
    /// Number of items read to work out a table's layout.
    /// </summary>
    public const int SampleSize = 100;

    public static IEnumerable<string> AccessibleRegions()
    {
        return RegionEndpoint.EnumerableAllRegions.Select(r => r.SystemName);
    }

    public static List<string> GetTableList(DatabaseInfo dbInfo)
    {
        var client = new DynamoDbConnection(dbInfo).DynamoClient;
        var tables = new List<string>();
        string lastTable = null;
        do
        {
            var response = client.ListTablesAsync(new ListTablesRequest { ExclusiveStartTableName = lastTable }).GetAwaiter().GetResult();
            tables.AddRange(response.TableNames ?? []);
            lastTable = response.LastEvaluatedTableName;
        } while (!string.IsNullOrEmpty(lastTable));

        return tables;
    }

    /// <summary>
    /// The given tables that can be described and are active.
    /// </summary>
    public static IEnumerable<string> GetFilteredTable(DatabaseInfo dbInfo, string[] tables)
    {
        var result = new List<string>();
        foreach (var table in tables)
        {
            var description = GetTableMetadata(dbInfo, table);
            if (description != null && description.TableStatus == Amazon.DynamoDBv2.TableStatus.ACTIVE)
                result.Add(table);
        }

        return result;
    }

    /// <summary>
    /// The table's description, or null when no such table exists.
    /// </summary>
    public static TableDescription GetTableMetadata(DatabaseInfo dbInfo, string tableName)
    {
        try
        {
            var client = new DynamoDbConnection(dbInfo).DynamoClient;
            return client.DescribeTableAsync(new DescribeTableRequest { TableName = tableName }).GetAwaiter().GetResult().Table;
        }
        catch (ResourceNotFoundException)
        {
            return null;
        }
    }

    /// <summary>
    /// Up to SampleSize items of the table, holding only the selected attributes when some are
    /// given (else the index table's attributes, else all).
    /// </summary>
    public static List<Dictionary<string, AttributeValue>> GetTableColumns(DatabaseInfo dbInfo, string tableName, List<string> selectedAttributes, List<string> indexTableAttributes)
    {
        var client = new DynamoDbConnection(dbInfo).DynamoClient;
        var request = new ScanRequest { TableName = tableName, Limit = SampleSize };
        var attributes = selectedAttributes is { Count: > 0 } ? selectedAttributes : indexTableAttributes;
        if (attributes is { Count: > 0 })
        {
            request.ExpressionAttributeNames = new Dictionary<string, string>();
            for (int i = 0; i < attributes.Count; i++)
                request.ExpressionAttributeNames["#a" + i] = attributes[i];
            request.ProjectionExpression = string.Join(",", request.ExpressionAttributeNames.Keys);
        }

        return client.ScanAsync(request).GetAwaiter().GetResult().Items ?? [];
    }
}
