/*
 * Fills a toolbar with copy and verify commands bound to one URL-encoded editor, then attaches the
 * IDE's bar manager to that toolbar.
 */
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.Controls
{
    public class ToolbarBuilderEncodedUrlVisualizerWPF : ToolBarBuilderWPF
    {
        public void BuildEncodedUrlVisualizerToolbar(ISelmerelToolBar toolBar, EncodedUrlEditorControlWPF control)
        {
            ISelmerelBarManager barManager = Selmerel.IDE.IdeManager.Instance.BarManager;
            
            // Both commands share the same control, so they act on that one editor's text.
            AddLink(toolBar.CommandLinks, new EncodedUrlVisualizerCommandCopy(control), true);
            AddLink(toolBar.CommandLinks, new EncodedUrlVisualizerCommandVerify(control), true);
            
            toolBar.BarManager = barManager;
        }

    }
}
