/*
 * Builds a form-style request body by adding one request parameter for each field of the first
 * referenced request layout. Unless the input is already a "root" source, it first copies input
 * values onto fields with the same name. Those values come from the "root" record under the
 * input's "Body" or "JSON_Body". Fields that are still empty then fall back to their default
 * value. Each field is added to the request and its content is written to the trace writer.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using RestSharp;

namespace Selmerel.DataTransfer.REST
{
    internal class RestApiUrlEncodedRequestBuilder : RestApiRequestBuilder
    {
        private RestInvokerTraceWriter _TraceWriter;

        public RestApiUrlEncodedRequestBuilder(IServerComponentHost host,
            DataflowItemDataRestOpenApi itemData,
            RecordObject input,
            string resource,
            RestInvokerTraceWriter traceHandler) : base(host, itemData, input, resource)
        {
            _TraceWriter = traceHandler;
        }

        protected override void AddBody()
        {
            HandleMaps();

            Records.ForEach(Process);
        }

        private void HandleMaps()
        {
            // An input whose first referenced record has meta named "root" is left as it is, and
            // nothing is copied onto the fields.
            if (IsSource)
            {
                return;
            }

            ExtractInput();

            if (Input is null)
            {
                return;
            }

            ProcessMaps();
        }

        private void ProcessMaps()
        {
            Records.ForEach(SetMapping);
        }

        private void SetMapping(RecordField record)
        {
            var value = Input.GetValueSafe(record.Name);

            // Null or empty input values are skipped, so the field keeps whatever content it
            // already had.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return;

            record.Content = value.ToString();
        }

        private IEnumerable<RecordField> Records => ItemData
            .RequestLayout
            .GetReferencedAt(0)
            .GetAllFields()
            .Cast<RecordField>();

        private void ExtractInput()
        {
            if (Input is null)
            {
                return;
            }

            // "Body" is preferred, and "JSON_Body" is looked up only when "Body" is absent.
            var layout = Input.GetReferencedOrNull("Body") ?? Input.GetReferenced("JSON_Body");

            // Input becomes null when "root" is not a RecordObject, which makes HandleMaps stop
            // before mapping.
            Input = layout.GetReferenced("root") as RecordObject;
        }

        private bool IsSource => Input != null && Input.GetReferenced(0).Meta.Name == "root";

        private void Process(RecordField record)
        {
            // A mapped value takes precedence, because the default is applied only while the
            // content is still empty. A field with neither a value nor a default is still added,
            // with empty content.
            if (string.IsNullOrEmpty(record.Content))
            {
                SetValues(record);
            }

            AddContent(record);

            AddTrace(record);
        }

        private void SetValues(RecordField record)
        {
            if (string.IsNullOrEmpty(record.DefaultValue)) return;

            record.Content = record.DefaultValue;
        }

        protected void AddContent(RecordField record)
        {
            // With no content type the field goes in as a plain name/value parameter. With a
            // content type it goes in as a body parameter carrying that type and no serialization
            // format.
            if (string.IsNullOrEmpty(record.ContentType))
            {
                Request.AddParameter(record.Name, record.Content);
            }
            else
            {
                Request.AddParameter(new BodyParameter(record.Name, record.Content, record.ContentType, DataFormat.None));
            }
        }

        protected void AddTrace(RecordField record)
        {
            _TraceWriter.TextAddedToBody(record.Content);
        }
    }
}
