/*
 * Adds the four XML commands to a toolbar: Import, Export, Copy and Verify. It then attaches the
 * IDE's bar manager. There are no Minify or Beautify commands here, so the JSON-only reformatting
 * is never offered for XML text.
 */
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.Controls
{
    public class ToolbarBuilderXmlVisualizerWPF : ToolBarBuilderWPF, IToolBarSampleTextWPF
    {
        public void Build(ISelmerelToolBar toolBar, JsonEditorControlWPF control)
        {
            ISelmerelBarManager barManager = Selmerel.IDE.IdeManager.Instance.BarManager;

            AddLink(toolBar.CommandLinks, new XmlVisualizerCommandImport(control), true);
            AddLink(toolBar.CommandLinks, new XmlVisualizerCommandExport(control));
            AddLink(toolBar.CommandLinks, new XmlVisualizerCommandCopy(control), true);
            // Verify is added with AddLink's default third argument here, while the JSON toolbar
            // passes true for its Verify command.
            AddLink(toolBar.CommandLinks, new XmlVisualizerCommandVerify(control));
            
            toolBar.BarManager = barManager;
        }
    }
}
