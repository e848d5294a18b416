/*
 * Runs the export as a background loop in which each item name becomes a dataflow document that
 * reads one table from the database and writes it to one file. Items yields entity names when the
 * context has a data model and table full names otherwise, and BuildDocumentToRun resolves each
 * name back to a TableInfo the same way. The destination action is chosen by file type and its
 * path by GetFilePath, with the file or worksheet name shaped by OutputFileNameType. In
 * multiple-worksheet mode every item targets the same workbook: the first item overwrites it and
 * later items append, as tracked by IsFirstTime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal class ExportDataToFilesProcessor : BackgroundTaskLoopProcessorBase
    {
        /// <summary>
        /// Cleared after the first worksheet action is built in multiple-worksheet mode. Later
        /// items then append to the workbook, which relies on documents being built in item order
        /// on this instance.
        /// </summary>
        bool IsFirstTime = true;
        
        public ExportDataToFilesProcessor(WorkflowRuntimeContext context, WorkflowItemDataExportToFiles itemData)
            : base(context, itemData.Name)
        {
            ExportContext = itemData.ExportContext;
        }

        public ExportDataToFilesProcessor(WorkflowRuntimeContext context, WorkflowItemDataRunBackgroundTask task)
            : base(context, task.Name)
        {
            // Rebuilds the context from the task's XML. TableInfos is not serialized, so its
            // getter derives the tables again.
            ExportContext = task.TaskInfo.XmlToClassObject<ExportDataToFilesContext>();
        }

        protected override void OnInitialize()
        {
            // The export context is initialized with the runtime context before the base loop
            // setup runs.
            ExportContext.Initialize(Context);
            base.OnInitialize();
        }

        private ExportDataToFilesContext ExportContext { get; }

        protected override IEnumerable<string> Items
        {
            get
            {
                // With a data model each item is an entity name, otherwise it is a table's full
                // name. BuildDocumentToRun and GetItemName depend on this same choice.
                return ExportContext.DataModel != null
                    ? ExportContext.GetEntities()
                    : ExportContext.TableInfos.Select(item => item.FullName);
            }
        }

        protected override bool IsPushdown => false;

        protected override DataflowDocument BuildDocumentToRun(string itemName)
        {
            var dbInfo = ExportContext.DbInfo;
            // Resolves the item exactly as Items produced it: parsed from a full name without a
            // data model, or looked up as an entity with one.
            var tableInfo = ExportContext.DataModel is null
                ? TableInfo.CreateFromFullName(itemName)
                : ExportContext.DataModel.GetTableInfo(itemName);
            
            var source = DynamicActionBuilder.CreateDbSource(dbInfo.CloneWithXmlSerialization(), tableInfo);
            var destination = CreateWriteToFileAction(itemName);

            // Dots in the full name become underscores in the document name, so a full name of
            // dbo.Orders gives dbo_Orders.
            var document = new DataflowDocument()
            {
                Name = tableInfo.FullName.Replace('.', '_')
            };

            document.AddAction(source, false);
            // The destination is linked after the source, and the returned task is awaited
            // synchronously so the document is complete before it is returned.
            document.InsertAction(destination, source.Name, DropAction.InsertAfter, null, true, null).Wait();

            return document;
        }

        private FlowDocumentItemAction CreateWriteToFileAction(string itemName)
        {
            var filePath = GetFilePath(itemName);
            // A file type outside these four throws NotSupportedException, which stops building
            // this item's document.
            return ExportContext.ExportDataTargetOptions.FileType switch
            {
                OutputFileType.Csv => CreateWriteToCsvAction(filePath),
                OutputFileType.Xlsx => CreateWriteToExcelAction(filePath, itemName),
                OutputFileType.Parquet => CreateWriteToParquetAction(filePath),
                OutputFileType.Avro => CreateWriteToAvroAction(filePath),
                _ => throw new NotSupportedException($"File type {ExportContext.ExportDataTargetOptions.FileType} is not supported")
            };
        }

        private FlowDocumentItemAction CreateWriteToExcelAction(string filePath, string itemName)
        {
            var destination = DynamicActionBuilder.CreateEmptyExcelDestination(filePath);
            
            // Without multiple worksheets, each item gets its own workbook with default settings.
            // Only multiple-worksheet mode sets a worksheet name and the append flag.
            if (!ExportContext.ExportDataTargetOptions.WriteToMultipleWorksheets)
            {
                return destination;
            }

            var excelDestination = (DataflowItemDataDestinationExcel)destination.ItemData;
            if (ExportContext.ExportDataTargetOptions.WriteToMultipleWorksheets)
            {
                string worksheetName = GetItemName(itemName);
                excelDestination.Worksheet = worksheetName;
            }

            var writerOptions = (ExcelWriterOptions)excelDestination.Layout.WriterOptions;
            if (!ExportContext.ExportDataTargetOptions.WriteToMultipleWorksheets)
            {
                return destination;
            }
            
            // The first item creates the workbook afresh and later items add their worksheet to
            // it. For example, three tables give Append values of false, true and true.
            if (IsFirstTime)
            {
                writerOptions.Append = false;
                IsFirstTime = false;
            }
            else
            {
                writerOptions.Append = true;
            }           
           
            return destination;
        }
        
        private  string GetItemName(string itemName)
        {
            var tableInfo = ExportContext.DataModel is null
                ? TableInfo.CreateFromFullName(itemName)
                : ExportContext.DataModel.GetTableInfo(itemName);
    
            // The schema prefix uses the configured separator and is empty when the table has no
            // schema. For example, with schema sales, a separator of '_' and table Orders,
            // Schema_TableName gives sales_Orders.
            var schemaDotSeparatedName = string.IsNullOrWhiteSpace(tableInfo.Schema) ? string.Empty : tableInfo.Schema + ExportContext.ExportDataTargetOptions.SchemaTableNameSeparator;

            var outputFileNameType = ExportContext.ExportDataTargetOptions.OutputFileNameType;

            // EntityName falls back to the bare table name when there is no data model. Any other
            // value returns the item name unchanged.
            return outputFileNameType switch
            {
                OutputFileNameType.Schema_TableName => schemaDotSeparatedName + tableInfo.Name,
                OutputFileNameType.EntityName => ExportContext.DataModel is null ? tableInfo.Name : itemName,
                OutputFileNameType.TableName => tableInfo.Name,
                _ => itemName,
            };
        }

        
        private string GetFilePath(string itemName)
        {
            // In multiple-worksheet mode every item shares one workbook path, which Verify
            // requires to be set.
            if (ExportContext.ExportDataTargetOptions.WriteToMultipleWorksheets)
            {
                return ExportContext.ExportDataTargetOptions.ExcelFilePath!.UncPath;
            }
            
            var fileName = GetItemName(itemName);
            // The extension is the lower-cased file type name. For example, Csv for table Orders
            // gives Orders.csv in the target directory.
            return Path.Combine(ExportContext.ExportDataTargetOptions.Directory?.UncPath!, $"{fileName}.{ExportContext.ExportDataTargetOptions.FileType.ToString().ToLower()}");
        }

        private FlowDocumentItemAction CreateWriteToCsvAction(string filePath)
        {
            var destination = DynamicActionBuilder.CreateEmptyCsvDestination(filePath);
            var delimitedDestination = (DataflowItemDataDestinationDelimited)destination.ItemData;

            // The delimiters come from the target options. The quote character is the first
            // character of TextQualifier, or a double quote when TextQualifier is empty.
            delimitedDestination.FieldDelimiter = ExportContext.ExportDataTargetOptions.FieldDelimiter;
            delimitedDestination.RecordDelimiter = ExportContext.ExportDataTargetOptions.RowDelimiter;
            ((DelimitedReaderOptions)delimitedDestination.Layout.ReaderOptions).QuoteChar = ExportContext.ExportDataTargetOptions.TextQualifier.Length > 0 ? ExportContext.ExportDataTargetOptions.TextQualifier[0] : '"';

            return destination;
        }

        private FlowDocumentItemAction CreateWriteToParquetAction(string filePath)
        {
            // Parquet output uses the builder's default settings for the given path.
            var destination = DynamicActionBuilder.CreateEmptyParquetDestination(filePath);

            return destination;
        }
        
        private FlowDocumentItemAction CreateWriteToAvroAction(string filePath)
        {
            // Avro output also uses the builder's default settings.
            var destination = DynamicActionBuilder.CreateEmptyAvroDestination(filePath);

            return destination;
        }
    }
}
