/*
 * Reads rows from an OData service for an ADO-style data reader. Init turns the query text into a
 * URI, using it as-is when it starts with http or https and otherwise building it from an AQL
 * query. It then creates a JSON reader for that URI, builds the column list from the metadata and
 * loads the first batch. Read walks the buffered batch and asks the JSON reader for the next page
 * once the buffer is used up and more items remain. Values come from the current record, so Read
 * returns false once no record is left.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Oql.Ado;
using Microsoft.OData;

namespace Selmerel.OData.Ado
{
    public class ODataDataReader : BaseDataReader, IHasQueryUri
    {
        /// <summary>
        /// Holds only the current batch; LoadData replaces its contents and the base class's
        /// _CurrentRecord indexes into it.
        /// </summary>
        private readonly List<IDataObject> _Records = new List<IDataObject>();
        private IMetaObject _Meta;

        /// <summary>
        /// Read checks this command's cancellation flag before it returns each row.
        /// </summary>
        internal ODataCommand Command;
        private ODataJsonReader JsonReader;
        private ODataUriBuilderContext QueryContext;
        private Uri Uri;

        public ODataDataReader(ODataConnection connection, string queryText)
            : base(connection, queryText)
        {
        }

        private ODataConnection Connection => (ODataConnection)base.Connection;

        protected override IReadOnlyCollection<object> Values
        {
            get => CurrentRecord?.GetValues();
            set => base.Values = value;
        }

        public string QueryUri => Uri?.AbsoluteUri;

        /// <summary>
        /// Built once on first access and cached; it stays null while QueryContext is unset.
        /// </summary>
        public IMetaObject Meta => _Meta ??= QueryContext?.BuildMeta();

        public IDataObject CurrentRecord { get; private set; }

        public override bool Read()
        {
            if (Command?.IsCancelled == true)
                throw new ODataProviderException(Localizable.Messages.CommandWasCancelled.Text);

            // Refills only after the index has passed the end of the buffer and the last batch
            // reported more data. With a batch of 3, the fourth Read sees index 3, loads the next
            // page and restarts at 0.
            if (MoreItems && _CurrentRecord >= _Records.Count && MoreItems)
            {
                LoadData();
                _CurrentRecord = 0;
            }

            // Past the end, CurrentRecord becomes null, so Values is null and Read returns false.
            CurrentRecord = _CurrentRecord < _Records.Count
                ? _Records[_CurrentRecord++]
                : null;

            return Values != null;
        }

        protected override void Init(BaseConnection connection, string queryText)
        {
            Uri = IsUri(queryText) ? new Uri(queryText) : BuildUriForAql(queryText);
            var meta = QueryContext.BuildMeta();
            JsonReader = new ODataJsonReader(meta, Uri, Connection.CreateClient());
            BuildColumnList(meta.Elements.Cast<IMetaElement>());
            LoadData();
        }

        private static bool IsUri(string queryText)
        {
            return !string.IsNullOrWhiteSpace(queryText) &&
                (queryText.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                 queryText.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Parses and type-checks the AQL against the connection's metadata, keeps the query
        /// context for Meta, and runs the DOM builder to fill its node tree. The root node then
        /// writes the path, top, skip, select/expand, filter and orderby into the URI, which is
        /// rendered with slash key delimiters.
        /// </summary>
        private Uri BuildUriForAql(string queryText)
        {
            var query = Parsers.Aql.LangProcessor.BuildAndTypeCheckQuery(
                queryText,
                Connection.ODataMetadata.QueryMetaProvider);

            var uri = Connection.BuildQueryUri();
            QueryContext = new ODataUriBuilderContext(Connection.ODataMetadata)
            {
                Query = query
            };
            new AqlDomBuilderOData(QueryContext).Process(query);
            QueryContext.NodeInfo.BuildODataQueryUri(uri);
            return uri.BuildUri(ODataUrlKeyDelimiter.Slash);
        }

        protected override object GetVariableValue(string name) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                JsonReader?.Dispose();

            base.Dispose(disposing);
        }

        public override void Close()
        {
            JsonReader?.Close();
            base.Close();
        }

        private void LoadData()
        {
            _Records.Clear();
            foreach (var record in JsonReader.ReadBatch())
            {
                _Records.Add(record);
            }

            // The JSON reader sets IsEof when a response has no next link, which ends further
            // loading.
            MoreItems = !JsonReader.IsEof;
            _CurrentRecord = 0;
        }
    }
}
