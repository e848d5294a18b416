/*
 * Checks a radar chart layout. The category field is moved to index 0 when out of range and should
 * be a string; the remaining fields should be numeric.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class RadarLayoutVerifier : LayoutVerifierBase
{
    public RadarLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties) 
        : base(layout, plotProperties)
    {
    }
    
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        int categoryIndex = ((RadarProperties)PlotProperties).CategoryIndex;

        if (categoryIndex >= Layout.Fields.Count)
        {
            categoryIndex = ((RadarProperties)PlotProperties).CategoryIndex = 0;
        }
        
        var dataType = Layout.Fields[categoryIndex].DataType;
        // A non-string category gets the numeric-data warning, the reverse of the check applied to
        // the other fields.
        if (!dataType.Equals(DataType.String))
        {
            var fieldName = Layout.Fields[categoryIndex].Name;
            verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNumericData.Text, fieldName), MessageType.Warning);
        }
        
        for (var i = 0; i < Layout.Fields.Count; i++)
        {
            if (i == categoryIndex)
            {
                continue;
            }
            
            dataType = Layout.Fields[i].DataType;
            if (!dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.ByteArray))
            {
                var fieldName = Layout.Fields[i].Name;
                verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName), MessageType.Warning);
                
                // Only the first non-numeric field is reported. For example, fields String,
                // Integer, String, String with category 0 give one warning, for field 2.
                break;
            }
        }
    }
}
