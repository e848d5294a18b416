/*
 * Verifies and repairs the two fields of a nested pie chart, one for the inner ring and one for
 * the outer. Verify needs at least two fields and pulls out-of-range indexes back to 0 for the
 * inner ring and 1 for the outer. It then rejects identical choices and requires both fields to be
 * numeric. LayoutChanged applies the same defaults, but first tries to find each ring's field
 * again by its stored label.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class NestedPieLayoutVerifier : LayoutVerifierBase
{
    public NestedPieLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties) 
        : base(layout, plotProperties)
    {
    }
    
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        int innerDataIndex = ((NestedPieProperties)PlotProperties).InnerDataIndex;
        int outerDataIndex = ((NestedPieProperties)PlotProperties).OuterDataIndex;

        // With fewer than two fields, only this warning is added; no index is repaired or type
        // checked.
        if (Layout.Fields.Count < 2)
        {
            verifier.AddMessage(name, Localizable.Messages.NestedPieChartMapTwoDataFields.Text, MessageType.Warning);
        }
        else
        {

            // Example: with three fields, inner 5 and outer 0, the inner index becomes 0 and
            // matches the outer, so the same-field warning below ends the check.
            if (innerDataIndex >= Layout.Fields.Count)
            {
                innerDataIndex = ((NestedPieProperties)PlotProperties).InnerDataIndex = 0;
                ((NestedPieProperties)PlotProperties).InnerGraphLabel = string.Empty;
            }

            if (outerDataIndex >= Layout.Fields.Count)
            {
                outerDataIndex = ((NestedPieProperties)PlotProperties).OuterDataIndex = 1;
                ((NestedPieProperties)PlotProperties).OuterGraphLabel = string.Empty;
            }


            if (innerDataIndex == outerDataIndex)
            {
                verifier.AddMessage(name, Localizable.Messages.VisualizationNestedPlotFieldsCannotBeSame.Text, MessageType.Warning);
                
                return;
            }

            // A local function lets both rings share one numeric check that warns with the field's
            // name.
            void ValidateType(int index)
            {
                var dataType = Layout.Fields[index].DataType;
                if (!dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.ByteArray))
                {
                    var fieldName = Layout.Fields[index].Name;
                    verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName), MessageType.Warning);
                }
            }
            
            ValidateType(innerDataIndex);
            ValidateType(outerDataIndex);
        }
    }
    
    public override void LayoutChanged()
    {
        var pieProperties = (NestedPieProperties)PlotProperties;

        (int innerDataIndex, string fieldName) GetNameAndIndex(int index, string fieldName, int defaultIndex)
        {
            // The ring label is treated as a field name. A non-empty label is resolved through
            // GetFieldNameAndIndex, which may move the index or fall back to the first field.
            if (!string.IsNullOrEmpty(fieldName))
            {
                return GetFieldNameAndIndex(fieldName);
            }

            if (index >= Layout.Fields.Count)
            {
                return (defaultIndex, string.Empty);
            }

            // An in-range index is kept together with the label as it was, null or empty.
            return (index, fieldName);
        }

        void ValidateInnerIndex(int defaultIndex)
        {
            var result = GetNameAndIndex(pieProperties.InnerDataIndex, pieProperties.InnerGraphLabel, defaultIndex);
            pieProperties.InnerDataIndex = result.innerDataIndex;
            pieProperties.InnerGraphLabel = result.fieldName;
        }
        
        void ValidateOuterIndex(int defaultIndex)
        {
            var result = GetNameAndIndex(pieProperties.OuterDataIndex, pieProperties.OuterGraphLabel, defaultIndex);
            pieProperties.OuterDataIndex = result.innerDataIndex;
            pieProperties.OuterGraphLabel = result.fieldName;
        }

        // The defaults mirror Verify: 0 for the inner ring and 1 for the outer.
        ValidateInnerIndex(0);
        ValidateOuterIndex(1);
    }
}
