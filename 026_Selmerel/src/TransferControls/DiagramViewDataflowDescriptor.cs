/*
 * Produces a plain-text description of the current dataflow diagram selection for the diagram
 * document descriptor interface. It is built on the view's flow document and keeps the view so
 * that it can read the selection.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Linq;
using System.Text;
using Selmerel.TransferFlowUI;


namespace Selmerel.TransferControls;

public class DiagramViewDataflowDescriptor : DataflowDescriptor, IDiagramDocumentDescriptor
{
	private readonly DiagramViewFlowBaseWpf _diagramViewFlowBaseWpf;

	public DiagramViewDataflowDescriptor(DiagramViewDataflowWpf diagramViewDataflowBaseWpf)
		: base((DataflowDocument?)diagramViewDataflowBaseWpf.FlowDocument)
	{
		_diagramViewFlowBaseWpf = diagramViewDataflowBaseWpf;
	}

    public string? GetCurrentSelection ()
    {
        var builder = new StringBuilder ();
        // The selection is copied once, so the node pass and the link pass both see the same
        // objects.
        var currentObjects = _diagramViewFlowBaseWpf.Selection.GetObjects().ToArray();
        // printHeader stays true until the first match, so each header is written once, and a 'No
        // ...' line is written when a section has no match.
        var printHeader = true;

        foreach (var node in currentObjects.OfType<BaseNodeControl>())
        {
            if (printHeader)
            {
                builder.AppendLine("Selected Actions:");
                printHeader = false;
            }

            // Each node appends its own description; a node without an item or item data adds
            // nothing but still suppresses the 'No Actions Selected' line.
            node.Item?.ItemData?.AppendDescriptor (builder);
        }

        if (printHeader)
            builder.AppendLine ("No Actions Selected");

        printHeader = true;
        foreach (var link in currentObjects.OfType<BaseLinkControl>())
        {
            if (printHeader)
            {
                builder.AppendLine ("Selected Maps:");
                printHeader = false;
            }

            // Each selected link adds one line with the start and end of its map.
            builder.AppendLine($"From: {link.Data.Map.Start} To: {link.Data.Map.End}");
        }

        if (printHeader)
            builder.AppendLine ("No Maps Selected");

        return builder.ToString();
    }
}
