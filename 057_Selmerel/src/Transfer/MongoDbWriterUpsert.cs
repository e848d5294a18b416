/*
 * Writes records as upserts: the key filter and the $set update from the update writer, with
 * IsUpsert set so the server inserts a document when none matches. SingleUpsert runs it at once
 * and traces the modified count under an acknowledged write concern. BulkUpsert returns the same
 * operation as a model for a later bulk write.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using MongoDB.Bson;
using MongoDB.Driver;

namespace Selmerel.Transfer {
    internal class MongoDbWriterUpsert {
        public static void SingleUpsert(IMongoCollection<BsonDocument> collection, DataflowItemDataDestinationMongoDb _ItemData, RecordObject obj, TraceWriter traceWriter)
        {
            FilterDefinition<BsonDocument> filter = MongoDbWriterHelper.BuildFilter(_ItemData, obj);
            UpdateDefinition<BsonDocument> update = MongoDbWriterUpdate.BuildUpdate(_ItemData, obj);
            var opts = new UpdateOptions { IsUpsert = true };
            // When no document matches, MongoDB creates one from the filter's equality fields plus
            // the $set fields, so the key values land in the new document too.
            var result = collection.UpdateMany(filter, update, opts);
            
            if (collection.Settings.WriteConcern.IsAcknowledged)
            {
                traceWriter.WriteJobTrace(TraceEvent.Load, result.IsAcknowledged ? String.Format(Localization.Localizable.Messages.MongoOperationAcknowledged.Text, result.ModifiedCount) : Localization.Localizable.Messages.MongoOperationAcknowledgedFailed.Text);
            }
        }

        internal static UpdateManyModel<BsonDocument> BulkUpsert(IMongoCollection<BsonDocument> collection, DataflowItemDataDestinationMongoDb itemData, RecordObject obj)
        {
            FilterDefinition<BsonDocument> filter = MongoDbWriterHelper.BuildFilter(itemData, obj);
            UpdateDefinition<BsonDocument> update = MongoDbWriterUpdate.BuildUpdate(itemData, obj);
            // As an UpdateManyModel the upsert still updates every document that matches the keys,
            // not just one.
            var model = new UpdateManyModel<BsonDocument>(filter, update) { IsUpsert = true };            
            return model;
        }     
    }
}
