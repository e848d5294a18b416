/*
 * Builds the right-click command lists for data model diagrams: one builder for entities (tables)
 * and one for the elements inside a table. Each public entry point resets the inherited _Commands
 * list, stores the selection in fields, and either returns the empty list or runs a fixed chain of
 * Add* steps that append commands in menu order. Every step reads the shared _Action/_Actions
 * fields and the inherited Document, and appends only when its own conditions hold. The
 * Get*PopupMenu methods pass the finished list to the inherited BuildPopupMenu.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using static Selmerel.WindowsControls.ToastNotification;
using System.Linq;
using System;
using Selmerel.IDE;
using System.Collections.Generic;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Fills the entity context menu. A step can only see the selection after one of the
    /// GetEntityPopupCommands overloads has set _Action and _Actions, so the Add* methods rely on
    /// being called through those overloads.
    /// </summary>
    internal class DataModelGeneralEntityPopupMenuBuilderBase : DatamodelPopupMenuBuilderBase
    {
        #region Fields

        /// <summary>
        /// The item whose type decides most menu entries: the single action passed in, or the first
        /// element of the array.
        /// </summary>
        protected FlowDocumentItemAction _Action;
        /// <summary>
        /// The whole selection, or null when the single-action overload was used; steps that need
        /// it return early on null.
        /// </summary>
        protected FlowDocumentItemAction[] _Actions;

        #endregion Fields

        #region Methods - Public

        public PopupMenuBase GetEntityPopupMenu(FlowDocumentItemAction action)
        {
            // Wraps the single action in a one-element array, so this path goes through the array
            // overload and _Actions is never null here.
            return GetEntityPopupMenu([action]);
        }

        public PopupMenuBase GetEntityPopupMenu(FlowDocumentItemAction[] actions)
        {
            return BuildPopupMenu(GetEntityPopupCommands(actions));
        }

        /// <summary>
        /// This overload sets _Action and clears _Actions to null, so methods that require
        /// _Actions skip their commands.
        /// </summary>
        public List<ICommand> GetEntityPopupCommands(FlowDocumentItemAction action)
        {
            _Commands = [];
            _Action = action;
            _Actions = null;
            if (_Action == null)
            {
                return _Commands;
            }

            AddEntityPopupCommands();

            return _Commands;
        }

        public List<ICommand> GetEntityPopupCommands(FlowDocumentItemAction[] actions)
        {
            _Commands = [];
            _Actions = actions;
            // Both a null and an empty array give an empty list without running any Add* step.
            if (_Actions == null || actions.Length == 0)
            {
                return _Commands;
            }

            // Only the first selected item drives the type-based checks; other items are consulted
            // only where a step enumerates _Actions.
            _Action = _Actions[0];

            AddEntityPopupCommands();

            return _Commands;
        }

        #endregion Methods - Public

        #region Methods - Private

        private void AddEntityPopupCommands()
        {
            // The call order below is the order of the entries in the finished menu, so moving a
            // call moves its commands.
            AddTopMenu();

            AddActionPropertiesCommands();
            AddEntitySelfReferential();
            AddEntityElementMenu();
            AddEntityTypesMenu();
            AddResizeMenu();
            AddExtractFieldsMenu();
            AddRawVaultCreatorSpecificCommands();
            AddBusinessVaultSpecificCommands();
            AddCreateBridgeMenu();
            AddClearMenu();
            AddViewCommands();
            AddEntityAnalyze();
            AddEntityForwardEngineerMenu();
            AddDateAndTimeDimensionSpecificCommands();
            AddDatabaseCommands();
            AddEditCommands();
        }

        private void AddRawVaultCreatorSpecificCommands()
        {
            // Multi-select only: one selected item, or a null _Actions, offers neither link
            // command.
            if (_Actions == null || _Actions.Length <= 1) return;

            var dataEntityTables = _Actions
                .Select(action => action.ItemData)
                .OfType<DataModelItemDataEntityTable>()
                .ToArray();

            // Every selected item must be an entity table; if OfType dropped any, the counts
            // differ and nothing is added.
            if (dataEntityTables.Length != _Actions.Length) return;

            // Example: two hubs selected gives both commands; three hubs gives only the link
            // command; a hub and a satellite give only the transactional link conversion.
            if (dataEntityTables.All(itemData => itemData.EntityType == DataModelEntityType.DvHub))
                _Commands.Add(new DataModel2CommandCreateLinkFromHubs());

            if (dataEntityTables.Length == 2)
                _Commands.Add(new DataModel2CommandConvertToTransactionalLink());
        }

        /// <summary>
        /// Empty here; a subclass override can put its own commands at the very top.
        /// </summary>
        protected virtual void AddTopMenu() { }

        /// <summary>
        /// Returns the entity type shared by all items, or Unknown when they differ. Each ItemData
        /// is cast directly, so a non-table item throws InvalidCastException. An empty array
        /// returns Unknown. Because Unknown is also the starting value, an Unknown item never
        /// causes a mismatch: [DvHub, DvHub] gives DvHub, [DvHub, DvLink] gives Unknown, [Unknown,
        /// DvHub] gives DvHub.
        /// </summary>
        private DataModelEntityType GetEntityType(FlowDocumentItemAction[] actions)
        {
            var result = DataModelEntityType.Unknown;
            foreach (var tableData in actions.Select(action => ((DataModelItemDataEntityTable)action.ItemData)))
            {
                if (result != DataModelEntityType.Unknown && result != tableData.EntityType)
                {
                    return DataModelEntityType.Unknown;
                }

                result = tableData.EntityType;
            }

            return result;
        }

        protected virtual void AddViewCommands()
        {
            // Null entries mark a boundary between command groups; the same pattern appears at the
            // head of several steps below.
            _Commands.Add(null);

            var addToViewMenu = new DataModel2AddToView();
            addToViewMenu.SubCommands.Add(new DataModel2AddView());

            _Commands.Add(addToViewMenu);

            // A direct cast: a Document that is not a FlowDocument throws here, while a null
            // Document falls through to the ?. check.
            var flowDocument = (FlowDocument)Document;
            if (flowDocument?.Views != null)
            {
                foreach (FlowDiagramView view in flowDocument.Views)
                {
                    // The view named "Main" gets no "add to" entry; every other view gets one,
                    // after the "new view" entry.
                    if (view.Name != "Main") addToViewMenu.SubCommands.Add(new DataModel2AddToView(view.Name));
                }
            }

            _Commands.Add(new DataModel2RemoveFromView());
        }

        private void AddExtractFieldsMenu()
        {
            if (!(Document is DataModelDocument))
                return;

            if (_Action == null || _Actions == null)
                return;

            // Any date/time dimension anywhere in the selection suppresses the command, even if
            // the first item is an ordinary table.
            if (_Actions.Any(action => action.ItemData is IDateTimeDimension))
                return;

            if (!_Action.IsEntity)
                return;

            var entityTable = _Action.ItemData as DataModelItemDataEntityTable;
            if (entityTable == null)
                return;

            // Satellites are offered a split; every other entity table is offered extraction into
            // a new entity.
            if (entityTable.EntityType == DataModelEntityType.DvSatellite)
                _Commands.Add(new DataModel2CommandSplitSatellite());
            else
                _Commands.Add(new DataModel2CommandExtractNewEntity());
        }

        private void AddCreateBridgeMenu()
        {
            if (Document is DataModelDocument && _Action != null && _Actions != null)
            {
                if (!_Actions.Any(action => action.ItemData is IDateTimeDimension))
                {
                    if (!_Action.IsEntity)
                        return;

                    var entityTable = _Action.ItemData as DataModelItemDataEntityTable;
                    if (entityTable == null)
                        return;

                    // The data-vault or plain bridge command is built before the Bridge check
                    // below; for a Bridge table it is built but not used.
                    var bridgeCommand = DataModelItemDataEntityTable.GetDataVaultEntityTypes()
                        .Contains(entityTable.EntityType)
                            ? GetDataVaultBridgeCommand()
                            : GetBridgeCommand();

                    // A table that already is a bridge is offered a refresh instead of creation.
                    _Commands.Add(entityTable.EntityType == DataModelEntityType.Bridge ? new DataModel2CommandRefreshBridgeTable() : bridgeCommand);
                }
            }
            // Ends the method before the local functions declared below, which only build command
            // objects.
            return;

            // The plain bridge command carries two sub-entries, multi-valued attribute and
            // multi-valued dimension.
            DataModel2CommandBase GetBridgeCommand() => new DataModel2CommandCreateBridge()
            {
                SubCommands =
                {
                    new DataModel2CommandBridgeMultiValuedAttribute(),
                    new DataModel2CommandBridgeMultiValuedDimension(),
                }
            };

            DataModel2CommandBase GetDataVaultBridgeCommand() => new DataModel2CommandCreateDataVaultBridge();
        }

        private void AddBusinessVaultSpecificCommands()
        {
            // Requires _Actions, so the single-action overload never shows these commands.
            if (!(Document is DataModelDocument) || _Action == null || _Actions == null)
                return;

            if (!_Action.IsEntity)
                return;

            var entityTable = _Action.ItemData as DataModelItemDataEntityTable;
            if (entityTable == null)
                return;

            var entityType = entityTable.EntityType;
            // Only the first item's type is checked. Point-in-time tables get a refresh plus a
            // status-tracking satellite; status-tracking satellites get a refresh; hubs and links
            // get all three creation commands; any other type adds nothing.
            switch (entityType)
            {
                case DataModelEntityType.PointInTime:
                    _Commands.Add(new DataModel2CommandRefreshPointInTimeTable());
                    _Commands.Add(new DataModel2CommandCreateStatusTrackingSatellite());
                    break;
                case DataModelEntityType.StatusTrackingSatellite:
                    _Commands.Add(new DataModel2CommandRefreshStatusTrackingSatellite());
                    break;
                case DataModelEntityType.DvHub:
                case DataModelEntityType.DvLink:
                    _Commands.Add(new DataModel2CommandCreatePointInTimeTable());
                    _Commands.Add(new DataModel2CommandCreateStatusTrackingSatellite());
                    _Commands.Add(new DataModel2CommandCreateEffectivitySatellite());
                    break;
            }
        }

        private void AddEntityTypesMenu()
        {
            if (Document is DataModelDocument && _Action != null && _Actions != null)
            {
                if (!_Actions.Any(action => action.ItemData is IDateTimeDimension))
                {
                    if (!_Action.IsEntity)
                        return;

                    // The parent menu is added even if the document allows none of the six types
                    // and it ends up with no sub-entries.
                    var entityTypesMenu = new DataModel2CommandEntityType();
                    AddEntityTypeCommand(entityTypesMenu, new DataModel2CommandModelTypeGeneral { Action = _Action, Actions = _Actions });
                    AddEntityTypeCommand(entityTypesMenu, new DataModel2CommandModelTypeFact { Action = _Action, Actions = _Actions });
                    AddEntityTypeCommand(entityTypesMenu, new DataModel2CommandModelTypeDimension { Action = _Action, Actions = _Actions });
                    AddEntityTypeCommand(entityTypesMenu, new DataModel2CommandModelTypeDvHub { Action = _Action, Actions = _Actions });
                    AddEntityTypeCommand(entityTypesMenu, new DataModel2CommandModelTypeDvLink { Action = _Action, Actions = _Actions });
                    AddEntityTypeCommand(entityTypesMenu, new DataModel2CommandModelTypeDvSatellite { Action = _Action, Actions = _Actions });
                    _Commands.Add(entityTypesMenu);
                }
            }
        }

        private void AddResizeMenu()
        {
            // The ?. and == true form lets a null _Action skip the menu instead of throwing.
            if (Document is DataModelDocument && _Action?.IsEntity == true)
            {
                var sizeMenu = new FlowCommandAutoExpandMenu();
                sizeMenu.SubCommands.Add(new FlowCommandAutoExpandElement());
                sizeMenu.SubCommands.Add(new FlowCommandAutoExpandNodeScreen());
                _Commands.Add(sizeMenu);
            }
        }

        private void AddClearMenu()
        {
            if (Document is DataModelDocument && _Action?.IsEntity == true)
            {
                // The clear menu and both sub-entries all receive the same action and selection.
                var clearMenu = new DataModel2CommandClear { Action = _Action, Actions = _Actions };
                clearMenu.SubCommands.Add(new DataModel2CommandClearIdentity { Action = _Action, Actions = _Actions });
                clearMenu.SubCommands.Add(new DataModel2CommandClearDefaultValue { Action = _Action, Actions = _Actions });
                _Commands.Add(clearMenu);
            }
        }

        private void AddEntityTypeCommand(DataModel2CommandBase parent, DataModel2CommandModelEntityTypeBase command)
        {
            // If Document is not a DataModelDocument, the ?. yields null, which is not true, so
            // the command is skipped.
            if ((Document as DataModelDocument)?.IsEntityTypeAllowed(command.EntityType) != true)
                return;

            parent.SubCommands.Add(command);
        }

        private void AddEntityForwardEngineerMenu()
        {
            if (Document is DataModelDocument == false)
                return;

            if (_Action?.IsEntity != true)
                return;

            // Script generation and diff are both offered for any entity in a data model document.
            _Commands.Add(new DwCommandDataModelGenerateCreateScript());
            _Commands.Add(new DwCommandDataModelGenerateDiff());
        }


        private void AddDateAndTimeDimensionSpecificCommands()
        {
            if (Document is not DataModelDocument)
                return;

            if (_Action?.IsEntity != true)
                return;
            // The date table generator is offered only when one item is selected; with the
            // single-action overload _Actions is null and counts as one item.
            if (_Action.ItemData is DataModelItemDataDateDimension or
                DataModelItemDataDateWeekDimension or
                DataModelItemDataDateMonthDimension or
                DataModelItemDataDateQuarterDimension or
                DataModelItemDataDateYearDimension)
            {
                if (_Actions == null || _Actions.Length == 1)
                {
                    _Commands.Add(new DwCommandDimGenerateDateDimTable());
                }
            }


            // Unlike the date generator, the time table generator is offered whatever the
            // selection size.
            if (_Action.ItemData is DataModelItemDataTimeDimension)
            {
                _Commands.Add(new DwCommandDimGenerateTimeDimTable());
            }
        }


        private void AddEntityAnalyze()
        {
            // _Action.IsEntity is read without a null check; the && means it is only read when the
            // document is a DataModelDocument.
            if (Document is DataModelDocument && _Action.IsEntity)
            {
                _Commands.Add(null);
                _Commands.Add(new DwCommandCreateRecommendedIndexes { Action = _Action, Actions = _Actions });
            }
        }

        /// <summary>
        /// Not called in this class; a subclass can call it to append a cache menu that receives
        /// the whole selection.
        /// </summary>
        protected void AddVirtualEntityCacheMenu()
        {
            var parentMenu = new DwCommandVirtualModelCache();

            parentMenu.SubCommands.Add(new DwCommandGenerateCreateCacheTableScript { Action = _Action, Actions = _Actions });
            parentMenu.SubCommands.Add(new DwCommandGenerateCreateAllCacheTablesScript() { Action = _Action, Actions = _Actions });
            parentMenu.SubCommands.Add(new DwCommandRepopulateEntityCacheTable { Action = _Action, Actions = _Actions });
            parentMenu.SubCommands.Add(new DwCommandRepopulateDatabaseCacheTable { Action = _Action, Actions = _Actions });

            _Commands.Add(parentMenu);
        }

        protected void AddVirtualEntityForwardEngineerMenu()
        {
            var parentMenu = new DwCommandVirtualModelForwardEngineer();

            // Each sub-entry gets a one-element Actions array holding only _Action, so the rest of
            // the selection is not passed on.
            parentMenu.SubCommands.Add(new DwCommandCreateCacheTable { Actions = new[] { _Action } });
            parentMenu.SubCommands.Add(new DwCommandRepopulateEntityCacheTable { Actions = new[] { _Action } });
            parentMenu.SubCommands.Add(new DwCommandRepopulateDatabaseCacheTable { Actions = new[] { _Action } });

            _Commands.Add(parentMenu);
        }

        private void AddEntityElementMenu()
        {
            if (Document is not DataModelDocument) return;
            // Only an item explicitly marked as a non-entity stops here; the property pattern does
            // not match a null _Action.
            if (_Action is { IsEntity: false }) return;

            IFlowItemData itemData = _Action.ItemData;
            var entity = itemData as DataModelItemDataEntityTable;

            // The local functions capture itemData, entity and the fields, so they must run after
            // entity is known to be non-null.
            void AddDataWarehouseEntityElementCommands()
            {
                _Commands.Add(new DataModel2CommandAddSurrogateKey() { Action = _Action, Actions = _Actions });
                _Commands.Add(new DataModel2CommandAddRowIdentifier() { Action = _Action, Actions = _Actions });
                _Commands.Add(new DataModel2CommandCreateCDCAuditField() { Action = _Action, Actions = _Actions });

                // The aggregate-table command depends on a check against the item, and the refresh
                // only on the item being an aggregate wizard.
                if (DataModel2CommandAddAggregateTable.IsAllowedForItem(_Action.ItemData))
                    _Commands.Add(new DataModel2CommandAddAggregateTable() { Action = _Action, Actions = _Actions });

                if (itemData is DataModelItemAggregateWizard)
                    _Commands.Add(new DataModel2CommandRefreshAggregate() { Action = _Action, Actions = _Actions });
            }

            void AddDataVaultEntityElementCommands()
            {
                // Satellites get a satellite hash key; other raw vault types get a primary hash
                // key.
                if (entity.EntityType == DataModelEntityType.DvSatellite)
                    _Commands.Add(new DataModel2CommandAddSatelliteHashKey() { Action = _Action, Actions = _Actions });
                else
                    _Commands.Add(new DataModel2CommandAddPrimaryHashKey() { Action = _Action, Actions = _Actions });

                _Commands.Add(new DataModel2CommandAddLoadDateKey() { Action = _Action, Actions = _Actions });
                _Commands.Add(new DataModel2CommandAddLoadDataSourceKey() { Action = _Action, Actions = _Actions });
            }

            // Items that are not entity tables get no separator and none of the element commands.
            if (entity == null) return;

            _Commands.Add(null);

            // Raw vault types get hash, load-date and load-source keys; every other type gets the
            // data warehouse keys and audit field.
            if (DataModelItemDataEntityTable.GetRawVaultEntityTypes().Contains(entity.EntityType))
                AddDataVaultEntityElementCommands();
            else
                AddDataWarehouseEntityElementCommands();

            // These three editing commands follow either group, for every entity table.
            _Commands.Add(new DataModel2EditElements { Action = _Action, Actions = _Actions });
            _Commands.Add(new DataModel2CommandChangeSchema { Action = _Action, Actions = _Actions });
            _Commands.Add(new DataModel2CommandChangeFieldProperties { Action = _Action, Actions = _Actions });
        }

        private void AddEntitySelfReferential()
        {
            // Unlike the neighbouring steps, this adds the self-referencing command without
            // checking IsEntity.
            if (Document is DataModelDocument)
            {
                _Commands.Add(null);
                _Commands.Add(new DataModel2CommandSelfReferencing { Action = _Action, Actions = _Actions });
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the properties and rename entries; this default adds
        /// them for any document type.
        /// </summary>
        protected virtual void AddActionPropertiesCommands()
        {
            _Commands.Add(null);
            _Commands.Add(new FlowCommandActionProperties());
            _Commands.Add(new DataModel2EntityRename());
        }

        /// <summary>
        /// Empty hook for subclass database commands, placed just before the edit group.
        /// </summary>
        protected virtual void AddDatabaseCommands() { }

        /// <summary>
        /// The default only closes the menu with a trailing null entry; overrides can add edit
        /// commands.
        /// </summary>
        protected virtual void AddEditCommands()
        {
            _Commands.Add(null);
        }

        #endregion Methods - Private
    }

    /// <summary>
    /// Builds the menu for elements selected inside one table; the table and element list are
    /// stored so the commands can act on them.
    /// </summary>
    internal class DataModelGeneralElementPopupMenuBuilderBase : DatamodelPopupMenuBuilderBase
    {
        #region Fields

        /// <summary>
        /// The selected elements as passed in; the list is handed to the command, not copied.
        /// </summary>
        protected List<IMetaElementWithKey> _Elements;
        protected IFlowItemData _Table;

        #endregion Fields

        #region Methods - Public

        public PopupMenuBase GetElementPopupMenu(IFlowItemData table, List<IMetaElementWithKey> elements)
        {
            return BuildPopupMenu(GetElementPopupCommands(table, elements));
        }

        /// <summary>
        /// Virtual, so subclasses can extend the list after the base checks.
        /// </summary>
        public virtual List<ICommand> GetElementPopupCommands(IFlowItemData table, List<IMetaElementWithKey> elements)
        {
            _Commands = [];
            _Table = table;
            _Elements = elements;
            // A null table or a null element list gives an empty menu; an empty but non-null list
            // still gets the toggle command.
            if (_Table == null)
            {
                return _Commands;
            }

            if (_Elements == null)
            {
                return _Commands;
            }

            // Aggregate wizard tables get no element commands at all.
            if (table is DataModelItemAggregateWizard)
                return _Commands;

            _Commands.Add(new DataModel2TogglePrimaryKey { Table = _Table, Elements = _Elements });

            return _Commands;

        }

        #endregion Methods - Public
    }
}
