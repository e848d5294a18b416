/*
 * Builds the dataflow source action for each file to import and lists the item names the import
 * loop runs over. Items starts from the context's file list and filters it by table names or by
 * data model entities. When each worksheet is imported separately, it then replaces every Excel
 * file with one name per worksheet of the form dir/name#worksheet.ext. CreateReadFromFileAction
 * reverses that encoding by splitting on '#' to recover the workbook path and worksheet, then
 * picks a CSV, Excel, Parquet or Avro reader by file type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Selmerel.Core;
using Selmerel.Functions;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class FileImportSourceActionBuilder
{
    /// <summary>
    /// The import context shared by every method here, read for files, filters, worksheet mode and
    /// delimiter settings.
    /// </summary>
    private ImportDataFromFilesContext rfi;

    public FileImportSourceActionBuilder(ImportDataFromFilesContext context)
    {
        rfi = context;
    }

    public FlowDocumentItemAction CreateReadFromFileAction(string itemName, IFlowContext context)
    {
        var fileType = FilePath.GetFileType(itemName);

        // A worksheet item such as C:\in\Book#Sheet1.xlsx splits into C:\in\Book and Sheet1.xlsx.
        // All other items stay whole.
        var worksheetSplit = rfi.ImportEachWorksheetInSeparateTable
                             && fileType is FileType.Xls or FileType.Xlsx
            ? itemName.Split('#')
            : new[] { itemName };
        var filePath = worksheetSplit[0];
        var worksheetName = worksheetSplit.Length > 1 ? worksheetSplit[1] : null;
        // Removes the extension that ExpandWorksheetFiles appended, so Sheet1.xlsx becomes Sheet1.
        var worksheetFileName =
            worksheetName != null ? Path.GetFileNameWithoutExtension(worksheetName) : null;

        var fileExtension = Path.GetExtension(itemName);

        if (worksheetFileName != null)
        {
            // Restores the workbook's extension, so C:\in\Book becomes C:\in\Book.xlsx.
            filePath = filePath + fileExtension;
        }

        // Csv and Selmerel_Delimited both use the delimited reader with the unsplit item name,
        // since only Excel items are ever split.
        return fileType switch
        {
            FileType.Csv => CreateReadFromCsvAction(itemName),
            FileType.Selmerel_Delimited => CreateReadFromCsvAction(itemName),
            FileType.Xlsx => CreateReadFromExcelAction(filePath, worksheetFileName),
            FileType.Xls => CreateReadFromExcelAction(filePath, worksheetFileName),
            FileType.Parquet => CreateReadFromParquetAction(filePath),
            FileType.Avro => CreateReadFromAvroAction(filePath),
            _ => throw new NotSupportedException(
                $"File extension {Path.GetExtension(filePath)} is not supported")
        };
    }

    public IEnumerable<string> Items
    {
        get
        {
            var files = new List<string>(rfi.Files);

            // The table name filter applies only without a data model. With a data model the
            // entity filter is used and TableNames is ignored, and with neither every file passes.
            if (rfi.DataModel is null && !string.IsNullOrWhiteSpace(rfi.TableNames))
            {
                files = FilterFilesByTableNames(files).ToList();
            }
            else if (rfi.DataModel is not null)
            {
                files = FilterFilesByViewEntities(files).ToList();
            }

            return ExpandWorksheetFiles(files);
        }
    }

    private IEnumerable<string> FilterFilesByTableNames(IEnumerable<string> files)
    {
        // Each listed name is reduced to the Name of the TableInfo parsed from it. It is then
        // compared case-insensitively to file names without extension.
        var tableNames = rfi.TableNames
            .Split(OperationContext.ItemSeparators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(tableName =>
            {
                var tableInfo = TableInfo.CreateFromFullName(tableName);
                return tableInfo.Name;
            })
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        return files.Where(file =>
        {
            var fileName = GetFileNameWithoutExtension(file);
            return tableNames.Contains(fileName);
        });
    }

    private IEnumerable<string> FilterFilesByViewEntities(IEnumerable<string> files)
    {
        var entityNames = rfi.GetEntities().ToHashSet(StringComparer.OrdinalIgnoreCase);

        // An empty entity set means no filtering rather than an empty result.
        if (entityNames.Count == 0)
        {
            return files;
        }

        return files.Where(file =>
        {
            var fileName = GetFileNameWithoutExtension(file);
            return entityNames.Contains(fileName);
        });
    }

    private string GetFileNameWithoutExtension(string fileName)
    {
        // A worksheet suffix is stripped first, so dir/Book#Sheet1.xlsx compares as Book.
        if (fileName.Contains('#'))
        {
            fileName = fileName.Split('#')[0];
        }

        return Path.GetFileNameWithoutExtension(fileName);
    }

    private IEnumerable<string> ExpandWorksheetFiles(List<string> files)
    {
        // Without separate worksheet import, Excel files stay single items and are read with the
        // default worksheet.
        if (!rfi.ImportEachWorksheetInSeparateTable)
        {
            return files;
        }

        var toReturn = new List<string>();
        files.ForEach(file =>
        {
            var extension = FilePath.GetFileType(file);
            if (extension is FileType.Xls or FileType.Xlsx)
            {
                var fileWithoutExtension = Path.GetFileNameWithoutExtension(file);
                var fileDirectory = Path.GetDirectoryName(file);
                // Each workbook is opened to list its worksheets, so a workbook with no worksheets
                // contributes no items.
                var worksheets = FileFunctions.GetExcelWorksheets(file);
                toReturn.AddRange(worksheets.Select(worksheet =>
                    Path.Combine(fileDirectory, $"{fileWithoutExtension}#{worksheet}{Path.GetExtension(file)}")));
            }
            else
            {
                toReturn.Add(file);
            }
        });
        return toReturn;
    }

    private FlowDocumentItemAction CreateReadFromExcelAction(string itemName, string worksheetName)
    {
        var action = DynamicActionBuilder.CreateExcelSource(itemName, worksheetName);
        // Without a worksheet name, the action reads the workbook's default worksheet.
        if (worksheetName == null)
        {
            return action;
        }

        var dataflowDataSourceItem = (DataflowItemDataSourceExcel)action.ItemData;
        dataflowDataSourceItem.Worksheet = worksheetName;
        return action;
    }

    private FlowDocumentItemAction CreateReadFromCsvAction(
        string itemName)
    {
        var readerOptions = CreateCsvReaderOptions(itemName);
        
        var action = DynamicActionBuilder.CreateCsvSource(itemName, readerOptions);
        var dataflowDataSourceItem = (DataflowItemDataSourceDelimited)action.ItemData;
        
        // The resolved delimiter and quote character are copied onto the source item and its
        // layout's reader options.
        dataflowDataSourceItem.FieldDelimiter = readerOptions.FieldDelimiter;
        ((DelimitedReaderOptions)dataflowDataSourceItem.Layout.ReaderOptions).QuoteChar = readerOptions.QuoteChar;
        
        return action;
    }

    private FlowDocumentItemAction CreateReadFromParquetAction(string filePath)
    {
        var action = DynamicActionBuilder.CreateParquetSource(filePath);
        return action;
    }

    private FlowDocumentItemAction CreateReadFromAvroAction(string filePath)
    {
        var action = DynamicActionBuilder.CreateAvroSource(filePath);
        return action;
    }

    private DelimitedReaderOptions CreateCsvReaderOptions(string filePath)
    {
        // With auto-detection on, the delimiters are taken from the file itself. Otherwise the
        // null result selects the configured settings below.
        Delimiters detected = rfi.AutoDetectDelimiters
            ? new DelimiterDetector().GetDelimiters(filePath)
            : null;

        var options = new DelimitedReaderOptions();

        if (detected is null)
        {
            // A null field delimiter defaults to a comma, and an empty qualifier defaults to a
            // double quote. The encoding is taken from FileSourceInfo.
            options.FieldDelimiter        = rfi.FieldDelimiter ?? ",";
            options.RecordDelimiter       = rfi.RowDelimiter;
            options.QuoteChar             = rfi.TextQualifier.Length > 0 ? rfi.TextQualifier[0] : '"';
            options.Encoding              = rfi.FileSourceInfo.Encoding;
        }
        else
        {
            // Detected settings leave the encoding at its default and read every record when
            // building the layout.
            options.FieldDelimiter               = detected.Field;
            options.RecordDelimiter              = detected.Record;
            options.QuoteChar                    = detected.QuoteChar;
            options.NumberOfRecordsToReadForLayoutBuilding = int.MaxValue;
        }

        return options;
    }
}
