/*
 * Toolbar and menu command that auto-fits the diagram, and does nothing when the current view
 * lacks ISupportsAutoFitAll.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.IDE;

namespace Selmerel.WindowsControls;

public class DiagramCommandAutoFitAll : DiagramCommandBase
{
    public DiagramCommandAutoFitAll()
    {
        Descriptor = Commands.FlowCommandDiagramAutoFitAll;
        ToolbarImage = MenuImage = IconManager.GetImage(Images.Autosize16);
    }

    protected override void Perform()
    {
        (DiagramView as ISupportsAutoFitAll)?.AutoFitAll();
    }
}
