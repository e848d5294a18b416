/*
 * Reads LLM providers, model prices and LLM types from "LlmConfig.xml" in the interpreter scripts
 * folder, and prices a completion from those per-million-token rates. The XML maps to a
 * "LLMConfigurations" root that holds Providers/Provider entries, each with a Name attribute and
 * Model children. The root also holds LlmTypes/LlmType entries, each with a SupportedProviders
 * list of provider names. Load does not fill the instance it is called on; it returns a new
 * object.
 */
using System.Xml.Serialization;

namespace Selmerel.Core;

/// <summary>
/// Represents a configuration for LLM (Large Language Model) with properties using XML serialization.
/// </summary>
[Serializable]
[XmlRoot("LLMConfigurations")]
public class LLMConfigurations
{
    /// <summary>
    /// Loads LLM configurations from the configuration file in the Python interpreter scripts folder.
    /// If the file does not exist, an empty configuration is returned.
    /// </summary>
    public LLMConfigurations Load()
    {
        try
        {
            // CreatePaths builds and computes a fresh options object on each call, not the lazily
            // cached Default.
            var pyPaths = PythonNetEnvironmentOptions.CreatePaths();
            var configFilePath = FilePath.Combine(pyPaths.PythonInterpreterScriptsPath.Path,"LlmConfig.xml");

            if (File.Exists(configFilePath))
            {
                using var reader = new StreamReader(configFilePath);
                var deserializer = new XmlSerializer(typeof(LLMConfigurations));
                // If deserialization yields null, an empty configuration is returned instead.
                return deserializer.Deserialize(reader) as LLMConfigurations ?? new LLMConfigurations();
            }
        }
        catch (Exception)
        {
            // Path resolution, IO and malformed-XML errors reach the caller with their original
            // stack.
            throw;
        }

        // A missing file gives empty Providers and LlmTypes lists.
        return new LLMConfigurations();
    }

    [XmlArray("Providers")]
    [XmlArrayItem("Provider")]
    public ProviderList Providers { get; set; } = [];

    [XmlArray("LlmTypes")]
    [XmlArrayItem("LlmType")]
    public LlmTypeList LlmTypes { get; set; } = [];

    /// <summary>
    /// Rates are per million tokens: 1500 input tokens at InputCost 3 give 0.0045, 500 output
    /// tokens at OutputCost 15 give 0.0075, and the total is 0.012.
    /// </summary>
    public (decimal InputCost, decimal OutputCost, decimal TotalCost) CalculateCompletionCost(string providerName,
        string modelName, int inputTokens, int outputTokens)
    {
        // Provider and model names are matched case-insensitively, and the first match wins.
        var provider =
            Providers.FirstOrDefault(p => p.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase));

        var model =
            provider?.Models.FirstOrDefault(m => m.Name.Equals(modelName, StringComparison.OrdinalIgnoreCase));

        // An unknown provider or model prices the call at zero rather than throwing.
        if (model is null)
            return (decimal.Zero, decimal.Zero, decimal.Zero);

        // The int is promoted to decimal, so the division keeps fractional cents.
        var inputCost = (inputTokens * model.InputCost) / 1000000;
        var outputCost = (outputTokens * model.OutputCost) / 1000000;
        var totalCost = inputCost + outputCost;

        return (inputCost, outputCost, totalCost);
    }
}

[Serializable]
public class ProviderList : List<Provider>
{
}

[Serializable]
public class Provider
{
    [XmlAttribute("Name")] public string Name { get; set; } = string.Empty;

    /// <summary>
    /// XmlElement on a list puts Model elements directly under Provider, with no wrapper element.
    /// </summary>
    [XmlElement("Model")] public List<LoaderConfigurationModel> Models { get; set; } = [];
}

[Serializable]
public class LoaderConfigurationModel
{
    /// <summary>
    /// The model name is the element's text content, and the prices are attributes on the same
    /// element.
    /// </summary>
    [XmlText] public string Name { get; set; } = string.Empty;

    [XmlAttribute("InputCost")]
    public decimal InputCost { get; set; }

    [XmlAttribute("OutputCost")]
    public decimal OutputCost { get; set; }
}

[Serializable]
public class LlmTypeList : List<LlmType>
{
}

[Serializable]
public class LlmType
{
    [XmlAttribute("Name")] public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Only types with this flag set are seeded by LlmConfigurationList.InitializeSystemLlms.
    /// </summary>
    [XmlAttribute("IsSystemDefined")] public bool IsSystemDefined { get; set; }

    [XmlArray("SupportedProviders")]
    [XmlArrayItem("Provider")]
    public SupportedProviders SupportedProviders { get; set; } = [];
}

[Serializable]
public class SupportedProviders : List<string>
{
}
