/*
 * Runtime processor for variable-list actions that works directly on the data object owned by the
 * context's RuntimeParameterManager instead of building its own.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Newtonsoft.Json;
using System.CodeDom.Compiler;
using NJsonSchema.Generation;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class ParameterProcessor : ParameterProcessorBase
    {
        private readonly DataflowItemDataParameterBase Variables;

        public ParameterProcessor(DataflowRuntimeContext context, DataflowItemDataParameterBase itemData) : base(context, itemData)
        {
            Variables = itemData;
            // context and its SharedResources must be non-null; since BuildDataObject below does
            // nothing, this assignment is what Data holds.
            Data = context.SharedResources.RuntimeParameterManager.DataObject;
        }

        protected override void BuildDataObject(DataflowRuntimeContext context, DataflowItemDataValuesBase itemData)
        {
        }

        public NameValue[] GetNameValues(ParameterDirection direction)
        {
            // Passes this processor's Data to the item along with the direction.
            return Variables.GetNameValues(Data, direction);
        }
    }
}
