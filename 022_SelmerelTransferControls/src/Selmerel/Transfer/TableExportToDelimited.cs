/*
 * Exports a database table to a delimited text file. The source layout is read from the table, and
 * the destination is converted from it and writes to DestinationFilePath with FieldDelimiter and a
 * header row. No record delimiter is set here.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class TableExportToDelimited : TableCopyFromBase
    {
        /// <summary>
        /// Comma by default; the value is read when GetDestination runs.
        /// </summary>
        private string _FieldDelimiter = ",";

        public TableExportToDelimited()
        {
        }

        public TableExportToDelimited(DatabaseInfo source, TableInfo sourceTable, string filePath)
        {
            Source = source;
            SourceTable = sourceTable;
            DestinationFilePath = filePath;
        }

        public string DestinationFilePath { get; set; }

        public string FieldDelimiter
        {
            get => _FieldDelimiter;
            set => _FieldDelimiter = value;
        }

        public override BaseLayout GetSource()
        {
            return BuildSourceDbLayout(Source, SourceTable);
        }

        public override BaseLayout GetDestination()
        {
            // Calls GetSource again rather than using _SourceLayout. The file columns therefore
            // follow the table as it is read now, even when GetSetting was given a different
            // source layout.
            var sourceLayout = GetSource();
            var layoutConverter = new LayoutConverter();
            var destinationLayout = layoutConverter.CreateDelimitedLayout(sourceLayout);

            destinationLayout.WriterOptions.FilePathResolved.SetPath(DestinationFilePath);
            destinationLayout.WriterOptions.FieldDelimiter = FieldDelimiter;
            destinationLayout.WriterOptions.FirstRowContainsHeaders = true;

            return destinationLayout;
        }
    }
}
