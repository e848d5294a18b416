using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Passes each mapped record on after running the layout's field expressions; as a single
    /// processor it returns the record instead.
    /// </summary>
    internal class PassthroughProcessor : ExpressionListSetProcessor, ISingleProcessor
    {
        public PassthroughProcessor(DataflowRuntimeContext context, DataflowItemDataPassthrough passthrough)
            : base(context, passthrough)
        {
        }

        public object Process(RecordObject mapped) => TransformAndRunExpressions(mapped);
    }
}
