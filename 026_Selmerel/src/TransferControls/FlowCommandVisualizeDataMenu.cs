/*
 * Preview command for data visualization, tied to the DataVisualization dockable window, and it
 * previews the selected node. It is visible when that window's control exists and the selected
 * action's item data supports visualization. In the popup it is enabled only when, in addition,
 * the command is enabled and that control is not already running a visualization.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.TransferControls;

public class FlowCommandVisualizeDataMenu : FlowCommandPreviewBase
{
    public FlowCommandVisualizeDataMenu()
    {
        Descriptor = Localizable.Commands.FlowCommandVisualizeData;
    }

    public override bool PopupEnabled
    {
        get
        {
            var visualizeControl = GetVisualizeControl();

            // While a visualization is running, the entry is disabled but not hidden, so a second
            // run cannot start on top of it.
            if (Enabled && visualizeControl != null && !visualizeControl.IsVisualizeRunning)
            {
                return SelectedAction?.ItemData is ISupportsVisualization;
            }

            return false;
        }
    }

    public override bool Visible
    {
        get
        {
           var visualizeControl = GetVisualizeControl();

            if(visualizeControl != null)
            {
                return SelectedAction?.ItemData is ISupportsVisualization;
            }

            return false;
        }
    }

    protected override DataPreviewType PreviewType => DataPreviewType.SelectedNode;

    private void RemoveOutgoingMapsIfAny(DataflowDocument document, string actionName)
    {
        var mapsToBeDeleted = new List<FlowDocumentItemMap>();
        foreach (FlowDocumentItemMap map in document.Maps)
        {
            var endPoint = map.Start.Split('.')[0];
            if (endPoint == actionName)
            {
                mapsToBeDeleted.Add(map);
            }
        }

        mapsToBeDeleted.ForEach(x => document.Maps.Remove(x));
    }

    /// <summary>
    /// This is a direct cast, so a missing window gives null, but a control of another type under
    /// this name throws.
    /// </summary>
    protected DataVisualizationControlWPF GetVisualizeControl()
    {
        return (DataVisualizationControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataVisualization");
    }
}
