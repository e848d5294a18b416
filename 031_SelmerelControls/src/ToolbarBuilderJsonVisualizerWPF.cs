/*
 * Adds the six JSON commands to a toolbar, all bound to the same editor: Import, Export, Copy,
 * Verify, Minify and Beautify. It then attaches the IDE's bar manager. JsonEditorControlWPF clears
 * the links before calling Build, so repeated builds do not duplicate commands.
 */
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.Controls
{
    public class ToolbarBuilderJsonVisualizerWPF : ToolBarBuilderWPF, IToolBarSampleTextWPF
    {
        public void Build(ISelmerelToolBar toolBar, JsonEditorControlWPF control)
        {
            ISelmerelBarManager barManager = Selmerel.IDE.IdeManager.Instance.BarManager;
            
            AddLink(toolBar.CommandLinks, new JsonVisualizerCommandImport(control), true);
            // Export and Beautify are added with AddLink's default third argument, while the other
            // commands pass true.
            AddLink(toolBar.CommandLinks, new JsonVisualizerCommandExport(control));
            AddLink(toolBar.CommandLinks, new JsonVisualizerCommandCopy(control), true);
            AddLink(toolBar.CommandLinks, new JsonVisualizerCommandVerify(control), true);
            AddLink(toolBar.CommandLinks, new JsonVisualizerCommandMinify(control), true);
            AddLink(toolBar.CommandLinks, new JsonVisualizerCommandBeautify(control));
            toolBar.BarManager = barManager;
        }

    }
}
