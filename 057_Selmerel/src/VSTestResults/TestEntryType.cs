using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>Links a test, its execution and its test list.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class TestEntryType
  {
    [XmlAttribute]
    public string testId { get; set; }

    [XmlAttribute]
    public string executionId { get; set; }

    [XmlAttribute]
    public string testListId { get; set; }
  }
}
