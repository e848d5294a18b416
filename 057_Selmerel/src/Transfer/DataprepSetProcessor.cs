/*
 * Builds a dataprep reader for each task and feeds it the first referenced record of the mapped
 * input as name/value parameters.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    internal class DataprepSetProcessor : ReaderSetProcessorBase
    {
        public DataprepSetProcessor(DataflowRuntimeContext context, DataflowItemDataDataprep itemDataWithLayout) : base(context, itemDataWithLayout)
        {
        }

        protected override IReader CreateReader(IDataflowTask task)
        {
            var dataprep = (DataflowItemDataDataprep)ItemData;
            var reader = new DataprepReader(dataprep, Context); 

            // Each value is cast to string, so a non-null value of any other type fails at this
            // cast.
            var parameters = ((RecordObject)task.Mapped.GetReferenced(0)).NameValues;
            foreach (var kv in parameters)
            {
                reader.Parameters.Add(new ParameterInfoSingleValue() { Name = kv.Key, CurrentValueStr = (string)kv.Value});
            }            

            return reader;
        }
    }   
}
