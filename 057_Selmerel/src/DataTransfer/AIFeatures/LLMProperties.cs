using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures;

public class LLMProperties
{
    public LLMInferenceProperties LLMInferenceProperties { get; set; }
    /// <summary>
    /// Written with its namespace so the property name does not hide the type name inside this
    /// class.
    /// </summary>
    public Selmerel.DataContracts.LLMPlatform LLMPlatform { get; set; }
}
