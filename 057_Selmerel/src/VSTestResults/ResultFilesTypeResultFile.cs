using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>One file attached to a test result.</summary>
  [Serializable]
  [XmlType(AnonymousType = true, Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class ResultFilesTypeResultFile
  {
    [XmlAttribute]
    public string path { get; set; }
  }
}
