/*
 * Adds the input file path, an optional flow context and a limit on how many records are scanned
 * to infer column types, all shared by the file importers.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class TableImportFromFileBase : TableImportBase
    {
        /// <summary>
        /// Up to 50,000 records are read to infer column types. A lower value builds the layout
        /// faster but may miss values that need a wider type.
        /// </summary>
        private int _NumberOfRecordsToScanForDataTypes = 50000;
        /// <summary>
        /// This may be null: the delimited and fixed-length importers pass null, and only the Excel
        /// importer forwards a caller's context.
        /// </summary>
        protected readonly IFlowContext Context;

        public TableImportFromFileBase(DatabaseInfo destination, TableInfo destinationTable, string filePath, IFlowContext context)
            : base(destination, destinationTable)
        {
            FilePath = filePath;
            Context = context;
        }

        public string FilePath { get; set; }

        public int NumberOfRecordsToScanForDataTypes
        {
            get => _NumberOfRecordsToScanForDataTypes;
            set => _NumberOfRecordsToScanForDataTypes = value;
        }
    }
}
