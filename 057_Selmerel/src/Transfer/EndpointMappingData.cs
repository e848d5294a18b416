/*
 * Data classes bound to JSON through System.Text.Json. MappingConfig describes one endpoint: its
 * target table, column mappings, input parameters and optional pagination. TableMapping describes
 * how a source's fields go into a table's columns, with a possible parent table and parameter. The
 * JSON names are mixed on purpose to match the incoming keys: snake_case in most places,
 * PascalCase for PaginationInfo and camelCase for two InputParameter keys.
 */
using System.Text.Json.Serialization;

namespace Selmerel.Transfer;

public class MappingConfig
{
    /// <summary>
    /// This is nullable, so a missing "pagination_info" stays null, unlike the strings, which
    /// default to empty.
    /// </summary>
    [JsonPropertyName("pagination_info")]
    public PaginationInfo? PaginationInfo { get; set; }

    [JsonPropertyName("endpoint")]
    public string Endpoint { get; set; } = string.Empty;

    [JsonPropertyName("table_name")]
    public string TableName { get; set; } = string.Empty;

    [JsonPropertyName("columns")]
    public List<ColumnInfo> Columns { get; set; } = new List<ColumnInfo>();

    [JsonPropertyName("input_parameters")]
    public List<InputParameter> InputParameters { get; set; } = new List<InputParameter>();

    /// <summary>
    /// It has no JsonPropertyName, so it is serialized under the name "JsonResponse" itself.
    /// </summary>
    public string JsonResponse { get; set; } = string.Empty;
}

public class ColumnInfo
{
    [JsonPropertyName("column_name")]
    public string ColumnName { get; set; } = string.Empty;

    [JsonPropertyName("mapped_from")]
    public string MappedFrom { get; set; } = string.Empty;
}

public class PaginationInfo
{
    /// <summary>
    /// These keys are matched exactly as written in PascalCase, not in the snake_case used
    /// elsewhere.
    /// </summary>
    [JsonPropertyName("Type")]
    public string Type { get; set; } = string.Empty;

    [JsonPropertyName("NextUrlReceivedParameterPath")]
    public string NextUrlReceivedParameterPath { get; set; } = string.Empty;
}

public class InputParameter
{
    /// <summary>
    /// This key is camelCase, while mapped_from and default_value in the same class are snake_case.
    /// </summary>
    [JsonPropertyName("parameterName")]
    public string ParameterName { get; set; } = string.Empty;

    [JsonPropertyName("sourceEndpoint")]
    public string SourceEndpoint { get; set; } = string.Empty;

    [JsonPropertyName("mapped_from")]
    public string MappedFrom { get; set; } = string.Empty;

    [JsonPropertyName("default_value")]
    public string DefaultValue { get; set; } = string.Empty;
}

public class TableMapping
{
    [JsonPropertyName("table")]
    public string Table { get; set; } = string.Empty;

    [JsonPropertyName("source")]
    public string Source { get; set; } = string.Empty;

    [JsonPropertyName("columns")]
    public List<ColumnMapping> Columns { get; set; } = new List<ColumnMapping>();

    /// <summary>
    /// The JSON key is "parent_table", but the property is named Parent.
    /// </summary>
    [JsonPropertyName("parent_table")]
    public string Parent { get; set; } = string.Empty;

    [JsonPropertyName("parameter")]
    public string Parameter { get; set; } = string.Empty;
}

public class ColumnMapping
{
    [JsonPropertyName("source_field")]
    public string SourceField { get; set; } = string.Empty;

    [JsonPropertyName("destination_column")]
    public string DestinationColumn { get; set; } = string.Empty;

    /// <summary>
    /// This is the only nullable string here, so an absent transformation can be told apart from an
    /// empty one.
    /// </summary>
    [JsonPropertyName("transformation")]
    public string? Transformation { get; set; }
}
