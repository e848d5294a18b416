/*
 * Holds one DvEntityInsertInfo per relationship alias or entity name and derives hash-key
 * expressions from the data model. BuildForeignKeyExpression finds the child relationship that
 * carries a foreign key field and hashes that relationship's parent. BuildPrimaryKeyExpression
 * picks its method by entity type: a hub hashes its own business keys, a satellite recurses to its
 * parent, and a link hashes the keys of all its parents plus an optional record-source column.
 * Infos must be filled before these calls, because dictionary lookups throw on missing keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.RulesEngine;
using TransferException = Selmerel.Transfer.TransferException;

namespace Selmerel.DataTransfer.DataVault
{
    public class DvEntityInsertInfos
    {
        /// <summary>
        /// Keyed by relationship parent alias or by entity name. GetInfo tries the alias first.
        /// </summary>
        public readonly Dictionary<string, DvEntityInsertInfo> Infos = new();

        public List<string> FieldsSetInTempTable { get; } = new List<string>();

        public DvEntityInsertInfos(IDbDataModel dataModel)
        {
            DataModel = dataModel;
        }

        private IDbDataModel DataModel { get; }


        public AeExpression BuildForeignKeyExpression(string childEntityName, string foreignKeyName)
        {
            // First throws when no relationship of the child contains a field with that child
            // element name.
            var rel = DataModel.Relationships.GetAllForChildAction(childEntityName)
                .First(item => item.Fields.Cast<IDbRelationshipField>()
                    .Any(field => field.ChildElementName == foreignKeyName));

            var parentEntity = DataModel.MetaObjects[rel.ParentObjectName];

            // The relationship is passed on so that a hub parent is looked up through its alias.
            return BuildPrimaryKeyExpression(parentEntity.Name, (DbRelationship) rel);
        }

        public AeExpression BuildPrimaryKeyExpression(string entityName, IDbRelationship relationship = null)
        {
            var entity = DataModel.MetaObjects[entityName];

            // Collects the business keys of every parent info in relationship order.
            // BuildExpression later sorts them by name, and same-named columns keep their parent
            // order.
            AeExpression BuildLinkHashKey()
            {
                var relationships = DataModel.Relationships.GetAllForChildAction(entityName).ToArray();
                var keys = relationships
                    .Select(GetInfo)
                    .SelectMany(item => item.BusinessKeys)
                    .ToList();

                // At most one LinkRecordSource column is added, so the record source becomes part
                // of the link hash.
                var sdf = entity.Elements.Cast<IColumn>().FirstOrDefault(item =>
                    item.ScdFieldType == ScdFieldType.LinkRecordSource);

                if (sdf != null)
                {
                    keys.Add(sdf);
                }

                var keysExpression = DvEntityInsertInfo.BuildExpression(
                    keys,
                    null
                );

                return DvEntityInsertInfo.ToMd5(keysExpression);
            }

            switch (entity.EntityType)
            {
                case DataModelEntityType.DvHub:

                    // With a relationship, the info comes from the parent alias or parent name.
                    // Without one, it comes straight from entityName.
                    if (relationship != null)
                    {
                        var info = GetInfo(relationship);
                        return info.BuildPrimaryKeyExpressionMd5();
                    }

                    var infoHub = Infos[entityName];

                    return infoHub.BuildPrimaryKeyExpressionMd5();

                case DataModelEntityType.DvSatellite:
                {
                    if (relationship == null)
                        throw new Exception(String.Format(Localization.Localizable.Messages.ParentNotFoundForEntityP0.Text, entityName));
                    var infoSat = GetInfo(relationship);
                    if (infoSat == null)
                    {
                        throw new Exception(String.Format(Localization.Localizable.Messages.ParentNotFoundForEntityP0.Text, entityName));
                    }

                    // Recurses with the parent's name. Example: satellite S under hub H resolves
                    // H's info, then the DvHub branch resolves it again through the same
                    // relationship and returns H's MD5 key.
                    return BuildPrimaryKeyExpression(infoSat.EntityName, relationship);
                }

                case DataModelEntityType.DvLink:
                {
                    if (relationship == null)
                        throw new Exception(String.Format(Localization.Localizable.Messages.ParentNotFoundForEntityP0.Text, entityName));
                    // The relationship is only checked here. The link hash is built from all of
                    // the entity's child-side relationships.
                    return BuildLinkHashKey();
                }
                default:
                    throw new TransferException($"Invalid entity type {entity.EntityType}");
            }
        }

        /// <summary>
        /// Falls back to the parent object name when no info is stored under the alias. The indexer
        /// throws if that key is also absent.
        /// </summary>
        private DvEntityInsertInfo GetInfo(IRelationship relationship)
        {
            return Infos.TryGetValue(relationship.ParentAlias, out var info)
                ? info
                : Infos[relationship.ParentObjectName];
        }
    }
}
