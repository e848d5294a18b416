/*
 * Refresh command bound at construction to one visualization control. The inherited Perform runs
 * the Refresh(); script on that control, and the command stays enabled while the control is set.
 */
using Selmerel.TransferControls.Data_Visualize;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class VisualizeCommandRefreshWPF : VisualizeCommandToolboxBaseWPF
{
    public VisualizeCommandRefreshWPF(VisualizationControlBaseWPF dataVisualizationControl) : base(dataVisualizationControl)
    {
        Name = "VisualizeCommandRefresh";
        Descriptor = Selmerel.Localization.Localizable.Commands.VisualizeCommandRefresh;
        MenuImage = ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Refresh16);
    }

    protected override string CommandText => "Refresh();";
}
