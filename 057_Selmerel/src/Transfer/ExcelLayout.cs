/*
 * Describes an Excel worksheet layout and provides static helpers that read and write workbooks.
 * The constructor creates Excel reader and writer options linked back to the layout. Each helper
 * picks the file format from the path's extension. Reading goes through a loader chosen by file
 * type. The save methods open the target through CPFileStream with FileMode.Create and no sharing,
 * so an existing file is replaced and locked while it is written.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
	[Serializable]
	[DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
	[XmlInclude(typeof(ExcelMultiSheetLayout))]
	public class ExcelLayout : FileLayout, ISourceLayout, IDestinationLayout, ISupportsDataContext
	{
		public ExcelLayout()
		{
			_ReaderOptions = new ExcelReaderOptions();
			_WriterOptions = new ExcelWriterOptions();
			_ReaderOptions.Layout = this;
			_WriterOptions.Layout = this;
		}

		public override RecordType RecordType => RecordType.ExcelSheet;

		[XmlElement("DefaultReaderOptions")]
		public ExcelReaderOptions ReaderOptions
		{
			get { return (ExcelReaderOptions)_ReaderOptions; }
			set { _ReaderOptions = value; }
		}

		[XmlElement("DefaultWriterOptions")]
		public ExcelWriterOptions WriterOptions
		{
			get { return (ExcelWriterOptions)_WriterOptions; }
			set { _WriterOptions = value; }
		}


		public string Topic { get; set; }

		public bool HasContext { get; set; }

		public override BaseLayout CreateLayout()
		{
			return new ExcelLayout {IsHierarchicalFile = IsHierarchicalFile};
		}

		public override BaseField CreateField()
		{
			return new ExcelLayoutField();
		}

			public override BaseLayout Clone()
		{
			var newLayout = new ExcelLayout();
			newLayout.Fill(this);
			return newLayout;
		}

		/// <summary>
		/// Opens the file for reading through the file context, loads it, and returns the worksheet
		/// names in the order the loader yields them. Any failure surfaces as a ReaderException
		/// whose localized message carries the path and the inner message.
		/// </summary>
		public static List<string> EnumerateSheets(string filePath, IFileContext context)
		{
			var worksheetNames = new List<string>();
			IExcelFile file = null;
			try
			{
				using (var stream = CPFileStream.CreateRead(filePath, context))
				{
					var fileType = filePath.GetFileType();
					file = LoadFile(stream, fileType);
					foreach (var sheetName in file.GetWorkSheetNames())
						worksheetNames.Add(sheetName);
				}
			}
			catch (Exception ex)
			{
				throw new ReaderException(string.Format(Localizable.Messages.UnableToOpenExcelWorkbookP0_P1.Text, filePath, ex.Message), ex);
			}
			finally
			{
				file = null;
			}
			return worksheetNames;
		}

		public static IExcelFile LoadFile(Stream stream, FileType fileType)
		{
			// The factory chooses a loader by file type, and that loader reads the stream into an
			// IExcelFile.
			return new ExcelFileLoaderFactory().GetFileLoader(fileType).Load(stream);
		}

		public static ExcelFile LoadExcelFile(Stream stream, FileType fileType)
		{
			ExcelFile file;
			// Only Xlsx gets the xlsx load options; every other file type, for example a .xls
			// path, is loaded with the Xls defaults.
			if (fileType == FileType.Xlsx)
			{
				file = ExcelFile.Load(stream, LoadOptions.XlsxDefault);
			}
			else
			{
				file = ExcelFile.Load(stream, LoadOptions.XlsDefault);
			}
			return file;
		}

		/// <summary>
		/// Failures are passed on to the caller, so a file that was not written is reported.
		/// </summary>
		public static void SaveFile(IExcelFile file, string filePath, IFileContext context = null)
		{
			var fileExtension = filePath.GetFileType();
			var stream = CPFileStream.Create(filePath, FileMode.Create, FileAccess.ReadWrite,FileShare.None,null, context);

			// The format handed to Save comes from the path's extension, not from the workbook.
			file.Save(stream, fileExtension);
			stream.Close();
		}

		public static void SaveExcelFile(ExcelFile file, string filePath, IFileContext context = null)
		{
			var fileExtension = filePath.GetFileType();

			var cpStreamOptions = new CPStreamOptions(filePath)
			{
				Mode = FileMode.Create,
				Access = FileAccess.ReadWrite,
				Share = FileShare.None,
				FileContext = context
			};

			var stream = CPFileStream.Create(cpStreamOptions);

			// As with loading, any type other than Xlsx is saved with the Xls defaults.
			if (fileExtension == FileType.Xlsx)
			{
				file.Save(stream, SaveOptions.XlsxDefault);
			}
			else
			{
				file.Save(stream, SaveOptions.XlsDefault);
			}
			stream.Close();

		}

		public static async Task SaveExcelFileAsync(ExcelFile file, string filePath, IFileContext context = null)
		{
			var fileType = filePath.GetFileType();

			var cpStreamOptions = new CPStreamOptions(filePath)
			{
				Mode = FileMode.Create,
				Access = FileAccess.ReadWrite,
				Share = FileShare.None,
				FileContext = context
			};

			// Only opening the stream is awaited; the Save call below runs synchronously on the
			// continuing thread.
			var stream = await CPFileStream.CreateAsync(cpStreamOptions);

			if (fileType == FileType.Xlsx)
			{
				file.Save(stream, SaveOptions.XlsxDefault);
			}
			else
			{
				file.Save(stream, SaveOptions.XlsDefault);
			}

			stream.Close();
		}
	}
}
