/*
 * Carries a provider name that starts empty and a CancellationTokenSource newly created for each
 * instance.
 */
using System.Threading;

namespace Selmerel.Core.CommonAIModels;

[Serializable]
public class CapiRequest
{
    public string ApiProvider { get; set; } = string.Empty;
    public CancellationTokenSource CancellationTokenSource { get; set; } = new();
}
