/*
 * Adds single-column indexes to an entity's index list and checks whether two entity tables may be
 * related. AddIndex and AddNonPrimaryIndex both build the index through CreateIndex. AddIndex
 * keeps at most one clustered index by folding a later clustered request into the existing one.
 * PerformRelationshipCreationChecksWith only throws and changes nothing.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Index = Selmerel.Core.Index;

namespace Selmerel.Transfer
{
    public static class DataModelItemDataEntityTableExtensions
    {
        /// <summary>
        /// The name is "&lt;table&gt;_&lt;field&gt;_Index", with one ascending column, and the
        /// primary-key flag is copied from the field.
        /// </summary>
        private static Index CreateIndex(this ISupportsIndexes entity, DbLayoutField field, bool isClustered)
        {
            var table = entity.TableInfo;

            var idx = new Index
            {
                Name = $"{entity.TableInfo.Name}_{field.Name}_Index",
                IsClustered = isClustered,
                TableName = table.Name,
                Schema = table.Schema,
                TableSchema = table.Schema,
                TableDatabase = table.Database,
                IsPrimaryKeyConstraint = field.IsPrimaryKey
            };
            idx.Columns.Add(new IndexColumn
            {
                Name = field.ColumnName,
                IsDescending = false
            });
            return idx;
        }

        public static void AddIndex(this ISupportsIndexes entity, DbLayoutField field, bool isClustered = false)
        {
            // A second clustered request does not create a new index; it appends the field as
            // another key column of the existing clustered index.
            if (isClustered && entity.Indexes.Any(idx => idx.IsClustered))
            {
                MergeToClusteredIndex(entity, field);
            }
            else
            {
                entity.Indexes.Add(CreateIndex(entity, field, isClustered));
            }
        }

        public static void AddNonPrimaryIndex(this ISupportsIndexes entity, DbLayoutField field, bool isClustered = false)
        {
            var idx = CreateIndex(entity, field, isClustered);
            // Clears the flag CreateIndex copied from the field, so even a key field yields a
            // plain index.
            idx.IsPrimaryKeyConstraint = false;
            entity.Indexes.Add(idx);
        }

        static void MergeToClusteredIndex(ISupportsIndexes itemData, DbLayoutField field)
        {
            // Single throws if more than one clustered index exists; AddIndex only calls this once
            // at least one exists.
            var idx = itemData.Indexes.Single(idx => idx.IsClustered);

            idx.Columns.Add(new IndexColumn
            {
                Name = field.ColumnName,
                IsDescending = false
            });
        }

        /// <summary>
        /// Runs its checks in order and throws a TransferException at the first failure: an
        /// aggregate on either side, a date or time dimension as the child, a parent DbLayout
        /// without a primary key, then a point-in-time or bridge entity on either side.
        /// </summary>
        public static void PerformRelationshipCreationChecksWith(this DataModelItemDataEntityTable fromEntity, DataModelItemDataEntityTable toEntity)
        {
            if (fromEntity is DataModelItemAggregateWizard || toEntity is DataModelItemAggregateWizard)
            {
                throw new TransferException(Localizable.Messages.DataModelCannotCreateRelationshipBetweenAggregates.Text);
            }
            if (toEntity is IDateTimeDimension)
            {
                throw new TransferException(string.Format(Localizable.Messages.DataModelCannotCreateRelationshipWithPOAsChildEntity.Text, toEntity.DimensionType.GetDescription()));
            }
            // A parent whose layout is not a DbLayout skips the primary-key check.
            if (fromEntity.Layout is DbLayout dbLayout)
            {
                if (!dbLayout.HasPrimaryKey)
                {
                    throw new TransferException(string.Format(Localizable.Messages.DataModelCannotCreateRelationshipBecauseParentEntityHasNoPrimaryKeyField.Text));
                }
            }
            var validEntityTypes = DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes().ToList();
            if (validEntityTypes.Contains(fromEntity.EntityType))
            {
                throw new TransferException(string.Format(Localizable.Messages.CannotCreateRelationshipWithEntityTypeP0.Text, fromEntity.EntityType.GetDescription()));
            }
            if (validEntityTypes.Contains(toEntity.EntityType))
            {
                throw new TransferException(string.Format(Localizable.Messages.CannotCreateRelationshipWithEntityTypeP0.Text, toEntity.EntityType.GetDescription()));
            }
        }
    }
}
