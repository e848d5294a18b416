using System.Xml.Serialization;

namespace Selmerel.DataContracts;

/// <summary>
/// One model a platform offers, read from the platform's XML: the model's name, the container
/// image and instance type it runs on, where the model, its code and its tokenizer are found.
/// </summary>
public class LLMModel
{
    [XmlElement("ModelName")]
    public string ModelName { get; set; }

    [XmlElement("Path")]
    public string Path { get; set; }

    [XmlElement("Image")]
    public string Image { get; set; }

    [XmlElement("InstanceType")]
    public string InstanceType { get; set; }

    [XmlElement("ModelUri")]
    public string ModelUri { get; set; }

    [XmlElement("CodeUri")]
    public string CodeUri { get; set; }
}
