/*
 * XML-serializable description of an LLM platform, holding its models, supported formats, message
 * role and version; the defaults stay when the XML omits an element, and ToString returns Name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.DataContracts;

public class LLMPlatform
{
    [XmlElement("Name")]
    public string Name { get; set; } = "OpenAi";

    [XmlArray("Models")]
    [XmlArrayItem("Model")]
    public List<LLMModel> Models { get; set; } = [];

    [XmlArray("SupportingFormat")]
    [XmlArrayItem("Format")]
    public List<string> Formats { get; set; } = [];

    public string Role { get; set; } = "user";

    [XmlElement("Version")]
    public string Version { get; set; } = string.Empty;

    public void AddModel(LLMModel model)
    {
        Models.Add(model);
    }

    public override string ToString()
    {
        return Name;
    }
}
