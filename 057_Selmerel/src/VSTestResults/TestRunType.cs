using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The TestRun element of a Visual Studio .trx results file.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  [XmlRoot("TestRun", Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010", IsNullable = false)]
  public class TestRunType
  {
    [XmlElement("Times", typeof(TestRunTypeTimes))]
    [XmlElement("Results", typeof(ResultsType))]
    [XmlElement("TestDefinitions", typeof(TestDefinitionType))]
    [XmlElement("TestEntries", typeof(TestEntriesType1))]
    public object[] Items { get; set; }

    [XmlAttribute]
    public string id { get; set; }

    [XmlAttribute]
    public string name { get; set; }

    [XmlAttribute]
    public string runUser { get; set; }
  }
}
