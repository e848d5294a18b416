using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferControls
{
    public class QueryPreviewToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildPreviewToolbar(ISelmerelToolBar toolBar)
        {
            // The refresh and copy links are registered with the IDE's bar manager, which is then
            // attached to the toolbar.
            var barManager = IdeManager.BarManager;

            AddLink(toolBar.CommandLinks, typeof(QueryPreviewCommandRefresh), barManager);
            AddLink(toolBar.CommandLinks, typeof(QueryPreviewCommandCopy), barManager);

            toolBar.BarManager = barManager;
        }
    }
}
