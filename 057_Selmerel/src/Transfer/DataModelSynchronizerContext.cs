/*
 * Parameter holders for data model synchronizers. The base class carries the document and the
 * transaction that edits are recorded in. The derived context adds a placement point and either a
 * TableInfo list or a loaded TableList, all settable after parameterless construction.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DataModelSynchronizerBaseContext
    {
        public DataModelDocumentBase Document { get; set; }
        public FlowDocumentTransaction Txn { get; set; }

        public DataModelSynchronizerBaseContext()
        {
        }

        public DataModelSynchronizerBaseContext(
            DataModelDocumentBase document,
            FlowDocumentTransaction txn)
        {
            Document = document;
            Txn = txn;
        }
    }

    public class DataModelSynchronizerContext : DataModelSynchronizerBaseContext
    {
        /// <summary>
        /// Defaults to the origin when not set.
        /// </summary>
        public (double x, double y) Point { get; set; } = (0, 0);

        public List<TableInfo> TableInfos { get; set; }

        /// <summary>
        /// No constructor sets this, so it stays null unless assigned.
        /// </summary>
        public TableList Tables { get; set; }

        public DataModelSynchronizerContext()
        { }

        public DataModelSynchronizerContext(
            DataModelDocumentBase document,
            FlowDocumentTransaction txn,
            List<TableInfo> tableInfos) : base(document, txn)
        {
            Document = document;
            Txn = txn;
            TableInfos = tableInfos;
        }
    }
}
