/*
 * In the transformation role, creates one `MongoDbReader` per task. The task itself is not used,
 * so every reader reads the item's configured collection and settings.
 */
using Selmerel.RulesEngine;
using MongoDB.Bson;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class MongoDbReaderSetProcessor : ReaderSetProcessorBase
{
  private readonly DataflowItemDataSourceMongoDb _ItemData;

  public MongoDbReaderSetProcessor(DataflowRuntimeContext context, DataflowItemDataSourceMongoDb itemData)
    : base(context, itemData)
  {
    _ItemData = itemData;
    Context = context;
  }

  protected override IReader CreateReader(IDataflowTask task) =>
    new MongoDbReader(Context, _ItemData);
}
