/*
 * Attaches the query-parameter and header records of a mapped request, at positions taken from the
 * request processor. Each part is replaced by a record cached in the runtime context and filled
 * with the values and messages the user mapped. A part is skipped when its position is negative or
 * out of range, or when nothing was mapped and the cached record is empty. Parameters are handled
 * before headers.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestApiClientParamsProcessor
    {
        /// <summary>
        /// Both indexes are overwritten on each call from the calling processor; a negative value
        /// means the part does not exist.
        /// </summary>
        int _IndexOfHeaders;
        int _IndexOfParams;
        public void ProcessIncomingHeaderAndParameters(RestApiRequestProcessor restApiRequestProcessor, IDataObject mapped, RecordObject toReturn)
        {
            _IndexOfHeaders = restApiRequestProcessor.IndexOfHeaders;
            _IndexOfParams = restApiRequestProcessor.IndexOfParams;

            // Uses the first referenced record of mapped, or else a new empty record built from
            // mapped's metadata. When it is null, both Add methods return at once.
            var recordObject = mapped?.GetReferencedOrNull(0) as RecordObject ?? (mapped?.Meta != null ? new RecordObject(mapped.Meta) : null);

            AddParameters(restApiRequestProcessor.Context, recordObject);
            AddHeaders(restApiRequestProcessor.Context, recordObject);

            if (recordObject?.GetReferencedOrNull("Input") != null)
            {
                toReturn?.SetReferenced(recordObject, "Input");
            }
        }

        void AddHeaders(IFlowRuntimeContext context, RecordObject mappedRecord)
        {
            if (mappedRecord == null || _IndexOfHeaders < 0 || mappedRecord.Meta.Referenced.Count <= _IndexOfHeaders)
            {
                return;
            }

            var headerMeta = context?.GetFromCacheOrCreate(mappedRecord.Meta.GetReferencedAt(_IndexOfHeaders));

            var headers = mappedRecord.GetReferencedOrNull(_IndexOfHeaders);
            // Skips only when the user mapped no headers and the cached record holds no values, so
            // a cached record that already has values is still attached.
            if (headerMeta != null && headers == null && headerMeta.AreAllValuesNullOrEmpty())
            {
                return;
            }

            mappedRecord.SetReferenced(headerMeta, _IndexOfHeaders);
            Fill(headerMeta, headers);
        }

        void Fill(RecordObject Info, IDataObject userMapped)
        {
            if (userMapped == null)
            {
                return;
            }

            if (Info != null)
            {
                // Values are copied starting at field index 0, so the field order of both records
                // must match.
                Info.SetValues(userMapped.GetValues(), 0);
            }

            SetMessages(Info, userMapped);
        }

        private void SetMessages(RecordObject target, IDataObject source)
        {
            var messages = ((RecordObject)source)?.Messages;
            if (messages != null)
            {
                target?.Messages.AddRange(messages);
            }
        }

        void AddParameters(IFlowRuntimeContext context, RecordObject mappedRecord)
        {
            if (mappedRecord == null || _IndexOfParams < 0 || mappedRecord.Meta.Referenced.Count <= _IndexOfParams)
            {
                return;
            }

            var parameters = context?.GetFromCacheOrCreate(mappedRecord.Meta.GetReferencedAt(_IndexOfParams));


            var qParams = mappedRecord.GetReferencedOrNull(_IndexOfParams);

            if (parameters != null && qParams == null && parameters.AreAllValuesNullOrEmpty())
            {
                return;
            }

            mappedRecord.SetReferenced(parameters, _IndexOfParams);
            Fill(parameters, qParams);
        }
    }
}
