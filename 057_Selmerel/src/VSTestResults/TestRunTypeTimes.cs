using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>Creation, queuing, start and finish times of a test run.</summary>
  [Serializable]
  [XmlType(AnonymousType = true, Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class TestRunTypeTimes
  {
    [XmlAttribute]
    public string creation { get; set; }

    [XmlAttribute]
    public string queuing { get; set; }

    [XmlAttribute]
    public string start { get; set; }

    [XmlAttribute]
    public string finish { get; set; }
  }
}
