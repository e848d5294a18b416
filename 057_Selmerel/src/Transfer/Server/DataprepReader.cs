/*
 * Reads records for a dataflow from a data-preparation item by wrapping an AtlReaderDataflow built
 * from the item's script, its resolved archive and the context host when there is one. The base
 * reader's lifecycle drives it: initialization builds the reader and then gathers the item's
 * parameters, and Open builds a new one. Each read pulls one record until the reader reports no
 * more. Close and terminate are passed on to the wrapped reader.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Server
{
    internal class DataprepReader : BaseReader
    {
        private readonly DataflowItemDataDataprep Dataprep;
        private AtlReaderDataflow _ReaderDataflow;
        /// <summary>
        /// Filled by InitializeParameters. InitializeReader copies it with ToList, so parameters
        /// added later reach the reader only on the next InitializeReader call, such as the one in
        /// Open.
        /// </summary>
        private List<ParameterInfoBase> _Parameters = [];

        public DataprepReader(DataflowItemDataDataprep dataprep, IFlowRuntimeContext context)
            :base(dataprep.Layout, context)
        {
            Dataprep = dataprep;

            UnhandledException += Processor_UnhandledException;
        }

        private AtlScript Script => Dataprep.Script;
        public List<ParameterInfoBase> Parameters => _Parameters;

        private void Processor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e.ErrorInfo);
        }

        public void InitializeReader()
        {
            _ReaderDataflow = new AtlReaderDataflow(Script, Dataprep.FilePathResolved.Archive, Context?.Host);
            _ReaderDataflow.Parameters = Parameters.ToList();
            _ReaderDataflow.Initialize();
        }

        public override void Open()
        {
            InitializeReader();
        }

        protected override void OnInitialize()
        {
            InitializeReader();
            InitializeParameters();
            base.OnInitialize();
        }

        private void InitializeParameters()
        {
            _Parameters.AddRange(Dataprep.GetParameters().Parameters);
        }

        protected override void OnClose()
        {
            _ReaderDataflow?.Close();
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            _ReaderDataflow?.Terminate();
            base.OnTerminate();
        }

        protected override RecordObject ReadNextRecord()
        {
            if (!_ReaderDataflow.Read())
            {
                // Null tells the base reader that the data has ended.
                return null;
            }

            return (RecordObject)_ReaderDataflow.CurrentRecord;
        }
    }
}
