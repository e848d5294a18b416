using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Describes properties shared between client and publishing layouts
/// </summary>
public interface IRestProperties : INamed
{
    /// <summary>
    /// Layout to use for REST call parameters (i.e., query parameters, route parameters, and headers)
    /// </summary>
    public RecordLayout Parameters { get; set; }

    /// <summary>
    /// HTTP resource, as specified in the action. XPath will be evaluated at action execution time.
    /// </summary>
    public string Resource { get; set; }

    /// <summary>
    /// REST method to use when invoking the resource
    /// </summary>
    public RestMethod RestMethod { get; set; }
}
