using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The result of one unit test.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class UnitTestResultType
  {
    [XmlElement("Output", typeof(OutputType))]
    [XmlElement("ResultFiles", typeof(ResultFilesType))]
    public object[] Items { get; set; }

    public XmlNode ExtensionResult { get; set; }

    [XmlAttribute]
    public string executionId { get; set; }

    [XmlAttribute]
    public string testId { get; set; }

    [XmlAttribute]
    public string testName { get; set; }

    [XmlAttribute]
    public string computerName { get; set; }

    [XmlAttribute]
    public string duration { get; set; }

    [XmlAttribute]
    public string startTime { get; set; }

    [XmlAttribute]
    public string endTime { get; set; }

    [XmlAttribute]
    public string testType { get; set; }

    [XmlAttribute]
    public string outcome { get; set; }

    [XmlAttribute]
    public string testListId { get; set; }
  }
}
