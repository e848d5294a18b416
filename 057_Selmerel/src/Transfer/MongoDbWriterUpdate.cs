/*
 * Builds MongoDB $set updates from a record's mapped fields and applies them to documents matched
 * by the key filter, either at once or as a queued bulk model. BuildUpdate turns each mapped field
 * into a Set on its path and reads the value from the record. A dotted path is followed through
 * referenced objects. When a segment names a child list instead, BuildChildUpdate sets the field
 * for every list element at its array index. The upsert writer reuses BuildUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using MongoDB.Bson;
using MongoDB.Driver;

namespace Selmerel.Transfer {
    internal class MongoDbWriterUpdate {
        public static void SingleUpdate(IMongoCollection<BsonDocument> collection, DataflowItemDataDestinationMongoDb _ItemData, RecordObject obj, TraceWriter traceWriter)
        {
            FilterDefinition<BsonDocument> filter = MongoDbWriterHelper.BuildFilter(_ItemData, obj);
            UpdateDefinition<BsonDocument> update = BuildUpdate(_ItemData, obj);
            var opts = new UpdateOptions();
            // UpdateMany changes every document matching the keys; the traced ModifiedCount leaves
            // out matched documents that already held the values.
            var result = collection.UpdateMany(filter, update, opts);

            if (collection.Settings.WriteConcern.IsAcknowledged)
            {
                traceWriter.WriteJobTrace(TraceEvent.Load, result.IsAcknowledged ? String.Format(Localization.Localizable.Messages.MongoOperationAcknowledged.Text, result.ModifiedCount) : Localization.Localizable.Messages.MongoOperationAcknowledgedFailed.Text);
            }
        }

        public static UpdateManyModel<BsonDocument> BulkUpdate(IMongoCollection<BsonDocument> collection, DataflowItemDataDestinationMongoDb _ItemData, RecordObject obj)
        {
            FilterDefinition<BsonDocument> filter = MongoDbWriterHelper.BuildFilter(_ItemData, obj);
            UpdateDefinition<BsonDocument> update = BuildUpdate(_ItemData, obj);
            return new UpdateManyModel<BsonDocument>(filter, update);
        }

        public static UpdateDefinition<BsonDocument> BuildUpdate(DataflowItemDataDestinationMongoDb _ItemData, RecordObject obj)
        {
            UpdateDefinition<BsonDocument> update = null;
            // A single plain mapped field becomes one Set without combining.
            if (_ItemData.MappedFields.Count == 1 && !_ItemData.MappedFields[0].Contains("."))
            {
                update = Builders<BsonDocument>.Update.Set(_ItemData.MappedFields[0], obj[_ItemData.MappedFields[0]]);
            }
            else
            {
                List<UpdateDefinition<BsonDocument>> updates = new List<UpdateDefinition<BsonDocument>>();

                foreach (var mapField in _ItemData.MappedFields)
                {
                    updates.Add(BuildReferencedUpdate(mapField, obj, string.Empty));
                }

                update = Builders<BsonDocument>.Update.Combine(updates);
            }
            return update;
        }

        /// <summary>
        /// Gives the Set for one mapped path. In array mode arrMapField is the part of the path
        /// after the child-list segment and arrIndex is the element position; the path is rewritten
        /// to hold that index.
        /// </summary>
        private static UpdateDefinition<BsonDocument> BuildReferencedUpdate(string mapField, RecordObject obj, string arrMapField, bool isArray = false, int arrIndex = 0)
        {
            if (isArray)
            {
                if (arrMapField == "__data__")
                {
                    // The "__data__" name marks an array of bare values, so the index replaces it.
                    // Example: "tags.__data__" at index 2 gives "tags.2", set from
                    // rec["__data__"].
                    mapField = mapField.Substring(0, mapField.LastIndexOf(arrMapField)) + arrIndex.ToString();
                }
                else
                {
                    // Otherwise the index goes before the remaining path. Example: "orders.qty"
                    // with arrMapField "qty" at index 0 gives "orders.0.qty".
                    mapField = mapField.Substring(0, mapField.LastIndexOf(arrMapField)) + arrIndex.ToString() + "." + mapField.Substring(mapField.LastIndexOf(arrMapField));
                }
            }
            
            if (!mapField.Contains(".") || (isArray && !arrMapField.Contains(".")))
            {
                // In array mode the value is read by the relative path from the element record,
                // while the Set targets the rewritten full path.
                return Builders<BsonDocument>.Update.Set(mapField, obj[isArray ? arrMapField : mapField]);
            }

            RecordObject temp = obj;
            var splits = isArray ? arrMapField.Split(".") : mapField.Split(".");
            for (int i = 0; i < splits.Length; i++)
            {
                if (i == splits.Length - 1)
                {                    
                    return Builders<BsonDocument>.Update.Set(mapField, temp[splits[i]]);
                }
                try
                {
                    // A segment that cannot be read as a referenced object is taken to name a
                    // child list, and the update is built per element from there.
                    temp = (RecordObject)temp.GetReferenced(splits[i]);
                }
                catch (Exception e)
                {
                    return BuildChildUpdate(splits[i], temp, mapField);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one Set per element of the named child list. The path after the child segment is
        /// passed on as the element's relative path, and all of them are combined into one update.
        /// An empty list gives an empty combination.
        /// </summary>
        private static UpdateDefinition<BsonDocument> BuildChildUpdate(string field, RecordObject temp, string mapField)
        {
            List<UpdateDefinition<BsonDocument>> arrUpdates = new List<UpdateDefinition<BsonDocument>>();
            for (int i = 0; i < temp.GetChild(field).GetCount(); i++)
            {
                RecordObject rec = (temp.GetChild(field) as ObjectList)[i] as RecordObject;
                arrUpdates.Add(BuildReferencedUpdate(mapField, rec, mapField.Substring(mapField.IndexOf(field) + field.Length + 1), true, i));
            }
            return Builders<BsonDocument>.Update.Combine(arrUpdates);
        }
    }
}
