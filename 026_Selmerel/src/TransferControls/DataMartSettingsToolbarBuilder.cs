/*
 * Adds add, rename and remove data-mart commands to a toolbar, in that order. Each command gets
 * the same DataMartSettingsControl, so all three act on that control's data marts.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using QuaneniaSoftware.UIStudio.Bar;

namespace Selmerel.TransferControls
{
    internal class DataMartSettingsToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildToolbar(ToolBar toolbar, DataMartSettingsControl control)
        {
            AddLink(toolbar.CommandLinks, new DataMartAddCommand { DataMartSettings = control});
            AddLink(toolbar.CommandLinks, new DataMartRenameCommand { DataMartSettings = control });
            AddLink(toolbar.CommandLinks, new DataMartRemoveCommand { DataMartSettings = control});
        }
    }
}
