using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The definition of one unit test.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class UnitTestType
  {
    [XmlElement("Execution", typeof(BaseTestTypeExecution))]
    public object[] Items { get; set; }

    public UnitTestTypeTestMethod TestMethod { get; set; }

    public XmlNode Extension { get; set; }

    [XmlAttribute]
    public string name { get; set; }

    [XmlAttribute]
    public string storage { get; set; }

    [XmlAttribute]
    public string id { get; set; }
  }
}
