/*
 * Fills two toolbars for the sync-map editor: one with the settings and data-mapping mode commands
 * bound to an entity config control, and one for the fields grid whose auto-map and clear-map
 * commands act on the given entity owner.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
	class DataModelSyncMapToolbarBuilder : ToolBarBuilderBase
	{
        public void BuildModeToolBar(ToolBar toolbar,SyncMapEntityConfigControl control)
        {
            AddLink(toolbar.CommandLinks, new DataModelSyncMapSettingsMode() {EntityConfigControl = control});
            AddLink(toolbar.CommandLinks, new DataModelSyncMapDataMappingMode() {EntityConfigControl = control});
        }

        public void BuildFieldsGridToolBar(ToolBar toolbar, ISyncEntityOwner mappingEntity)
        {
            // Unlike the two map commands below, the entity settings command is given no owner
            // here.
            AddLink(toolbar.CommandLinks, new DataModelCommandEntitySettings());
            AddLink(toolbar.CommandLinks, new DataModelSyncMapCommandAutoMapEntity() { SyncEntityOwner = mappingEntity });
            AddLink(toolbar.CommandLinks, new DataModelSyncMapCommandClearMapEntity() { SyncEntityOwner = mappingEntity });
        }

	}
}
