/*
 * Works out which model objects belong to one Data Vault load, starting from a given entity and
 * walking parent/child relationships in the data model. For hubs, links and satellites,
 * GetAttachedEntities collects business-vault children of set types and, for links and satellites,
 * recurses into the parents found by GetParents, passing the current entity as previous.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer;
using Selmerel.Transfer.DataVault;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.DataVault;

public class DataVaultLoadOrchestrator
{
    private IDbDataModel DataModel { get; }

    private IEnumerable<IDbMetaObject> Entities => DataModel.MetaObjects.Cast<IDbMetaObject>();

    public DataVaultLoadOrchestrator(IDbDataModel dataModel)
    {
        DataModel = dataModel;
    }

    public IEnumerable<IDbMetaObject> GetAttachedEntities(IDbMetaObject entity, IDbMetaObject previous = null)
    {
        var attachedObjects = new List<IDbMetaObject>
        {
            entity
        };

        // Adds every child of the outer entity whose type matches; point-in-time children are only
        // taken when the call came from a satellite, so a satellite S under hub H yields H's
        // point-in-time table, but a link recursing into H does not.
        void TryAttachConnected(DataModelEntityType entityType)
        {
            if (previous is not { EntityType: DataModelEntityType.DvSatellite } && entityType == DataModelEntityType.PointInTime)
            {
                return;
            }

            var relationships = DataModel.Relationships.GetAllForParentAction(entity.Name).Where(rel =>
                DataModel.MetaObjects[rel.ChildObjectName].EntityType == entityType);

            var objects = relationships.Select(item => DataModel.MetaObjects[item.ChildObjectName]);

            attachedObjects.AddRange(objects);
        }

        switch (entity.EntityType)
        {
            // A hub returns here, without the reordering at the end of the method.
            case DataModelEntityType.DvHub:
                TryAttachConnected(DataModelEntityType.PointInTime);
                TryAttachConnected(DataModelEntityType.StatusTrackingSatellite);
                return attachedObjects;
            case DataModelEntityType.DvLink:
                var parents = GetParents(entity);

                TryAttachConnected(DataModelEntityType.PointInTime);
                TryAttachConnected(DataModelEntityType.Bridge);
                TryAttachConnected(DataModelEntityType.StatusTrackingSatellite);
                TryAttachConnected(DataModelEntityType.EffectivitySatellite);

                // Each parent is visited with this link as previous, which keeps their
                // point-in-time children out.
                attachedObjects.AddRange(parents.SelectMany(parent => GetAttachedEntities(parent, entity)));
                break;
            case DataModelEntityType.DvSatellite:
                // First throws when the satellite has no parent; only the first parent found is
                // followed.
                var parent = GetParents(entity).First();

                attachedObjects.AddRange(GetAttachedEntities(parent, entity));
                break;
        }

        // OrderByDescending on a bool puts true first, so objects outside the raw vault types
        // lead; the sort is stable, so each group keeps its insertion order.
        return attachedObjects.OrderByDescending(obj => !DataModelItemDataEntityTable.GetRawVaultEntityTypes().Contains(obj.EntityType));
    }

    private IEnumerable<IDbMetaObject> GetParents(IDbMetaObject entity)
    {
        var parentActions = DataModel.Relationships.GetAllForChildAction(entity.Name)
            .Select(rel => rel.ParentObjectName);

        return Entities.Where(obj => parentActions.Contains(obj.Name));
    }
}
