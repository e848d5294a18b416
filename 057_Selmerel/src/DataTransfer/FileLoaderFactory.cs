/*
 * Opens a spreadsheet file through CPFileStream and loads it into a GemBox ExcelFile, choosing
 * load options by file type. XLS and XLSX files use the default options, and CSV files use CSV
 * options with date parsing turned off. Any other type throws a TransferException that names the
 * path.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using GemBox.Spreadsheet;
using System.IO;

namespace Selmerel.DataTransfer;

internal class FileLoaderFactory
{
	public static ExcelFile LoadWithOptions(string filePath, IFileContext context = null)
	{
		var type = filePath.GetFileType();
		using Stream fileStream = CPFileStream.CreateRead(filePath, context);

		LoadOptions loadOptions = type switch
		{
			FileType.Xls => LoadOptions.XlsDefault,
			FileType.Xlsx => LoadOptions.XlsxDefault,
			FileType.Csv => GetCsvLoadOptions(),
			_ => throw new TransferException(string.Format(Localizable.Messages.UnrecognizedExtensionForExcelFileP0, filePath), null),
		};

		return ExcelFile.Load(fileStream, loadOptions);
	}

	/// <summary>
	/// To configure auto-detection of data/time, this method may be used to customize these.
	/// </summary>
	/// <returns>LoadOptions.CsvDefault after modifying ParseDates</returns>
	private static LoadOptions GetCsvLoadOptions()
	{
		CsvLoadOptions loadOptions = LoadOptions.CsvDefault;

		// With ParseDates off, CSV cells that look like dates are not parsed as dates.
		loadOptions.ParseDates = false;

		return loadOptions;
	}

}
