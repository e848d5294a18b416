/*
 * Routes each record to a MongoDB delete, insert, update or upsert and either writes it at once or
 * queues a write model for one later bulk write. Write picks the operation from the write-port
 * flags and the mode from the BulkInsert option. It appends queued models to a list that
 * FinishWriting then sends in batches of the configured size. GetMongoCollectionSettings turns the
 * configured write concern into driver settings used by both. The shared BuildFilter matches
 * documents by key fields, and MongoDbWriterInsert turns a record and its referenced and child
 * objects into a nested BSON document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Options;
using MongoDB.Driver;
using Selmerel.NoSql;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class MongoDbWriterHelper
    {
        /// <summary>
        /// Destination configuration: database, collection name, key and mapped fields, write ports
        /// and writer options; every operation reads it.
        /// </summary>
        private DataflowItemDataDestinationMongoDb _ItemData;
        private List<List<BsonDocument>> _BulkDocuments = new List<List<BsonDocument>>();
        /// <summary>
        /// Grows across Write calls in bulk mode and is read only by FinishWriting, so
        /// FinishWriting must follow the last Write for queued records to reach the server.
        /// </summary>
        private List<WriteModel<BsonDocument>> _WriteCommands = new List<WriteModel<BsonDocument>>();
        /// <summary>
        /// Static, so one lock covers every helper instance in the process, not just this one.
        /// </summary>
        private static readonly object _Lock = new object();
        
        internal MongoDbWriterHelper(DataflowItemDataDestinationMongoDb itemData)
        {
            _ItemData = itemData;
        }

        /// <summary>
        /// Only the first matching flag is handled, in the order Delete, Insert, Update, Upsert;
        /// with Delete and Update both set, a record is only deleted.
        /// </summary>
        internal void Write(MongoClient client, RecordObject obj, TraceWriter traceWriter)
        {
            // The settings carry the configured write concern; single operations check it
            // afterwards to decide whether to trace a result.
            MongoCollectionSettings settings = GetMongoCollectionSettings();
            IMongoCollection<BsonDocument> collection = client.GetDatabase(_ItemData.DbInfo.Database).GetCollection<BsonDocument>(_ItemData._mongoCollectionName, settings);
            if (_ItemData.WritePorts.HasFlag(WritePorts.Delete))
            {
                // The BulkInsert option switches every operation kind to queuing, not only
                // inserts.
                if (_ItemData.DbWriterOptions.InsertOptions.HasFlag(InsertOptions.BulkInsert))
                {
                    _WriteCommands.Add(MongoDbWriterDelete.BulkDelete(collection, _ItemData, obj));
                    return;
                }
                MongoDbWriterDelete.SingleDelete(collection, _ItemData, traceWriter, obj);
                return;
            }
            if (_ItemData.WritePorts.HasFlag(WritePorts.Insert))
            {
                if (_ItemData.DbWriterOptions.InsertOptions.HasFlag(InsertOptions.BulkInsert))
                {
                    _WriteCommands.Add(MongoDbWriterInsert.BulkInsert(obj, collection, _ItemData));
                    return;
                }
                MongoDbWriterInsert.SingleInsert(collection, _ItemData, obj);
                return;
            }
            if (_ItemData.WritePorts.HasFlag(WritePorts.Update))
            {
                if (_ItemData.DbWriterOptions.InsertOptions.HasFlag(InsertOptions.BulkInsert))
                {
                    _WriteCommands.Add(MongoDbWriterUpdate.BulkUpdate(collection, _ItemData, obj));
                    return;
                }
                MongoDbWriterUpdate.SingleUpdate(collection, _ItemData, obj, traceWriter);
                return;
            }
            if (_ItemData.WritePorts.HasFlag(WritePorts.Upsert))
            {
                if (_ItemData.DbWriterOptions.InsertOptions.HasFlag(InsertOptions.BulkInsert))
                {
                    _WriteCommands.Add(MongoDbWriterUpsert.BulkUpsert(collection, _ItemData, obj));
                    return;
                }
                MongoDbWriterUpsert.SingleUpsert(collection, _ItemData, obj, traceWriter);
            }
        }

        /// <summary>
        /// Maps the writer's write-concern option onto a driver WriteConcern and adds the
        /// CommitJournal flag to whichever level is chosen.
        /// </summary>
        private MongoCollectionSettings GetMongoCollectionSettings()
        {
            MongoCollectionSettings settings = new MongoCollectionSettings();
            WriteConcern writeConcern;
            switch (this._ItemData.DbWriterOptions.WriteConcern)
            {
                case NoSql.MongoDbEnums.WriteConcern.Acknowledged:
                    writeConcern = WriteConcern.Acknowledged.With(journal: this._ItemData.DbWriterOptions.CommitJournal);
                    break;
                case NoSql.MongoDbEnums.WriteConcern.MultiReplicaAcknowledged:
                    // MultiReplicaAcknowledged waits for three members (W3), which TwoReplica and
                    // OneReplica scale down to two and one.
                    writeConcern = WriteConcern.W3.With(journal: this._ItemData.DbWriterOptions.CommitJournal);
                    break;
                case NoSql.MongoDbEnums.WriteConcern.Majority:
                    writeConcern = WriteConcern.WMajority.With(journal: this._ItemData.DbWriterOptions.CommitJournal);
                    break;
                case NoSql.MongoDbEnums.WriteConcern.OneReplica:
                    writeConcern = WriteConcern.W1.With(journal: this._ItemData.DbWriterOptions.CommitJournal);
                    break;
                case NoSql.MongoDbEnums.WriteConcern.TwoReplica:
                    writeConcern = WriteConcern.W2.With(journal: this._ItemData.DbWriterOptions.CommitJournal);
                    break;
                default:
                    // Any value not listed, including an unset one, gives Unacknowledged, and then
                    // no acknowledgement check or count trace is done anywhere.
                    writeConcern = WriteConcern.Unacknowledged.With(journal: this._ItemData.DbWriterOptions.CommitJournal);
                    break;
            }
            settings.WriteConcern = writeConcern;
            return settings;
        }

        internal void DropAndCreateCollection(MongoClient client)
        {
            try
            {
                // Drop and create run as a pair under the lock, so two helpers cannot interleave
                // and drop a collection the other has just created.
                lock (_Lock)
                {
                    client.GetDatabase(_ItemData.DbInfo.Database).DropCollection(_ItemData._mongoCollectionName);
                    client.GetDatabase(_ItemData.DbInfo.Database).CreateCollection(_ItemData._mongoCollectionName);
                }
            }
            catch (TimeoutException)
            {
                // A server-selection timeout is rethrown with the client's configured timeout in
                // the message; client and its settings are null-checked only for this message.
                throw new MongoException($"Server selection timeout occured after {client?.Settings?.ServerSelectionTimeout}");
            }
            catch (Exception ex)
            {
                // Every other failure is wrapped, keeping the original as inner exception.
                throw new MongoException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Empties the collection but keeps it, unlike DropAndCreateCollection; the collection here
        /// uses default settings, not the configured write concern.
        /// </summary>
        internal void TruncateCollection(MongoClient client)
        {
            FilterDefinitionBuilder<BsonDocument> builder = new FilterDefinitionBuilder<BsonDocument>();
            IMongoCollection<BsonDocument> collection = client.GetDatabase(_ItemData.DbInfo.Database).GetCollection<BsonDocument>(_ItemData._mongoCollectionName);
            // The empty filter matches every document.
            collection.DeleteMany(builder.Empty);
        }        

        /// <summary>
        /// Sends the queued models with the configured write concern; with nothing queued it makes
        /// no server call.
        /// </summary>
        internal void FinishWriting(MongoClient client, TraceWriter traceWriter)
        {
            MongoCollectionSettings settings = GetMongoCollectionSettings();            
            IMongoCollection<BsonDocument> collection = client.GetDatabase(_ItemData.DbInfo.Database).GetCollection<BsonDocument>(_ItemData._mongoCollectionName, settings);

            if (_WriteCommands.Count > 0)
            {
                BulkWriteOptions bulkWriteOptions = new BulkWriteOptions()
                {
                    IsOrdered = _ItemData.DbWriterOptions.BulkInsertType == NoSql.MongoDbEnums.BulkInsertType.Ordered ? true : false
                };

                BulkWriteResult<BsonDocument> bulkResults = null;
                // Batching happens only when the queue is larger than the batch size; otherwise
                // everything goes in one BulkWrite below.
                if (_ItemData.DbWriterOptions.BulkInsertBatchSize < _WriteCommands.Count)
                {
                    for (int i = 0; i < _WriteCommands.Count; i += _ItemData.DbWriterOptions.BulkInsertBatchSize)
                    {
                        // The last batch takes whatever remains. Example: 2500 models with batch
                        // size 1000 give i = 0, 1000, 2000 and sizes 1000, 1000, 500.
                        int countToTake = (i + _ItemData.DbWriterOptions.BulkInsertBatchSize >= _WriteCommands.Count) ? (_WriteCommands.Count - i) : _ItemData.DbWriterOptions.BulkInsertBatchSize;
                        List<WriteModel<BsonDocument>> _tempWriteCommands = _WriteCommands.GetRange(i, countToTake);

                        traceWriter.WriteJobTrace(TraceEvent.Load, string.Format(Localizable.Messages.MongoBulkWriteSubmitted.Text, _tempWriteCommands.Count));
                        // Each batch is its own BulkWrite, so earlier batches stay written if a
                        // later one throws.
                        bulkResults = collection.BulkWrite(_tempWriteCommands, bulkWriteOptions);

                        if (settings.WriteConcern.IsAcknowledged)
                        {
                            if (!bulkResults.IsAcknowledged)
                            {
                                // An unacknowledged result under an acknowledged concern stops the
                                // job; the remaining batches are not sent.
                                throw new MongoException(Localizable.Messages.MongoOperationAcknowledgedFailed.Text);
                            }
                            else
                            {
                                // The traced figure adds modified, deleted and inserted counts,
                                // since one batch can mix all three kinds.
                                traceWriter.WriteJobTrace(TraceEvent.Load, string.Format(Localizable.Messages.MongoOperationAcknowledged.Text, (bulkResults.ModifiedCount + bulkResults.DeletedCount + bulkResults.InsertedCount).ToString()));
                            }
                        }
                    }
                    return;
                }

                traceWriter.WriteJobTrace(TraceEvent.Load, string.Format(Localizable.Messages.MongoBulkWriteSubmitted.Text, _WriteCommands.Count));
                bulkResults = collection.BulkWrite(_WriteCommands, bulkWriteOptions);

                if (settings.WriteConcern.IsAcknowledged)
                {
                    if (!bulkResults.IsAcknowledged)
                    {
                        throw new MongoException(Localizable.Messages.MongoOperationAcknowledgedFailed.Text);
                    }
                    else
                    {
                        traceWriter.WriteJobTrace(TraceEvent.Load, String.Format(Localizable.Messages.MongoOperationAcknowledged.Text, (bulkResults.ModifiedCount + bulkResults.DeletedCount + bulkResults.InsertedCount).ToString()));
                    }
                }
            }                     
        }

        /// <summary>
        /// Builds an equality filter on the configured key fields, taking each value from the
        /// record. KeyFields must hold at least one entry, or filters[0] below throws.
        /// </summary>
        internal static FilterDefinition<BsonDocument> BuildFilter(DataflowItemDataDestinationMongoDb _ItemData, RecordObject obj)
        {
            FilterDefinition<BsonDocument> filter = null;
            // A single plain key needs no combining, so it becomes one Eq on that field.
            if (_ItemData.DbWriterOptions.KeyFields.Count == 1 && !_ItemData.DbWriterOptions.KeyFields[0].Contains("."))
            {
                filter = Builders<BsonDocument>.Filter.Eq(_ItemData.DbWriterOptions.KeyFields[0], obj[_ItemData.DbWriterOptions.KeyFields[0]]);
            }
            else
            {
                List<FilterDefinition<BsonDocument>> filters = new List<FilterDefinition<BsonDocument>>();

                foreach (var field in _ItemData.DbWriterOptions.KeyFields)
                {
                    if (!field.Contains("."))
                    {
                        filters.Add(Builders<BsonDocument>.Filter.Eq(field, obj[field]));
                    }
                    else
                    {
                        // A dotted key follows referenced objects by its leading segments and
                        // reads the last segment from the object reached. Example: "customer.id"
                        // reads obj.GetReferenced("customer")["id"] and filters on the full path
                        // "customer.id", which MongoDB resolves inside the embedded document.
                        var split = field.Split('.');
                        RecordObject tempObj = obj;
                        for (int i = 0; i < split.Length; i++)
                        {
                            if (i == split.Length - 1)
                            {
                                filters.Add(Builders<BsonDocument>.Filter.Eq(field, tempObj[split[i]]));
                            }
                            else
                            {
                                // Every segment but the last must name a referenced RecordObject;
                                // the cast throws if it is some other kind.
                                tempObj = (RecordObject)tempObj.GetReferenced(split[i]);
                            }
                        }
                    }
                }

                // All key conditions are joined with AND, so a document must match every key.
                filter = filters[0];
                for (int i = 1; i < filters.Count; i++)
                {
                    filter &= filters[i];
                }
            }
            return filter;
        }
    }

    /// <summary>
    /// Serialises a record, with its child lists and referenced objects, into a BSON document for
    /// insertion.
    /// </summary>
    internal class MongoDbWriterInsert
    {
        public static void SingleInsert(IMongoCollection<BsonDocument> collection, DataflowItemDataDestinationMongoDb _ItemData, RecordObject obj)
        {
            BsonDocument document = new BsonDocument();
            document.AddRange(WriteReferenced(obj));
            // WriteReferenced wraps the result under the record's own name, so this unwraps it to
            // the top-level document.
            document = document.GetValue(obj.Meta.Name) as BsonDocument;
            collection.InsertOne(document);
        }

        internal static WriteModel<BsonDocument> BulkInsert(RecordObject obj, IMongoCollection<BsonDocument> collection, DataflowItemDataDestinationMongoDb itemData)
        {
            BsonDocument document = new BsonDocument();
            document.AddRange(WriteReferenced(obj));
            document = document.GetValue(obj.Meta.Name) as BsonDocument;

            return new InsertOneModel<BsonDocument>(document);
        }

        /// <summary>
        /// Turns one child list into a single array field named after the first child's Meta.Name;
        /// callers pass only non-empty lists, since objectList[0] is read.
        /// </summary>
        private static Dictionary<string, BsonArray> WriteChildren(ObjectList objectList)
        {
            var childDict = new Dictionary<string, BsonArray>();
            BsonArray arr = new BsonArray();
            foreach (RecordObject childObj in objectList)
            {
                // A child with exactly one value is stored as that bare value, so a list of such
                // children becomes an array of scalars, not of one-field documents.
                if (childObj.NameValues.Length == 1)
                {
                    arr.AddRange(new List<object>(){ childObj[0] });
                }
                else
                {
                    BsonDocument tempDoc = new BsonDocument();
                    // Multi-value children are built recursively and unwrapped by their own name,
                    // giving an array of sub-documents.
                    WriteReferenced(childObj).TryGetValue(childObj.Meta.Name, out tempDoc);
                    arr.Add(tempDoc);
                }
            }
            childDict.Add(objectList[0].Meta.Name, arr);
            return childDict;
        }

        /// <summary>
        /// Returns a one-entry dictionary from the record's name to its document, which lets the
        /// caller add it to a parent document as a named field.
        /// </summary>
        private static Dictionary<string, BsonDocument> WriteReferenced(RecordObject obj)
        {
            BsonDocument document = new BsonDocument();
            Dictionary<string, BsonDocument> refDict = new Dictionary<string, BsonDocument>();

            // With obj null the comparison with a null length is false, so the loop is skipped.
            for (int i = 0; i < obj?.Values.Length; i++)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                // Each value is passed through ProcessValue before it is stored.
                d.Add(obj.NameValues[i].Key, ProcessValue(obj.NameValues[i].Value));
                document.AddRange(d);
            }

            if (obj != null && obj.Children.Length > 0)
            {
                for (int i = 0; i < obj.Children.Length; i++)
                {
                    if (obj.Children[i].Count > 0)
                    {
                        // Empty child lists are skipped, so they leave no field behind, not even
                        // an empty array.
                        document.AddRange(WriteChildren(obj.Children[i]));
                    }
                }
            }

            if (obj != null && obj.Referenced.Length > 0)
            {
                for (int i = 0; i < obj.Referenced.Length; i++)
                {
                    if (obj.Referenced[i] != null)
                    {
                        // Each referenced object nests as a sub-document named after its own
                        // Meta.Name; null references add nothing.
                        document.AddRange(WriteReferenced(obj.Referenced[i] as RecordObject));
                    }
                }
            }
            refDict.Add(obj?.Meta.Name, document);
            return refDict;
        }      

        /// <summary>
        /// DateTimeOffset is not serialised as a BSON date, so it becomes a DateTime; the offset is
        /// applied and the same instant kept as UTC.
        /// </summary>
        private static object ProcessValue(object value)
        {
            // Null is returned as is, so the field is still written with a BSON null.
            if (value == null)
            {
                return value;
            }

            //check if it is datetimeoffset then convert it to datetime
            if (value.GetType() == typeof(DateTimeOffset))
            {
                value = ((DateTimeOffset)value).UtcDateTime;
            }

            return value;
        }
    }
}
