/*
 * Builds the context menu for an entity. Each call stores a new command list in the inherited
 * _Commands field, replacing the old one. The list holds entity settings, verify, generate,
 * auto-map and clear-map commands, all bound to the same sync setting, with null entries splitting
 * them into groups.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class LoadSettingsPopupMenuBuilder : DatamodelPopupMenuBuilderBase
    {
        public PopupMenuBase GetEntityPopupMenu(DataModelSyncSetting sync)
        {
            _Commands = new List<ICommand>
                {
                    null,
                    new DataModelCommandEntitySettings () {Sync  = sync},
                    null,
                    new DataModelCommandVerify() { Sync  = sync },
                    new DataModelCommandGenerateSelected() { Sync  = sync },
                    null,
                    new DataModelCommandAutoMapSelectedEntities{ Sync  = sync },
                    new DataModelCommandClearSelectedMaps { Sync  = sync },
                };
            return BuildPopupMenu(_Commands);
        }
    }
}
