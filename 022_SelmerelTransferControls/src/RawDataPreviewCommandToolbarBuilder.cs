/*
 * Fills a raw data preview toolbar with four command links from the IDE bar manager, in the order
 * stop, copy, save and curl copy, then attaches that same bar manager to the toolbar.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferControls;

public class RawDataPreviewCommandToolbarBuilder : ToolBarBuilderBase
{
    public void BuildToolbar(ISelmerelToolBar toolBar)
    {
        var barManager = IdeManager.BarManager;

        AddLink(toolBar.CommandLinks, typeof(PreviewRawDataCommandStop), true, barManager);
        AddLink(toolBar.CommandLinks, typeof(PreviewRawDataCommandCopy), true, barManager);
        AddLink(toolBar.CommandLinks, typeof(PreviewRawDataCommandSave), false, barManager);
        AddLink(toolBar.CommandLinks, typeof(CurlCommandCopy), true, barManager);

        toolBar.BarManager = barManager;
    }
}
