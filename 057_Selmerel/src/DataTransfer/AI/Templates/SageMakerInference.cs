/*
 * Loads an XML template that lists SageMaker models, each with a path, model name, container image
 * and instance type. TryLoad first looks for a "<name>.template" file under
 * PlugIn/LlmTemplates/Loaders in the application data directory, so a local file takes precedence
 * over the bundled copy. Only when no such file exists does it ask LlmResourceProvider for a
 * bundled resource under the "Loaders." prefix. Load wraps TryLoad and turns a miss into
 * FileNotFoundException.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AI.Templates
{
    [XmlRoot("SageMakerInference")]
    public class SageMakerInference
    {

        public const string TemplateSubFolder = "LlmTemplates";
        public string Name { get; set; }

        public static SageMakerInference Load(string templateName)
        {
            if (!TryLoad(templateName, out var template))
            {
                throw new FileNotFoundException("Template " + templateName + " not found.");
            }

            return template;
        }

        public static bool TryLoad(string templateName, out SageMakerInference template)
        {
            var loadersPath = Path.Combine(Common.GetAppDataDirectory(), "PlugIn", "LlmTemplates", "Loaders");
            var localPath = Path.Combine(loadersPath, $"{templateName}.template");

            if (File.Exists(localPath))
            {
                template = XmlConverter.XmlFileToClassObject<SageMakerInference>(localPath);
                // Name is set from the requested template name, replacing any Name read from the
                // XML, so it always matches what the caller asked for.
                template.Name = templateName;
                return true;
            }

            using var stream = LlmResourceProvider.GetTemplateStream(templateName, $"Loaders.");

            if (stream != null)
            {
                var reader = new StreamReader(stream);
                // The whole resource is read as text before deserializing, and the using
                // declaration above disposes the stream when the method returns.
                template = XmlConverter.XmlToClassObject<SageMakerInference>(reader.ReadToEnd());
                template.Name = templateName;
                return true;
            }

            template = null;
            return false;
        }

        /// <summary>
        /// Each Model element becomes one list entry, and the list starts empty rather than null.
        /// </summary>
        [XmlElement("Model")]
        public List<SageMakerModel> Models { get; set; } = new List<SageMakerModel>();
    }

    public class SageMakerModel
    {

        [XmlElement("Path")]
        public string Path { get; set; }

        [XmlElement("ModelName")]
        public string ModelName { get; set; }

        [XmlElement("Image")]
        public string Image { get; set; }

        [XmlElement("InstanceType")]
        public string InstanceType { get; set; }

        public SageMakerModel(string path, string modelName, string image, string instanceType)
        {
            this.Path = path;
            this.ModelName = modelName;
            this.Image = image;
            this.InstanceType = instanceType;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create each entry before it fills
        /// the properties.
        /// </summary>
        public SageMakerModel()
        {

        }

        public override string ToString()
        {
            return ModelName + " (" + Path + ")";
        }
    }
}
