/*
 * Exports the result of a SQL statement to a delimited text file. The base class supplies the
 * source layout. This class turns that layout into a delimited file layout that writes to FilePath
 * with the chosen delimiters and a header row. GetSetting returns the base result unchanged.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class ExportSqlResultToFileDelimited : ExportSqlResultToFileBase
    {
        public ExportSqlResultToFileDelimited(DatabaseInfo dbInfo, string sqlStatement, string filePath) : base(dbInfo, sqlStatement, filePath)
        {
        }

        /// <summary>
        /// FieldDelimiter and RecordDelimiter go to the writer; they default to the writer's own
        /// comma and CRLF.
        /// </summary>
        public string FieldDelimiter { get; set; } = ",";

        public string RecordDelimiter { get; set; } = "\r\n";

        /// <summary>
        /// The destination fields are converted from the query's source layout, so the file columns
        /// follow the result set. Delimiter values are read at call time, so set them before
        /// building the setting.
        /// </summary>
        protected override FileLayout BuildDestinationFileLayout(BaseLayout sourceLayout)
        {
            var converter = new LayoutConverter();
            var destinationLayout = converter.CreateDelimitedLayout(sourceLayout);

            destinationLayout.WriterOptions.FilePathResolved.UncPath = FilePath;
            destinationLayout.WriterOptions.FieldDelimiter = FieldDelimiter;
            destinationLayout.WriterOptions.RecordDelimiter = RecordDelimiter;
            // The writer emits a header row before the data rows.
            destinationLayout.WriterOptions.FirstRowContainsHeaders = true;

            return destinationLayout;
        }

        public override TransferSetting GetSetting()
        {
            return base.GetSetting();
        }       
    }
}
