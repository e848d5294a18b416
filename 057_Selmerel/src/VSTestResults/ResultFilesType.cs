using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>Files attached to a test result.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class ResultFilesType
  {
    [XmlElement("ResultFile")]
    public ResultFilesTypeResultFile[] ResultFile { get; set; }
  }
}
