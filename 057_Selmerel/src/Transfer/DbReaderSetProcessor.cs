/*
 * Reads database rows for each task. Start item, max items, where clause and connection string
 * come from the second referenced record of the mapped input. A non-empty connection string
 * rewrites the item's database info, and then a DbReader is built over the layout. The base class
 * wraps each row into an outbound record that pairs the row (slot 0) with the same parameter
 * record (slot 1). The base class also closes, terminates and disposes the one reader it holds.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class DbReaderSetProcessor : DbReaderSetProcessorBase
    {
        public DbReaderSetProcessor(DataflowRuntimeContext context, DataflowItemDataWithLayout itemData) : base(context, itemData)
        {
        }

        protected override IReader CreateReader(IDataflowTask task)
        {
            var parameterElement = ProcessParameterElement(task.Mapped.GetReferenced(1));

            // Only a non-empty connection string changes the database info; otherwise the
            // configured connection stays in use.
            if (!string.IsNullOrEmpty(parameterElement.ConnectionString))
            {
                if (ItemData is IHasDbInfo withConnection) 
                {
                    var dbInfo = withConnection.DbInfo;
                    dbInfo = ResolveConnectionString(dbInfo, parameterElement.ConnectionString);

                    (ItemData as IHasDbInfo).DbInfo = dbInfo;
                    // After the connection string is applied, the table info takes the newly
                    // resolved database name. This happens on the item data and, when the layout
                    // is a DbLayout, on the layout's own DbInfo too.
                    dbInfo.TableInfo.Database = dbInfo.Database;

                    if(ItemData.Layout is DbLayout layout)
                        layout.DbInfo.TableInfo.Database = layout.DbInfo.Database;
                }
            }

            // The reader is kept in the base class field so close and dispose can reach it, and
            // each call replaces the previous reader.
            reader = new DbReader(ItemData.Layout as DbLayout, Context, parameterElement);
            return reader;
        }

        private DatabaseInfo ResolveConnectionString(DatabaseInfo dbInfo, string? connectionString)
        {
            dbInfo.PopulateDetailsWithConnectionString(connectionString);
            return dbInfo;
        }

        protected DbSourceTransformationParameters ProcessParameterElement(IDataObject recordObject)
        {
            DbSourceTransformationParameters parameters = new DbSourceTransformationParameters();
            // Only the four $-prefixed element names are recognised. Other elements in the
            // parameter record are ignored, and a missing one leaves its default of 0 or null.
            var metaProps = recordObject.Meta.Elements.Cast<IMetaElement>().Select(element => element.Name);

            foreach (var meta in metaProps)
            {
                switch (meta)
                {
                    case "$StartItem":
                        // For example, $StartItem 100 and $MaxItems 50 give StartRecord 100 and
                        // Count 50.
                        parameters.StartRecord = (int)recordObject.GetInteger(meta);
                        break;
                    case "$MaxItems":
                        parameters.Count = (int)recordObject.GetInteger(meta);
                        break;
                    case "$WhereClause":
                        parameters.WhereClause = recordObject.GetString(meta);
                        break;
                    case "$ConnectionString":
                        parameters.ConnectionString = recordObject.GetString(meta);
                        break;
                    default:
                        break;
                }
            }

            return parameters;
        }
    }

    internal abstract class DbReaderSetProcessorBase : ReaderSetProcessorBase
    {
        protected DbReaderBase reader;

        protected DbReaderSetProcessorBase(DataflowRuntimeContext context, DataflowItemDataWithLayout itemData) : base(context, itemData)
        {
        }

        private DataflowItemDataWithLayout ItemData => base.ItemData;

        protected override RecordObject BuildOutput(IDataflowTask task, RecordObject obj)
        {
            var outboundMeta = ItemData.OutboundMeta;

            var recordEntity = new RecordObject(outboundMeta, Context);
            // The raw row is relabelled with the outbound meta's first referenced meta before it
            // is attached, so it matches slot 0 of the outbound record.
            obj.Meta = ItemData.OutboundMeta.GetReferencedAt(0);
            recordEntity.SetReferenced(obj, 0);
            recordEntity.SetReferenced(task.Mapped.GetReferenced(1), 1);
            return recordEntity;
        }

        protected override void OnClose()
        {
            // The reader is told its set processor is closing before it is closed, and both calls
            // are skipped when no reader was created.
            reader?.ReaderSetProcessorClosing();
            reader?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            reader?.Dispose();
        }

        protected override void OnTerminate()
        {
            // Termination takes the same path as a normal close.
            OnClose();
        }
    }

    internal class DbSourceTransformationParameters
    {
        public int StartRecord { get; set; }
        public int Count { get; set; }
        public string WhereClause { get; set; }
        public string ConnectionString { get; set; }
        /// <summary>
        /// Shared instance with all defaults: zero start and count, and null where clause and
        /// connection string.
        /// </summary>
        public static readonly DbSourceTransformationParameters
             Empty = new DbSourceTransformationParameters();
    }

    internal class VectorSourceTransformationParameters
    {
        public string Query { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string Field4 { get; set; }
        public string Field5 { get; set; }
        public string WhereClause { get; set; }
    }
}
