using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures;

public class LLMProperties
{
    public LLMInferenceProperties LLMInferenceProperties { get; set; }
    /// <summary>
    /// Uses the global-namespace LLMPlatform type, written as global::LLMPlatform so the property
    /// name does not hide the type name inside this class.
    /// </summary>
    public global::LLMPlatform LLMPlatform { get; set; }
}
