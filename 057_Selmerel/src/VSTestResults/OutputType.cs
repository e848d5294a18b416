using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>The Output element of a test result: error info and text messages.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010")]
  public class OutputType
  {
    public object StdOut { get; set; }

    public object StdErr { get; set; }

    public OutputTypeErrorInfo ErrorInfo { get; set; }

    [XmlArrayItem("Message", IsNullable = false)]
    public string[] TextMessages { get; set; }
  }
}
