/*
 * Builds a GraphQL request body as JSON holding the configured query and a variables object taken
 * from the fields of the request layout's first referenced object. Unless the input is already a
 * source record named root, non-empty values from the input's Body.root are first copied into
 * those fields by name. Each field then contributes its content or its default value.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    internal class RestApiGraphQLRequestBuilder : RestApiRequestBuilder
    {
        private RestInvokerTraceWriter _TraceWriter;
        private string Query;
        private RecordObject BodyInput { get; set; }

        public RestApiGraphQLRequestBuilder(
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

        private IEnumerable<RecordField> BodyRecords => ItemData.RequestLayout.GetReferencedAt(0).GetAllFields().Cast<RecordField>();

        /// <summary>
        /// The input is treated as a source when its first referenced object is named root; no
        /// mapping is done then, and the layout fields are used as they stand.
        /// </summary>
        private bool IsSource => Input != null && Input.GetReferenced(0).Meta.Name == "root";

        protected override void AddBody()
        {
            Request.AddHeader("Content-Type", "application/json");
            AddNextCursor();
            HandleMaps();
        }

        private void HandleMaps()
        {
            if (IsSource)
            {
                PopulateQuery();
                return;
            }

            ExtractInput();
            ProcessMaps();
            PopulateQuery();
        }

        private void PopulateQuery()
        {
            var query = GetQuery();
            var variables = GetVariables();
            AddGraphQLasJsonBody(query, variables);
        }

        private void ExtractInput()
        {
            BodyInput = Input?.GetReferencedOrNull("Body")?.GetReferencedOrNull("root") as RecordObject;
        }

        private void ProcessMaps()
        {
            BodyRecords.ForEach(this.SetMapping);
        }

        /// <summary>
        /// This writes into the request layout held by ItemData; a field takes a value only when
        /// the input has a non-empty one, so otherwise it keeps whatever Content it already holds.
        /// </summary>
        private void SetMapping(RecordField record)
        {
            var mappedValue = BodyInput?.GetValueSafe(record.Name);
            if (mappedValue != null && !string.IsNullOrEmpty(mappedValue.ToString()))
            {
                record.Content = mappedValue.ToString();
            }
        }

        private string GetQuery()
        {
            return ItemData.GraphQLQuery;
        }

        /// <summary>
        /// Every body field becomes a string-valued JSON property; with no fields the result is
        /// "{}", which GetGraphQLBody treats as having no variables.
        /// </summary>
        private string GetVariables()
        {
            JObject jsonObject = new JObject();

            BodyRecords.OfType<RecordField>().ForEach(recordField =>
            {
                AddToJsonObject(jsonObject, recordField);
            });

            return jsonObject.ToString();
        }

        private void AddToJsonObject(JObject jsonObject, RecordField recordField)
        {
            JToken value = GetRecordFieldValue(recordField);
            jsonObject.Add(recordField.Name, value);
        }

        private JToken GetRecordFieldValue(RecordField recordField)
        {
            // Content wins over DefaultValue, and a field with neither is sent as an empty string
            // rather than as JSON null.
            if (!string.IsNullOrEmpty(recordField.Content))
            {
                return JToken.FromObject(recordField.Content);
            }

            return JToken.FromObject(recordField.DefaultValue ?? string.Empty);
        }

        private void AddGraphQLasJsonBody(string query, object queryVariables = null)
        {
            var payload = GetGraphQLBody(query, queryVariables);
            Request.AddJsonBody(payload);
        }

        /// <summary>
        /// With no variables the payload is just the query; otherwise the variables text is parsed
        /// back into a dictionary so it is serialised as a JSON object rather than a quoted string,
        /// and DateParseHandling.None keeps date-like text as plain strings.
        /// </summary>
        private object GetGraphQLBody(string query, object queryVariables)
        {
            return queryVariables == null || (string)queryVariables == "{}"
                ? new { query }
                : (object)new { query, variables = JsonConvert.DeserializeObject<Dictionary<string, object>>(
                    (string)queryVariables, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) };
        }
    }
}
