/*
 * Stop command that is enabled only while the control from GetVisualizeControl is running a
 * visualization; performing it asks that control to stop.
 */
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class VisualizeCommandStopWPF : PreviewCommandBase
{
    public VisualizeCommandStopWPF()
    {
        Name = "VisualizeCommandStop";
        Descriptor = Selmerel.Localization.Localizable.Commands.VisualizeCommandStop;
        MenuImage = ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Stop16);
    }

    public override bool Enabled
    {
        get
        {
            var dataVisualizationControl = (DataVisualizationControlBaseWPF)GetVisualizeControl();
            return dataVisualizationControl != null && dataVisualizationControl.IsVisualizeRunning;
        }
    }

    protected override void Perform()
    {
        var dataVisualizationControl =
            (DataVisualizationControlBaseWPF)GetVisualizeControl();

        // Stop only sets the engine's flag, so the run ends whenever the engine notices it.
        dataVisualizationControl?.Stop();
    }
}
