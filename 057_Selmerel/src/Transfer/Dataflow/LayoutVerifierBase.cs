/*
 * Base for the per-chart verifiers, holding the record layout and the plot properties. Verify and
 * LayoutChanged do nothing unless overridden, and GetFieldNameAndIndex maps a stored field name
 * back to a position.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class LayoutVerifierBase
{
    public LayoutVerifierBase(RecordLayout layout, PlotPropertiesBase plotProperties)
    {
        Layout = layout;
        PlotProperties = plotProperties;
    }

    public RecordLayout Layout { get; set; }
    protected PlotPropertiesBase PlotProperties;

    public virtual void Verify(string name, FlowDocumentVerifier verifier) { }

    public virtual void LayoutChanged() { }
    
    protected (int index, string name) GetFieldNameAndIndex(string currentField)
    {
        int index = Layout.Fields.IndexOf(currentField);

        if (index != -1)
        {
            return (index, Layout.Fields[index].Name);
        }

        // A name that is not found falls back to index 0, with an empty name when the layout has
        // no fields.
        if (Layout.Fields.Count < 1)
        {
            return (0, string.Empty);
        }

        return (0, Layout.Fields[0].Name);
    }
}
