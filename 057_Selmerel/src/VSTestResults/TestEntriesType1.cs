using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The TestEntries element of a test run.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class TestEntriesType1
  {
    [XmlElement("TestEntry")]
    public TestEntryType[] TestEntry { get; set; }
  }
}
