/*
 * Describes a named LLM connection as XML and loads it from one of two sources: a .template file
 * under the common application data PlugIn\LlmTemplates folder, which is tried first, or else an
 * embedded resource found by LlmResourceProvider under the connection-loader prefix. Save writes
 * to that same disk path, so on the next load a saved template takes precedence over a resource of
 * the same name. GetKeyValuePairs turns the extra configuration string into a dictionary.
 */
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[XmlRoot("LLMConnection")]
public class LLMConnectionTemplate
{
    public const string TemplateSubFolder = "LlmTemplates";
    /// <summary>
    /// TryLoad passes this prefix only to the resource lookup; the disk path does not use it.
    /// </summary>
    private const string _resourcePathPrefix = "Selmerel.DataContracts.Resources.LlmTemplates.Loaders.LLMConnections.";

    public string Name { get; set; }
    public Configuration Configuration { get; set; } = new Configuration();
    public string ApiSecuritySchemeType { get; set; }
    public LLMTemplateAdditionalLLMConfiguration AdditionalLLMConfiguration { get; set; }

    public static LLMConnectionTemplate Load(string templateName)
    {
        if (!TryLoad(templateName, out LLMConnectionTemplate template))
        {
            throw new FileNotFoundException("Template " + templateName + " not found.");
        }

        return template;
    }

    public static bool TryLoad(string templateName, out LLMConnectionTemplate template)
    {
        var folderPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            @"PlugIn");
        var filePath = Path.Combine(folderPath, TemplateSubFolder, templateName + ".template");

        if (File.Exists(filePath))
        {
            template = XmlConverter.XmlFileToClassObject<LLMConnectionTemplate>(filePath);
            // Name comes from the lookup key, not the XML, so a later Save writes to the disk file
            // for that same name.
            template.Name = templateName;
            return true;
        }

        // A null stream means no resource exists; the using declaration disposes a found stream
        // when the method returns.
        using var templateStream = LlmResourceProvider.GetTemplateStream(templateName, _resourcePathPrefix);

        if (templateStream != null)
        {
            var reader = new StreamReader(templateStream);
            template = XmlConverter.XmlToClassObject<LLMConnectionTemplate>(reader.ReadToEnd());
            template.Name = templateName;
            return true;
        }

        template = null;
        return false;
    }

    public static void Save(LLMConnectionTemplate template)
    {
        var folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            @"PlugIn");
        var filePath = Path.Combine(folderPath, TemplateSubFolder, template.Name + ".template");
        XmlConverter.ClassObjectToXml(template, filePath);
    }
}

public class Configuration
{
    public string Endpoint { get; set; }
    public double TopP { get; set; }
    public int TopK { get; set; }
    public double Temperature { get; set; }
}

public class LLMTemplateAdditionalLLMConfiguration
{
    [XmlElement("Value")] public string KeyValueString { get; set; }

    public Dictionary<string, string> GetKeyValuePairs()
    {
        var keyValuePairs = new Dictionary<string, string>();

        if (string.IsNullOrWhiteSpace(KeyValueString))
        {
            return keyValuePairs;
        }

        // For "a = 1; b=2;c;x=1=2" the result is {a:"1", b:"2"}, because "c" and "x=1=2" split
        // into 1 and 3 parts and are skipped.
        var pairs = KeyValueString.Split(';');

        foreach (var pair in pairs)
        {
            var keyValue = pair.Split('=');

            if (keyValue.Length == 2)
            {
                // A repeated key makes Add throw ArgumentException.
                keyValuePairs.Add(keyValue[0].Trim(), keyValue[1].Trim());
            }
        }

        return keyValuePairs;
    }
}
