/*
 * Two response types each carry an ErrorInfo string, empty by default, and an IsEmpty check. The
 * builder response counts as empty with no curl commands. The endpoints response counts as empty
 * when BaseUrl is blank or no categories are listed.
 */
using System.Collections.Generic;

namespace Selmerel.Core.CommonAIModels;

[Serializable]
public class CapiBuilderResponse : ICapiResponse
{
    public List<string> CurlCommands { get; set; } = new();
    public string ErrorInfo { get; set; } = string.Empty;

    public bool IsEmpty() => !CurlCommands.Any();
}

public class CapiEndpointsResponse : ICapiResponse
{
    public string BaseUrl { get; set; } = string.Empty;
    public List<string> ApiCategories { get; set; } = new();
    public string ErrorInfo { get; set; } = string.Empty;

    public bool IsEmpty() =>
        string.IsNullOrWhiteSpace(BaseUrl) || !ApiCategories.Any();
}
