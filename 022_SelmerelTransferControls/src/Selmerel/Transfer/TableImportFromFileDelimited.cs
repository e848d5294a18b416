/*
 * Imports a delimited text file into a database table. The source layout is inferred from the
 * file, with the first row taken as headers. The destination is built from the target table, or
 * converted from the source when CreateNewTable is set, without preserving identity values.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class TableImportFromFileDelimited : TableImportFromFileBase
    {
        public TableImportFromFileDelimited(DatabaseInfo destination, TableInfo destinationTable, string filePath) :
        base(destination, destinationTable, filePath, null)
        {
            // FieldDelimiter starts as a comma; change it before GetSource runs.
            FieldDelimiter = ",";
        }

        public string FieldDelimiter { get; set; }

        public string RecordDelimiter { get; set; }

        public override BaseLayout GetSource()
        {
            // The header row gives the field names. The first NumberOfRecordsToScanForDataTypes
            // records are read to infer the field types.
            var readerOptions = new DelimitedReaderOptions
            {
                FilePathResolved = { UncPath = FilePath },
                FieldDelimiter = FieldDelimiter,
                FirstRowContainsHeaders = true,
                NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes
            };

            // FilePath reaches the builder through the reader options.
            var delimitedLayout = new DelimitedLayoutBuilder(readerOptions);
            return (DelimitedLayout)delimitedLayout.Build();
        }

        public override BaseLayout GetDestination()
        {
            // Identity values are not preserved, so the database generates them for imported rows.
            return BuildDestinationDbLayout(Destination, DestinationTable, preserveIdentity: false);
        }
    }
}
