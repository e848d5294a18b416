/*
 * Supplies the "AiFlow" popup category and the localized Workflow text to the base
 * DiagramToolbarBuilder. Both build methods delegate to the base BuildToolbar, and BuildAiFlowMenu
 * returns the base BuildMenu result.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;
public class AiFlowToolbarBuilder:DiagramToolbarBuilder
{
    /// <summary>
    /// These overrides replace the base builder's popup category and popup text.
    /// </summary>
    protected override string PopupCategory => "AiFlow";
    protected override string PopupText => Localizable.Strings.Workflow;
    /// <summary>
    /// Builds the AI flow toolbar on the given <see cref="UserInterface.Interfaces.BarControls.ISelmerelToolBar"/>
    /// </summary>
    /// <param name="toolBar">The Toolbar given</param>
    public void BuildAiFlowToolbar(UserInterface.Interfaces.BarControls.ISelmerelToolBar toolBar,
                                       DiagramViewBaseWPF view)
    {
        base.BuildToolbar(toolBar, view);
        // The discarded property reads only evaluate their getters; the result is not used.
        _ = toolBar.BarManager;
    }
    public override void BuildToolbar(UserInterface.Interfaces.BarControls.ISelmerelToolBar toolBar, DiagramViewBaseWPF view)
    {
        base.BuildToolbar(toolBar, view);
        _ = toolBar.BarManager;
        _ = toolBar.CommandLinks;
    }

    public ToolBarPopupButtonCommand BuildAiFlowMenu()
    {
        return BuildMenu();
    }
}
