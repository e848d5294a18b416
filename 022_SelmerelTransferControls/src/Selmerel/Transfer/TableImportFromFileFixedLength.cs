/*
 * Imports a fixed-width text file into a database table. The fields are cut at the given start
 * markers, with the first row taken as headers, and the destination is built as for the other
 * importers, without preserving identity values.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class TableImportFromFileFixedLength : TableImportFromFileBase
    {
        /// <summary>
        /// These are field start positions. The caller's list is stored by reference, so changing
        /// it before GetSource changes the layout.
        /// </summary>
        private readonly List<int> _Markers;

        public TableImportFromFileFixedLength(DatabaseInfo destination, TableInfo destinationTable, string filePath, List<int> markers) :
            base(destination, destinationTable, filePath, null)
        {
            _Markers = markers;
        }

        public override BaseLayout GetSource()
        {
            // No FilePathResolved is set here; the file path reaches the builder through its
            // constructor.
            var readerOptions = new FixedReaderOptions
            {
                FieldStartMarkers = _Markers,
                FirstRowContainsHeaders = true,
                NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes
            };

            var fixedFileBuilder = new FixedLayoutBuilder(FilePath, readerOptions);
            return (FixedLayout)fixedFileBuilder.Build(null);
        }

        public override BaseLayout GetDestination()
        {
            // Identity values are not preserved, so the database generates them for imported rows.
            return BuildDestinationDbLayout(Destination, DestinationTable, preserveIdentity: false);
        }
    }
}
