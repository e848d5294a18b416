/*
 * Maps a source data model onto a target data model, giving each target entity an entity map whose
 * field maps a fuzzy AutoMapper proposes from the two entities' meta objects. SourceDataModel and
 * TargetDataModel are not serialized and must be assigned before any auto-map or layout call,
 * because these methods read their TableInfos and MetaObjects directly.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System;
namespace Selmerel.Transfer
{
    public partial class DataModelMap : DataModelCollectionItem
    {
        public readonly DataModelEntityMapList EntityMaps = new DataModelEntityMapList();
        public readonly FlowDocumentActionList Transformations = new FlowDocumentActionList();

        [XmlIgnore]
        public IDbDataModel TargetDataModel { get; set; }

        [XmlIgnore]
        public IDbDataModel SourceDataModel { get; set; }

        /// <summary>
        /// Entity maps flagged RunUserCreatedFlow survive this pass; all others are discarded
        /// before new ones are built.
        /// </summary>
        public async Task AutoMapDataModel()
        {
            // Lowercased so that the exact-name lookup below ignores case.
            var sourceEntities = SourceDataModel.TableInfos.Select(t => t.ActionName.ToLower()).ToList();
            EntityMaps.RemoveAll(item => !item.RunUserCreatedFlow);

            // Deferred query: it runs during the loop, so each target entity is checked against
            // EntityMaps as the list stands when the loop reaches it.
            var unmappedEntities = TargetDataModel.TableInfos.Where(item => !EntityMaps.Contains(item.ActionName));

            foreach (var entity in unmappedEntities)
            {
                var sourceAction = String.Empty;
                // A case-insensitive exact match on action name wins; a fuzzy name match is tried
                // only when there is none, and an empty result leaves the entity unmapped.
                if (!sourceEntities.Contains(entity.Name.ToLower()))
                    sourceAction = FindSourceActionWithFuzzyMatch(entity.Name);
                else
                    sourceAction = SourceDataModel.TableInfos.First(t => t.ActionName.ToLower() == entity.Name.ToLower()).ActionName;

                if (!string.IsNullOrWhiteSpace(sourceAction))
                    await AutoMapDestinationEntity(entity.Name, sourceAction);
            }
        }

        private string FindSourceActionWithFuzzyMatch(string targetName)
        {
            var source = SourceDataModel.TableInfos.FirstOrDefault(source => AutoMapper.DoNamesMatch(source.Name, targetName, AutoMapperMatchType.FuzzyMatch));

            return source?.ActionName ?? string.Empty;
        }

        public void ClearDataModelMaps()
        {
            EntityMaps.Clear();
        }

        /// <summary>
        /// Both checks are substring tests, so "Order" passes if any action name is "OrderLine",
        /// but the MetaObjects lookups below use the exact names. An existing entity map is reused
        /// and its user flow switched off.
        /// </summary>
        public async Task AutoMapDestinationEntity(string entityName, string sourceEntity)
        {
            if (!TargetDataModel.TableInfos.Any(o => o.ActionName.Contains(entityName)))
                throw new TransferException(Localizable.Messages.DestinationEntityP0NotFound.Text, entityName);

            if (!SourceDataModel.TableInfos.Any(o => o.ActionName.Contains(sourceEntity)))
                throw new TransferException(Localizable.Messages.SourceEntityP0NotFound.Text, sourceEntity);

            if (!EntityMaps.TryGet(entityName, out var entityMap))
            {
                entityMap = new DataModelEntityMap
                {
                    Name = entityName,
                    SourceEntity = sourceEntity,
                };
                EntityMaps.Add(entityMap);
            }
            else
            {
                entityMap.RunUserCreatedFlow = false;
                entityMap.SourceEntity = sourceEntity;
            }

            var tsrcMeta = SourceDataModel.MetaObjects[sourceEntity];
            var tdestMeta = TargetDataModel.MetaObjects[entityName];
            await AutoMapDestinationEntity(entityMap, tsrcMeta, tdestMeta);

        }

        /// <summary>
        /// Clears the entity map's field maps first, so earlier maps are replaced by the
        /// AutoMapper's proposals. Cast throws unless every proposal is a DirectFieldMapper; each
        /// one becomes a field map named by the destination path with the source path as its
        /// Source.
        /// </summary>
        private async Task AutoMapDestinationEntity(DataModelEntityMap entityMap, IMetaObject sourceMeta, IMetaObject targetMeta)
        {
            entityMap.Maps.Clear();

            var srcObjPath = new ObjectPath(sourceMeta);
            var destObjPath = new ObjectPath(targetMeta);
            var mapr = new AutoMapper(AutoMapperMatchType.FuzzyMatch);
            var lst = await mapr.Build(srcObjPath, destObjPath);
            var maps = lst.Cast<DirectFieldMapper>()
                .Select(map =>
                            new DataModelFieldMap
                            {
                                Name = map.DestinationFieldPath,
                                Source = map.SourceFieldPath
                            });
            foreach (var fieldMap in maps)
            {
                entityMap.Maps.Add(fieldMap);
            }
        }

        public IMetaObject GetTargetLayout(string entityName)
        {
            // Matches the action name exactly and case-sensitively; returns null when no target
            // table has that name.
            var actionObject = TargetDataModel.TableInfos.FirstOrDefault(o => o.ActionName == entityName);
            if (actionObject is not null)
            {

                switch (actionObject.DataModelEntityType)
                {
                    case DataModelEntityType.Fact:
                        return BuildFactLayout(entityName);

                    case DataModelEntityType.MapObject:
                    case DataModelEntityType.Dimension:
                        return BuildDimensionLayout(entityName);

                    // Entity types other than fact, map object and dimension take their tree from
                    // the source data model, not the target.
                    default:
                        return SourceDataModel.GetMetaObjectTree(entityName);
                }
            }
            return null;
        }

        /// <summary>
        /// A fact is loaded into its own table, so its target layout is the fact's flat entity.
        /// </summary>
        private IMetaObject BuildFactLayout(string entityName)
        {
            return TargetDataModel.MetaObjects[entityName];
        }

        /// <summary>
        /// A dimension is loaded into its own table, so its target layout is the dimension's flat
        /// entity.
        /// </summary>
        private IMetaObject BuildDimensionLayout(string entityName)
        {
            return TargetDataModel.MetaObjects[entityName];
        }

        public void Verify(DataModel2DocumentVerifier verifier)
        {
        }

        public void ClearDestinationEntityMaps(string entityName)
        {
            // Keeps the entity map and its SourceEntity but empties its field maps; an unknown
            // name does nothing.
            if (EntityMaps.TryGet(entityName, out var entityMaps))
            {
                entityMaps.Maps.Clear();
            }
        }

        public IMetaObject GetSourceTree(string sourceEntity)
        {
            return SourceDataModel.GetMetaObjectTree(sourceEntity);
        }
    }
}
