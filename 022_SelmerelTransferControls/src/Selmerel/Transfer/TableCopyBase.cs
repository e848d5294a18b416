/*
 * Forms the shared base for all table transfers. Subclasses supply a source and a destination
 * layout, and GetSetting pairs them in a TransferSetting with an alias-matched field mapping and
 * Info-level logging. The source layout is always built or stored first, because the destination
 * for a new database table is converted from _SourceLayout. The two fields hold the layouts from
 * the most recent build.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public abstract class TableCopyBase
    {
        protected BaseLayout _DestinationLayout;
        protected BaseLayout _SourceLayout;

        public abstract BaseLayout GetSource();

        public abstract BaseLayout GetDestination();

        public virtual TransferSetting GetSetting()
        {
            return BuildSetting();
        }

        /// <summary>
        /// Uses a layout the caller already has instead of calling GetSource. Storing it before
        /// GetDestination matters when the destination is a new table, because that path reads
        /// _SourceLayout.
        /// </summary>
        public virtual TransferSetting GetSetting(BaseLayout sourceLayout)
        {
            _SourceLayout = sourceLayout;
            _DestinationLayout = GetDestination();
            return BuildSetting(_SourceLayout, _DestinationLayout);
        }

        protected TransferSetting BuildSetting()
        {
            _SourceLayout = GetSource();
            _DestinationLayout = GetDestination();
            return BuildSetting(_SourceLayout, _DestinationLayout);
        }

        /// <summary>
        /// The mapper pairs source and destination fields by alias. GetAwaiter().GetResult() blocks
        /// until the async build finishes and rethrows its exception directly rather than wrapped
        /// in an AggregateException.
        /// </summary>
        protected TransferSetting BuildSetting(BaseLayout source, BaseLayout destination)
        {
            var transferSettings = new TransferSetting();
            transferSettings.Source = source;
            transferSettings.Destination = destination;
            var mapper = new AutoMapper(AutoMapperMatchType.ByAlias);
            transferSettings.Mapper = mapper.Build(transferSettings.Source, transferSettings.Destination).GetAwaiter().GetResult();

            transferSettings.LogOptions.LogLevel = LogLevelType.Info;
            transferSettings.LogOptions.LogFilePath = string.Empty;

            return transferSettings;
        }

        /// <summary>
        /// When CreateNewTable is false, the layout is read from the existing destination table.
        /// Otherwise it is converted from _SourceLayout for the target provider, which requires
        /// GetSource or GetSetting(sourceLayout) to have run first. In both cases the writer
        /// options are then applied.
        /// </summary>
        protected DbLayout BuildDestinationDbLayout(DatabaseInfo dbInfo, TableInfo tableInfo, bool preserveIdentity)
        {
            DbLayout destinationLayout;
            if (!dbInfo.CreateNewTable)
            {
                var layoutBuilder = new DbLayoutBuilder((DatabaseInfo)dbInfo.Clone(), tableInfo);
                destinationLayout = (DbLayout)layoutBuilder.BuildRecordLayout();
            }
            else
            {
                destinationLayout = new LayoutConverter().CreateDbLayout(_SourceLayout, dbInfo.DataProvider);
            }

            BuildDestinationDbLayoutFromSource(destinationLayout, preserveIdentity, dbInfo, tableInfo);

            return destinationLayout;
        }

        /// <summary>
        /// The writer is given the caller's dbInfo instance itself, so setting TableSchema and
        /// TableName here changes that object too. The table name goes through MakeValidName, and
        /// transactions are turned off.
        /// </summary>
        private void BuildDestinationDbLayoutFromSource(DbLayout destinationLayout, bool preserveIdentity, DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            destinationLayout.WriterOptions.DbInfo = dbInfo;
            destinationLayout.WriterOptions.DbInfo.TableSchema = tableInfo.Schema;
            destinationLayout.WriterOptions.DbInfo.TableName = tableInfo.Name.MakeValidName();
            destinationLayout.WriterOptions.UseTransactions = false;
            destinationLayout.WriterOptions.PreserveSystemGeneratedIds = preserveIdentity;
        }

        /// <summary>
        /// Unlike the destination, the source table name is used as given, with no MakeValidName.
        /// </summary>
        protected DbLayout BuildSourceDbLayout(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            var layoutBuilder = new DbLayoutBuilder((DatabaseInfo)dbInfo.Clone(), tableInfo);
            var sourceLayout = (DbLayout)layoutBuilder.BuildRecordLayout();
            sourceLayout.ReaderOptions.DbInfo.TableSchema = tableInfo.Schema;
            sourceLayout.ReaderOptions.DbInfo.TableName = tableInfo.Name;

            return sourceLayout;
        }
    }
}
