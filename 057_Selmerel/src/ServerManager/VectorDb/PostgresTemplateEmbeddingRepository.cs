using System.Data;
using System.Globalization;
using Selmerel.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.ServerManager.VectorDb;

/// <summary>
/// Keeps template embeddings in the tenant schema's ActionTemplates table of a PostgreSQL
/// database with pgvector. Searches rank templates by PostgreSQL full-text relevance of the query
/// text against their name and descriptions.
/// </summary>
public class PostgresTemplateEmbeddingRepository : ITemplateEmbeddingRepository
{
    private readonly DatabaseInfo _dbInfo;

    public PostgresTemplateEmbeddingRepository(DatabaseInfo dbInfo)
    {
        _dbInfo = dbInfo ?? throw new ArgumentNullException(nameof(dbInfo));
    }

    /// <summary>
    /// Doubling embedded double quotes keeps the schema name inside the quoted identifier.
    /// </summary>
    private string Table => $"\"{_dbInfo.Schema?.Replace("\"", "\"\"")}\".\"ActionTemplates\"";

    private const string SearchText =
        "to_tsvector('english', coalesce(\"TemplateName\", '') || ' ' || coalesce(\"ShortDescription\", '') || ' ' || coalesce(\"LongDescription\", ''))";

    private IDbCommand CreateCommand(IDbConnection connection, string sql, params (string Name, object Value)[] parameters)
    {
        var provider = _dbInfo.GetProvider();
        var command = provider.CreateCommand(sql, connection);
        command.CommandTimeout = _dbInfo.CommandTimeOut;
        foreach (var (name, value) in parameters)
        {
            command.Parameters.Add(provider.CreateParameter(name, value ?? DBNull.Value));
        }
        return command;
    }

    public Task<bool> HasTemplateChangedAsync(string name, string shortDesc, string longDesc, string templateType, string category)
    {
        using var connection = _dbInfo.CreateAndOpenConnection();
        using var command = CreateCommand(connection,
            $@"SELECT ""ShortDescription"", ""LongDescription"", ""TemplateType"" FROM {Table}
               WHERE ""TemplateName"" = @name AND ""TemplateCategory"" = @category",
            ("@name", name), ("@category", category));
        using var reader = command.ExecuteReader();

        // A template not stored yet counts as changed.
        if (!reader.Read())
        {
            return Task.FromResult(true);
        }

        var changed = reader["ShortDescription"]?.ToString() != shortDesc
                      || reader["LongDescription"]?.ToString() != longDesc
                      || reader["TemplateType"]?.ToString() != templateType;
        return Task.FromResult(changed);
    }

    public Task SaveTemplateAsync(string name, string shortDesc, string longDesc, object parametersJson, float[] embedding, string category, string type)
    {
        var parameters = parametersJson as string ?? JsonConvert.SerializeObject(parametersJson);
        var vector = "[" + string.Join(",", (embedding ?? []).Select(value => value.ToString(CultureInfo.InvariantCulture))) + "]";

        using var connection = _dbInfo.CreateAndOpenConnection();
        using var transaction = connection.BeginTransaction();

        // The template is replaced as a whole: the old row of the same name and category goes
        // first.
        using (var delete = CreateCommand(connection,
                   $@"DELETE FROM {Table} WHERE ""TemplateName"" = @name AND ""TemplateCategory"" = @category",
                   ("@name", name), ("@category", category)))
        {
            delete.Transaction = transaction;
            delete.ExecuteNonQuery();
        }

        using (var insert = CreateCommand(connection,
                   $@"INSERT INTO {Table} (""TemplateName"", ""ShortDescription"", ""LongDescription"", ""ParametersJson"",
                          ""TemplateCategory"", ""TemplateType"", ""Embedding"", ""CreateDtTm"", ""UpdateDtTm"")
                      VALUES (@name, @shortDesc, @longDesc, @parameters, @category, @type, CAST(@embedding AS vector), now(), now())",
                   ("@name", name), ("@shortDesc", shortDesc), ("@longDesc", longDesc), ("@parameters", parameters),
                   ("@category", category), ("@type", type), ("@embedding", vector)))
        {
            insert.Transaction = transaction;
            insert.ExecuteNonQuery();
        }

        transaction.Commit();
        return Task.CompletedTask;
    }

    public Task<IEnumerable<TemplateSearchResult>> FindSimilarTemplatesAsync(string queryText, int count = 5)
    {
        return FindAsync(queryText, null, null, count);
    }

    public Task<IEnumerable<TemplateSearchResult>> FindSimilarTemplatesByCategoryAsync(string queryText, string category, string? templateType = null, int count = 5)
    {
        return FindAsync(queryText, category, templateType, count);
    }

    private Task<IEnumerable<TemplateSearchResult>> FindAsync(string queryText, string category, string templateType, int count)
    {
        var parameters = new List<(string, object)> { ("@query", queryText ?? string.Empty), ("@count", count) };
        var where = new List<string>();
        if (category != null)
        {
            where.Add("\"TemplateCategory\" = @category");
            parameters.Add(("@category", category));
        }
        if (templateType != null)
        {
            where.Add("\"TemplateType\" = @templateType");
            parameters.Add(("@templateType", templateType));
        }

        var whereClause = where.Count > 0 ? "WHERE " + string.Join(" AND ", where) : string.Empty;

        using var connection = _dbInfo.CreateAndOpenConnection();
        using var command = CreateCommand(connection,
            $@"SELECT ""TemplateName"", ""ShortDescription"", ""LongDescription"", ""TemplateCategory"", ""TemplateType"", ""ParametersJson""
               FROM {Table} {whereClause}
               ORDER BY ts_rank({SearchText}, plainto_tsquery('english', @query)) DESC
               LIMIT @count",
            parameters.ToArray());
        using var reader = command.ExecuteReader();

        var results = new List<TemplateSearchResult>();
        while (reader.Read())
        {
            results.Add(new TemplateSearchResult
            {
                TemplateName = reader["TemplateName"]?.ToString(),
                ShortDescription = reader["ShortDescription"]?.ToString(),
                LongDescription = reader["LongDescription"]?.ToString(),
                Category = reader["TemplateCategory"]?.ToString(),
                TemplateType = reader["TemplateType"]?.ToString(),
                Schema = reader["ParametersJson"]?.ToString()
            });
        }

        return Task.FromResult<IEnumerable<TemplateSearchResult>>(results);
    }

    /// <summary>
    /// Reads the stored parameters JSON, either an object of name to parameter or an array of
    /// parameters; empty when the template is not found.
    /// </summary>
    public Task<Dictionary<string, ParameterObject>> GetTemplateParametersAsync(string templateName, string category)
    {
        using var connection = _dbInfo.CreateAndOpenConnection();
        using var command = CreateCommand(connection,
            $@"SELECT ""ParametersJson"" FROM {Table} WHERE ""TemplateName"" = @name AND ""TemplateCategory"" = @category",
            ("@name", templateName), ("@category", category));
        var json = command.ExecuteScalar() as string;

        var result = new Dictionary<string, ParameterObject>();
        if (string.IsNullOrWhiteSpace(json))
        {
            return Task.FromResult(result);
        }

        switch (JToken.Parse(json))
        {
            case JArray array:
                foreach (var parameter in array.ToObject<List<ParameterObject>>())
                {
                    result[parameter.Name] = parameter;
                }
                break;
            case JObject obj:
                foreach (var property in obj.Properties())
                {
                    var parameter = property.Value.ToObject<ParameterObject>();
                    parameter.Name ??= property.Name;
                    result[property.Name] = parameter;
                }
                break;
        }

        return Task.FromResult(result);
    }
}
