/*
 * Maps dataflow configuration to a concrete IReader. CreateFileReader chooses by the type of the
 * dataflow item and reads from an explicit file path, while CreateReader chooses by layout type
 * and takes the source location from the layout's own reader options. The per-format helpers
 * choose between plain, tree or hierarchical, COBOL, incremental and partitioned readers based on
 * the reader options, and their isPreviewing flag keeps delimited, fixed and database layouts away
 * from partitioned readers. Any unmatched type ends in a TransferException that names that type.
 */
using Selmerel.Core;
using Selmerel.Transfer.Cobol;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Microsoft.Extensions.Options;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class ReaderFactory
    {
        /// <summary>
        /// The item's layout is cast to the type each reader expects, and the file path is passed
        /// straight through to every reader except the data-prep reader, which takes none.
        /// </summary>
        public static IReader CreateFileReader(DataflowItemDataWithLayout itemData, string filePath, IFlowRuntimeContext context)
        {
            IReader reader;
            switch (itemData)
            {
                case DataflowItemDataSourceDelimited:
                    reader = new DelimitedReader(itemData.Layout as DelimitedLayout, filePath, context);
                    break;
                case DataflowItemDataSourceFixed:
                {
                    // This call resolves to the parameterless local function declared below, not
                    // to the static CreateFixedReader that takes a layout; a fixed layout flagged
                    // as a COBOL data file gets the COBOL reader instead.
                    reader = CreateFixedReader();
                    break;
                    IReader CreateFixedReader()
                    {
                        var layout = (FixedLayout)itemData.Layout;
                        if (layout.ReaderOptions.IsCobolDataFile)
                            return new CobolRecordReader(layout, filePath, context);

                        return new FixedReader(itemData.Layout as FixedLayout, filePath, context);
                    }
                }
                case DataflowItemDataUd sourceUD:
                    reader = new ReportReader(sourceUD, filePath, context);
                    break;
                case DataflowItemDataFileToTextConverter sourceFileToTextConverter:
                    reader = new FileToTextConverter(sourceFileToTextConverter, filePath, context);
                    break;
                case DataflowItemDataSourceParquet:
                    reader = new ParquetReaders(itemData.Layout as ParquetLayout, filePath, context);
                    break;
                case DataflowItemDataSourceExcel:
                    reader = new ExcelReader(itemData.Layout as ExcelLayout, filePath, context);
                    break;
                case DataflowItemDataSourceCobol:
                    reader = new CobolRecordReader(itemData.Layout as CobolLayout, filePath, context);
                    break;
                case DataflowItemDataSourceXml:
                    reader = new XmlRecordReader(itemData.Layout as XmlLayout, filePath, context);
                    break;
                case DataflowItemDataSourceJson:
                    reader = new JsonRecordReader(itemData.Layout as JsonLayout, filePath, context);
                    break;
                case DataflowItemDataDataprep sourceDataPrep:
                    reader = new DataprepReader(sourceDataPrep, context);
                    break;
                case DataflowItemDataSourcePdfForm sourceDataPdfForm:
                    reader = new PdfFormReader(sourceDataPdfForm, filePath, context);
                    break;
                case DataflowItemDataSourceAvro:
                    reader = new AvroReader((AvroLayout)itemData.Layout, filePath, context);
                    break;
                case DataflowItemDataSmartDocumentSource smartDocumentSource:
                    reader = new SmartSourceReader(smartDocumentSource, context, filePath);
                    break;
                default:
                    // Unknown item types fail here, with the item's runtime type name in the
                    // message.
                    throw new TransferException(string.Format(Localizable.Messages.UnsupportedItemDataTypeP0.Text,
                        itemData.GetType().Name));
            }

            return reader;
        }

        /// <summary>
        /// The caller supplies no file path: where a reader needs one, it comes from the layout's
        /// reader options (FilePath, or the resolved UNC path for Markdown), or null is passed, as
        /// for COBOL.
        /// </summary>
        public static IReader CreateReader(BaseLayout layout, IFlowRuntimeContext context)
        {
            IReader reader;
            switch (layout)
            {
                // Delimited, fixed, Parquet, Avro and database layouts go through the helpers
                // below without isPreviewing, so partitioned readers stay possible.
                case DelimitedLayout:
                    reader = CreateDelimitedReader(layout, context);
                    break;
                case FixedLayout:
                    reader = CreateFixedReader(layout, context);
                    break;
                case ParquetLayout:
                    reader = CreateParquetReader(layout, context);
                    break;
                case AvroLayout:
                    reader = CreateAvroReader(layout, context);
                    break;
                case XmlLayout xmlLayout:
                    reader = new XmlRecordReader(xmlLayout);
                    break;
                case ExcelLayout excelLayout:
                    reader = new ExcelReader(excelLayout, context: context);
                    break;
                case QueryLayout queryLayout:
                    reader = new QueryReader2(queryLayout, context);
                    break;
                case SqlQueryLayout sqlQueryLayout:
                    reader = new SqlQueryReader(sqlQueryLayout, context);
                    break;
                case CobolLayout cobolLayout:
                    reader = new CobolRecordReader(cobolLayout, null, context: context);
                    break;
                case DbLayout dbLayout:
                    reader = CreateDbReader(layout, context);
                    break;
                case JsonLayout jsonLayout:
                    reader = new JsonRecordReader(jsonLayout, context);
                    break;
                case MarkdownLayout mdLayout:
                    reader = new MarkdownReader(mdLayout, mdLayout.ReaderOptions.FilePathResolved.UncPath, context);
                    break;
                default:
                    throw new TransferException(
                        string.Format(Localizable.Messages.InvalidReaderfilePathSpecifiedForRecordLayoutTypeP0.Text,
                            layout.GetType().Name));
            }

            return reader;
        }

        /// <summary>
        /// ChangesSinceLastRead is checked before isPreviewing, so even a preview gets the
        /// hash-based incremental reader; with any other strategy a preview gets a plain DbReader.
        /// </summary>
        public static IReader CreateDbReader(BaseLayout layout, IFlowRuntimeContext context, bool isPreviewing = false)
        {
            var dbLayout = layout as DbLayout;
            if (dbLayout.ReaderOptions.IncrementalReadStrategy==IncrementalReadStrategy.ChangesSinceLastRead)
                return new IncrementalHashReader(dbLayout, context);

            if (isPreviewing)
                return new DbReader(layout as DbLayout, context, null);

            switch (dbLayout.ReaderOptions.IncrementalReadStrategy)
            {
                case IncrementalReadStrategy.AuditFields:
                    return new IncrementalAuditReader(dbLayout, context);
                case IncrementalReadStrategy.TriggerCDC:
                    return new TriggerCdcReader(dbLayout, context);
                default:
                {
                    // Partitioning needs both the flag and more than one partition, so
                    // PartitionTable with a PartitionCount of 1 still yields a single DbReader.
                    if (dbLayout.ReaderOptions.PartitionTable && dbLayout.ReaderOptions.PartitionCount > 1)
                    {
                        return new DbPartitionedReader(dbLayout, context);
                    }

                    var reader = new DbReader(layout as DbLayout, context, null);
                    // For AuditFieldWithoutFile, the last incremental value is read from the
                    // options themselves and seeded on the plain reader.
                    if (dbLayout.ReaderOptions.IncrementalReadStrategy ==
                        IncrementalReadStrategy.AuditFieldWithoutFile)
                    {
                        reader.LastRunIncrementalReadFieldValue =
                            dbLayout.ReaderOptions.LastIncrementalReadFieldValue;
                    }

                    return reader;
                }
            }
        }

        public static IReader CreateDelimitedReader(BaseLayout layout, IFlowRuntimeContext context,
            bool isPreviewing = false)
        {
            var delimitedLayout = layout as DelimitedLayout;
            // The tree check comes first, so tree layouts get the tree reader even when
            // partitioning is configured.
            if (layout.IsTreeLayout)
            {
                return new DelimitedTreeReader2(delimitedLayout, context);
            }

            // Partitioned reading needs all three conditions: not previewing, PartitionFile set
            // and a PartitionCount above one; for example, PartitionCount 4 outside a preview
            // gives DelimitedPartitionedReader.
            if (!isPreviewing && delimitedLayout.ReaderOptions.PartitionFile &&
                delimitedLayout.ReaderOptions.PartitionCount > 1)
            {
                return new DelimitedPartitionedReader(delimitedLayout, context);
            }

            return new DelimitedReader(delimitedLayout, context);
        }

        /// <summary>
        /// The file path is taken from the layout's reader options, as it is for Avro below.
        /// </summary>
        public static IReader CreateParquetReader(BaseLayout layout, IFlowRuntimeContext context,
            bool isPreviewing = false)
        {
            var parquetLayout = layout as ParquetLayout;
            return new ParquetReaders(parquetLayout, parquetLayout.ReaderOptions.FilePath, context);
        }

        public static IReader CreateAvroReader(BaseLayout layout, IFlowRuntimeContext context, bool isPreviewing = false)
        {
            var avroLayout = layout as AvroLayout;
            return new AvroReader(avroLayout, avroLayout.ReaderOptions.FilePath, context);
        }

        /// <summary>
        /// Checks run in order: COBOL data file, then hierarchical, then partitioned, then the
        /// plain fixed reader, so a COBOL data file or a hierarchical file never gets the
        /// partitioned reader.
        /// </summary>
        public static IReader CreateFixedReader(BaseLayout layout, IFlowRuntimeContext context, bool isPreviewing = false)
        {
            var fixedLayout = layout as FixedLayout;
            if (fixedLayout.ReaderOptions.IsCobolDataFile)
                return new CobolRecordReader(fixedLayout, null, context:context);

            if (fixedLayout.IsHierarchicalFile)
            {
                return new FixedTreeReader(fixedLayout, context);
            }

            if (!isPreviewing && fixedLayout.ReaderOptions.PartitionFile &&
                fixedLayout.ReaderOptions.PartitionCount > 1)
            {
                return new FixedPartitionedReader(fixedLayout, context);
            }

            return new FixedReader(fixedLayout, fixedLayout.ReaderOptions.FilePath, context);
        }
    }
}
