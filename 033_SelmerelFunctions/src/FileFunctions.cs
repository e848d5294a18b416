/*
 * Rule-callable file functions cover existence checks, size and timestamps, line counts, path
 * splitting, text and byte reads and writes, and move, copy and delete. They also read worksheet
 * names from Excel workbooks through GemBox.Spreadsheet and page counts from PDFs through
 * PdfSharpCore. Most of them follow one pattern. A blank path, or one that Common.IsFilePathValid
 * rejects, returns a neutral value (false, 0, null, empty, or the input unchanged) without
 * touching the disk. Otherwise the work goes through Core.FilePath, and any exception is rewrapped
 * as CPFunctionException with the original as its inner exception. Writes, moves and copies create
 * the target directory first, so missing folders do not cause failures.
 */
using GemBox.Spreadsheet;
using PdfSharpCore.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Core.Files;
using System.IO;

namespace Selmerel.Functions
{
	/// <summary>
	/// A list of functions to handling file content
	/// </summary>
	[RuleFunctionClass]
	public static class FileFunctions
	{
		[Function("Checks whether a file exists", ReturnDescription = "True if file exists, false otherwise.")]
		[Category("Files")]
		[Parameter("filePath", "Path of the file to check.")]
		public static bool FileExists(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return false;
			}
			// An invalid path is treated like an absent one and gives false rather than an
			// exception.
			if (!Common.IsFilePathValid(filePath))
				return false;

			try
			{
				return Core.FilePath.FileExists(filePath);
			}
			catch (Exception e)
			{
				// Rewrapping gives rule callers a single exception type, while keeping the message
				// and the original exception.
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Checks whether a directory exists", ReturnDescription = "True if directory exists, false otherwise.")]
		[Category("Files")]
		[Parameter("filePath", "Path of the directory to check.")]
		public static bool DirectoryExists(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return false;
			}
			if (!Common.IsFilePathValid(filePath))
				return false;

			try
			{
				return Core.FilePath.DirectoryExists(filePath);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Returns number of bytes in a file", ReturnDescription = "Returns length of the specified file.")]
		[Category("Files")]
		[Parameter("filePath", "Path of the file.")]
		public static long FileLength(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				// The default for long is 0, so a blank path, an invalid path, a missing file and
				// an empty file all report 0.
				return default;
			}
			if (!Common.IsFilePathValid(filePath))
				return default;
			// This check runs outside the try, so an exception it raises is not rewrapped as
			// CPFunctionException.
			if (!FilePath.FileExists(filePath))
				return default;

			try
			{
				return FilePath.GetFileInfo(filePath).Length;
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Returns last update date time for a file", ReturnDescription = "Returns last update date time for the specified file.")]
		[Category("Files")]
		[Parameter("filePath", "Path of the file.")]
		public static DateTime? LastUpdateDateTime(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				// The default for DateTime? is null, which lets callers tell "no file" apart from
				// a real timestamp.
				return default;
			}
			if (!Common.IsFilePathValid(filePath))
				return default;
			if (!FilePath.FileExists(filePath))
				return default;

			try
			{
				// LastWriteTime is in local time; GetFileInfo also offers a UTC form.
				return FilePath.GetFileInfo(filePath).LastWriteTime;
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Returns create date time for a file", ReturnDescription = "Returns create date time for the specified file.")]
		[Category("Files")]
		[Parameter("filePath", "Path of the file.")]
		public static DateTime? CreateDateTime(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return default;
			}
			if (!Common.IsFilePathValid(filePath))
				return default;
			if (!FilePath.FileExists(filePath))
				return default;

			try
			{
				// CreationTime is in local time, like the other timestamps here.
				return FilePath.GetFileInfo(filePath).CreationTime;
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Returns number of lines in a file", ReturnDescription = "Returns number of lines in the specified file.")]
		[Category("Files")]
		[Parameter("filePath", "Path of the file.")]
		public static long FileLineCount(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return 0;
			}
			if (!Common.IsFilePathValid(filePath))
				return 0;
			if (!FilePath.FileExists(filePath))
				return 0;

			try
			{
				// Counts one line for each ReadLine that returns non-null. The int counter widens
				// to long on return.
				var fileLine = 0;
				// The using declaration disposes the reader when the method exits, including when
				// an exception is thrown.
				using var reader = CPStreamReader.Create(filePath);
				while (reader.ReadLine() is not null)
				{
					fileLine++;
				}
				return fileLine;
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Extracts file name from the given file path", ReturnDescription = "File name from the given file path.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static string GetFileName(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				// Blank input is handed back as it is (null stays null), and the same applies to
				// an invalid path below.
				return filePath;
			}
			if (!Common.IsFilePathValid(filePath))
				return filePath;

			try
			{
				return FilePath.GetFileName(filePath);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}


		[Function("Changes extension of the file path to the new extension.", ReturnDescription = "File name with new extension.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		[Parameter("newExtension", "New extension to be set.")]
		public static string ChangeFileExtension(string filePath, string newExtension)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return filePath;
			}
			if (!Common.IsFilePathValid(filePath))
				return filePath;

			try
			{
				return FilePath.ChangeExtension(filePath, newExtension);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Extracts file name without extension from the given file path", ReturnDescription = "File name without extension from the given file path.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static string GetFileNameWithoutExtension(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return filePath;
			}
			if (!Common.IsFilePathValid(filePath))
				return filePath;

			try
			{
				return FilePath.GetFileNameWithoutExtension(filePath);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Extracts file extension from the given file path", ReturnDescription = "File extension from the given file path.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static string GetFileExtension(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return filePath;
			}
			if (!Common.IsFilePathValid(filePath))
				return filePath;

			try
			{
				return FilePath.GetExtension(filePath);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Extracts directory path from the given file path", ReturnDescription = "Directory of the given file path")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static string GetDirectory(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return filePath;
			}
			if (!Common.IsFilePathValid(filePath))
				return filePath;

			try
			{
				// The directory part of the path is extracted by FilePath; the blank and invalid
				// cases return the input unchanged.
				return FilePath.GetDirectoryName(filePath, true);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Reads entire text of the file and returns the text. Use this function only for very small files.", ReturnDescription = "Entire contents of the file.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static string ReadFileText(string filePath)
		{
			// A null code page makes ReadFileTextImp take the default ReadAllText path.
			return ReadFileTextImp(filePath, null);
		}

		[Function("Reads entire text of the file and returns the text. Use this function only for very small files.", ReturnDescription = "Entire contents of the file.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		[Parameter("codePage", "Code page of the encoding to use.  https://en.wikipedia.org/wiki/Code_page")]
		public static string ReadFileText(string filePath, string codePage)
		{
			return ReadFileTextImp(filePath, codePage);
		}

		/// <summary>
		/// codePage, when given, selects the encoding used to decode the file; otherwise the
		/// default read is used.
		/// </summary>
		internal static string ReadFileTextImp(string filePath, string? codePage = null)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				// A blank or invalid path gives an empty string, not null.
				return string.Empty;
			}
			if (!Common.IsFilePathValid(filePath))
				return string.Empty;

			try
			{
				if (string.IsNullOrWhiteSpace(codePage))
					return Core.FilePath.ReadAllText(filePath);
				// Code pages other than the built-in Unicode, ASCII and Latin-1 ones need this
				// provider.
				System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
				// A numeric string selects by number and anything else by trimmed name, so "
				// windows-1252 " works here even though EncodingFunctions.GetEncoding does not
				// trim.
				var encoding = int.TryParse(codePage, out var codePageNumber) ? System.Text.Encoding.GetEncoding(codePageNumber) : System.Text.Encoding.GetEncoding(codePage.Trim());
				var bytes = Core.FilePath.ReadAllBytes(filePath);
				// A null result from ReadAllBytes gives null, unlike the empty string returned for
				// a blank path.
				if (bytes == null)
					return null;
				// With byte-order-mark detection on, a BOM in the file overrides the requested
				// code page. A UTF-8 file with a BOM read as "1252" still decodes as UTF-8, and
				// the BOM is stripped.
				using var reader = new StreamReader(new MemoryStream(bytes), encoding, true);
				return reader.ReadToEnd();
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Reads the first line of text of the file and returns the text.", ReturnDescription = "Contents of the file up until the first line.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static string ReadFileFirstLine(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return string.Empty;
			}

			if (!Common.IsFilePathValid(filePath))
				return string.Empty;

			try
			{
				// An empty file has no first line, so FirstOrDefault returns null.
				return Core.FilePath.ReadLines(filePath).FirstOrDefault();
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Reads all bytes of the file and returns a byte array containing all of file's contents. Use this function only for small binary files.", ReturnDescription = "Entire contents of the file.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static byte[] ReadFileBytes(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return Array.Empty<byte>();
			}

			if (!Common.IsFilePathValid(filePath))
				return Array.Empty<byte>();

			try
			{
				return Core.FilePath.ReadAllBytes(filePath);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Write bytes to a file. Creates a new file and overwrites the file if already exists.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		[Parameter("bytes", "a byte array to be written to the file.")]
		public static void WriteBytesToFile(string filePath, byte[] bytes)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return;
			}

			if (!Common.IsFilePathValid(filePath))
				return;

			// A null byte array writes an empty file, so an existing file is still replaced.
			if (bytes == null)
			{
				bytes = Array.Empty<byte>();
			}

			try
			{
				// The parent directory is created before writing, so a path into a new folder
				// succeeds.
				var dir = FilePath.GetDirectoryName(filePath, true);

				FilePath.CreateDirectory(dir);
				FilePath.WriteAllBytes(filePath, bytes);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Write string to a file. Creates a new file and overwrites the file if already exists.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		[Parameter("text", "Text to be written to the file.")]
		public static void WriteTextToFile(string filePath, string text)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return;
			}

			if (!Common.IsFilePathValid(filePath))
				return;

			// Null text writes an empty file instead of failing.
			if (text == null)
			{
				text = string.Empty;
			}

			try
			{
				var dir = FilePath.GetDirectoryName(filePath, true);

				FilePath.CreateDirectory(dir);
				FilePath.WriteAllText(filePath, text);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Appends string to a file. Creates a new file if does not exist.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		[Parameter("text", "Text to be appended to the file.")]
		public static void AppendTextToFile(string filePath, string text)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return;
			}

			if (!Common.IsFilePathValid(filePath))
				return;

			if (text == null)
			{
				text = string.Empty;
			}

			try
			{
				// The directory is created first, so appending to a path in a missing folder
				// creates both the folder and the file.
				var dir = FilePath.GetDirectoryName(filePath, true);

				FilePath.CreateDirectory(dir);
				FilePath.AppendAllText(filePath, text);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Deletes a file if exists.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static void DeleteFile(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return;
			}
			if (!Common.IsFilePathValid(filePath))
				return;

			try
			{
				// Deleting a missing file is a silent no-op.
				if (FilePath.FileExists(filePath))
				{
					FilePath.DeleteFile(filePath);
				}
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Moves a file if exists.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		[Parameter("newFilePath", "New path of the file.")]
		public static void MoveFile(string filePath, string newFilePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return;
			}
			if (!Common.IsFilePathValid(filePath))
				return;
			// The destination gets the same blank and validity checks; failing them returns
			// quietly without moving anything.
			if (string.IsNullOrEmpty(newFilePath) || !Common.IsFilePathValid(newFilePath))
				return;

			try
			{
				// The move only happens when the source exists. The destination directory is
				// created first so the move has somewhere to go.
				if (FilePath.FileExists(filePath))
				{
					FilePath.CreateDirectory(FilePath.GetDirectoryName(newFilePath, true));
					FilePath.Move(filePath, newFilePath);
				}
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Copies a file to the specified destination file.")]
		[Category("Files")]
		[Parameter("sourceFilePath", "Full path of the source file.")]
		[Parameter("destFilePath", "Full path of the destination file.")]
		[Parameter("overWrite", "Indicates whether the existing file should be overwritten.")]
		public static void CopyFile(string sourceFilePath, string destFilePath, bool overWrite)
		{
			if (string.IsNullOrWhiteSpace(sourceFilePath))
			{
				return;
			}
			if (!Common.IsFilePathValid(sourceFilePath))
				return;
			if (string.IsNullOrEmpty(destFilePath) || !Common.IsFilePathValid(destFilePath))
				return;

			try
			{
				// The source's existence is not checked here, so a missing source fails inside
				// Copy and surfaces as CPFunctionException.
				FilePath.CreateDirectory(FilePath.GetDirectoryName(destFilePath, true));
				FilePath.Copy(sourceFilePath, destFilePath, overWrite);
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Enumerates Worksheets from an Excel file.", ReturnDescription = "Names of all the worksheets in the Excel workbook.")]
		[Category("Files")]
		[Parameter("excelFilePath", "Full path of the Excel workbook.")]
		public static List<string> GetExcelWorksheets(string excelFilePath)
		{
			try
			{
				// The whole body sits inside the try, so this license registration, which runs on
				// every call, is rewrapped on failure like the load.
				SpreadsheetInfo.SetLicense("YOUR-GEMBOX-SPREADSHEET-LICENSE-KEY");

				var worksheetNames = new List<string>();

				// Unlike the other functions, this path is not passed through
				// Common.IsFilePathValid.
				if (string.IsNullOrWhiteSpace(excelFilePath))
				{
					return worksheetNames;
				}

				var theType = excelFilePath.GetFileType();

				// Only Xls and Xlsx are loaded; any other detected type, such as CSV, gives an
				// empty list rather than an error.
				if (theType != FileType.Xls && theType != FileType.Xlsx)
				{
					return worksheetNames;
				}

				// The load options are chosen to match the detected format instead of letting the
				// library infer it.
				var workbook = theType == FileType.Xls ? ExcelFile.Load(excelFilePath, LoadOptions.XlsDefault) : ExcelFile.Load(excelFilePath, LoadOptions.XlsxDefault);
				// Names are added in the workbook's sheet order.
				worksheetNames.AddRange(from ExcelWorksheet worksheet in workbook.Worksheets select worksheet.Name);

				return worksheetNames;
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Returns information about a file", ReturnDescription = "Returns information for the specified file.")]
		[Category("Files")]
		[Parameter("filePath", "Path of the file.")]
		public static FileProperties GetFileInfo(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return null;
			}

			if (!Common.IsFilePathValid(filePath))
				return null;

			// This existence check runs before the try, so a file that vanishes afterwards fails
			// inside the try and is rewrapped.
			if (!Core.FilePath.FileExists(filePath))
				return null;

			try
			{
				var fi = FilePath.GetFileInfo(filePath);

				// Each UTC field comes from its local time through ToUniversalTime. The attribute
				// flags come from HasFlag on the same Attributes value.
				return new FileProperties()
				{
					DirectoryName = fi.Directory,
					Length = fi.Length,
					Name = fi.Name,
					CreationTime = fi.CreationTime,
					CreationTimeUtc = fi.CreationTime.ToUniversalTime(),
					Extension = fi.Extension,
					LastAccessTime = fi.LastAccessTime,
					LastAccessTimeUtc = fi.LastAccessTime.ToUniversalTime(),
					LastWriteTime = fi.LastWriteTime,
					LastWriteTimeUtc = fi.LastWriteTime.ToUniversalTime(),
					FullName = fi.FullName,
					Exists = fi.Exists,
					IsReadOnly = fi.IsReadOnly,
					IsSystem = fi.Attributes.HasFlag(FileAttributes.System),
					IsDirectory = fi.Attributes.HasFlag(FileAttributes.Directory),
					IsEncrypted = fi.Attributes.HasFlag(FileAttributes.Encrypted),
					IsHidden = fi.Attributes.HasFlag(FileAttributes.Hidden),
				};
			}
			catch (Exception e)
			{
				throw new CPFunctionException(e.Message, e);
			}
		}

		[Function("Gets the number of pages in a PDF file")]
		[Category("Files")]
		[Parameter("FilePath", "Path to the PDF file")]
		public static int GetPdfPageCount(string pdfFilePath)
		{
			// workFile starts as the caller's path and is replaced only when a local copy has to
			// be made.
			var workFile = pdfFilePath;
			try
			{
				// A local copy is made only in a cloud deployment and only for a cloud path;
				// otherwise the path is opened directly.
				if (JaldaLinContext.IsCloudDeployment && CloudPath.IsCloudPath(pdfFilePath))
				{
					workFile = CloudPath.GetLocalCopy(pdfFilePath);
				}
				// The document is opened read-only and disposed before the finally block runs, so
				// the temporary copy is no longer open when it is deleted.
				using var pdfDoc = PdfReader.Open(CloudPath.SubstitutePath(workFile), PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.ReadOnly);
				return pdfDoc.PageCount;
			}
			finally
			{
				// The temporary local copy is deleted even when opening fails. Exceptions here are
				// not rewrapped as CPFunctionException.
				if (workFile != pdfFilePath)
				{
					FilePath.DeleteFile(workFile);
				}
			}
		}

		#region Private Methods

		/// <summary>
		/// \w+ matches runs of letters, digits and underscores, so "don't" splits into "don" and
		/// "t".
		/// </summary>
		private static Regex _WordRegex = new Regex(@"\w+", RegexOptions.Compiled); // there are better regexes for words, but this one is for simple tokenizing

		#endregion
	}

	/// <summary>
	/// A settable snapshot of file metadata filled by GetFileInfo, with local times paired with
	/// their UTC conversions.
	/// </summary>
	public class FileProperties
	{
		public string DirectoryName { get; set; }

		public bool Exists { get; set; }

		public long Length { get; set; }

		public string Name { get; set; }

		public DateTime CreationTime { get; set; }

		public DateTime CreationTimeUtc { get; set; }

		public string Extension { get; set; }

		public string FullName { get; set; }

		public DateTime LastAccessTime { get; set; }

		public DateTime LastAccessTimeUtc { get; set; }

		public DateTime LastWriteTime { get; set; }

		public DateTime LastWriteTimeUtc { get; set; }

		public bool IsReadOnly { get; set; }

		public bool IsSystem { get; set; }

		public bool IsDirectory { get; set; }

		public bool IsEncrypted { get; set; }

		public bool IsHidden { get; set; }
	}

    /// <summary>
    /// Three string properties with no behaviour; nothing in these files sets or reads them.
    /// </summary>
    public class EdiMetaProperties
    {
        public string Dialect { get; set; }

        public string Version { get; set; }

        public string MessageType { get; set; }
    }
}
