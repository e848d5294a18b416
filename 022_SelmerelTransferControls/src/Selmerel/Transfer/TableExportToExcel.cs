/*
 * Exports a database table to an Excel file. The source layout is read from the table, and the
 * destination is converted from it and writes to DestinationFilePath, with headers, on one sheet.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class TableExportToExcel : TableCopyFromBase
    {
        public TableExportToExcel()
        {
        }

        public TableExportToExcel(DatabaseInfo source, TableInfo sourceTable, string filePath)
        {
            Source = source;
            SourceTable = sourceTable;
            DestinationFilePath = filePath;
        }

        public string DestinationFilePath { get; set; }

        public override BaseLayout GetSource()
        {
            return BuildSourceDbLayout(Source, SourceTable);
        }

        public override BaseLayout GetDestination()
        {
            // Reads the source layout from the table again, so the sheet's columns follow the
            // table's current schema rather than any layout passed to GetSetting.
            var sourceLayout = GetSource();
            var layoutConverter = new LayoutConverter();
            var destinationLayout = layoutConverter.CreateExcelLayout(sourceLayout);

            destinationLayout.WriterOptions.FilePathResolved.SetPath(DestinationFilePath);
            // The sheet name comes from the localized Strings.Sheet1 resource.
            destinationLayout.WriterOptions.Sheet = Strings.Sheet1;
            destinationLayout.WriterOptions.FirstRowContainsHeaders = true;

            return destinationLayout;
        }
    }
}
