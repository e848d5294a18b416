/*
 * Emits the transformation's configured constant for every record: Process ignores its input and
 * returns a new one-field outbound record whose first value is that constant, so no state is kept
 * between calls.
 */
using Selmerel.Core;
using Selmerel.Sdk;

namespace Selmerel.Transfer
{
    internal class ConstantValueProcessor : SingleTransformationProcessorBase
    {
        public ConstantValueProcessor(DataflowRuntimeContext context, DataflowItemDataConstantValueMap transformation) : base(context, transformation)
        {
        }

        protected DataflowItemDataConstantValueMap Transformation
        {
            get { return (DataflowItemDataConstantValueMap)base.Transformation; }
            set { base.Transformation = value; }
        }

        public override object Process(RecordObject mapped)
        {
            CDataObject record = new CDataObject(Transformation.OutboundMeta);
            record.SetValue(0, Transformation.Value);
            return record;
        }
    }
}
