/*
 * Loads named LLM settings that hold only a Configuration, using the same two-step lookup as
 * connection templates: a .template file under common application data PlugIn\LlmTemplates first,
 * then an embedded resource. Because the folder and extension match LLMConnectionTemplate, one
 * name resolves to the same disk file for both classes.
 */
using Selmerel.Core;
using System.IO;
using System.Xml.Serialization;

namespace Selmerel.DataContracts;

[XmlRoot("LLMSettings")]
public class LLMSettings
{
    public const string TemplateSubFolder = "LlmTemplates";

    [XmlElement("Configuration")]
    public Configuration Configuration { get; set; } = new Configuration();

    public string Name { get; set; }

    public static LLMSettings Load(string templateName)
    {
        if (!TryLoad(templateName, out LLMSettings template))
        {
            throw new FileNotFoundException("Template " + templateName + " not found.");
        }

        return template;
    }

    public static bool TryLoad(string templateName, out LLMSettings template)
    {
        var folderPath = Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
            @"PlugIn");
        var filePath = Path.Combine(folderPath, TemplateSubFolder, templateName + ".template");

        if (File.Exists(filePath))
        {
            template = XmlConverter.XmlFileToClassObject<LLMSettings>(filePath);
            // Name is taken from the lookup key and replaces any Name in the XML.
            template.Name = templateName;
            return true;
        }

        // No prefix argument is passed here, whereas LLMConnectionTemplate passes its loader
        // prefix.
        using var templateStream = LlmResourceProvider.GetTemplateStream(templateName);

        if (templateStream != null)
        {
            var reader = new StreamReader(templateStream);
            template = XmlConverter.XmlToClassObject<LLMSettings>(reader.ReadToEnd());
            template.Name = templateName;
            return true;
        }

        template = null;
        return false;
    }
}
