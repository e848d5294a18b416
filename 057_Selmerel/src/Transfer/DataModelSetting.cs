/*
 * Holds one source-to-destination data model synchronization setting: two connection infos, the
 * selected entities with their field maps, and the generation options. Both data models are loaded
 * lazily from their connections and cached until RefreshModels or ClearAndRefresh drops them. One
 * shared error flag stops any reloading once either load fails. Verification checks the selected
 * entities against the destination model, then verifies each matched entity and the optional named
 * map, while the VerificationContext override verifies the models themselves. Auto-mapping pairs
 * destination tables with source tables by exact name, then by fuzzy name, and rebuilds each
 * entity's field maps from the AutoMapper result.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DataModelSyncSetting : DataModelCollectionItem
    {
        public string ParameterFilePath { get; set; }

        private IDbDataModel _sourceDataModel;

        private IDbDataModel _destinationDataModel;

        /// <summary>
        /// Shared by both lazy model properties. Once either load throws, this is set, so neither
        /// property tries to load again and both return their cached value (possibly null) until
        /// ClearAndRefresh resets it.
        /// </summary>
        private bool _LoadingError;

        /// <summary>
        /// Loads the source model on first read through the connection's provider, which must
        /// implement ISupportsInternalDataModel. Returns null without trying when no connection is
        /// set or a previous load failed.
        /// </summary>
        public IDbDataModel SourceDataModel
        {
            get
            {
                if (_sourceDataModel == null && !_LoadingError && SourceConnectionInfo != null)
                {
                    try
                    {
                        _sourceDataModel = (IDbDataModel)((ISupportsInternalDataModel)SourceConnectionInfo.GetProvider()).GetModel(SourceConnectionInfo);
                    }
                    catch (Exception)
                    {
                        // The failure is recorded before rethrowing, so later reads return null
                        // instead of retrying the failing connection.
                        _LoadingError = true;
                        throw;
                    }
                }

                return _sourceDataModel;
            }
        }

        /// <summary>
        /// Works like SourceDataModel for the destination connection and shares the same error
        /// flag, so a failed source load also blocks the destination load.
        /// </summary>
        public IDbDataModel DestinationDataModel
        {
            get
            {
                if (_destinationDataModel == null && !_LoadingError && DestinationConnectionInfo != null)
                {
                    try
                    {
                        _destinationDataModel = (IDbDataModel)((ISupportsInternalDataModel)DestinationConnectionInfo.GetProvider()).GetModel(DestinationConnectionInfo);
                    }
                    catch (Exception)
                    {
                        _LoadingError = true;
                        throw;
                    }
                }

                return _destinationDataModel;
            }
        }

        public DatabaseInfo SourceConnectionInfo { get; set; }

        public DatabaseInfo DestinationConnectionInfo { get; set; }

        public string DataModelMap { get; set; }

        public DataModelLoadType ModelLoadType { get; set; }

        public DataModelSyncEntityList Entities = new DataModelSyncEntityList();

        public DataModelSyncFlowGenOptions FlowGenerationOptions = new DataModelSyncFlowGenOptions();

        public DataModelSyncSourceSchemaOptions SourceOptions = new DataModelSyncSourceSchemaOptions();

        public DataModelSyncTargetSchemaOptions TargetSchemaOptions = new DataModelSyncTargetSchemaOptions();
        
        /// <summary>
        /// Drops both cached models so the next property read reloads them; a set load-error flag
        /// still blocks that reload.
        /// </summary>
        public void RefreshModels()
        {
            _sourceDataModel = null;
            _destinationDataModel = null;
        }

        /// <summary>
        /// Resets the error flag first, so the reload triggered by the next property read is
        /// actually attempted.
        /// </summary>
        public void ClearAndRefresh()
        {
            _LoadingError = false;
            RefreshModels();
        }

        /// <summary>
        /// Removes every entity whose name is not contained, as a substring, in any destination
        /// table's ActionName; e.g. entity Customer is kept if a table has ActionName DimCustomer.
        /// When the destination model or its TableInfos is null, the comparison yields null rather
        /// than false, so nothing is removed.
        /// </summary>
        public void SyncEntities()
        {
            var removedEntities = new List<string>();

            foreach (DataModelEntitySync entity in Entities)
            {
                // These four date/time names are never checked or removed here.
                if (entity.Name == "DimDate" || entity.Name == "DimTime" || entity.Name == "Date" || entity.Name == "Time")
                {
                    continue;
                }

                if (DestinationDataModel?.TableInfos?.Any(t => t.ActionName.Contains(entity.Name)) == false)
                {
                    removedEntities.Add(entity.Name);
                }
            }

            // Names are collected first and removed after the loop, so Entities is not modified
            // while it is being enumerated.
            if (removedEntities.Count > 0)
            {
                ClearDataModelMaps(removedEntities);
            }
        }

        /// <summary>
        /// An empty entity list is an error, and so is each non-date/time entity missing from the
        /// destination tables. The entities that are found are verified against the source model,
        /// and the named map is checked only for UseMap.
        /// </summary>
        public void Verify(DataModel2DocumentVerifier verifier)
        {
            if (Entities.Count == 0)
                verifier.AddError(string.Empty, Localizable.Messages.NoEntitiesHaveBeenSelected.Text);

            foreach (var entity in Entities)
            {
                if (entity.Name == "DimDate" || entity.Name == "DimTime" || entity.Name == "Date" || entity.Name == "Time")
                {
                    continue;
                }

                if (DestinationDataModel?.TableInfos?.Any(t => t.ActionName.Contains(entity.Name)) == false)
                {
                    verifier.AddError(string.Empty, string.Format(Localizable.Messages.EntityP0NotFoundIntheDestinationModel.Text, entity.Name));
                }
            }

            // Only entities matched in the destination reach entity.Verify; with a null
            // destination model or TableInfos, none are verified.
            foreach (var entity in Entities.Where(o => DestinationDataModel?.TableInfos?.Any(t => t.ActionName.Contains(o.Name)) == true))
            {
                if (entity.Name == "DimDate" || entity.Name == "DimTime" || entity.Name == "Date" || entity.Name == "Time")
                {
                    continue;
                }

                entity.Verify(verifier, SourceDataModel);
            }

            if (ModelLoadType == DataModelLoadType.UseMap)
            {
                VerifyMap(verifier);
            }
        }

        /// <summary>
        /// Runs the base checks, adds an error for each missing model, and stops if either is
        /// missing. Otherwise it merges the model-level verification messages, destination first,
        /// then the source.
        /// </summary>
        public override void Verify(Core.VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            try
            {
                base.Verify(context, contextIndex, contextType);

                // Reading the property may load the model; a DbProviderException from that load is
                // rewrapped below with a connection message.
                if (SourceDataModel is null)
                {
                    context.Messages.Add(new VerificationError(Localizable.Messages.NoSourceDataModelBeenSelected.Text));
                }

                if (DestinationDataModel is null)
                {
                    context.Messages.Add(new VerificationError(Localizable.Messages.NoDestinationDataModelBeenSelected.Text));
                }

                if (SourceDataModel is null || DestinationDataModel is null)
                {
                    return;
                }

                if (DestinationDataModel is DataModelDocument targetDataModel)
                {
                    VerifyModel(targetDataModel, context);
                }

                if (SourceDataModel is DataModelDocumentVirtual virtualSource)
                {
                    VerifyVirtuaModel(virtualSource, context);
                }

                if (SourceDataModel is DataModelDocument sourceDataModel)
                {
                    VerifyModel(sourceDataModel, context);
                }
            }
            catch (DbProviderException ex)
            {
                // Any DbProviderException raised inside the try, including one from lazy model
                // loading, is rethrown with a localized message and the original as the inner
                // exception.
                throw new DbProviderException(Localizable.Messages.ConnectionCouldNotBeEstablishedSourceDataModel.Text, ex);
            }
        }

        private void VerifyVirtuaModel(DataModelDocumentVirtual virtualSource, VerificationContext context)
        {
            // Runs a fresh verifier over the virtual source model and copies each collected
            // message into the context through CloneWithXmlSerialization.
            var modelVerifier = new DataModelVirtualVerifier(new FlowDocumentContext(virtualSource));

            virtualSource.Verify(modelVerifier);

            foreach (var messageList in modelVerifier.Messages.Values)
            {
                foreach (var message in messageList)
                {
                    context.Messages.Add(message.CloneWithXmlSerialization());
                }
            }
        }

        /// <summary>
        /// Same flow as VerifyVirtuaModel, but uses a DataModel2DocumentVerifier for a regular
        /// model document.
        /// </summary>
        private void VerifyModel(DataModelDocument modelSource, VerificationContext context)
        {
            var modelVerifier = new DataModel2DocumentVerifier(new FlowDocumentContext(modelSource));

            modelSource.Verify(modelVerifier);

            foreach (var messageList in modelVerifier.Messages.Values)
            {
                foreach (var message in messageList)
                {
                    context.Messages.Add(message.CloneWithXmlSerialization());
                }
            }
        }

        /// <summary>
        /// Exactly one outcome applies: an error for a blank map name, an error when the verifier's
        /// data model has no map of that name, or otherwise the map's own verification.
        /// </summary>
        private void VerifyMap(DataModel2DocumentVerifier verifier)
        {
            if (string.IsNullOrWhiteSpace(DataModelMap))
            {
                verifier.AddError(Name, Localizable.Messages.DataModelMapIsNotSpecified.Text);
            }
            else if (!verifier.DataModel.DataModelMaps.Contains(DataModelMap))
            {
                verifier.AddError(Name, Localizable.Messages.DataModelMapP0DoesNotExist.Text, DataModelMap);
            }
            else
            {
                var dataModelMap = verifier.DataModel.DataModelMaps[DataModelMap];
                dataModelMap.Verify(verifier);
            }
        }

        /// <summary>
        /// With no filter, every destination table is considered and entities with
        /// RunUserCreatedFlow set are removed first. With a filter, only destination tables whose
        /// valid-name form is in the filter are mapped, and no entity is removed. Each target takes
        /// the source table of the same name, else the first fuzzy match, and is skipped when
        /// neither exists.
        /// </summary>
        public async Task AutoMapDataModel(List<string> entitiesFilter = null)
        {
            // DistinctBy keeps the first table per name, so ToDictionary does not throw on
            // duplicate names. The result is null when the source model or its tables are null.
            var sourceEntities = SourceDataModel?.TableInfos?.DistinctBy(s => s.Name).ToDictionary(action => action.Name, action => action);

            IEnumerable<string> entities = entitiesFilter == null
                                               ? DestinationDataModel?.TableInfos?.Select(s => s.Name)
                                               : DestinationDataModel?.TableInfos?.Where(s => entitiesFilter.Contains(s.Name.MakeValidName())).Select(s => s.Name);

            if (entitiesFilter == null)
            {
                Entities.RemoveAll(item => item.RunUserCreatedFlow);
            }

            if (entities != null)
            {
                foreach (var targetEntity in entities)
                {
                    TableInfo sourceAction = null;

                    // If sourceEntities is null, the comparison is null rather than false, so no
                    // fuzzy search runs and the target is skipped.
                    if (sourceEntities?.TryGetValue(targetEntity, out sourceAction) == false)
                    {
                        sourceAction = FindSourceActionWithFuzzyMatch(targetEntity);
                    }

                    if (sourceAction != null)
                    {
                        // Targets are mapped one after another, and a TransferException for a
                        // missing entity stops the remaining ones.
                        await AutoMapDestinationEntity(targetEntity, sourceAction.Name);
                    }
                }
            }
        }
        
        /// <summary>
        /// Finds a matching source action using fuzzy matching strategy
        /// </summary>
        private TableInfo FindSourceActionWithFuzzyMatch(string targetName)
        {
            // Reached only after the source dictionary was built, so the source model and its
            // TableInfos were non-null when it was built.
            return SourceDataModel.TableInfos.FirstOrDefault(source => 
                AutoMapper.DoNamesMatch(source.Name, targetName, AutoMapperMatchType.FuzzyMatch));
        }

        /// <summary>
        /// A null filter means every entity. Each listed entity that exists has its maps cleared
        /// and is removed from Entities; unknown names are ignored. Removal waits until after the
        /// loop because, with no filter, the names are a lazy query over Entities itself.
        /// </summary>
        public void ClearDataModelMaps(List<string> entitiesFilter = null)
        {
            var entities = entitiesFilter ?? Entities.Select(e => e.Name);

            List<DataModelEntitySync> removedList = new List<DataModelEntitySync>();
            foreach (string s in entities)
            {
                DataModelEntitySync entitySync;
                if (Entities.TryGet(s, out entitySync))
                {
                    entitySync.Maps.Clear();
                    removedList.Add(entitySync);
                }
            }

            Entities.RemoveRange(removedList);
        }

        /// <summary>
        /// Both names are normalized with MakeValidName and must exist in their model's
        /// MetaObjects; otherwise a TransferException is thrown, which also happens when a model is
        /// null. An existing entity is repointed to the source, and a new one takes its EntityType
        /// from the destination. Either way, its maps are then rebuilt.
        /// </summary>
        public async Task AutoMapDestinationEntity(string entityName, string sourceEntity)
        {
            entityName = entityName.MakeValidName();
            sourceEntity = sourceEntity.MakeValidName();

            if (DestinationDataModel?.MetaObjects.Contains(entityName) != true)
            {
                throw new TransferException(Localizable.Messages.DestinationEntityP0NotFound.Text, entityName);
            }

            if (SourceDataModel?.MetaObjects.Contains(sourceEntity) != true)
            {
                throw new TransferException(Localizable.Messages.SourceEntityP0NotFound.Text, sourceEntity);
            }

            DataModelEntitySync entityMap;

            if (!Entities.TryGet(entityName, out entityMap))
            {
                var destinationMeta = DestinationDataModel?.MetaObjects[entityName];

                if (destinationMeta != null)
                {
                    entityMap = new DataModelEntitySync
                    {
                        Name = entityName,
                        SourceEntity = sourceEntity,
                        EntityType = destinationMeta.EntityType
                    };

                    Entities.Add(entityMap);
                    // Must follow Add, since SuggestKeyFields writes into the entry stored in
                    // Entities under this name.
                    SuggestKeyFields(entityMap);
                }
            }
            else
            {
                entityMap.Name = entityName;
                entityMap.SourceEntity = sourceEntity;
                // Clearing this keeps the entity from being removed by a later unfiltered
                // AutoMapDataModel run.
                entityMap.RunUserCreatedFlow = false;
            }

            var sourceMeta = SourceDataModel.GetMetaObjectTree(sourceEntity.MakeValidName());
            var targetMeta = DestinationDataModel.GetMetaObjectTree(entityName.MakeValidName());
            await AutoMapDestinationEntity(entityMap, sourceMeta, targetMeta);
        }

        /// <summary>
        /// Replaces the entity's maps with the fuzzy AutoMapper results. Each result becomes a map
        /// whose Name is the destination field path and whose Source is the source field path.
        /// </summary>
        private async Task AutoMapDestinationEntity(DataModelEntitySync entityMap, IMetaObject sourceMeta, IMetaObject targetMeta)
        {
            entityMap.Maps.Clear();

            var sourceRoot = new ObjectPath(sourceMeta);
            var targetRoot = new ObjectPath(targetMeta);

            var autoMapper = new AutoMapper(AutoMapperMatchType.FuzzyMatch);
            var mappers = await autoMapper.Build(sourceRoot, targetRoot, null);

            // Cast throws InvalidCastException during enumeration if the builder returns any
            // mapper that is not a DirectFieldMapper.
            foreach (var map in mappers.Cast<DirectFieldMapper>()
                .Select(map => new DataModelFieldMap
                {
                    Name = map.DestinationFieldPath,
                    Source = map.SourceFieldPath,
                }))
            {
                entityMap.Maps.Add(map);
            }
        }

        /// <summary>
        /// Returns null when the destination model is null or the meta object lookup yields null.
        /// Entity and any unlisted type get a record layout from LayoutConverter, while fact,
        /// transaction, dimension and type-table-dimension types go to their builders.
        /// </summary>
        public BaseLayout GetTargetLayout(string entityName)
        {
            var destMetaObject = DestinationDataModel?.MetaObjects[entityName];

            if(destMetaObject is null)
                return null;

            var layoutConverter = new LayoutConverter();

            return destMetaObject.EntityType switch
            {
                DataModelEntityType.Entity => layoutConverter.CreateRecordLayout(DestinationDataModel.MetaObjects[entityName]),
                DataModelEntityType.Fact => BuildFactLayout(entityName),
                DataModelEntityType.Transaction => BuildFactLayout(entityName),
                DataModelEntityType.Dimension => BuildDimensionLayout(entityName),
                DataModelEntityType.TypeTableDimension => BuildDimensionLayout(entityName),
                _ => layoutConverter.CreateRecordLayout(DestinationDataModel.MetaObjects[entityName])
            };
        }

        private BaseLayout BuildFactLayout(string entityName)
        {
            return null;
        }

        private BaseLayout BuildDimensionLayout(string entityName)
        {
            return null;
        }

        public void ClearDestinationEntityMaps(string entityName)
        {
            if (Entities.TryGet(entityName, out var value))
            {
                value.Maps.Clear();
            }
        }

        public IMetaObject GetSourceTree(string sourceEntity)
        {
            return SourceDataModel.GetMetaObjectTree(sourceEntity);
        }

        /// <summary>
        /// If an entity with the same name and EntityType exists, nothing changes. If the type
        /// differs, the new entity takes over the old one's SourceEntity and Maps, replaces it, and
        /// gets its DestinationType from the new type. A brand-new name is added as given, and key
        /// fields are then suggested.
        /// </summary>
        public void AddEntityIfNotExist(DataModelEntitySync entity)
        {
            if (Entities.Contains(entity.Name))
            {
                if (Entities[entity.Name].EntityType == entity.EntityType)
                {
                    return;
                }

                var sourceEntity = Entities[entity.Name].SourceEntity;
                var maps = Entities[entity.Name].Maps;

                entity.SourceEntity = sourceEntity;
                entity.Maps = maps;

                Entities.Remove(entity.Name);
                SetDefaultDestinationType(entity);
            }

            Entities.Add(entity);
            SuggestKeyFields(entity);
        }

        /// <summary>
        /// Fact and Transaction load as fact tables and Dimension as a dimension load; every other
        /// type, including TypeTableDimension, becomes Upsert.
        /// </summary>
        private static void SetDefaultDestinationType(DataModelEntitySource entity)
        {
            entity.DestinationType = entity.EntityType switch
            {
                DataModelEntityType.Fact => DataModelEntitySyncDestType.FactTableLoad,
                DataModelEntityType.Transaction => DataModelEntitySyncDestType.FactTableLoad,
                DataModelEntityType.Dimension => DataModelEntitySyncDestType.DimensionLoad,
                _ => DataModelEntitySyncDestType.Upsert
            };
        }

        /// <summary>
        /// Copies the destination's primary key names into the key fields, but only when the entity
        /// has none yet, the destination reports at least one key, and the entry stored in Entities
        /// under this name also has none. For example, keys Id and Region give KeyFields Id,
        /// Region.
        /// </summary>
        private void SuggestKeyFields(DataModelEntitySource entity)
        {
            if (entity.KeyFields.Count > 0) return;

            var primaryKeys = DestinationDataModel?.MetaObjects[entity.Name].PrimaryKeyElements;

            if (primaryKeys == null
                || primaryKeys.Count <= 0
                || !Entities.Contains(entity.Name)
                || Entities[entity.Name].KeyFields.Any())
                return;

            foreach (IDbMetaElement primaryKey in primaryKeys)
            {
                Entities[entity.Name].KeyFields.Add(primaryKey.Name);
            }
        }

    }

    public class DataModelSyncSettingList : Selmerel.Core.NamedObjectList<DataModelSyncSetting>
    {
    }

    /// <summary>
    /// Flow generation options.
    /// </summary>
    public class DataModelSyncFlowGenOptions
    {
        public bool GenerateLoadDataflows { get; set; } = true;
        public bool GenerateLoadWorkflow { get; set; } = true;
    }

    /// <summary>
    /// Schema generation options for the source database.
    /// </summary>
    public class DataModelSyncSourceSchemaOptions
    {
        public bool GenerateCdcTables { get; set; } = true;
        public bool GenerateSourceTriggers { get; set; } = true;
        public FilePath CdcInfoDirectory { get; set; } = new();
    }

    /// <summary>
    /// Schema generation options for the target destination database.
    /// </summary>
    public class DataModelSyncTargetSchemaOptions
    {
        public bool GenerateCreateTable { get; set; } = true;
        public bool GenerateCreateIndex { get; set; } = true;
        public bool GenerateCreateForeignKey { get; set; } = true;
        public bool GenerateCdcValueTableInTarget { get; set; } = true;
    }
}
