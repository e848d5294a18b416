/*
 * Shared fine-tuning configuration written as snake_case JSON, with model identity left to
 * subclasses. LLMType, Model_Path and Name are abstract and getter-only, so only a subclass fixes
 * them. The XmlInclude attributes let XmlSerializer read and write the four concrete subclasses
 * through a base-typed reference. Datasets describes the training data files, each with a path and
 * prompter type.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace Selmerel.DataContracts;

/// <summary>
/// Without these includes, XmlSerializer would reject a subclass instance held in a base-typed
/// member.
/// </summary>
[Serializable]
[XmlInclude(typeof(LLMFalcon))]
[XmlInclude(typeof(LLMPythia))]
[XmlInclude(typeof(LLMGptJ))]
[XmlInclude(typeof(LLMLlama))]
public abstract class LLMPropertiesBase : ILLMProperties
{
    /// <summary>
    /// Datasets starts as an empty list, so callers can add entries without a null check.
    /// </summary>
    public LLMPropertiesBase()
    {
        Datasets = [];
    }

    [JsonPropertyName("model_name")] public string ModelName { get; set; } = string.Empty;

    [JsonPropertyName("platform_name")] public string PlatformName { get; set; } = string.Empty;

    [JsonPropertyName("hf_token")] public string HfToken { get; set; } = string.Empty;

    /// <summary>
    /// These identity properties have no setters, so deserializing JSON cannot change them; the
    /// concrete type decides them.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public abstract HuggingFaceLLM LLMType { get; }

    [JsonPropertyName("base_model")]
    public abstract string Model_Path { get; }

    [JsonPropertyName("name")]
    public abstract string Name { get; }

    [JsonPropertyName("learning_rate")]
    public double LearningRate { get; set; } = 2e-2;

    [JsonPropertyName("num_epochs")]
    public int Epochs { get; set; } = 100;

    [JsonPropertyName("batch_size")]
    public int BatchSize { get; set; } = 10;

    [JsonPropertyName("deployable")] public bool Deployable { get; set; }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    [JsonPropertyName("adapter")]
    public LLMAdapter LLMAdapter { get; set; }

    [JsonPropertyName("output_dir")] public string? DestinationDirectory { get; set; }

    [JsonPropertyName("deployment_dir")] public string? DeploymentDirectory { get; set; }

    [JsonPropertyName("load_in_8bit")] public bool LoadInBits { get; set; }

    public bool OverWriteWeights { get; set; }
    [JsonPropertyName("id")] public long ID { get; set; }


    [JsonPropertyName("datasets")] public List<Dataset> Datasets { get; set; }
}

/// <summary>
/// Property names are lowercase and unattributed, so they serialize as data_files, path and type.
/// Path defaults to "json" and type to the alpaca prompter, written as its name.
/// </summary>
public class Dataset
{
    public string data_files { get; set; } = string.Empty;
    public string path { get; set; } = "json";

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public LLMPrompter type { get; set; } = LLMPrompter.alpaca;
}
