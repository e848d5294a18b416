/*
 * Adapts a task's mapped record to the REST request's outbound layout and mirrors its sections
 * into the request's ContextData. OnInitialize must run first: it resolves the slot indexes of
 * Parameters, RequestInfo, Body and Headers in the outbound meta. It also resolves the indexes of
 * Parameters, RequestInfo and Headers in the context meta, with -1 marking an absent section.
 * BuildOutput then changes the meta of the mapped record itself and fills the parameters, headers,
 * request info and body in that order. Each section record comes from the runtime context's cache.
 * Process does nothing here, so callers or subclasses decide when BuildOutput runs.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestRequestProcessorBase : AsyncSetProcessorBase
    {
        protected readonly DataflowItemDataRestRequest _RestRequest;
        /// <summary>
        /// Slot indexes are set in OnInitialize and are -1 when a section is absent. The
        /// "InContext" indexes refer to ContextData's meta, not the outbound meta.
        /// </summary>
        protected int _IndexOfHeaders;
        protected int _IndexofHeadersInContext;
        protected int _IndexOfParams;
        protected int _IndexofParamsInContext;
        protected int _IndexOfRequestBody;
        protected int _IndexOfRequestInfo;
        protected int _IndexofRequestInfoInContext;

        public RestRequestProcessorBase(DataflowItemDataRestRequest dataflowItemDataRestInput, DataflowRuntimeContext context)
            : base(dataflowItemDataRestInput.Name)
        {
            Context = context;
            _RestRequest = dataflowItemDataRestInput;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            SetIndexInformation();
        }

        /// <summary>
        /// Does nothing in this class; derived classes override it to decide when output is built.
        /// </summary>
        public override void Process(IDataflowTask task)
        {
        }

        private void SetIndexInformation()
        {
            _IndexOfParams = GetIndex("Parameters");
            _IndexOfRequestInfo = GetIndex("RequestInfo");
            _IndexOfRequestBody = GetIndex("Body");
            _IndexOfHeaders = GetIndex("Headers");

            _IndexofParamsInContext = GetIndexInContext("Parameters");
            _IndexofRequestInfoInContext = GetIndexInContext("RequestInfo");
            _IndexofHeadersInContext = GetIndexInContext("Headers");
        }

        private int GetIndexInContext(string constraint)
        {
            return _RestRequest.ContextData.Meta.GetReferencedIndex(constraint);
        }

        private int GetIndex(string constraint)
        {
            return _RestRequest.OutboundMeta.GetReferencedIndex(constraint);
        }

        public RecordObject BuildOutput(IDataflowTask task)
        {
            // A task with nothing mapped yields null, which callers treat as having nothing to
            // emit.
            if (task.Mapped == null)
                return null;

            var record = task.Mapped;
            // The mapped record is changed in place: the task's record and the returned record are
            // the same object.
            record.Meta = _RestRequest.OutboundMeta;
            AddParameters(task, record);
            AddHeaders(task, record);
            AddRequestInfo(task, record);
            AddRequestBody(task, record);
            return record;
        }

        private void AddHeaders(IDataflowTask task, RecordObject record)
        {
            if (_IndexOfHeaders < 0)
                return;

            var headerInfo = Context.GetFromCacheOrCreate(record.Meta.GetReferencedAt(_IndexOfHeaders));
            // The user's mapped section is read before SetReferenced replaces that slot in the
            // same record; reversing the order would lose the user's values.
            var userMappedParameters = task.Mapped.GetReferencedOrNull(_IndexOfHeaders);

            // When nothing is mapped and the cached values are all null or empty, the slot is left
            // as it was.
            if (userMappedParameters == null && headerInfo.AreAllValuesNullOrEmpty())
                return;

            record.SetReferenced(headerInfo, _IndexOfHeaders);

            // Copies the user's values and messages over the cached section. A null mapping keeps
            // the cached values.
            Fill(headerInfo, userMappedParameters);
            // The filled section is mirrored into ContextData when that layout has a Headers slot.
            SetContextParameters(headerInfo, _IndexofHeadersInContext);
        }

        private void AddParameters(IDataflowTask task, RecordObject record)
        {
            if (_IndexOfParams < 0)
                return;

            var paramsInfo = Context.GetFromCacheOrCreate(record.Meta.GetReferencedAt(_IndexOfParams));
            var userMappedParameters = task.Mapped.GetReferencedOrNull(_IndexOfParams);

            if (userMappedParameters == null && paramsInfo.AreAllValuesNullOrEmpty())
                return;

            record.SetReferenced(paramsInfo, _IndexOfParams);

            Fill(paramsInfo, userMappedParameters);
            SetContextParameters(paramsInfo, _IndexofParamsInContext);
        }

        private void Fill(RecordObject Info, IDataObject userMapped)
        {
            // A null source leaves the target unchanged, keeping any cached values.
            if (userMapped == null)
                return;

            Info.SetValues(userMapped.GetValues());
            SetMessages(Info, userMapped);
        }

        private void AddRequestInfo(IDataflowTask task, RecordObject record)
        {
            if (_IndexOfRequestInfo < 0) return;

            var requestInfo = Context.GetFromCacheOrCreate(record.Meta.GetReferencedAt(_IndexOfRequestInfo));
            var userMappedInfo = task.Mapped.GetReferencedOrNull(_IndexOfRequestInfo);

            // Unlike parameters and headers, request info is attached only when the user mapped
            // it; cached values alone are not enough.
            if (userMappedInfo != null)
            {
                record.SetReferenced(requestInfo, _IndexOfRequestInfo);

                requestInfo.SetValues(userMappedInfo.GetValues());
                SetMessages(requestInfo, userMappedInfo);

                // Slot 0 of request info holds a nested body, which is carried into both the
                // outbound record and the context.
                var requestBody = userMappedInfo.GetReferencedOrNull(0);

                if (requestBody != null)
                    requestInfo.SetReferenced(requestBody, 0);

                SetContextRequestInfo(requestInfo, requestBody);
            }
        }

        private void AddRequestBody(IDataflowTask task, RecordObject @record)
        {
            if (_IndexOfRequestBody < 0) return;

            var requestBodyParent = Context.GetFromCacheOrCreate(record.Meta.GetReferencedAt(_IndexOfRequestBody));
            var userMapped = task.Mapped.GetReferencedOrNull(_IndexOfRequestBody);

            if (userMapped != null)
            {
                // The body is attached only when the mapped Body section holds an object in its
                // slot 0; otherwise the slot is left untouched.
                var requestBody = userMapped.GetReferencedOrNull(0);

                if (requestBody == null) return;

                record.SetReferenced(requestBodyParent, _IndexOfRequestBody);
                requestBodyParent.SetReferenced(requestBody, 0);
            }
        }

        private void SetMessages(RecordObject target, IDataObject source)
        {
            // A null source gives null messages, and nothing is added.
            var messages = ((RecordObject)source)?.Messages;

            if (messages != null)
            {
                // Messages are appended to those already on the target, not replaced.
                target.Messages.AddRange(messages);
            }
        }

        private void SetContextParameters(RecordObject paramsInfo, int index)
        {
            if (index < 0) return;

            // The context section is taken from the cache, attached to ContextData and then filled
            // from the outbound section's values and messages.
            var parameter = Context.GetFromCacheOrCreate(_RestRequest.ContextData.Meta.GetReferencedAt(index));
            _RestRequest.ContextData.SetReferenced(parameter, index);
            Fill(parameter, paramsInfo);
        }

        private void SetContextRequestInfo(RecordObject requestInfo, IDataObject userInfo)
        {
            // As with the other sections, an index of -1 means the section is absent and is skipped.
            if (_IndexofRequestInfoInContext < 0) return;

            var context = Context.GetFromCacheOrCreate(_RestRequest.ContextData.Meta.GetReferencedAt(_IndexofRequestInfoInContext));
            _RestRequest.ContextData.SetReferenced(context, _IndexofRequestInfoInContext);
            Fill(context, requestInfo);

            // The nested body from the user's request info is also linked at slot 0 of the context
            // copy.
            if (userInfo is not null)
                context.SetReferenced(userInfo, 0);
        }
    }
}
