/*
 * Carries per-request AI settings: cancellation, SDK options and cache behaviour, with caching on
 * and the database cache by default.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiRequestOptions
{
    public CancellationToken Token { get; set; }

    public bool UseCache = true;

    /// <summary>
    /// Off whenever JaldaLinContext.IsQaOrDebugOrInstrumentationOn is true at creation.
    /// </summary>
    public bool IsPurgingEnabled = !JaldaLinContext.IsQaOrDebugOrInstrumentationOn;

    public AiPromptCacheType AiPromptCacheType = AiPromptCacheType.Database;

    public AiSdkOptions SdkOptions { get; set; }
}

public enum AiPromptCacheType
{
    Database,
    FileSystem,
    Memory
}
