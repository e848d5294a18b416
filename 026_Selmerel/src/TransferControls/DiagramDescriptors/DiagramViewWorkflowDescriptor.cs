/*
 * Builds a plain-text summary of what is selected in a workflow diagram view. The constructor
 * passes the view's flow document, cast to WorkflowDocument, to the WorkflowDescriptor base. It
 * also keeps the view itself so GetCurrentSelection can read the live selection each time it is
 * called.
 */
using System.Text;
using System.Text.Json;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.DiagramDescriptors;

public class DiagramViewWorkflowDescriptor : WorkflowDescriptor, IDiagramDocumentDescriptor
{
	private readonly DiagramViewFlowBaseWpf _diagramViewFlowBaseWpf;

	public DiagramViewWorkflowDescriptor(DiagramViewWorkflowWpf diagramViewWorkflowWpf) :
		base((WorkflowDocument)diagramViewWorkflowWpf.FlowDocument)
	{
		_diagramViewFlowBaseWpf = diagramViewWorkflowWpf;
	}

	public string GetCurrentSelection()
	{
		var sb                = new StringBuilder();
		// The selection is copied into an array once, so both filtered passes below read the same
		// snapshot.
		var selection         = _diagramViewFlowBaseWpf.Selection.GetObjects().ToArray();
		var shouldIncludeText = true;

		// Nodes come first. The header is written before the first node. A node whose item data is
		// null still suppresses "No Actions Selected" but adds no descriptor text.
		foreach (var baseNodeControl in selection.OfType<BaseNodeControl>())
		{
			if (shouldIncludeText)
			{
				sb.AppendLine("Selected Actions:");
				shouldIncludeText = false;
			}
			
			var flowItem = baseNodeControl.Item?.ItemData;
			if (flowItem == null) continue;

			flowItem.AppendDescriptor(sb);
		}

		if (shouldIncludeText)
		{
			sb.AppendLine("No Actions Selected");
		}

		// The flag is reset so the maps section gets its own header or empty line. For example,
		// one node and no links gives "Selected Actions:", that node's descriptor, then "No Maps
		// Selected".
		shouldIncludeText = true;

		foreach (var baseLinkControl in selection.OfType<BaseLinkControl>())
		{
			if(shouldIncludeText)
			{
				sb.AppendLine("Selected Maps:");
				shouldIncludeText = false;
			}

			sb.AppendLine($"From: {baseLinkControl.Data.Map.Start} To: {baseLinkControl.Data.Map.End}");
			
		}

		if (shouldIncludeText)
		{
			sb.AppendLine("No Maps Selected");
		}

		return sb.ToString();
	}
}
