using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The Results element: one result per executed test.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class ResultsType
  {
    [XmlElement("UnitTestResult", typeof(UnitTestResultType))]
    [XmlChoiceIdentifier("ItemsElementName")]
    public object[] Items { get; set; }

    [XmlElement("ItemsElementName")]
    [XmlIgnore]
    public ItemsChoiceType3[] ItemsElementName { get; set; }
  }
}
