using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Crosstab report that turns the distinct values of ColumnField into output columns, each filled
/// with the single measure field's value for that group.
/// </summary>
public class CrosstabReport : ExcelReport
{
    /// <summary>
    /// Gets or sets the flag to indicate whether to write row total or not.
    /// </summary>
    [XmlIgnore]
    public bool WriteRowTotals { get; set; } = true;

    public CrosstabReport() { }

    /// <summary>
    /// Initializes a new instance of the crosstab excel report.
    /// </summary>
    /// <param name="report">Excel report to be initialized.</param>
    public CrosstabReport(ExcelReport report) : base(report) { }

    /// <summary>
    /// Gets or sets the name of the column fields.
    /// </summary>
    [XmlAttribute]
    public string ColumnField { get; set; }

    protected override IEnumerable<ExcelLayoutField> GetComparersFields(BaseLayout layout)
    {
        // Fetched by name with the second argument true; the column field is appended after the
        // group-by fields, so records sort by group first and by column value within a group.
        var columnField = (ExcelLayoutField)layout.Fields[ColumnField, true];

        return layout.Fields
            .Cast<ExcelLayoutField>()
            .Where(item => item.AggregateFunction == AggregateMapFunctionType.GroupBy)
            .Concat([columnField]);
    }

    #region Verify

    public override void Verify(string name, FlowDocumentVerifier verifier, BaseLayout layout)
    {
        base.Verify(name, verifier, layout);

        var fields = layout.Fields.Cast<ExcelLayoutField>().ToArray();
        var measureFields = fields
            .Where(item => item.AggregateFunction.IsMeasure())
            .ToArray();

        // The processor fills every generated column from one measure index, so zero or several
        // measure fields cannot be laid out.
        if (measureFields.Length != 1)
        {
            verifier.AddError(name, "Crosstab report must have exactly one measure field.");
        }

        if (string.IsNullOrWhiteSpace(ColumnField))
        {
            verifier.AddError(name, "Crosstab report must specify a column field.");
        }
        else
        {
            // Only existence is checked here; the processor later resolves the same name with
            // IndexOf.
            var column = layout.Fields.TryGet(ColumnField, out _);

            if (!column)
            {
                verifier.AddError(name, "Column field '{0}' does not exist in the layout.", ColumnField);
            }
        }

        // Without a group-by field there is no row key, so every value would collapse into a
        // single row.
        if (fields.All(item => item.AggregateFunction != AggregateMapFunctionType.GroupBy))
        {
            verifier.AddError(name, "Crosstab report must have at least one group by field.");
        }
    }

    #endregion

}
