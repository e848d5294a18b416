/*
 * Builds a minimal dataflow document for a data dump export, holding one source action chosen by
 * the export's source type. For the three known destination types it also adds one destination
 * action connected to that source. File destinations are inserted after the source, while a
 * database destination is added and mapped explicitly to its Input_Insert.
 */
using Selmerel.Core;
using Selmerel.Parsers;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Use this class to generate a bare-bone dataflow object from a Data Dump export workflow object
    /// </summary>
    internal class ExportDataflowBuilder
    {
        public DataflowDocument Build(WorkflowItemDataDataDump export)
        {
            var doc = new DataflowDocument();

            // The document is named from the source table's Name or the source file's name without
            // extension, so orders.txt gives orders.df.
            var sourceName = export.SourceType == ExportFormatType.DatabaseTable
                ? export.SourceTableInfo.Name: FilePath.GetFileNameWithoutExtension(export.SourceFile.UncPath);
            doc.Name = sourceName + ".df";
            
            // An unsupported source type throws TransferException before anything is added to the
            // document.
            FlowDocumentItemAction sourceDoc = export.SourceType switch
            {
                ExportFormatType.DelimitedFile =>
                    DynamicActionBuilder.CreateCsvSource(export.SourceFile.UncPath),
                ExportFormatType.ExcelFile =>
                    DynamicActionBuilder.CreateExcelSource(export.SourceFile.UncPath),
                ExportFormatType.DatabaseTable =>
                    DynamicActionBuilder.CreateDbSource(export.DbInfo, export.SourceTableInfo),
                _ => throw new TransferException("Invalid source type for export {0}", export.SourceType.ToString("G"))
            };

            doc.AddAction(sourceDoc);
            
            FlowDocumentItemAction destinationAction;

            switch (export.DestinationType)
            {
                case ExportFormatType.DelimitedFile:

                    string destinationFilePath = BuildFilePath(export, FileType.Csv);
                    destinationAction = DynamicActionBuilder.CreateEmptyCsvDestination(destinationFilePath);
                    // InsertAction is waited on, so Build returns only once the destination sits
                    // after the source.
                    doc.InsertAction(destinationAction, sourceDoc.Name, DropAction.InsertAfter).Wait();
                    break;

                case ExportFormatType.ExcelFile:

                    string excelFilePath = BuildFilePath(export, FileType.Xlsx);
                    destinationAction = DynamicActionBuilder.CreateEmptyExcelDestination(excelFilePath);
                    doc.InsertAction(destinationAction,sourceDoc.Name, DropAction.InsertAfter).Wait();
                    break;

                case ExportFormatType.DatabaseTable:

                    // A blank destination table name falls back to the source action's name while
                    // keeping the destination schema.
                    var destTableInfo = string.IsNullOrWhiteSpace(export.DestinationTableInfo.Name)
                        ? new TableInfo(sourceDoc.Name, export.DestinationTableInfo.Schema)
                        : export.DestinationTableInfo;
                    
                    destinationAction = DynamicActionBuilder.CreateEmptyDbTableDestination(export.DestinationDbInfo, destTableInfo);
                    doc.AddAction(destinationAction);
                    doc.AddMap(sourceDoc.Name, $"{destinationAction.Name}.Input_Insert");
                    break;

                // Any other destination type leaves a document holding only the source action.
                default:
                    break;
            }
            
            return doc;
        }

        private static string BuildFilePath(WorkflowItemDataDataDump export, FileType fileType)
        {
            // Database sources use the table's FullName here, whereas the document name uses Name.
            var fileName = export.SourceType == ExportFormatType.DatabaseTable
                            ? export.SourceTableInfo.FullName
                            : FilePath.GetFileNameWithoutExtension(export.SourceFile.UncPath);
            
            // A name that does not start with a letter gets an A prefix, so 9orders becomes
            // A9orders; an empty name throws at fileName[0].
            if (!char.IsLetter(fileName[0]))
                fileName = "A" + fileName;
                
            // The extension is the enum name of fileType, so FileType.Csv yields a path ending in
            // .Csv.
            return $"{FilePath.Combine(export.DestinationDirectory.UncPath, fileName)}.{fileType}";
        }
    }
}
