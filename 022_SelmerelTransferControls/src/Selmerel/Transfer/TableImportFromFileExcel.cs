/*
 * Imports the first-row-headed data of an Excel sheet into a database table. The source layout is
 * inferred by a single-sheet builder that gets the path, reader options and the caller's flow
 * context. The destination is built as for the other importers, without preserving identity
 * values.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class TableImportFromFileExcel : TableImportFromFileBase
	{
		public TableImportFromFileExcel(DatabaseInfo destination, TableInfo destinationTable, string filePath, IFlowContext context) :
			base(destination, destinationTable, filePath, context)
		{
		}

		public override BaseLayout GetSource()
		{
			var readerOptions = new ExcelReaderOptions()
			{
				NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes,
				FirstRowContainsHeaders = true,
				FilePathResolved = { UncPath = FilePath }
			};

			// The path is passed both to the builder and in the reader options, and the context
			// may be null.
			var excelBuilder = new ExcelSingleSheetLayoutBuilder(FilePath, readerOptions, Context);
			var excelLayout = (ExcelLayout)excelBuilder.Build();
			// Set after building, so columns are matched by their header names when rows are
			// read, not during type scanning.
			excelLayout.ReaderOptions.ColumnMatching = ColumnMatching.UseFieldHeaders;
			return excelLayout;
		}

		public override BaseLayout GetDestination()
		{
			// Identity values are not preserved, so the database generates them for imported rows.
			return BuildDestinationDbLayout(Destination, DestinationTable, preserveIdentity: false);
		}
	}
}
