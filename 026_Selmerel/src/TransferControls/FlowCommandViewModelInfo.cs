/*
 * Preview command for model information, tied to the ModelInfo dockable window, and it previews
 * the selected node. It is visible when that window's control exists and the selected action's
 * item data supports model info. In the popup it is enabled only when, in addition, the command
 * itself is enabled and no visualization is running in that control.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.TransferControls;

public class FlowCommandViewModelInfo : FlowCommandPreviewBase
{
    public FlowCommandViewModelInfo()
    {
        Descriptor = Localizable.Commands.FlowCommandViewModelInfo;
    }

    public override bool PopupEnabled
    {
        get
        {
            var modelInfoControl = GetModelInfoControl();

            // While a visualization is running, the entry is disabled but stays visible, because
            // Visible does not check IsVisualizeRunning.
            if (Enabled && modelInfoControl != null && !modelInfoControl.IsVisualizeRunning)
            {
                return SelectedAction?.ItemData is ISupportsModelInfo;
            }

            return false;
        }
    }

    public override bool Visible
    {
        get
        {
            var modelInfoControl = GetModelInfoControl();

            if (modelInfoControl != null)
            {
                return SelectedAction?.ItemData is ISupportsModelInfo;
            }

            return false;
        }
    }

    protected override DataPreviewType PreviewType => DataPreviewType.SelectedNode;

    /// <summary>
    /// This is a direct cast, so a control of another type under this name throws instead of giving
    /// null.
    /// </summary>
    protected DataVisualizationControlWPF GetModelInfoControl()
    {
        return (DataVisualizationControlWPF) IdeManager.Instance.GetDockableWindowInnerControl("ModelInfo");
    }
}
