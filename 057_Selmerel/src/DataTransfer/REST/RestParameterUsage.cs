using Selmerel.Core;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Describes usage of a REST method parameter, i.e. query
/// string, HTTP header, URL parameter, etc.
/// </summary>
[Serializable]
public enum RestParameterUsage
{
    /// <summary>
    /// Where a parameter is placed in the request: query string, header, URL path or cookie.
    /// </summary>
    Query,
    Header,
    Url,
    Cookie
}
