using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// The LLM configurations in force: the current tenant's general configurations, or the current
/// server's when the tenant has none. Null when neither is available.
/// </summary>
public static class LLMConfigurationProvider
{
    public static LlmConfigurationList GetLLMConfigurations()
    {
        var config = JaldaLinContext.GetInstance(TenantContext.TenantName)?.GeneralConfigurations ??
                     JaldaLinContext.Client.Servers.Current?.GeneralConfigurations;
        return config?.LlmConfigurations;
    }
}
