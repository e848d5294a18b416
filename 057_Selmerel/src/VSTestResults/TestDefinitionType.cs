using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The TestDefinitions element: one definition per test.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class TestDefinitionType
  {
    [XmlElement("UnitTest", typeof(UnitTestType))]
    [XmlChoiceIdentifier("ItemsElementName")]
    public object[] Items { get; set; }

    [XmlElement("ItemsElementName")]
    [XmlIgnore]
    public ItemsChoiceType4[] ItemsElementName { get; set; }
  }
}
