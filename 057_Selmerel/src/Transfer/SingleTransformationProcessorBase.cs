/*
 * Base for processors bound to one data map: the constructor stores the runtime context and map
 * and takes the processor name from the map's Name.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal abstract class SingleTransformationProcessorBase : ProcessorBase, ISingleProcessor
    {
        public SingleTransformationProcessorBase(IFlowRuntimeContext context, DataflowItemDataMapBase transformation) : base()
        {
            Context = context;
            Transformation = transformation;
            Name = transformation.Name;
        }

        protected DataflowItemDataMapBase Transformation { get; set; }
        public abstract object Process(RecordObject mapped);
    }
}
