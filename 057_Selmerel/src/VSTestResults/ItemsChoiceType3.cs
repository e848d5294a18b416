using System;
using System.Xml;
using System.Xml.Serialization;

namespace VSTestResults
{
  /// <summary>Element names of the items of <see cref="ResultsType"/>.</summary>
  [Serializable]
  [XmlType(Namespace = "http://microsoft.com/schemas/VisualStudio/TeamTest/2010", IncludeInSchema = false)]
  public enum ItemsChoiceType3
  {
    UnitTestResult,
  }
}
