/*
 * Deletes the MongoDB documents whose key fields match a record, either at once or as a queued
 * bulk model. SingleDelete sends the delete right away and traces the deleted count. BulkDelete
 * returns a model that the caller adds to its batch for a later bulk write.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using MongoDB.Bson;
using MongoDB.Driver;

namespace Selmerel.Transfer {
    internal class MongoDbWriterDelete {
        public static void SingleDelete(IMongoCollection<BsonDocument> collection, DataflowItemDataDestinationMongoDb _ItemData, TraceWriter traceWriter, RecordObject obj)
        {
            FilterDefinition<BsonDocument> filter = MongoDbWriterHelper.BuildFilter(_ItemData, obj);
            // DeleteMany removes every document matching the key filter, not just the first, so
            // keys that are not unique delete several documents.
            var result = collection.DeleteMany(filter);

            // Only an acknowledged write concern gives the server's counts back, so with
            // Unacknowledged nothing is traced.
            if (collection.Settings.WriteConcern.IsAcknowledged)
            {
                traceWriter.WriteJobTrace(TraceEvent.Load, result.IsAcknowledged ? String.Format(Localization.Localizable.Messages.MongoOperationAcknowledged.Text, result.DeletedCount) : Localization.Localizable.Messages.MongoOperationAcknowledgedFailed.Text);
            }
        }        

        internal static DeleteManyModel<BsonDocument> BulkDelete(IMongoCollection<BsonDocument> collection, DataflowItemDataDestinationMongoDb itemData, RecordObject obj)
        {
            FilterDefinition<BsonDocument> filter = MongoDbWriterHelper.BuildFilter(itemData, obj);
            // Nothing is sent here; the model runs only when the queued batch is flushed.
            var model = new DeleteManyModel<BsonDocument>(filter);
            return model;
        }
    }
}
