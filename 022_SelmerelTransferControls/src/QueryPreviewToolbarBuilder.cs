using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
    public class QueryPreviewToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildPreviewToolbar(ToolBar toolBar)
        {
            // Each toolbar gets its own BarManager, which the refresh and copy links are
            // registered with before it is attached.
            BarManager barManager = new BarManager();

            AddLink(toolBar.CommandLinks, typeof(QueryPreviewCommandRefresh), barManager);
            AddLink(toolBar.CommandLinks, typeof(QueryPreviewCommandCopy), barManager);

            toolBar.BarManager = barManager;
        }
    }
}
