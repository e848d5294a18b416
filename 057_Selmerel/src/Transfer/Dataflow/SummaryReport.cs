using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

[XmlInclude(typeof(SummaryReport))]
public class SummaryReport : ExcelReport
{
    /// <summary>
    /// Initializes a new instance of summary report.
    /// </summary>
    public SummaryReport() { }

    /// <summary>
    /// Initializes a new instance of summary report.
    /// </summary>
    /// <param name="report">Summary report to be initialized</param>
    public SummaryReport(ExcelReport report) : base(report) { }

    /// <summary>
    /// Verifies a summary report.
    /// </summary>
    /// <param name="name">Excel report to be verified.</param>
    /// <param name="verifier">Document verifier for the current instance of the report.</param>
    /// <param name="layout">Layout of the current instance of the report.</param>
    public override void Verify(string name, FlowDocumentVerifier verifier, BaseLayout layout)
    {
        base.Verify(name, verifier, layout);
        var fields = layout.Fields.Cast<ExcelLayoutField>().ToArray();
        // Only Sum fields are checked here; Average is already checked by the base Verify.
        var measureFields = fields
            .Where(item => item.AggregateFunction == AggregateMapFunctionType.Sum)
            .ToArray();

        measureFields
            .Where(item => item.AggregateFunction.IsNumeric() && !item.DataType.IsNumeric())
            .ForEach(item =>
            {
                verifier.AddError(name, "Only numeric fields can be used for {0} function.", item.AggregateFunction);
            });

        // A summary with no measure field would hold only group keys and no aggregated value.
        if (fields.All(item => !item.AggregateFunction.IsMeasure()))
        {
            verifier.AddError(name, "At least one field must be selected for aggregation.");
        }
    }
}
