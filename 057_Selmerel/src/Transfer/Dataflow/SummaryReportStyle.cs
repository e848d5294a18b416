using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Returns the style set for Summary reports.
/// </summary>
public class SummaryReportStyle : ExcelReportStyle { }
