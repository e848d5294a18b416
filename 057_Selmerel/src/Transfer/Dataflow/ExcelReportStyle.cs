using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Serving as a base class for all possible styles of an Excel report.
/// </summary>
[XmlInclude(typeof(SummaryReportStyle))]
public class ExcelReportStyle
{
    /// <summary>
    /// Gets or sets a flag that tells whether to write the grand total or not.
    /// </summary>
    [XmlIgnore]
    public bool WriteGrandTotal { get; set; } = true;

    /// <summary>
    /// Gets or sets a flag that shows the negative values of the summary in red.
    /// </summary>
    [XmlAttribute]
    public bool ShowNegativesInRed { get; set; } = false;
    
    /// <summary>
    /// Gets or sets a flag that tells whether to add extra blank line after the subtotal and before the grand total or not.
    /// </summary>
    [XmlAttribute]
    public bool BlankLineAfterSubtotal { get; set; } = true;
    
    /// <summary>
    /// Gets or sets a flag that tells whether to add extra blank line before the grand total or not.
    /// </summary>
    [XmlAttribute]
    public bool BlankLineBeforeGrandTotal { get; set; } = true;

    /// <summary>
    /// Gets or sets a flag that tells whether to add an extra blank line before the subtotal or not.
    /// </summary>
    [XmlAttribute]
    public bool BlankLineBeforeSubtotal { get; set; } = false;
    
    /// <summary>
    /// Gets or sets a flag that tells whether to write the all nested subtotals or only the subtotal and the grand total.
    /// </summary>
    [XmlAttribute]
    public bool WriteHeadersAfterSubtotals { get; set; } = false;
    
    /// <summary>
    /// Gets or sets a flag that tells whether to write the data lines in the summary page or not.
    /// </summary>
    public bool ShowDataLines { get; set; } = true;
    
    /// <summary>
    /// Gets or sets a flag that tells whether to write the rowtotal or not.
    /// </summary>
    [XmlIgnore]
    public bool AddRowTotal { get; set; } = true;
}
