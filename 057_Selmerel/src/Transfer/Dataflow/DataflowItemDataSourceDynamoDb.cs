/*
 * Describes a DynamoDB source: its connection info, table and index choices, and the key values
 * that drive a generated where clause, plus a layout inferred from sample items. GenerateLayout
 * fetches table metadata and items through DynamoDbMetaDataHelper and walks each attribute.
 * Scalars become fields, maps become referenced layouts, and lists and sets become child layouts.
 * The resulting meta is cached in _DisplayMeta and served for both outbound and display meta until
 * a rename clears it. BuildLayout does work only after RefreshItemDataLayout sets Refreshing, and
 * CreateProcessor picks either a plain DynamoDbReader or a set processor depending on
 * IsTransformation.
 */
using Amazon.DynamoDBv2.Model;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.NoSql;
using Selmerel.NoSql.DynamoDbEnums;
using System.Text;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DynamoDbSource")]
    public class DataflowItemDataSourceDynamoDb : DataflowItemDataSource, IContainsReferenceToAction,IHasDbInfo, IAppliesSharedConnectionInfo
    {
        [Parameterize(ParameterValueType.Database)]
        public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo { IsNoSql = true, NoSqlProvider = NoSqlProviderType.DynamoDb };
        public bool SharingConnection { get; set; }
        public string TableName { get; set; }
        /// <summary>
        /// Null until an action is chosen; SetPartiqlEditor builds a where clause only for Query.
        /// </summary>
        public DynamoDbActions? ActionType { get; set; } = null;
        public DynamoSortKeyOptions? SKType { get; set; } = null;
        public string IndexedTable { get; set; }
        public List<string> SelectedAttributesList { get; set; }
        public List<string> IndexTableAttributesList { get; set; }
        public string PartitionKeyQueryValue { get; set; }
        public string SortKeyQueryValue { get; set; }
        public string SortKeyQueryValueBetween { get; set; }
        /// <summary>
        /// CheckPartitionKey and CheckSortKey hold key attribute names. Fields with matching names
        /// are flagged as keys, and the generated where clause names these keys.
        /// </summary>
        public string CheckPartitionKey { get; set; }
        public string CheckSortKey { get; set; }
        public string WhereClause { get; set; }
        public string WhereClauseUserQuery { get; set; }
        public int? TotalTableAttributes { get; set; } = 0;
        public bool? IndexSelected { get; set; } = false;
        public bool? SpecAttributesSelected { get; set; } = false;
        public bool? SortKeyDatatype { get; set; } = false;
        public bool? SelectAllAttribute { get; set; } = true;
        public bool? SortKeyOrderDesc { get; set; } = false;

        [Parameterize(ParameterValueType.SharedConnection, ValueType = ParameterValueType.Connection)]
        public string SharedConnectionName { get; set; }
        public override FieldPropertyTypes[] SupportedFieldProperties =>
                new[]
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.DbType,
                    FieldPropertyTypes.Description,
                    FieldPropertyTypes.PartitionKey,
                    FieldPropertyTypes.SortingKey
                };
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Source;

        public override bool IsActionRoleAllowed(FlowActionRole role)
        {
            // Only the Transformation role is refused; every other role is allowed.
            if (role == FlowActionRole.Transformation) return false;
            return true;
        }

        public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.NoSql;
        protected override void OnRenamed(string oldName, string newName)
        {
            // Drops the cached meta so that the next OutboundMeta or DisplayMeta read rebuilds it.
            ResetMetas();
        }
        /// <summary>
        /// Cached meta shared by OutboundMeta and DisplayMeta; null means it has not been built
        /// yet.
        /// </summary>
        private IMetaObject _DisplayMeta;
        /// <summary>
        /// Name given to the field that describes a list's first element and to the single field of
        /// a set layout.
        /// </summary>
        public const string ITEM = "Item";
        private void ResetMetas()
        {
            _DisplayMeta = null;
        }

        #region IFlowItemData implementation which is different from the 'Layout' of this source
        public override IMetaObject OutboundMeta
        {
            get
            {
                BuildMetasIfNecessary();
                return _DisplayMeta;
            }
        }
        public override IMetaObject DisplayMeta
        {
            get
            {
                BuildMetasIfNecessary();
                return _DisplayMeta;
            }
        }

        private void BuildMetasIfNecessary()
        {
            // A layout's own meta always takes precedence and overwrites the cache.
            if (Layout?.Meta != null)
            {
                _DisplayMeta = Layout.Meta;
                return;
            }
            // Without a table name nothing can be fetched, and an existing cache is reused instead
            // of querying the table again.
            if (!string.IsNullOrEmpty(TableName) && _DisplayMeta == null)
            {
                GenerateLayout(DynamoDbMetaDataHelper.GetTableMetadata(DbInfo, TableName));
            }
        }
        #endregion
        public void PickTableGenerateLayout(DatabaseInfo DbInfo,string tableName)
        {
            // Fetches metadata for the given table, but GenerateLayout still samples columns using
            // the TableName property.
            GenerateLayout(DynamoDbMetaDataHelper.GetTableMetadata(DbInfo, tableName));
        }
        private DynamoDbLayout TraverseAllColumns(List<Dictionary<string, AttributeValue>> items, DynamoDbLayout layout, string name)
        {
            // Each attribute name is typed from the first item that contains it, and later items
            // only add names not seen before. For items {a:S} and {a:N, b:S}, a becomes a string
            // field and b is taken from the second item.
            var seen = new HashSet<string>();
            foreach (var item in items)
            {
                var unseen = new Dictionary<string, AttributeValue>();
                foreach (var attribute in item)
                {
                    if (seen.Add(attribute.Key))
                        unseen.Add(attribute.Key, attribute.Value);
                }
                // Called once per item with only that item's new attributes, so an item with none
                // adds nothing.
                EachColumnType(unseen,layout,name);
            }
            return layout;
        }
        private void EachColumnType(Dictionary<string, AttributeValue> item, DynamoDbLayout layout, string name)
        {
            foreach (var rowValue in item)
            {
                // Values that are neither a non-empty map nor a non-empty list go to
                // InternalNestedSchema, which handles scalars, sets and empty containers.
                if (rowValue.Value is not null && rowValue.Value.M.Count == 0 && rowValue.Value.L.Count == 0)
                {
                    InternalNestedSchema(rowValue.Value, layout,rowValue.Key);
                }
                else if (rowValue.Value.M.Count > 0)
                {
                    SetMaps(rowValue.Value.M, layout, rowValue.Key);
                }
                else if (rowValue.Value.L.Count > 0)
                {
                    SetLists(rowValue.Value.L, layout, rowValue.Key);
                }

            }
        }
        private void SetLists(List<AttributeValue> item, DynamoDbLayout layout, string name)
        {
            var internalLayout = new DynamoDbLayout
            {
                Name = name
            };
            // Lists become child layouts of the parent.
            layout.Children.Add(internalLayout);
            // Only the first element is inspected, so it alone decides the element shape; callers
            // reach here only with a non-empty list.
            InternalNestedSchema(item[0], internalLayout, name: ITEM);
        }
        private void SetMaps(Dictionary<string, AttributeValue> item, DynamoDbLayout layout, string name)
        {
            var internalLayout = new DynamoDbLayout
            {
                Name = name
            };
            // Maps are added to Referenced, whereas lists and sets go to Children.
            layout.Referenced.Add(internalLayout);
            if (item.Count > 0)
            {
                List<Dictionary<string, AttributeValue>> trtem = new List<Dictionary<string, AttributeValue>>();
                trtem.Add(item!);
                // Wraps the map as a one-item list so its entries are walked by the same
                // TraverseAllColumns logic, nested to any depth.
                layout = TraverseAllColumns(trtem, internalLayout, name);
            }
        }
        private DynamoDbLayout InternalNestedSchema(AttributeValue item, DynamoDbLayout layout,string name)
        {
            // NULL == true matches only an explicit null value, not an unset nullable value.
            if (item.B != null || item.IsBOOLSet || item.N != null || item.S != null || item.NULL == true)
            {
                // Scalars become fields on the current layout.
                layout = CheckScalarSchema(item, layout,name);
            }
            else
            {
                // Lists are checked before maps, and maps before sets; an empty container or empty
                // set adds nothing.
                if (item.L.Count > 0)
                {
                    SetLists(item.L, layout, name);
                }
                else if (item.M.Count > 0)
                {
                    
                    SetMaps(item.M, layout, name);
                }
                else if (item.SS.Count > 0 || item.NS.Count > 0 || item.BS.Count > 0)
                {
                    layout = CheckSetsSchema(item, layout, name);
                }
            }
            return layout;
        }
        private DynamoDbLayout CheckSetsSchema(AttributeValue item,DynamoDbLayout layout , string name)
        {
            if (item.SS.Count > 0)
            {
                // A string set such as {"a","b"} becomes a child layout named after the attribute,
                // holding one string field named Item; number and binary sets follow the same
                // pattern.
                SetObjects(layout, DynamoDbTypeMapper.GetDataType(DynamoDataTypes.Str), name, DynamoDataTypes.Str.ToString());
            }
            else if (item.NS.Count > 0)
            {
                SetObjects(layout, DynamoDbTypeMapper.GetDataType(DynamoDataTypes.Num), name, DynamoDataTypes.Num.ToString());
            }
            else if (item.BS.Count > 0)
            {
                SetObjects(layout, DynamoDbTypeMapper.GetDataType(DynamoDataTypes.Binary), name, DynamoDataTypes.Binary.ToString());
            }
            return layout;
        }
        private void SetObjects(DynamoDbLayout layout, DataType dataType, string name, string dbDataType)
        {
            var internalLayout = new DynamoDbLayout
            {
                Name = name,
            };
            layout.Children.Add(internalLayout);
            var layoutField = new DynamoDbLayoutField
            {
                Name = ITEM,
                DataType = dataType,
                DbDataTypeName = dbDataType
            };
            internalLayout.Fields.Add(layoutField);
        }
        private DynamoDbLayout CheckScalarSchema(AttributeValue item, DynamoDbLayout layout, string name)
        {
            // Checked in the order binary, boolean, number, string, null; the first member that is
            // set decides the type.
            if (item.B is not null)
            {
                // Key flags come from comparing the field name with CheckSortKey and
                // CheckPartitionKey.
                var binaryField = GetInternalDynamoDbLayoutField(name, DynamoDataTypes.Binary, name == CheckSortKey, name == CheckPartitionKey);
                layout.Fields.Add(binaryField);
            }
            else if (item.IsBOOLSet)
            {
                var boolField = GetInternalDynamoDbLayoutField(name, DynamoDataTypes.Bool, name == CheckSortKey, name == CheckPartitionKey);
                layout.Fields.Add(boolField);
            }
            else if (item.N is not null)
            {
                var doubleField = GetInternalDynamoDbLayoutField(name, DynamoDataTypes.Num, name == CheckSortKey, name == CheckPartitionKey);
                layout.Fields.Add(doubleField);
            }
            else if (item.S is not null)
            {
                var strField = GetInternalDynamoDbLayoutField(name, DynamoDataTypes.Str, name == CheckSortKey, name == CheckPartitionKey);
                layout.Fields.Add(strField);
            }
            else if (item.NULL != false)
            {
                // Reached only when NULL is true, because InternalNestedSchema sends values here
                // only when one of the scalar members is set.
                var nullField = GetInternalDynamoDbLayoutField(name, DynamoDataTypes.Null, name == CheckSortKey, name == CheckPartitionKey);
                layout.Fields.Add(nullField);
            }
            return layout;
        }
        private void GenerateLayout(TableDescription tableMetadata)
        {
            // Column sampling runs before the metadata null check and uses the TableName property
            // with the selected and index attribute lists.
            var listOfColumns =
                DynamoDbMetaDataHelper.GetTableColumns(DbInfo, TableName, SelectedAttributesList, IndexTableAttributesList);
            if (tableMetadata == null)
                return;
            // The root layout is named after the table as reported in the metadata.
            DynamoDbLayout layout = new DynamoDbLayout
            {
                Name = tableMetadata.TableName
            };
            layout = TraverseAllColumns(listOfColumns, layout, tableMetadata.TableName);
            Layout = layout;
            // Caches the new layout's meta so that later meta reads skip the metadata call.
            _DisplayMeta = layout.Meta;
        }
        private DynamoDbLayoutField GetInternalDynamoDbLayoutField(string name, DynamoDataTypes dynamoDbTypes, bool sortKeyStatus = false, bool partitionKeyStatus = false)
        {
            return new DynamoDbLayoutField
            {
                Name = name,
                DataType = DynamoDbTypeMapper.GetDataType(dynamoDbTypes),
                SortingKey = sortKeyStatus,
                PartitionKey = partitionKeyStatus,
                DbDataTypeName = dynamoDbTypes.ToString()
            };

        }
        /// <summary>
        /// Returns the attribute type of keyField as text, such as "N" or "S", or null when no
        /// definition matches.
        /// </summary>
        private string GetDataType(List<AttributeDefinition> items, string keyField)
        {
            foreach (var attribute in items)
            {
                if (attribute.AttributeName == keyField)
                {
                    return attribute.AttributeType.ToString();
                }
            }
            return null;
        }
        public void SetPartiqlEditor()
        {
            // Cleared first so that any action other than Query leaves no stale clause.
            WhereClause = null;
            if (ActionType == DynamoDbActions.Query)
            {
                StringBuilder whereClause = new();
                AddWhereClause(whereClause);
                WhereClause = whereClause.ToString();
            }
        }
        private StringBuilder AddWhereClause(StringBuilder builder)
        {
            // Fetches table metadata on every call to find the key attribute types.
            var tableMetaData = DynamoDbMetaDataHelper.GetTableMetadata(DbInfo, TableName);
            var partitionDataType = GetDataType(tableMetaData.AttributeDefinitions, CheckPartitionKey);
            string sortKeyDataType = string.Empty;
            sortKeyDataType = CheckSortKeyTypes(CheckSortKey, tableMetaData);
            // Example: partition key id of type N with value 7, sort key ts of type S with value
            // x, and descending order give " id=7 AND ts", then GetSortType's operator text, then
            // "'x' ORDER BY ts DESC".
            builder.Append(" ");
            // With no sort key, the clause is only the partition-key equality.
            if (string.IsNullOrEmpty(CheckSortKey))
            {
                AddPartitionKey(builder, partitionDataType);
                return builder;
            }
            AddPartitionKey(builder, partitionDataType);
            // A sort key condition is added only when a sort value exists, but ordering by the
            // sort key can still be applied.
            if (!string.IsNullOrEmpty(SortKeyQueryValue))
            {
                AddSortKey(builder, sortKeyDataType, (DynamoSortKeyOptions)SKType!);
            }
            SortKeyOrder(builder, CheckSortKey);
            return builder;
        }
        private string CheckSortKeyTypes(string sortKeyField, TableDescription tableMetaData)
        {
            // The sort key type is looked up only when the key schema has a second entry of type
            // RANGE; otherwise the empty result makes sort values quoted as strings.
            if (tableMetaData.KeySchema.Count > 1)
            {
                if (tableMetaData.KeySchema[1].KeyType == DynamoDbKeys.RANGE.ToString())
                {
                    return GetDataType(tableMetaData.AttributeDefinitions, sortKeyField);
                }
            }
            return string.Empty;
        }
        private void SortKeyOrder(StringBuilder builder, string sortKeyField)
        {
            // Nothing is appended unless descending order is requested.
            if (SortKeyOrderDesc.Value)
            {
                builder.Append(" ");
                builder.Append("ORDER BY ");
                builder.Append(sortKeyField);
                builder.Append(" DESC");
            }
        }
        private StringBuilder AddPartitionKey(StringBuilder builder, string partitionDataType)
        {
            builder.Append(CheckPartitionKey);
            builder.Append('=');
            // Only type "N" is written unquoted; any other type, including null for a key with no
            // definition, is quoted with embedded quotes doubled, so the value O'Hara gives
            // id='O''Hara'.
            if (partitionDataType != "N")
            {
                builder.Append("'");
                builder.Append(EscapeQuoted(PartitionKeyQueryValue));
                builder.Append("'");
            }
            else
            {
                builder.Append(PartitionKeyQueryValue);
            }
            return builder;
        }
        private StringBuilder AddSortKey(StringBuilder builder, string sortKeyDataType, DynamoSortKeyOptions SKType)
        {
            builder.Append(" ");
            builder.Append("AND");
            builder.Append(" ");
            // begins_with puts the key name in double quotes and the value in single quotes, for
            // example begins_with("ts",'2a').
            if (SKType == DynamoSortKeyOptions.BeginsWith)
            {
                builder.Append($"begins_with(\"{CheckSortKey}\",'{EscapeQuoted(SortKeyQueryValue)}')");
                return builder;
            }
            builder.Append(CheckSortKey);
            // Between writes its own keyword and both bounds, so no operator from GetSortType is
            // added.
            if (SKType == DynamoSortKeyOptions.Between)
            {
                return AddBetweenQuery(builder, sortKeyDataType);
            }
            builder.Append(DynamoDbTypeMapper.GetSortType(SKType));
            if (sortKeyDataType != "N")
            {
                builder.Append("'");
                builder.Append(EscapeQuoted(SortKeyQueryValue));
                builder.Append("'");
            }
            else
            {
                builder.Append(SortKeyQueryValue);
            }
            return builder;
        }
        private StringBuilder AddBetweenQuery(StringBuilder builder, string sortKeyDataType)
        {
            if (sortKeyDataType == "N")
            {
                // Numeric bounds are inserted as they are, for example ts between 1 AND 9.
                builder.Append($" between {SortKeyQueryValue} AND {SortKeyQueryValueBetween}");
                return builder;
            }
            builder.Append($" between '{EscapeQuoted(SortKeyQueryValue)}' AND '{EscapeQuoted(SortKeyQueryValueBetween)}'");
            return builder;
        }
        private static string EscapeQuoted(string value)
        {
            // Doubles each single quote so the value stays inside a single-quoted literal; null is
            // returned as null.
            return value?.Replace("'", "''");
        }
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // In transformation use, reading goes through a set processor; otherwise a single
            // DynamoDbReader serves the source.
            return !IsTransformation
                ? new DynamoDbReader(context, this)
                : new DynamoDbReaderSetProcessor(context, this);
        }
        public override bool SupportsTreeLayout => true;

        public override bool RefreshDependent()
        {
            return false;
        }

        public override bool RefreshEnabled => true;

        public override void RefreshItemDataLayout(IFlowContext context)
        { 
            // Sets the flag so that BuildLayout actually regenerates the layout.
            Refreshing = true;
            BuildLayout(context);
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            // Only a refresh triggers regeneration; any other call, in any mode, just clears the
            // flag.
            if (Refreshing)
            {
                PickTableGenerateLayout(DbInfo, TableName);
            }
            Refreshing = false;
        }

        public override IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes;

        public override bool IsDestination => false;

        public bool Refreshing { get; set; }

        /// <summary>
        /// Only Default building is offered.
        /// </summary>
        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;
    }
}
