/*
 * Builds a multipart request body from the fields of the request layout's first referenced object.
 * Unless the input is a source record named root, Input is narrowed to its Body.root object and
 * any non-empty values there are copied into those fields by name. Every field is then given to a
 * processor chosen by its multipart field type, which builds that field's part of the request.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    internal class RestApiMultipartRequestBuilder : RestApiRequestBuilder
    {
        private RestInvokerTraceWriter _TraceWriter;

        public RestApiMultipartRequestBuilder(
            IServerComponentHost host,
            DataflowItemDataRestOpenApi itemData,
            RecordObject input,
            string resource,
            RestInvokerTraceWriter traceHandler)
            : base(
                host,
                itemData,
                input,
                resource)
        {
            _TraceWriter = traceHandler;
        }

        protected override void AddBody()
        {
            HandleMaps();
            Records.ForEach(this.Process);
        }

        private void HandleMaps()
        {
            if (IsSource)
            {
                return;
            }

            // ExtractInput replaces Input itself, so from here on the base class sees Body.root,
            // or null when Body or root is missing, in which case no field is changed.
            ExtractInput();
            if (Input is null)
            {
                return;
            }
            ProcessMaps();
        }

        private void ProcessMaps()
        {
            Records.ForEach(this.SetMapping);
        }

        private void SetMapping(RecordField record)
        {
            var mappedValue = Input.GetValueSafe(record.Name);
            if (mappedValue != null && !string.IsNullOrEmpty(mappedValue.ToString()))
            {
                record.Content = mappedValue.ToString();
            }
        }

        private IEnumerable<RecordField> Records => ItemData.RequestLayout.GetReferencedAt(0).GetAllFields().Cast<RecordField>();

        private void ExtractInput()
        {
            Input = Input?.GetReferencedOrNull("Body")?.GetReferencedOrNull("root") as RecordObject;
        }

        private bool IsSource => Input?.GetReferenced(0).Meta.Name == "root";

        private void Process(RecordField record)
        {
            var processor = MultipartContentProcessorFactory.GetContentProcessor(Request, record, _TraceWriter, record.MultipartFieldType);
            processor.Build();
        }
    }
}
