/*
 * Checks a plot whose one field is an X axis. An X index past the end of the layout's fields is
 * reset to 0 with an empty field name, and every other field is expected to be numeric. The line
 * and stacked bar verifiers reuse this check unchanged.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class AxisFieldLayoutVerifier : LayoutVerifierBase
{
    public AxisFieldLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties)
        : base(layout, plotProperties)
    {
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        int xAxisIndex = ((ISupportsAxisField)PlotProperties).XAxisIndex;
        if (xAxisIndex >= Layout.Fields.Count)
        {
            ((ISupportsAxisField)PlotProperties).XAxisIndex = 0;
            ((ISupportsAxisField)PlotProperties).XAxisFieldName = string.Empty;
        }

        for (var i = 0; i < Layout.Fields.Count; i++)
        {
            if(i == xAxisIndex)
                continue;
            
            var dataType = Layout.Fields[i].DataType;
            // Integer and ByteArray count as numeric, and any other type adds one warning naming
            // the field. For example, with the X axis at 0 and fields 1 and 2 both strings, two
            // warnings are added.
            if (!dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.ByteArray))
            {
                var fieldName = Layout.Fields[i].Name;
                verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName), MessageType.Warning);
            }
        }
    }
}
