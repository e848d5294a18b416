/*
 * Refresh command for the data-prep visualization. No control is injected, so the command falls
 * back to the IDE window named DataPrepVisualization and runs two refresh script calls there, then
 * calls ModifyCommand.
 */
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class VisualizeCommandRefreshDataPrepWPF : VisualizeCommandToolboxBaseWPF
{
    public VisualizeCommandRefreshDataPrepWPF()
    {
        Name = "VisualizeCommandRefresh";
        Descriptor = Selmerel.Localization.Localizable.Commands.VisualizeCommandRefresh;
        MenuImage = ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Refresh16);
    }

    protected override string CommandText => "Refresh1(); Refresh2();";

    public override bool Enabled
    {
        get
        {
            var ctlDataviz = GetDataPrepVisualizeControlWPF();
            // Unlike the base class, the command is enabled only after that control reports
            // VisualizationExecuted, not merely when the control exists.
            return ctlDataviz != null && ctlDataviz.VisualizationExecuted;
        }
    }

    protected override void Perform()
    {
        var ctlDataviz = GetDataPrepVisualizeControlWPF();
        if (ctlDataviz != null)
        {
            ctlDataviz.RunScript(CommandText);
        }
        ModifyCommand();
    }
}
