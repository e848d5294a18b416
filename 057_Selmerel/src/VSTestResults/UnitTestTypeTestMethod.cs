using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The test method of a unit test definition.</summary>
  [Serializable]
  [XmlType(AnonymousType = true, Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class UnitTestTypeTestMethod
  {
    [XmlAttribute]
    public string codeBase { get; set; }

    [XmlAttribute]
    public string adapterTypeName { get; set; }

    [XmlAttribute]
    public string className { get; set; }

    [XmlAttribute]
    public string name { get; set; }
  }
}
