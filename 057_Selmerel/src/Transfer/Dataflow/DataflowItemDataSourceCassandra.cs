/*
 * Describes a Cassandra table source in a dataflow and turns the table's schema into a tree-shaped
 * layout. When no layout meta is set, reading OutboundMeta or DisplayMeta fetches table metadata
 * by DbInfo and TableName and builds one. Scalar columns become fields, while list, map, set and
 * tuple columns become nested layouts built recursively. The built meta is cached in _DisplayMeta.
 * At run time CreateProcessor picks a set processor for transformation use, a partitioned reader
 * when partitioning is on outside preview with more than one partition, or a plain reader
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.NoSql;
using Cassandra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TableColumn = Cassandra.TableColumn;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("CassandraSource")]
    public class DataflowItemDataSourceCassandra : DataflowItemDataSource, IHasDbInfo, IContainsReferenceToAction,
        IAppliesSharedConnectionInfo
    {
        /// <summary>
        /// Field names used inside collection layouts: list and set elements are named Item, map
        /// entries Key and Value, and tuple elements Value1, Value2 and so on.
        /// </summary>
        public const string ITEM = "Item";
        public const string KEY = "Key";
        public const string VALUE = "Value";

        [Parameterize(ParameterValueType.Text)]
        public string TableName { get; set; }

        [ParameterContainer(nameof(ParameterValueType.Database))]
        public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo {IsNoSql = true, NoSqlProvider = NoSqlProviderType.Cassandra};

        public DbReaderOptions ReaderOptions { get; set; } = new DbReaderOptions();

        /// <summary>
        /// Cached meta, taken from Layout or built from table metadata; null means it is rebuilt on
        /// the next access.
        /// </summary>
        private IMetaObject _DisplayMeta;
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Source;

        public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.NoSql;

        public override IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes;

        public override bool IsDestination => false;

        public override bool IsActionRoleAllowed(FlowActionRole role)
        {
            return role != FlowActionRole.Transformation;
        }

        /// <summary>
        /// Dropping the cached meta means the next meta read takes it again from Layout or, if
        /// Layout has no meta, from the table metadata.
        /// </summary>
        protected override void OnRenamed(string oldName, string newName)
        {
            ResetMetas();
        }

        private void ResetMetas()
        {
            _DisplayMeta = null;
        }

        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.DbType,
            FieldPropertyTypes.Description,
            FieldPropertyTypes.PartitionKey,
            FieldPropertyTypes.ClusteringKey,
        };

        public override IMetaObject OutboundMeta
        {
            get
            {
                // attempt to generate layout from tableMetadata if not provided directly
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
            // Layout's meta always takes precedence over the cache. Table metadata is fetched only
            // when there is no layout meta, a table name is set and nothing is cached. An empty
            // TableName therefore leaves the cache as it was, possibly null.
            if (Layout?.Meta != null)
            {
                // if the layout is provided we can use that
                _DisplayMeta = Layout.Meta;
                return;
            }

            if (!string.IsNullOrEmpty(TableName) && _DisplayMeta == null)
            {
                var tableMetadata = CassandraMetadata.GetTableMetadata(DbInfo, TableName);
                // If the lookup yields null, GenerateLayout does nothing and _DisplayMeta stays
                // null, so the next read tries again.
                GenerateLayout(tableMetadata);
            }

        }

        public override bool SupportsTreeLayout => true;

        public bool SharingConnection { get; set; }

        [Parameterize(ParameterValueType.SharedConnection, ValueType = ParameterValueType.EncryptedString)]
        public string SharedConnectionName { get; set; }

        /// <summary>
        /// Builds the layout from the table's columns in column order. The result replaces Layout,
        /// receives this source's reader options, and its meta becomes the cache. Null metadata
        /// leaves everything unchanged.
        /// </summary>
        public void GenerateLayout(TableMetadata tableMetadata)
        {
            if (tableMetadata == null)
            {
                return;
            }

            var layout = new CassandraLayout() {Name = tableMetadata.Name};

            foreach (var column in tableMetadata.TableColumns)
            {
                // Collection and tuple columns add no field to the top layout; they are added as
                // nested layouts instead.
                if (IsComplexDataType(column.TypeCode))
                {
                    GetComplexLayoutObject(layout, column.Name, column.TypeInfo);
                }
                else
                {
                    var simpleLayoutField = GetCassandraLayoutField(column);
                    layout.Fields.Add(simpleLayoutField);
                }
            }

            Layout = layout;
            Layout.ReaderOptions = ReaderOptions;
            _DisplayMeta = layout.Meta;
        }

        private CassandraLayoutField GetCassandraLayoutField(TableColumn column)
        {
            // A column that is neither a partition nor a clustering key gets both flags false.
            // DbDataTypeName keeps the driver's type-code enum name.
            return new CassandraLayoutField()
            {
                Name = column.Name,
                DataType = CassandraTypeMapper.GetDataType(column.TypeCode),
                ClusteringKey = column.KeyType == KeyType.Clustering,
                PartitionKey = column.KeyType == KeyType.Partition,
                DbDataTypeName = column.TypeCode.ToString()
            };
        }

        /// <summary>
        /// Only list, map, set and tuple count as complex; any other type code is mapped as a
        /// single scalar field.
        /// </summary>
        public bool IsComplexDataType(ColumnTypeCode type)
        {
            var result = type == ColumnTypeCode.List
                         || type == ColumnTypeCode.Map
                         || type == ColumnTypeCode.Set
                         || type == ColumnTypeCode.Tuple;
            return result;
        }

        /// <summary>
        /// Adds one layout named name under layout and fills it by element type, recursing for
        /// nested complex types. For example, list&lt;map&lt;text,int&gt;&gt; gives a list layout
        /// holding a child named Item with Key and Value fields. Returns the parent passed in, not
        /// the new layout, and adds nothing for an unmatched info type.
        /// </summary>
        private CassandraLayout GetComplexLayoutObject(CassandraLayout layout, string name, IColumnInfo info)
        {
            switch (info)
            {
                case ListColumnInfo listInfo:
                    var listLayout = new CassandraLayout(){Name = name};
                    layout.Children.Add(listLayout);
                    if (IsComplexDataType(listInfo.ValueTypeCode))
                    {
                        GetComplexLayoutObject(listLayout, ITEM, listInfo.ValueTypeInfo);
                    }
                    else
                    {
                        listLayout.Fields.Add(new CassandraLayoutField()
                        {
                            Name = ITEM,
                            DataType = CassandraTypeMapper.GetDataType(listInfo.ValueTypeCode),
                            DbDataTypeName = listInfo.ValueTypeCode.ToString()
                        });
                    }

                    break;

                case MapColumnInfo mapInfo:
                    var mapLayout = new CassandraLayout(){Name = name};
                    layout.Children.Add(mapLayout);
                    if (IsComplexDataType(mapInfo.KeyTypeCode))
                    {
                        GetComplexLayoutObject(mapLayout, KEY, mapInfo.KeyTypeInfo);
                    }
                    else
                    {
                        mapLayout.Fields.Add(new CassandraLayoutField()
                        {
                            Name = KEY,
                            DataType = CassandraTypeMapper.GetDataType(mapInfo.KeyTypeCode),
                            DbDataTypeName = mapInfo.KeyTypeCode.ToString()
                        });
                    }

                    if (IsComplexDataType(mapInfo.ValueTypeCode))
                    {
                        GetComplexLayoutObject(mapLayout, VALUE, mapInfo.ValueTypeInfo);
                    }
                    else
                    {
                        mapLayout.Fields.Add(new CassandraLayoutField()
                        {
                            Name = VALUE,
                            DataType = CassandraTypeMapper.GetDataType(mapInfo.ValueTypeCode),
                            DbDataTypeName = mapInfo.ValueTypeCode.ToString()
                        });
                    }

                    break;
                case SetColumnInfo setInfo:
                    var setLayout = new CassandraLayout(){Name = name};
                    layout.Children.Add(setLayout);
                    // Set element types are read from the driver's KeyTypeCode and KeyTypeInfo,
                    // and the element is named Item like a list's.
                    if (IsComplexDataType(setInfo.KeyTypeCode))
                    {
                        GetComplexLayoutObject(setLayout, ITEM, setInfo.KeyTypeInfo);
                    }
                    else
                    {
                        setLayout.Fields.Add(new CassandraLayoutField()
                        {
                            Name = ITEM,
                            DataType = CassandraTypeMapper.GetDataType(setInfo.KeyTypeCode),
                            DbDataTypeName = setInfo.KeyTypeCode.ToString()
                        });
                    }

                    break;

                case TupleColumnInfo tupleInfo:
                    var tupleLayout = new CassandraLayout(){Name = name};
                    // Tuples are added to Referenced rather than Children, unlike the other
                    // collections.
                    layout.Referenced.Add(tupleLayout);
                    // Elements are numbered from 1, so a tuple<int,text> yields fields Value1 and
                    // Value2.
                    for (var i = 0; i < tupleInfo.Elements.Count; i++)
                    {
                        if (IsComplexDataType(tupleInfo.Elements[i].TypeCode))
                        {
                            GetComplexLayoutObject(tupleLayout, VALUE + (i + 1).ToString(),
                                tupleInfo.Elements[i].TypeInfo);
                        }
                        else
                        {
                            tupleLayout.Fields.Add(new CassandraLayoutField()
                            {
                                Name = VALUE + (i + 1).ToString(),
                                DataType = CassandraTypeMapper.GetDataType(tupleInfo.Elements[i].TypeCode),
                                DbDataTypeName = tupleInfo.Elements[i].TypeCode.ToString()
                            });
                        }
                    }
                    break;
            }
            return layout;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // Reader options are copied onto the layout before base verification runs.
            Layout.ReaderOptions = ReaderOptions; 
            base.Verify(name, verifier);

            var context = new VerificationContext();

            if (string.IsNullOrEmpty(TableName))
            {
                context.Messages.Add(new VerificationError(Localizable.Messages.SourceTableNameIsNotSpecified.Text));
            }

            // Any exception from the credential check becomes an error carrying its message.
            // Together with a missing table name, these errors are reported under this item's
            // Name.
            try
            {
                CassandraConnection.VerifyCredentials(DbInfo);
            }
            catch (Exception e)
            {
                context.Messages.Add(new VerificationError(e.Message) {ErrorInfo = new ErrorInfo(e)});
            }

            verifier.AddMessages(Name, context.Errors);
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // IsTransformation is checked first, so a transformation always gets the set processor
            // whatever the partition settings. Otherwise, PartitionTable on with PartitionCount 4
            // outside preview gives the partitioned reader, while previewing always uses the plain
            // reader.
            if (IsTransformation)
                return new CassandraReaderSetProcessor(context, this);
            if (!context.IsPreviewing &&
                ReaderOptions.PartitionTable &&
                ReaderOptions.PartitionCount > 1)
            {
                return new CassandraPartitionedReader(context, this);
            }

            return new CassandraReader(context, this);
        }
    }
}
