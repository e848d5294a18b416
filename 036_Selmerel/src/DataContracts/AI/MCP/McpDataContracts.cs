using System;
using Selmerel.Core;
using Selmerel.Core.RestApi;

namespace Selmerel.DataContracts.AI.MCP;

/// <summary>
/// Empty marker type with no members yet.
/// </summary>
public class IAiToolCallRequest
{
}

public class AiToolCallResponse
{
    public bool Success { get; set; }
    public object Result { get; set; }
    public string ErrorMessage { get; set; }
}

public class McpConnectInfo
{
    public string HostName { get; set; }
    public int Port { get; set; }
    public string Path { get; set; }

    /// <summary>
    /// Always builds a plain http URI. Path is appended after a slash, so it should not start with
    /// one.
    /// </summary>
    public Uri FullUri => new Uri($"http://{HostName}:{Port}/{Path}");

    /// <summary>
    /// Defaults to NoAuth, so a new connection sends no credentials until this is changed.
    /// </summary>
    [ParameterContainer("AuthenticationInfo", 13)]
    public OAuthTokenParam AuthenticationInfo { get; set; } = new()
    {
        ApiSecuritySchemeType = ApiSecuritySchemeType.NoAuth,
    };
}
