/*
 * Loads a template that lists supported LLM platforms as Platform elements. The lookup matches the
 * other template loaders: a local "<name>.template" file wins over a bundled resource, and Load
 * throws FileNotFoundException when neither exists. PlatformModel pairs a platform with a model
 * name and displays them as "platform - model".
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using System;
using System.Collections.Generic;
using System.IO;
using LLMPlatform = Selmerel.DataContracts.LLMPlatform;

namespace Selmerel.DataTransfer.AI.Templates
{
    [XmlRoot("SupportedLLMTypes")]
    public class SupportedLLMTypes
    {
        public const string TemplateSubFolder = "LlmTemplates";
        public string Name { get; set; }

        /// <summary>
        /// Platforms has no default value, so it stays null on an instance built in code until
        /// something assigns it.
        /// </summary>
        [XmlElement("Platform")]
        public List<LLMPlatform> Platforms { get; set; }

        public static SupportedLLMTypes Load(string templateName)
        {
            if (!TryLoad(templateName, out var template))
            {
                throw new FileNotFoundException("Template " + templateName + " not found.");
            }

            return template;
        }

        public static bool TryLoad(string templateName, out SupportedLLMTypes template)
        {
            // The root is the machine-wide common application data folder from Environment, not
            // Common.GetAppDataDirectory, so a local template must be placed there to be found.
            var loadersPath = Path
                .Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PlugIn", "LlmTemplates", "Loaders");
            var localPath = Path.Combine(loadersPath, $"{templateName}.template");

            if (File.Exists(localPath))
            {
                template = XmlConverter.XmlFileToClassObject<SupportedLLMTypes>(localPath);
                template.Name = templateName;
                return true;
            }

            // This is the fallback to a bundled resource, looked up by name with the "Loaders."
            // prefix. A null stream means no such resource exists, and TryLoad then reports false.
            using var stream = LlmResourceProvider.GetTemplateStream(templateName, $"Loaders.");

            if (stream != null)
            {
                var reader = new StreamReader(stream);
                template = XmlConverter.XmlToClassObject<SupportedLLMTypes>(reader.ReadToEnd());
                template.Name = templateName;
                return true;
            }

            template = null;
            return false;
        }
    }

    public class PlatformModel
    {
        public string Platform { get; set; }
        public string Model { get; set; }

        public PlatformModel(string platform, string model)
        {
            Platform = platform;
            Model = model;
        }

        public PlatformModel(){}   

        public override string ToString()
        {
            return Platform + " - " + Model;
        }
    }
}
