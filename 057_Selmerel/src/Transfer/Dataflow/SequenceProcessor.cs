/*
 * Runs a sequence-generator item inside a dataflow. On initialization it asks the item for a
 * generator suited to previewing or a real run, and each record yields a
 * SequenceGeneratorDataObject wrapping that generator. Close, Terminate and Dispose are forwarded
 * to the generator. Next and the detached Process call return the generator's next number and need
 * initialization first.
 */
namespace Selmerel.Transfer.Dataflow
{
    internal class SequenceProcessor : SingleProcessorBase, IDetachedProcessor
    {
        private readonly DataflowItemDataSequenceGenerator DataItem;
        private readonly bool IsPreviewing;

        private ISequenceGenerator Generator;

        public SequenceProcessor(DataflowRuntimeContext context, DataflowItemDataSequenceGenerator dataItem) : base(dataItem.Name)
        {
            DataItem = dataItem;
            Context = context;
            IsPreviewing = context.IsPreviewing;
        }

        /// <summary>
        /// This constructor sets no Context and takes the preview flag directly.
        /// </summary>
        public SequenceProcessor(DataflowItemDataSequenceGenerator dataItem, bool isPreviewing) : base(dataItem.Name)
        {
            DataItem = dataItem;
            IsPreviewing = isPreviewing;
        }

        public object Process(string name, object[] args)
        {
            return Generator.Next();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Generator = DataItem.CreateGenerator(IsPreviewing);
            Generator.Initialize();
        }

        protected override void OnClose()
        {
            Generator?.Close();
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            Generator?.Terminate();
            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Generator?.Dispose();
            }
            base.Dispose(disposing);
        }

        public override object Process(RecordObject mapped)
        {
            // Reads the MetaObject property rather than Meta, so the meta is not rebuilt here.
            return new SequenceGeneratorDataObject(DataItem.MetaObject, Generator);
        }

        public long Next()
        {
            return Generator.Next();
        }
    }
}
