/*
 * Copies one database table into another. The source layout is read from the source table, and the
 * destination goes through the base helper, either from the existing table or created from the
 * source.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class TableCopyToTable : TableCopyFromBase
    {
        private bool _PreserveIdentityValues = true;

        public TableCopyToTable(DatabaseInfo source, TableInfo sourceTable, DatabaseInfo destination, TableInfo destinationTable)
        {
            Source = source;
            SourceTable = sourceTable;
            Destination = destination;
            DestinationTable = destinationTable;
        }

        /// <summary>
        /// With this constructor, set Source, SourceTable, Destination and DestinationTable before
        /// calling GetSetting.
        /// </summary>
        public TableCopyToTable()
        {
        }

        public bool UseTransaction { get; set; }

        public DatabaseInfo Destination { get; set; }

        public TableInfo DestinationTable { get; set; }

        public bool PreserveIdentityValues
        {
            get => _PreserveIdentityValues;
            set => _PreserveIdentityValues = value;
        }

        public override BaseLayout GetSource()
        {
            return BuildSourceDbLayout(Source, SourceTable);
        }

        public override BaseLayout GetDestination()
        {
            // Whatever the helper sets from its preserveIdentity argument is overwritten on the
            // next line. The PreserveIdentityValues property, which defaults to true, decides the
            // result.
            var layout = BuildDestinationDbLayout(Destination, DestinationTable, preserveIdentity: true);
            layout.WriterOptions.PreserveSystemGeneratedIds = PreserveIdentityValues;
            return layout;
        }
    }
}
