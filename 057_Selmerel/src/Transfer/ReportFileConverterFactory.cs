/*
 * Maps a file's extension to the converter that turns the file into text, and tells text readers
 * which files must be converted before reading.
 */
using System.Linq;
using GemBox.Spreadsheet;
using Selmerel.Core;
using StringExtensionMethods = Selmerel.Core.StringExtensionMethods;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    static class ReportFileConverterFactory
    {
        private static readonly string
            DoesNotSupportFileType = Strings.ReportMinerDoesNotSupportP0Files;

        public static IReportFileConverter Create(UdDocument report, string filePath)
        {
            var fileExtension = filePath.GetFileTypeStr();

            // Extensions are compared in lower case, and pdf and tif share one converter. Any
            // unlisted extension throws a TransferException naming it.
            switch (fileExtension.ToLower())
            {
                case "pdf":
                case "tif":
                    return new PdfToTextConverter(report);

                case "xps":
                    return new XpsToTextConverter();

                case "xls":
                case "xlsx":
                    return new XlsToTextConverter();

                case "doc":
                case "rtf":
                case "docx":
                    return new DocxRtfToTextConverter();
                case "htm":
                case "html":
                    return new HtmlReportFileConverter();

                default:
                    throw new TransferException(string.Format(DoesNotSupportFileType, fileExtension));
            }
        }

        public static bool NeedsConversion(string filePath)
        {
            // Only these eight extensions need conversion. htm and html have a converter in Create
            // but return false here, so a text reader opens them directly.
            var fileExtensions = new[]
            {
                "pdf", "xps",
                "doc", "docx",
                "rtf", "tif",
                "xls", "xlsx"
            };
            var extension = filePath.GetFileTypeStr().ToLower();

            return fileExtensions.Any(fe => fe == extension);
        }
    }
}
