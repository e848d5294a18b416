/*
 * Creates a new DynamoDbReader for each dataflow task of a DynamoDB source used for set
 * processing, reusing the runtime context and item data passed to the constructor.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.NoSql;

namespace Selmerel.Transfer.Dataflow
{
    internal class DynamoDbReaderSetProcessor : ReaderSetProcessorBase
    {
        private DataflowItemDataSourceDynamoDb _ItemData;

        public DynamoDbReaderSetProcessor(DataflowRuntimeContext context,
            DataflowItemDataSourceDynamoDb itemData) : base(context, itemData)
        {
            _ItemData = itemData;
            Context = context;
        }

        protected override IReader CreateReader(IDataflowTask task)
        {
            return new DynamoDbReader(Context, _ItemData);
        }
    }
}
