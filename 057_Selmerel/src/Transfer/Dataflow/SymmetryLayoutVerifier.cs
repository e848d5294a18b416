/*
 * Checks a symmetry plot's single data field. An index past the layout's end is reset to 0 and
 * stored; then the field must be Integer or ByteArray, or a warning naming it is added.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class SymmetryLayoutVerifier : LayoutVerifierBase
{
    public SymmetryLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties) 
        : base(layout, plotProperties)
    {
    }
    
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        int dataIndex = ((SymmetryProperties)PlotProperties).DataIndex;
       
        if (dataIndex >= Layout.Fields.Count)
        {
            // The reset is written back to the properties and also used for the check. For
            // example, index 4 with three fields checks field 0.
            dataIndex = ((SymmetryProperties)PlotProperties).DataIndex = 0;
        }
        
        var dataType = Layout.Fields[dataIndex].DataType;
        if (!dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.ByteArray))
        {
            var fieldName = Layout.Fields[dataIndex].Name;
            verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName), MessageType.Warning);
        }
    }
}
