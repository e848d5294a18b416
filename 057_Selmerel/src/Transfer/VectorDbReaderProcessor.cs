/*
 * Runs a vector-store lookup inside a dataflow. The mapped "Query" value is turned into embeddings
 * by the item's embedding provider. All other non-null mapped values become an exact-name filter.
 * The reader obtained in OnInitialize returns matches, and each match becomes a record holding Id,
 * Score, optional Metadata JSON and metadata values for the remaining outbound elements, with the
 * query written back onto it. The task form raises every match, while the single-record form
 * returns only the first. Both forms share one enumerator field, which each call replaces.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.VectorDb.Embedding;
using MongoDB.Bson;

namespace Selmerel.Transfer
{
    internal class VectorDbReaderProcessor : LookupProcessorBase, IAsyncSetProcessor
	{
		private readonly VectorDbReaderOptions _readerOptions;
		private VectorDbReaderBase _reader;
		private readonly DataflowItemDataVectorDbLookup _itemData;
        /// <summary>
        /// The match enumerator is shared state between the Process methods and ReadRecord, and
        /// each Process call replaces it.
        /// </summary>
        private IEnumerator<MatchedItem> _matchingChunks;

        public VectorDbReaderProcessor(IFlowRuntimeContext context, DataflowItemDataVectorDbLookup itemData )
            : base(context as DataflowRuntimeContext, itemData)
        {
            Context = context;
            _itemData = itemData;
            _readerOptions = _itemData.ReaderOptions;
        }

		protected override void OnInitialize()
		{
            // Before initialization _reader is null, so Process reads no matches.
            _reader = _itemData.GetDbProvider();
        }

        public void Process(IDataflowTask task)
        {
            // A null Mapped makes the query null, so GenerateEmbeddings throws before GetFilter
            // could dereference Mapped.
            var query = task.Mapped?.GetValue("Query")?.ToString();
            var embeddings = GenerateEmbeddings(query);
            var filter = GetFilter(task.Mapped);
            _matchingChunks = _reader?.Read(embeddings, filter);

            // The loop ends on the first null from ReadRecord: when the enumerator is missing or
            // exhausted, or after a read error has been passed to ThrowException.
            while (true)
            {

                var record = ReadRecord();

                if (record == null)
                {
                    break;
                }

                record.SetValue("Query", query);

                RaiseTaskCompleted(record);
            }
        }

        /// <summary>
        /// Single-record form of the lookup: returns the first matching chunk, or null when none
        /// matches.
        /// </summary>
        public override object Process(RecordObject mapped)
        {
            var query = mapped.GetValue("Query")?.ToString();
            _matchingChunks = _reader?.Read(GenerateEmbeddings(query), GetFilter(mapped));

            var record = ReadRecord();
            record?.SetValue("Query", query);

            return record;
        }

        /// <summary>
        /// No-op: each task is answered in full by Process.
        /// </summary>
        public void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
        }

        private string GenerateEmbeddings(string query)
        {
            // Only null is rejected; an empty query string is still sent to the embedding API.
            if (query == null)
			{
                throw new TransferException(Messages.QueryMustBeMapped.Text, null);
			}

            var vectorEmbedding = _itemData.GetEmbeddingProvider();
           // The provider's result is passed to the reader unchanged as the embeddings string.
           var result = vectorEmbedding.GetEmbeddingsFromApi(query);
            return result;
        }
        private Dictionary<string, string> GetFilter(IDataObject input)
        {
            var filterDict = new Dictionary<string, string>();
            foreach(var element in input.Meta.Elements)
            {
                // Query is the search text rather than a filter, so it is skipped. Elements whose
                // value is null are also left out of the filter.
                if (element.Name == "Query")
                    continue;
                var valueString = input.GetValue(element.Name)?.ToString();
                if (valueString != null)
                {
					filterDict.Add(element.Name, valueString);
				}
            }
            return filterDict;
        }

        private RecordObject ReadRecord()
        {
            try
            {
                // A null enumerator (no reader) or an exhausted one returns null, which ends the
                // caller's loop.
                if (_matchingChunks == null || !_matchingChunks.MoveNext())
                {
                    return null;
                }

                var record = Read(_matchingChunks.Current);

                TraceWriter.WriteRecordTrace(
                    TraceEvent.Reader,
                    Name,
                    record);

                return record;
            }
            catch (Exception e)
            {
                // Any error from MoveNext, conversion or tracing is wrapped in a ReaderException
                // and passed to ThrowException. If that returns, null ends reading.
                ThrowException(new ReaderException(e.Message, e));
                return null;
            }
        }

        private RecordObject Read(MatchedItem document)
		{

            // A null match yields an empty record rather than null, so the task loop keeps going.
            if (document == null)
            {
                return new RecordObject();
            }

			var obj = new CDataObject(_itemData.OutboundMeta);
			ReadElements(document, obj);

			return new RecordObject(obj);
		}

        private void ReadElements(MatchedItem doc, CDataObject obj)
        {
            obj.SetValue("Id", doc.GetValue("Id"));
            obj.SetValue("Score", doc.GetValue("Score"));

            // Metadata that is missing or of any other type is treated as absent, leaving only Id
            // and Score set.
            var metadata = doc.GetValue("Metadata") as Dictionary<string, object>;

            if (metadata == null) 
                return;

            // ToJson comes from the MongoDB BSON library and writes the dictionary as JSON text.
            if(_readerOptions.IncludeMetadataInResponse)
                obj.SetValue("Metadata", metadata.ToJson());

            foreach (var element in obj.Meta.Elements)
            {
                object property;

                if (element.Name == "Id" ||
                    element.Name == "Score" ||
                    element.Name == "Metadata")
                {
                    continue;
                }

                // A missing key leaves property null, and the "as string" below also turns
                // non-string values into null.
                metadata.TryGetValue(element.Name, out property);

                obj.SetValue(element.Name, property as string);
            } 
        }

    }
}
