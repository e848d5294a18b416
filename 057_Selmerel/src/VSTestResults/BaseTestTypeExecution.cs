using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The Execution element of a test definition.</summary>
  [Serializable]
  [XmlType(AnonymousType = true, Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class BaseTestTypeExecution
  {
    [XmlAttribute]
    public string id { get; set; }
  }
}
