/*
 * Verifies and repairs the single data field of a plot. Verify warns when the chosen field is not
 * numeric, unless the plot uses frequency aggregation. LayoutChanged finds the field again after
 * the layout changes: by name when one is stored, otherwise by keeping the index only while it is
 * in range.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class DataFieldLayoutVerifier : LayoutVerifierBase
{
    public DataFieldLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties)
        : base(layout, plotProperties)
    {
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // Frequency aggregation skips the type check entirely. Both conditions must hold, so plots
        // without aggregate support are always type checked.
        if (PlotProperties.SupportsAggregateType && PlotProperties.AggregateType == AggregateType.Frequency)
        {
            return;
        }
            
        var dataFieldIndex = ((ISupportsDataField)PlotProperties).DataIndex;
        var dataType = Layout.Fields[dataFieldIndex].DataType;
        
        if (!dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.ByteArray))
        {
            var fieldName = Layout.Fields[dataFieldIndex].Name;
            verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName), MessageType.Warning);
        }
    }

    public override void LayoutChanged()
    {
        string currentField = ((ISupportsDataField)PlotProperties).DataFieldName;

        if (!string.IsNullOrEmpty(currentField))
        {
            // A stored name wins over the index. If the field moved, say from 2 to 4, index 4 is
            // taken; if it is gone, index 0 and the first field's name are stored.
            var result = GetFieldNameAndIndex(currentField);
            ((ISupportsDataField)PlotProperties).DataIndex = result.index;
            ((ISupportsDataField)PlotProperties).DataFieldName = result.name;
        }
        else
        {
            int dataFieldIndex = ((ISupportsDataField)PlotProperties).DataIndex;

            if (dataFieldIndex >= Layout.Fields.Count)
            {
                ((ISupportsDataField)PlotProperties).DataIndex = 0;
                ((ISupportsDataField)PlotProperties).DataFieldName = string.Empty;
            }
        }
    }
}
