using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>Message and stack trace of a failed test.</summary>
  [Serializable]
  [XmlType(AnonymousType = true, Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class OutputTypeErrorInfo
  {
    public string Message { get; set; }

    public string StackTrace { get; set; }
  }
}
