/*
 * Defines a MongoDB source that reads documents from one collection and derives its layout by
 * sampling that collection. `GetJSON` fetches a schema text, and `GenerateMeta` turns it into a
 * meta wrapped under the item's name. That wrapper is then converted into a `NoSqlLayout` tree,
 * which is stored as `OutputLayout`, and database type names are filled in. `BuildLayout` does
 * this only while `Refreshing` is set, and `RefreshItemDataLayout` sets that flag first. The
 * outbound and display metas come from `OutputLayout`'s meta. If it has none and a collection is
 * named, they are generated from the live database.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.NoSql;
using Selmerel.RulesEngine;
using MongoDB.Bson;
using MongoDB.Driver;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("MongoDbSource")]
public class DataflowItemDataSourceMongoDb : DataflowItemDataSource, IContainsReferenceToAction, IHasDbInfo, IAppliesSharedConnectionInfo
{
  public DatabaseInfo DbInfo { get; set; } = new() { IsNoSql = true };

  /// <summary>
  /// Provides access to the MongoDB connection parameters.
  /// </summary>
  /// <returns>Connection parameters for MongoDb.</returns>
  [XmlIgnore]
  [ParameterContainer(20, ParameterLabel = "DbInfo")]
  public NoSqlConnectInfo NoSqlConnectInfo => new(DbInfo);

  /// <summary>
  /// Represents the db collection name to source from.
  /// </summary>
  private string _mongoCollectionName;

  [Parameterize(23)]
  public string MongoCollectionName
  {
    get => _mongoCollectionName;
    set
    {
      if (_mongoCollectionName == value)
      {
        return;
      }

      _mongoCollectionName = value;

      // Only a real change clears the cached display meta, so setting the same name again costs
      // nothing.
      ResetMetas();
    }
  }

  public override FieldPropertyTypes[] SupportedFieldProperties =>
  [
    FieldPropertyTypes.Name,
    FieldPropertyTypes.DataType,
    FieldPropertyTypes.Description
  ];

  /// <summary>
  /// The Limit of MongoDB documents to be read.
  /// </summary>
  public int DocumentLimit { get; set; }

  /// <summary>
  /// The number of MongoDB documents to be skipped.
  /// </summary>
  public int SkipDocument { get; set; }

  /// <summary>
  /// MongoDB reader's filter to single JSON condition in Expression Text format.
  /// </summary>
  public string FilterExpressionText { get; set; }

  public string SampleText { get; set; }

  public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Source;

  public override bool IsActionRoleAllowed(FlowActionRole role)
  {
    return role != FlowActionRole.Transformation;
  }

  protected override void OnRenamed(string oldName, string newName)
  {
    ResetMetas();
  }

  /// <summary>
  /// Resets the referenced metas.
  /// </summary>
  private void ResetMetas()
  {
    _DisplayMeta = null;
  }

  /// <summary>
  /// In the transformation role each task gets its own reader through the set processor; otherwise
  /// a single reader runs.
  /// </summary>
  public override IProcessor CreateProcessor(DataflowRuntimeContext context) =>
    IsTransformation ? new MongoDbReaderSetProcessor(context, this) : new MongoDbReader(context, this);

  protected override NetInterpreter CreateInterpreter()
  {
    var interpreter = new NetInterpreter();
    // The interpreter exposes the output meta under the item's name, so expressions can refer to
    // the source's fields by that name.
    interpreter.Declare(Name, OutputLayout.Meta, true);

    return interpreter;
  }

  public MongoDbConnection GetConnection()
  {
    try
    {
      return new MongoDbConnection(DbInfo);
    }
    catch (Exception ex)
    {
      // Connection errors are rethrown tagged with this item's name, keeping the original as the
      // inner exception.
      throw new TransferException(ex.Message, ex, Name);
    }
  }

  /// <summary>
  /// Flatten the Mongo meta object with childeren to get the final mongo metaobject
  /// </summary>
  public BaseLayout RemoveChildFromMeta(IMetaObject meta, List<string> visited = null)
  {
    // `visited` counts names rather than holding a set, so a name may recur. A child whose name is
    // already listed more than ten times is skipped, which bounds recursion on self-referencing
    // metas.
    visited ??= new();

    if (meta == null)
    {
      return new NoSqlLayout();
    }

    var result = new NoSqlLayout { Name = meta.Name };
    visited.Add(meta.Name);

    foreach (IMetaElement element in meta.Elements)
    {
      result.Fields.Add(LayoutConverter.CreateNoSqlLayoutField(element));
    }

    foreach (IMetaObject child in meta.Referenced)
    {
      if (visited.Where(v => v == child.Name).Count() > 10)
      {
        continue;
      }
      // Referenced objects with no elements and no references of their own add nothing, so they
      // are left out.
      if (child.Referenced.Count == 0 && child.Elements.Count == 0)
      {
        continue;
      }

      var subLayout = RemoveChildFromMeta(child, visited);
      result.Referenced.Add(subLayout);
    }

    return result;
  }

  /// <summary>
  /// Gets the existing collections names in the database.
  /// </summary>
  /// <returns>Enumeration of the database collection names.</returns>
  public IEnumerable<string> GetCollectionNames()
  {
    var connection = GetConnection();
    var collectionNames = MongoDbMetaDataHelper.GetColectionNames(connection);

    return collectionNames;
  }

  /// <summary>
  /// Gets the JSON schema of the Mongodb collection.
  /// </summary>
  public string GetJSON()
  {
    if (string.IsNullOrEmpty(MongoCollectionName))
    {
      throw new TransferException(Messages.MongoCollectionNotSpecified.Text, null);
    }

    JsonSchema = MongoDbMetaDataHelper.GetJSon(GetConnection(), MongoCollectionName, DbInfo.NumberOfRecordsToScan);
    return JsonSchema;
  }

  /// <summary>
  /// Gets a collection of MongoDB documents.
  /// </summary>
  /// <param name="readerOptions">The reader options; the MongoDB collection to source from is set on them.</param>
  public IEnumerator<BsonDocument> GetDocuments(MongoReaderOptions readerOptions)
  {
    var mongoCollection = MongoDbMetaDataHelper.GetMongoCollection(GetConnection(), MongoCollectionName);
    readerOptions.MongoCollection = mongoCollection;

    // The reader options are changed in place to carry the collection. The sort flag only tells
    // the helper whether any sort keys are configured.
    var docments = MongoDbMetaDataHelper.GetDocuments(readerOptions, SortKeys.Count > 0);

    return docments;
  }
  /// <summary>
  /// Converts MongoBSON document to standard JSON string.
  /// </summary>
  public string ConvertDocumentToJson(BsonDocument bsonDoc)
  {
    var json = MongoDbMetaDataHelper.ConvertDocumentToJson(bsonDoc);

    return json;
  }


  /// <summary>
  /// Generates Layout from JSON Schema.
  /// </summary>
  public IMetaObject GenerateMeta(string jsonSchema, string mongoCollection)
  {
    if (string.IsNullOrEmpty(jsonSchema))
    {
      // With no schema, the database is queried only during a refresh; at any other time no meta
      // is produced.
      if (!Refreshing)
      {
        return null;
      }

      jsonSchema = GetJSON();
    }

    var jsonBuilder = new BsonTextMetaBuilder(jsonSchema, mongoCollection);

    var buildMeta = jsonBuilder.Build();
    var baseMeta = GetBaseMeta(buildMeta);
    // Dots in the collection name become underscores for the meta name, so "sales.orders" becomes
    // "sales_orders".
    var meta = new MetaObject(baseMeta, mongoCollection.Replace(".", "_"));
    var wrapper = new MetaObject
    {
      Name = Name,
      Referenced = { meta }
    };

    // Generating a meta also replaces `OutputLayout` and fills in its database type names, so
    // callers that only want the meta still change the layout.
    OutputLayout = CreateLayout(wrapper);

    GetDbDataTypes(OutputLayout as NoSqlLayout);

    return wrapper;
  }

  /// <summary>
  /// Takes the first child of the built meta, else its first referenced object, else null.
  /// </summary>
  private static MetaObject GetBaseMeta(MetaObject buildMeta)
  {
    MetaObject baseMeta = null;
    if (buildMeta.Children.Count > 0)
    {
      baseMeta = buildMeta.Children.GetAt(0) as MetaObject;
    }
    else if (buildMeta.Referenced.Count > 0)
    {
      baseMeta = buildMeta.Referenced.GetAt(0) as MetaObject;
    }

    return baseMeta;
  }

  private void GetDbDataTypes(NoSqlLayout baseLayout)
  {
    foreach (NoSqlLayoutField field in baseLayout.Fields)
    {
      try
      {
        // Uses the first database type the provider lists for the field's data type. Any failure,
        // such as an empty list, leaves the field's existing type name as it was.
        field.DbDataTypeName = NoSqlDataTypes.GetDbDataTypes(DbInfo.NoSqlProvider, field.DataType).ToArray().GetAt(0);
      }
      catch
      {
        // Ignored
      }
    }

    foreach (var referencedLayout in baseLayout.Referenced)
    {
      GetDbDataTypes(referencedLayout as NoSqlLayout);
    }

    foreach (var childLayout in baseLayout.Children)
    {
      GetDbDataTypes(childLayout as NoSqlLayout);
    }
  }

  /// <summary>
  /// Unlike `RemoveChildFromMeta`, this keeps children as well as referenced objects and does not
  /// drop empty ones. It uses the same limit of more than ten repeats of a name.
  /// </summary>
  public NoSqlLayout CreateLayout(IMetaObject source, List<string> visited = null)
  {
    visited ??= new();
    var result = new NoSqlLayout { Name = source.Name };
    visited.Add(source.Name);
    foreach (IMetaElement element in source.Elements)
    {
      result.Fields.Add(LayoutConverter.CreateNoSqlLayoutField(element));
    }

    foreach (IMetaObject child in source.Children)
    {
      if (visited.Where(v => v == child.Name).Count() > 10)
      {
        continue;
      }
      var layout = CreateLayout(child, visited);
      result.Children.Add(layout);
    }

    foreach (IMetaObject child in source.Referenced)
    {
      if (visited.Where(v => v == child.Name).Count() > 10)
      {
        continue;
      }
      var layout = CreateLayout(child, visited);
      result.Referenced.Add(layout);
    }

    return result;
  }

  public override bool SupportsTreeLayout => true;

  public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
  {
    if (Refreshing)
    {
      // With `Refreshing` true and no schema passed, `GenerateMeta` fetches a fresh schema from
      // the collection. This throws if no collection is named.
      GenerateMeta(null, MongoCollectionName);

      if (OutputLayout is not null)
      {
        Layout = OutputLayout;
      }
    }

    // Cleared even when nothing was rebuilt, so each refresh needs `RefreshItemDataLayout` or
    // `Refreshing` to be set again.
    Refreshing = false;
  }

  public override bool RefreshDependent() => false;

  public override bool RefreshEnabled => true;

  public override void RefreshItemDataLayout(IFlowContext context)
  {
    Refreshing = true;
    BuildLayout(context);
  }

  public override IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes;

  public override bool IsDestination => false;

  [XmlIgnore]
  public string JsonSchema { get; set; }

  public bool Refreshing { get; set; }

  public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

  private BaseLayout _OutputLayout = new XmlLayout();

  public BaseLayout OutputLayout
  {
    get
    {
      // An `XmlLayout` is flagged as JSON on every read, so a layout assigned later gets the flag
      // too.
      if (_OutputLayout is XmlLayout xml)
      {
        xml.IsJson = true;
      }

      return _OutputLayout;
    }
    set => _OutputLayout = value;
  }

  public bool SharingConnection { get; set; }

  [Parameterize(284, ValueType = ParameterValueType.Parameter)]
  public string SharedConnectionName { get; set; }

  public override IMetaObject OutboundMeta
  {
    get
    {
      BuildMetasIfNecessary();
      return _DisplayMeta;
    }
  }

  public SortKeyList SortKeys { get; set; } = new();

  private IMetaObject _DisplayMeta;

  public override IMetaObject DisplayMeta
  {
    get
    {
      BuildMetasIfNecessary();
      return _DisplayMeta;
    }
  }

  public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.NoSql;

  /// <summary>
  /// When a meta exists, it is renamed to the item's name, or keeps its name if the item has none.
  /// Otherwise, if a collection is named, reading either meta property queries the database and
  /// regenerates the layout.
  /// </summary>
  private void BuildMetasIfNecessary()
  {
    if (OutputLayout.Meta != null)
    {
      OutputLayout.Meta.Name = Name ?? OutputLayout.Meta.Name;

      _DisplayMeta = OutputLayout.Meta;
    }
    else if (!string.IsNullOrEmpty(MongoCollectionName))
    {
      _DisplayMeta = GenerateMeta(GetJSON(), MongoCollectionName);
    }
  }
}
