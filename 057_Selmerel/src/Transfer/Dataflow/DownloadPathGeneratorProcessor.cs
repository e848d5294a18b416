/*
 * Runs the download path step for each incoming record. For every non-null value whose key matches
 * a layout field, it resolves a virtual download path and writes it to the matching DownloadPath_
 * output element. It then inserts a row describing that path through DownloadPathPersister. One
 * database connection is opened per record and shared by all inserts for that record.
 */
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;


namespace Selmerel.Transfer.Dataflow
{
    public class DownloadPathGeneratorProcessor : SingleProcessorBase
    {
        private readonly DataflowItemDataDownloadPathGenerator ItemData;
        private readonly DataflowRuntimeContext RuntimeContext;

        public DownloadPathGeneratorProcessor(DataflowItemDataDownloadPathGenerator itemData, DataflowRuntimeContext context)
            : base(itemData.Name)
        {
            ItemData = itemData;
            Context = context;
            RuntimeContext = context;
        }

        public override object Process(RecordObject mapped)
        {
            IMetaObject outboundMeta = ItemData.OutboundMeta;
            // The outer record may come from the context's cache, but a new referenced output
            // object is attached at index 0 on every call, so values from an earlier record are
            // not carried over.
            RecordObject outputRecord = Context.GetFromCacheOrCreate(outboundMeta);

            IMetaObject outboundReferenced = outputRecord.Meta.GetReferencedAt(0);
            RecordObject outboundRecord = new RecordObject(outboundReferenced);
            outputRecord.SetReferenced(outboundRecord, 0);

            ProcessPath(mapped.GetReferenced(0), outboundRecord);

            return outputRecord;
        }

        private void ProcessPath(IDataObject mapped, RecordObject output)
        {
            RecordObject recordObject = (RecordObject)mapped;

            // The connection is disposed when ProcessPath returns, after every field of the record
            // has been handled.
            using var connection = Context.Host.DbInfo.CreateAndOpenConnection();

            recordObject.NameValues.OfType<KV>()
                .ForEach(pair =>
                {

                    // Keys are matched to fields by exact, case-sensitive name. A value with no
                    // matching field, or a null value, is skipped with no output and no row.
                    RecordField recordField = ItemData.Layout.Fields.OfType<RecordField>()
                        .FirstOrDefault(field => field.Name == pair.Key);


                    if (pair.Value is null || recordField is null)
                    {
                        return;
                    }


                    var downloadPathInfo = SetDownloadInfo(pair.Value.ToString(), recordField);

                    var propertyName = "DownloadPath_" + recordField.Name;
                    // For example, a value "/data/a.pdf" under field Invoice sets
                    // DownloadPath_Invoice to that file's virtual path, and one row is then
                    // inserted for it.
                    output.SetValueSafe(propertyName, downloadPathInfo.DownloadPath);

                    WriteToTable(downloadPathInfo, connection);
                });
        }
        private void WriteToTable(DownloadPathInfo info, IDbConnection connection)
        {

            DownloadPathPersister persister = new(Context.Host);

            SqlInsert out_insert = persister.BuildInsert(info);

            // The insert is turned into SQL text by the host's DbInfo and run on the record's
            // already open connection.
            string sqlQuery = RuntimeContext.Host.DbInfo.GenerateSql(out_insert);

            persister.RunSqlNonQuery(sqlQuery, connection, null);
        }

        private DownloadPathInfo SetDownloadInfo(string path, RecordField field)
        {
            var downloadPath = Context.Host.PubFileActionPath.GetVirtualPath(path);

            // UploadedBy is null when the runtime has no document context or document; access
            // permission and time to live come from the field's settings.
            return new DownloadPathInfo()
            {
                AbsolutePath = path,
                AccessPermission = field.AccessPermission,
                TimeToLiveHours = field.TimeToLive,
                UploadedBy = RuntimeContext.DocumentContext?.Document?.GetValueFromContext("UserName"),
                DownloadPath = downloadPath
            };
        }
    }
}
