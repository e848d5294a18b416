/*
 * Adapts an ITreeReader, which a subclass such as CobolRecordReader sets, to the record reader
 * base. Open opens the tree reader and prepares an interpreter over the layout meta. Each
 * ReadNextRecord wraps the next tree object in a Record until the source returns null.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using System.Collections.Generic;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class TreeRecordReader : BaseReader
    {
        protected ITreeReader _DataReader;
        private NetInterpreter _Interpreter;
        private Queue<IDataObject> _Objects = new Queue<IDataObject>();

        public TreeRecordReader(BaseLayout layout, IFlowRuntimeContext context) : base(layout, context)
        {
        }

        public override void Open()
        {
            _DataReader.Open();
            _Interpreter = new NetInterpreter(false);
            _Interpreter.Declare("Source", Layout.Meta, true);
            _IsOpen = true;
        }

        protected override void OnClose()
        {
            _DataReader.Close();
        }

        protected override void OnTerminate()
        {
            // Termination closes the reader first and then runs the base termination.
            base.Close();
            base.OnTerminate();
        }

        protected override RecordObject ReadNextRecord()
        {
            var item = _DataReader.ReadNextRecord();
            if (item == null) return null;
            return new Record(Layout, item);
        }

        private IDataObject GetNextReaderObject()
        {
            return _DataReader.ReadNextRecord();
        }
    }
}
