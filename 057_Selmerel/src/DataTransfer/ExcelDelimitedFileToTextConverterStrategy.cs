/*
 * Turns one worksheet of an Excel file into plain text. The strategy casts the request and runs
 * the converter on a thread-pool task. The converter first loads the workbook with GemBox to
 * validate it and to read the worksheet names. It then reads the chosen sheet through
 * ReportExcelReader, using report options taken from the request, and joins the lines, adding form
 * feeds at page breaks.
 */
using Selmerel.DataContracts.PythonServer;
using Selmerel.Localization;
using Selmerel.Transfer;
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    public class ExcelDelimitedFileToTextConverterStrategy : IConverterStrategy
    {
        public IFlowRuntimeContext context;
        public ExcelDelimitedFileToTextConverterStrategy(IFlowRuntimeContext context)
        {
            this.context = context;
        }
        public async Task<string> ConvertAsync(IModelConverterRequest request, CancellationToken cancellationToken, IFlowRuntimeContext context, Dictionary<string, string> headers = null)
        {
            // Direct cast: a request of any other type throws InvalidCastException before any work
            // starts.
            ExcelDelimitedFileToTextRequest ExcelToTextRequest = (ExcelDelimitedFileToTextRequest)request;

            ExcelDelimitedFileToTextConverter converter = new ExcelDelimitedFileToTextConverter();
            // Task.Run's overload for a delegate returning Task<string> unwraps the inner task, so
            // the awaited value is the text itself. The token passed to Task.Run only prevents the
            // work from starting if it is already cancelled.
            string result = await Task.Run(() => converter.Convert(ExcelToTextRequest, cancellationToken), cancellationToken);

            return result;
        }


    }

    /// <summary>
    /// Provides conversion functionality from Excel to text files.
    /// </summary>
    public class ExcelDelimitedFileToTextConverter
    {
        /// <summary>
        /// Converts an Excel file to text based on the specified parameters.
        /// </summary>
        /// <param name="requestOptions">The request describing the source file and the conversion options.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The text content of the converted worksheet.</returns>
        /// <exception cref="TransferException">Thrown when the source file is not a valid Excel file.</exception>
        public Task<string> Convert(ExcelDelimitedFileToTextRequest requestOptions, CancellationToken cancellationToken)
        {
            ExcelFile logicalExcelFile;
            // Any load failure, whatever its cause, is reported as an unsupported format naming
            // only the file name, with the original exception kept as the inner exception.
            try
            {
                logicalExcelFile = ExcelFile.Load(requestOptions.SourceFilePath);
            }
            catch (Exception ex)
            {
                throw new TransferException(
                    string.Format(Localizable.Messages.UnsupportedExcelFileFormatP0.Text,
                                  Path.GetFileName(requestOptions.SourceFilePath)),
                    ex);
            }

            // The worksheet names are needed only to pick a default sheet.
            var worksheets = logicalExcelFile.Worksheets
                                           .Select(ws => ws.Name)
                                           .ToList();

            // A null, empty or whitespace WorkSheetName selects the first worksheet, and First()
            // throws if the workbook has none. A given name is passed on without checking that it
            // appears in the list.
            var reportOptions = new ReportOptions
            {
                ExcelWorksheet = string.IsNullOrWhiteSpace(requestOptions.WorkSheetName)
                    ? worksheets.First()
                    : requestOptions.WorkSheetName,
                AddSpaceBetweenExcelColumns = requestOptions.SpaceBetweenExcelColumns,
                BlankLinesForEof = requestOptions.BlankLinesBeforeEndOfFile,
                TabSize = requestOptions.TabSize,
            };

            // The file is opened a second time by path, this time by the report reader. The reader
            // takes its options from a UdDocument built only to carry them, and its third argument
            // is null.
            var reader = new ReportExcelReader(requestOptions.SourceFilePath, 
                                               new UdDocument { Options = reportOptions },
                                               null);
            // Opened before BuildContent enumerates the reader's lines.
            reader.Open();

            string content = BuildContent(reader);
            // The work is synchronous, and the text is wrapped in an already completed task.
            return Task.FromResult(content);
        }

        private string BuildContent(ReportExcelReader reader)
        {
            var sb = new StringBuilder();
            foreach (var line in reader)
            {
                // A page-break line is written as \f, then its text, then a newline, so the form
                // feed starts the new page's first line.
                if (line.IsPageBreak)
                    sb.Append('\f');

                sb.AppendLine(line.Text);
            }
            return sb.ToString();
        }
    }

}
