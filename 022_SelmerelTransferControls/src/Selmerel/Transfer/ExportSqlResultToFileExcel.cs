/*
 * Exports the result of a SQL statement to an Excel file. The destination layout is converted from
 * the query's source layout and writes to FilePath, with a header row, on one sheet.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
	public class ExportSqlResultToFileExcel : ExportSqlResultToFileBase
	{
		public ExportSqlResultToFileExcel(DatabaseInfo dbInfo, string sqlStatement, string filePath) : base(dbInfo, sqlStatement, filePath)
		{
		}

		protected override FileLayout BuildDestinationFileLayout(BaseLayout sourceLayout)
		{
			var converter = new LayoutConverter();
			var destinationLayout = converter.CreateExcelLayout(sourceLayout);
			destinationLayout.WriterOptions.FilePathResolved.UncPath = FilePath;
			// The sheet name comes from the localized Strings.Sheet1 resource, so it can differ by
			// UI culture.
			destinationLayout.WriterOptions.Sheet = Strings.Sheet1;
			destinationLayout.WriterOptions.FirstRowContainsHeaders = true;
			return destinationLayout;
		}

		public override TransferSetting GetSetting()
		{
			return base.GetSetting();
		}
	}
}
