/*
 * Reads the rows of an AQL query as records. OnInitialize takes the layout's source paths and
 * builds one QueryDataObject template. Each ReadNextRecord call clones that template and fills it
 * with the current row's values. GetSql supplies the query text, and DbReaderBase runs it and
 * handles the connection.
 */
using Selmerel.Core;
using System.Data;
using System.Threading;

namespace Selmerel.Transfer
{
    internal class AqlQueryReader : DbReaderBase
    {
        private ObjectPath[] _Paths;
        private Oql.QueryDataObject _Qro;

        public AqlQueryReader(QueryLayout layout, IDbConnection connection) : base(layout, connection)
        {
        }

        public AqlQueryReader(QueryLayout layout, DataflowRuntimeContext context) : base(layout, context)
        {
            // Replaces the DbInfo that the base constructor took from the reader options with the
            // layout's own DbInfo.
            DbInfo = layout.DbInfo;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _Paths = ((QueryLayout)Layout).GetSourcePaths();
            _Qro = new Oql.QueryDataObject(Layout.Meta, _Paths);
        }

        protected override RecordObject ReadNextRecord()
        {
            if (_Terminating) return null;

            try
            {
                // The body returns on its first pass, so one call consumes at most one row. A null
                // result means the reader is missing, closed or exhausted.
                while (_Reader != null && !_Reader.IsClosed && _Reader.Read())
                {
                    // Holds one value per source path, taken by position from the leading columns.
                    var values = new object[_Paths.Length];
                    for (var i = 0; i < values.Length; i++)
                    {
                        values[i] = _Reader.GetValue(i);
                    }

                    var qro = _Qro.Clone();
                    qro.ValueArray = values;
                    var record = new Record(Layout, qro);
                    record.RecordIndex = Interlocked.Increment(ref _CurrentRecordNumber);
                    return record;
                }
            }
            catch (CPException e)
            {
                throw new ReaderException(e.Message, e);
            }

            return null;
        }

        public override string GetSql()
        {
            return ((QueryLayout)Layout).GetAQL();
        }
    }
}
