using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Writes the rows of a SQL query to a delimited file with a header row.
    /// </summary>
    public class ExportSqlResultToFileDelimited : ExportSqlResultToFileBase
    {
        public ExportSqlResultToFileDelimited(DatabaseInfo dbInfo, string sqlStatement, string filePath) : base(dbInfo, sqlStatement, filePath)
        {
        }

        /// <summary>
        /// FieldDelimiter and RecordDelimiter are not passed to the writer, so output uses the
        /// converter's defaults.
        /// </summary>
        public string FieldDelimiter { get; set; }

        public string RecordDelimiter { get; set; }

        protected override FileLayout BuildDestinationFileLayout(BaseLayout sourceLayout)
        {
            var converter = new LayoutConverter();
            var destinationLayout = converter.CreateDelimitedLayout(sourceLayout);

            // Sets the path string directly, unlike the table exports, which call SetPath.
            destinationLayout.WriterOptions.FilePathResolved.UncPath = FilePath;
            destinationLayout.WriterOptions.FirstRowContainsHeaders = true;

            return destinationLayout;
        }

        public override TransferSetting GetSetting()
        {
            return base.GetSetting();
        }       
    }
}
