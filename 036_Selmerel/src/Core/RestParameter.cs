/*
 * Defines the exception raised for REST parameter problems and the properties of one REST
 * parameter, which default to the query location with mapping allowed.
 */
namespace Selmerel.Core;

[Serializable]
public class RestParameterException : CPException
{
    public RestParameterException(string message) : base(message)
    {
    }

    public RestParameterException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

public class RestParameterProperties : NamedBase
{
    public PaginationFieldType PaginationFieldType { get; set; }
    public DataType DataType { get; set; }
    public string Description { get; set; }
    public bool IsRequired { get; set; }
    public string Value { get; set; }
    public bool IsSharedConnectionParameter { get; set; }
    public bool OverrideInheritedParameter { get; set; }
    public bool SendValueAsPlainText { get; set; }
    public string ParameterKey { get; set; }
    public string Format { get; set; }
    public bool IsResourceParameter { get; set; }
    public RestParameterLocationType ParameterType { get; set; } = RestParameterLocationType.Query;
    public bool IsMapAllowed { get; set; } = true;
    /// <summary>
    /// True only for a non-null parameter with a non-empty Name; a null argument yields false
    /// instead of throwing.
    /// </summary>
    public static bool IsValid(RestParameterProperties restParameter)
    {
        return !string.IsNullOrEmpty(restParameter?.Name);
    }
}
