/*
 * Builds a column layout for a file by choosing a layout builder from the runtime type of its
 * reader options. When the caller gives no options, they are derived from the file: first from the
 * file type found from the path, then, for plain text, from content detection. Delimited input
 * also has its field, record and quote characters detected from the file. The builder's result is
 * cast to BaseLayout and returned.
 */
using Selmerel.Transfer.UiSupport;
using Selmerel.Core;
using System;
using System.Linq;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public static class FileLayoutBuilderFactory
{
    public static BaseLayout CreateLayout(string filePath, FileReaderOptions options = null, IFlowContext context = null)
    {
        // Options passed in by the caller are used as given. Only options created by detection get
        // FilePath and FilePathResolved set further down.
        var readerOptions = options ?? CreateReaderOptions(filePath);

        // The arm is chosen by the options' runtime type. A plain FileReaderOptions, which is what
        // unrecognised text content produces, falls to the default arm and throws
        // NotSupportedException.
        ILayoutBuilder builder = readerOptions switch
        {
            DelimitedReaderOptions delimitedReaderOptions => new DelimitedLayoutBuilder(delimitedReaderOptions),

            ParquetReaderOptions parquetReaderOptions => new ParquetLayoutBuilder(filePath, parquetReaderOptions),

            AvroReaderOptions avroReaderOptions => new AvroLayoutBuilder(filePath, avroReaderOptions),

            ExcelReaderOptions excelReaderOptions => new ExcelSingleSheetLayoutBuilder(filePath, excelReaderOptions),

            FixedReaderOptions fixedReaderOptions => new FixedLayoutBuilder(filePath, fixedReaderOptions),

            JsonReaderOptions jsonReaderOptions => new JsonLayoutBuilder(jsonReaderOptions),

            MarkdownReaderOptions markdownReaderOptions => new MarkdownLayoutBuilder(markdownReaderOptions),

            _ => throw new NotSupportedException($"Reader options {readerOptions.GetType()} is not supported.")
        };

        // The cast throws InvalidCastException if a builder returns something that is not a
        // BaseLayout.
        return (BaseLayout)builder.Build(context);
    }

    /// <summary>
    /// CreateLayout calls this without a context, so on that path the detectors below receive null.
    /// </summary>
    private static FileReaderOptions CreateReaderOptions(string filePath, IFlowContext context = null)
    {
        var fileType = FilePath.GetFileType(filePath);

        var readerOptions = fileType switch
        {
            FileType.Csv => CreateDelimitedReaderOptions(filePath, context),
            FileType.Parquet => new ParquetReaderOptions(filePath),
            FileType.Avro => new AvroReaderOptions(filePath),
            FileType.Xlsx or FileType.Excel2007Binary => new ExcelReaderOptions(filePath),
            FileType.Txt => CreateTextFileReaderOptions(filePath, context),
            FileType.Json => new JsonReaderOptions(filePath) { IsArray = true },
            FileType.Markdown or FileType.MarkdownAlternate => new MarkdownReaderOptions(filePath),
            _ => throw new NotSupportedException($"File type {fileType} is not supported.")
        };

        // Every detected options object gets the path set here, including delimited options that
        // were constructed without one.
        readerOptions.FilePathResolved.SetPath(filePath, true);
        readerOptions.FilePath = filePath;

        return readerOptions;
    }

    private static DelimitedReaderOptions CreateDelimitedReaderOptions(string filePath, IFlowContext context = null)
    {
        var detector = new DelimiterDetector();

        var delimiters = detector.GetDelimiters(filePath, context);

        // A null result means no delimiters were found, so the DelimitedReaderOptions defaults
        // apply.
        return delimiters == null
            ? new DelimitedReaderOptions()
            : new DelimitedReaderOptions
            {
                FieldDelimiter = delimiters.Field,
                RecordDelimiter = delimiters.Record,
                QuoteChar = delimiters.QuoteChar,
            };
    }

    private static FileReaderOptions CreateTextFileReaderOptions(string filePath, IFlowContext context = null)
    {
        var format = FileFormatDetector.DetectFormat(filePath, context?.DocumentContext);

        // Unlike the FileType.Json arm above, JSON found by content detection does not have
        // IsArray set.
        return format.Format switch
        {
            FileFormatDetector.FileFormat.FixedLength =>
                CreateFixedReaderOptions(format),

            FileFormatDetector.FileFormat.Delimited => 
                CreateDelimitedReaderOptions(filePath, context),

            FileFormatDetector.FileFormat.Json => 
                new JsonReaderOptions(filePath),

            FileFormatDetector.FileFormat.Markdown => 
                new MarkdownReaderOptions(filePath),

            _ => new FileReaderOptions()
        };
            
        // Copies the detected field boundaries into a list, which becomes the start marker for
        // each fixed-width field.
        FixedReaderOptions CreateFixedReaderOptions(FileFormatDetector.DetectionResult result)
        {
            return new FixedReaderOptions
            {
                FieldStartMarkers = result.FieldBoundaries.ToList()
            };
        }
    }
}
