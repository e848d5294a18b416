/*
 * Entity table item of a data model: it holds a DbLayout, the physical table name and schema, the
 * database connection info, indexes and relationships. BuildLayout reads the layout from the real
 * table when the connection is valid and the table exists, and it replaces the index list with the
 * indexes of the new layout. The DbInfo setter pushes the connection into the layout and its
 * reader options, and it sets the schema of the table and of each index. Which field properties
 * the editor offers or disables depends on EntityType. Verify runs only for
 * DataModel2DocumentVerifier and adds index checks in forward engineering mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Index = Selmerel.Core.Index;

namespace Selmerel.Transfer
{
    [XmlInclude(typeof(DataModelItemAggregateWizard))]
    [XmlInclude(typeof(DataModelItemDataEntityTable))]
    [XmlInclude(typeof(DataModelItemDataTimeDimension))]
    [XmlInclude(typeof(DataModelItemDataDateDimension))]
    [XmlInclude(typeof(DataModelItemDataDateWeekDimension))]
    [XmlInclude(typeof(DataModelItemDataDateMonthDimension))]
    [XmlInclude(typeof(DataModelItemDataDateQuarterDimension))]
    [XmlInclude(typeof(DataModelItemDataDateYearDimension))]
    [DebuggerDisplay("{GetType().Name} {Name}")]
    [FlowTemplateName("DmTable")] 
    public partial class DataModelItemDataEntityTable : DataModelItemDataEntityBase, INamedHasEntityType, IHasDbLayout, ISupportsViewTableDataAndSchema, ISupportsIndexes, IAppliesSharedConnectionInfo, ISupportsDisablingColumns
    {
        /// <summary>
        /// Starts with an empty DbLayout so the DbLayout casts below succeed; EntityType defaults
        /// to Entity.
        /// </summary>
        public DataModelItemDataEntityTable()
        {
            Layout = new DbLayout();
            DimensionTableInfo = new DimensionTableInfo();
            EntityType = DataModelEntityType.Entity;
        }

        /// <summary>
        /// Builds one layout field per meta element, then takes Name, EntityType and the table name
        /// and schema from the meta object.
        /// </summary>
        public DataModelItemDataEntityTable(IDbMetaObject obj) : this()
        {
            var layout = new LayoutFieldList();
            layout.AddRange(obj.Elements.Cast<IDbMetaElement>().Select(element => new DbLayoutField(element)));
            Name = obj.Name;
            EntityType = obj.EntityType;
            DbLayout.Fields = layout;
            TableInfo = new TableInfo(obj.TableName, obj.TableSchema);
        }

        public virtual bool CanDeleteLayoutRows
        {
            // Rows can be deleted unless the entity is a point-in-time or bridge table;
            // assignments are ignored.
            get => !GetDataVaultSystemEntityTypes().Contains(EntityType);
            set {}
        }

        /// <summary>
        /// The DbInfo setter skips null, so this field keeps its last non-null value.
        /// </summary>
        private DatabaseInfo _dbInfo = new DatabaseInfo();
        public bool HasVirtualPrimaryKey { get; set; }

        public TableInfo TableInfo { get; set; } = new();
        /// <summary>
        /// A view onto TableInfo.Name, so it needs a non-null TableInfo.
        /// </summary>
        public string PhysicalName
        {
            get => TableInfo.Name;
            set => TableInfo.Name = value;
        }

        [XmlIgnore]
        public bool IsResetCurrentRowIdentificationType { get; protected set; } = true;
        public IndexList Indexes { get; } = new();


        public DataModelEntityType EntityType { get; set; }
        public FlowDocumentRelationshipList Relationships { get; set; }
        public string Definition { get; set; }

        /// <summary>
        /// Like every DbLayout use here, this throws InvalidCastException if Layout has been
        /// replaced by a layout of another type.
        /// </summary>
        public IEnumerable<DbLayoutField> DbFields => DbLayout.DbFields;
        
        public IEnumerable<DbLayoutField> PrimaryKeys => DbFields.Where(dbLayoutField => dbLayoutField.IsPrimaryKey);

        public override IReadOnlyList<DataType> SupportedDataTypes => DataType.EBcd.GetDbDataTypes();

        public DimensionTableInfo DimensionTableInfo { get; set; }

        public override FieldPropertyTypes[] SupportedFieldProperties 
        {
            get
            {
                // Fact and slowly changing dimensions get lists that take foreign keys into
                // account from DbInfo, and the SCD list also depends on whether the layout allows
                // SCD3 and SCD6 roles. Aggregates get the aggregate list, while Entity and any
                // type not listed get the plain database list. For example, DvHub goes to the
                // dimension helper with DvHub as its argument.
                return EntityType switch
                {
                    DataModelEntityType.Entity => GetDbFieldProperties(),
                    DataModelEntityType.Fact => DwFieldsEditorHelper.GetFactFieldPropertyTypesForEditorWithForeignKey(DbInfo),
                    DataModelEntityType.Dimension or
                        DataModelEntityType.DateDimension or
                        DataModelEntityType.TimeDimension or
                        DataModelEntityType.WeekDimension or
                        DataModelEntityType.DvHub or
                        DataModelEntityType.DvSatellite or
                        DataModelEntityType.DvLink =>
                        DimensionFieldsEditorHelper.GetDimensionFieldPropertyTypesForEditor(EntityType),
                    DataModelEntityType.SlowlyChangingDimension =>
                        DimensionFieldsEditorHelper.GetDimensionFieldPropertyTypesForEditorWithForeignKey(DbInfo, DbLayout.AllowsScd3AndScd6FieldRoles),
                    DataModelEntityType.Aggregate => GetAggregateFieldProperties(),
                    _ => GetDbFieldProperties()
                };
            }
        }

        public DimensionType DimensionType { get; set; }
        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

        /// <summary>
        /// Refresh is on only for a QA or experimental licence package; a null anywhere in the
        /// chain gives false.
        /// </summary>
        public override bool RefreshEnabled => JaldaLinContext.Client.LicenseManager?.CurrentPackage?.IsQaOrExperimental ?? false;

        public bool SharingConnection { get; set; }
        public string SharedConnectionName { get; set; }
        public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // Any other verifier type is ignored without a message.
            if (verifier is DataModel2DocumentVerifier documentVerifier)
            {
                Verify(documentVerifier);
            }
        }

        public DbLayout DbLayout => (DbLayout)Layout;

        /// <summary>
        /// An entity table is read like a database source over its own layout and connection.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // A null context turns previewing off, since the flag is true only when IsPreviewing
            // is explicitly true.
            return ReaderFactory.CreateDbReader(DbLayout, context, context?.IsPreviewing == true);
        }

        [ParameterContainer(121)]
        public DatabaseInfo DbInfo
        {
            get => _dbInfo; 
            set
            {
                // Null is ignored, so DbInfo is never set to null through this setter.
                if (value == null)
                {
                    return;
                }
                ((DbLayout) Layout).DbInfo = DbLayout.ReaderOptions.DbInfo = value;
                _dbInfo = value;
                if (TableInfo != null)
                {
                    // Only a blank table schema takes the connection's schema: with
                    // TableInfo.Schema "" and value.Schema "sales" the table ends up with "sales",
                    // but a table schema already set stays as it is.
                    if (string.IsNullOrWhiteSpace(TableInfo.Schema))
                    {
                        TableInfo.Schema = value.Schema;
                    }
                }

                // Unlike the table schema, every index's TableSchema is overwritten with the
                // connection's schema.
                foreach (var item in Indexes)
                {
                    item.TableSchema = value.Schema;
                }
            }
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            var dbLayout = (DbLayout) Layout;
            var layoutBuilder = new DbLayoutBuilder(DbInfo, TableInfo);
            // With a valid connection and an existing table, the layout is read from the database
            // on top of the current layout. With a valid connection but no table, the current
            // layout is kept. Without a valid connection, it becomes an empty DbLayout carrying
            // DbInfo.
            if (DbInfo != null && DbInfo.IsValid(true))
            {
                if (DoesTableExist())
                {
                    dbLayout = (DbLayout)layoutBuilder.BuildRecordLayout(null, true, dbLayout, false);
                }
            }
            else
            {
                dbLayout = new DbLayout {DbInfo = DbInfo};
            }

            // DbLayout still returns the old Layout here, so the reader and writer options are
            // carried over; Layout must be assigned only after these copies.
            dbLayout.ReaderOptions = DbLayout.ReaderOptions;
            dbLayout.WriterOptions = DbLayout.WriterOptions;
            
            // The index list is replaced by what the built layout holds, so indexes added by hand
            // are lost.
            Indexes.Clear();
            Indexes.AddRange(dbLayout.Indexes);
            Layout = dbLayout;

            bool DoesTableExist()
            {
                // A DbProviderException while reading the schema counts as a missing table, and
                // any other exception propagates; the schema read here is not used.
                try
                {
                    var schema = DbInfo.GetProvider().GetTableSchema(TableInfo, DbInfo);
                    return true;
                }
                catch (DbProviderException)
                {
                    return false;
                }
            }
        }

        public virtual FieldPropertyTypes[] DisabledFieldProperties
        {
            get
            {
                // Other entity types disable only the foreign-key property, while point-in-time
                // and bridge entities disable every supported property.
                if (!GetDataVaultSystemEntityTypes().Contains(EntityType))
                {
                    return new[] { FieldPropertyTypes.ForeignKey };
                }
                return SupportedFieldProperties;
            }
        }

        /// <summary>
        /// The entity types outside the data vault that entities are given: the plain entity and
        /// table, the types the data model descriptor names, and the dimension kinds the field
        /// editor knows.
        /// </summary>
        public static DataModelEntityType[] GetDimensionalEntityTypes()
        {
            return new[]
            {
                DataModelEntityType.Entity, DataModelEntityType.Table, DataModelEntityType.General,
                DataModelEntityType.Fact, DataModelEntityType.Dimension, DataModelEntityType.SlowlyChangingDimension,
                DataModelEntityType.DateDimension, DataModelEntityType.TimeDimension, DataModelEntityType.WeekDimension,
                DataModelEntityType.Aggregate, DataModelEntityType.Master, DataModelEntityType.Snowflake,
                DataModelEntityType.Transaction
            };
        }

        /// <summary>
        /// The raw vault entity types: hubs, links and satellites.
        /// </summary>
        public static DataModelEntityType[] GetRawVaultEntityTypes()
        {
            return new[]
            {
                DataModelEntityType.DvHub, DataModelEntityType.DvLink, DataModelEntityType.DvSatellite,
                DataModelEntityType.EffectivitySatellite, DataModelEntityType.StatusTrackingSatellite
            };
        }

        /// <summary>
        /// The entity types the data vault builds on top of the raw vault (business vault): point-in-time
        /// tables and bridges.
        /// </summary>
        public static DataModelEntityType[] GetDataVaultSystemEntityTypes()
        {
            return new[] { DataModelEntityType.PointInTime, DataModelEntityType.Bridge };
        }

        public static DataModelEntityType[] GetDataVaultEntityTypes()
        {
            // The raw vault types come first, then point-in-time and bridge.
            return GetRawVaultEntityTypes().Concat(GetDataVaultSystemEntityTypes()).ToArray();
        }

        public virtual bool DisableEditCommands => false;

        public IEnumerable<FlowDocumentItemRelationship> GetRelationships(DataModelDocumentBase document)
        {
            // Relationships are matched by the item's Name, so renaming an item detaches it from
            // them.
            return document.Relationships.GetAllForAction(Name);
        }

        public IEnumerable<FlowDocumentItemRelationship> GetParentRelationships(DataModelDocumentBase document)
        {
            return document.Relationships.GetAllForParentAction(Name);
        }

        public IEnumerable<FlowDocumentItemRelationship> GetChildRelationships(DataModelDocumentBase document)
        {
            return document.Relationships.GetAllForChildAction(Name);
        }

        public override int GetHashCode()
        {
            // The hash follows Name, so changing Name while the item sits in a hash-based
            // collection makes it unfindable, and a null Name throws.
            return Name.GetHashCode();
        }

        public void ChangeDbProvider(DataProviderType provider)
        {
            // Converts only when the provider differs, and a null DbInfo also counts as different;
            // DbInfo itself is not changed here.
            if (DbInfo?.DataProvider != provider)
            {
                ((DbLayout)Layout).ChangeProvider(provider, TableInfo);
            }
        }

        /// <summary>
        /// The full database list of 13 properties, including FieldRole, ForeignKey, DefaultValue
        /// and Description.
        /// </summary>
        public virtual FieldPropertyTypes[] GetDbFieldProperties()
        {
            var layout = new List<FieldPropertyTypes>(new[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.ColumnName,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.DbType,
                FieldPropertyTypes.FieldRole,
                FieldPropertyTypes.Length,
                FieldPropertyTypes.Scale,
                FieldPropertyTypes.AllowsNull,
                FieldPropertyTypes.PrimaryKey,
                FieldPropertyTypes.ForeignKey,
                FieldPropertyTypes.SystemGenerated,
                FieldPropertyTypes.DefaultValue,
                FieldPropertyTypes.Description
            });

            return layout.ToArray();
        }

        /// <summary>
        /// Aggregates put AggregateFunction in place of FieldRole and leave out ForeignKey,
        /// DefaultValue and Description.
        /// </summary>
        FieldPropertyTypes[] GetAggregateFieldProperties()
        {
            var layout = new List<FieldPropertyTypes>(new[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.ColumnName,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.DbType,
                FieldPropertyTypes.AggregateFunction,
                FieldPropertyTypes.Length,
                FieldPropertyTypes.Scale,
                FieldPropertyTypes.AllowsNull,
                FieldPropertyTypes.PrimaryKey,
                FieldPropertyTypes.SystemGenerated,
            });

            return layout.ToArray();
        }

        /// <summary>
        /// XmlSerializer consults this ShouldSerialize method, so DbInfo is written in every case.
        /// </summary>
        public bool ShouldSerializeDbInfo()
        {
            return true;
        }

        public override void OnSerializing()
        {
            // The item's own DbInfo property carries the connection, so the layout's copy is left
            // out before the base serializing step runs.
            DbLayout.SerializeDbInfo = false;
            base.OnSerializing();
        }

        public override bool CanAddElement(string objectPath)
        {
            var meta = Layout.GetMetaFromPath(objectPath);
            // Elements cannot be added under a foreign-key field; paths that resolve to anything
            // else or to nothing are allowed.
            if (meta is DbLayoutField { IsForeignKey: true })
            {
                return false;
            }

            return true;
        }
            
        public bool CanAddElementOfType(ScdFieldType fieldType)
        {
            // Only links, satellites and hubs accept SCD field types, each from its own set; every
            // other entity type returns false.
            return EntityType switch
            {
                DataModelEntityType.DvLink => ScdFieldTypeHelper.GetAllLinkFieldTypes().Contains(fieldType),
                DataModelEntityType.DvSatellite => ScdFieldTypeHelper.GetAllSatelliteFieldTypes().Contains(fieldType),
                DataModelEntityType.DvHub => ScdFieldTypeHelper.GetAllHubFieldTypes().Contains(fieldType),
                _ => false
            };
        }

        public bool IsIndexValid(Index index)
        {
            // An index is valid when each key column and included column names a database column
            // in the layout, so an index with no columns passes.
            return index.Columns.All(item => Layout.Fields.ContainsInDbColumn(item.Name)) && index.IncludeColumns.All(item => Layout.Fields.ContainsInDbColumn(item));
        }

        public void Verify(DataModel2DocumentVerifier verifier)
        {
            // Without connection info, the remaining checks would need a provider, so verification
            // stops after this one error.
            if (DbInfo is null)
            {
                verifier.AddMessage(Name, Localizable.Messages.DatabaseInfoNotSet.Text, MessageType.Error);
                return;
            }

            if (string.IsNullOrWhiteSpace(TableInfo?.Name))
                verifier.AddMessage(Name, Localizable.Messages.TableNameCannotBeNullOrEmpty.Text, MessageType.Error);

            if (!string.IsNullOrWhiteSpace(TableInfo?.Name) &&
                !DbInfo.GetProvider().IsTableNameValid(TableInfo.Name))
            {
                verifier.AddMessage(Name, Localizable.Messages.TableNameIsInvalid.Text, MessageType.Error);
            }

            var maxColumnLength = DbInfo.GetProvider().MaxColumnNameLength;
            // A null column name counts as length 0 and is never flagged.
            var issues = DbLayout.DbFields.Where(item => (item.ColumnName ?? "").Length > maxColumnLength);
            foreach (var field in issues)
            {
                verifier.AddError(Name,
                    Localizable.Messages.ColumnNameLengthForFieldP0ExceedsMaximumAllowedByP1.Text,
                    field.Name, DbInfo.DataProvider);
            }

            // A key is required except for facts, plain entities and satellites: a Dimension whose
            // fields all lack IsPrimaryKey gets an error.
            if (EntityType is not (DataModelEntityType.Fact 
                or DataModelEntityType.Entity or DataModelEntityType.DvSatellite) && DbLayout.DbFields.All(item => !item.IsPrimaryKey))
            {
                verifier.AddError(Name, string.Format(Localizable.Messages.EntityP0HasNoPrimaryKey.Text,DbLayout.Name));
            }

            // report every column name used by more than one field
            var dups = DbLayout.DbFields.GroupBy(field => field.ColumnName)
                .Select(group => new { ColumnName = group.Key, Count = group.Count() })
                .Where(x => x.Count > 1);

            foreach (var field in dups)
            {
                verifier.AddError(Name, Localizable.Messages.ColumnP0AppearsMultipleTimesInTheLayout.Text,field.ColumnName);
            }

            var context = new LayoutVerificationContext(DbLayout)
                          {ItemData = this, DocumentContext = verifier.DocumentContext};
            DbLayout.Verify(context, -1, VerificationModeExtensionMethods.GetVerificationContext(verifier.VerificationMode));
            verifier.AddMessages(Name, context.Messages);
            verifier.AddMessages(Name, context.Warnings);
            // Index checks run only when forward engineering.
            if (verifier.VerificationMode == DataModelVerifictionMode.ForwardEngineering)
            {
                VerifyIndexes(verifier);
            }
        }

        void VerifyIndexes(DataModel2DocumentVerifier verifier)
        {
            // Selecting names does not change the count, so any two primary-key indexes trigger
            // this check, even when they share a name.
            if (Indexes.Where(item => item.IsPrimaryKeyConstraint).Select(item => item.Name).Count() > 1)
            {
                verifier.AddMessage(Name,string.Format(Localizable.Messages.CannotHaveMoreThanOneIndexWithPrimaryKey.Text),MessageType.Error);
            }
            if (Indexes.Where(item => item.IsClustered).Select(item => item.Name).Count() > 1)
            {
                verifier.AddMessage(Name,string.Format(Localizable.Messages.CannotHaveMoreThanOneClusteredIndex.Text),MessageType.Error);
            }
            if (Indexes.Where(item => item.IsColumnStore).Select(item => item.Name).Count() > 1)
            {
                verifier.AddMessage(Name,string.Format(Localizable.Messages.CannotHaveMoreThanOneColumnStoreIndex.Text),MessageType.Error);
            }

            if (DbInfo?.DataProvider == DataProviderType.PostgreSql)
            {
                // On PostgreSQL, index names of 64 characters or more are flagged.
                Indexes.Where(id => id.Name is { Length: >= 64 }).ForEach(
                    idx=> verifier.AddError(Name, Localizable.Messages.PostgreIndexNameLengthExceedsMaximumAllowed.Text, idx.Name));
            }

            // The checks below read DbInfo.DataProvider, so they are skipped when there is no
            // connection.
            if (DbInfo is null)
            {
                return;
            }

            var duplicatesFound = new List<string>();
            foreach (Index index in Indexes)
            {
                // Each duplicated name is reported once, because duplicatesFound records the names
                // already reported.
                if (Indexes.Count(i => i.Name == index.Name) > 1 && !duplicatesFound.Contains(index.Name))
                {
                    verifier.AddError(Name, Localizable.Messages.ColumnIndexIsDuplicateName.Text,index.Name, Name);
                    duplicatesFound.Add(index.Name);
                }

                var isColumnStoreInMemory = index.IsColumnStore && DbInfo.DataProvider == DataProviderType.SqlServer;

                // An index without key columns is an error unless it is both clustered and a
                // column store index on SQL Server.
                if (index.Columns.Count <= 0)
                {
                    if (!isColumnStoreInMemory || !index.IsClustered)
                    {
                        verifier.AddError(Name, Localizable.Messages.ColumnIndexIsMissing.Text,index.Name, Name);
                    }
                }

                // On SQL Server, a primary-key index cannot also have included columns.
                if (DbInfo.DataProvider == DataProviderType.SqlServer && index.IsPrimaryKeyConstraint && index.IncludeColumns.Any())
                {
                    verifier.AddError(Name, Localizable.Messages.CannotIncludeColumnWithPrimaryKey.Text,index.Name);
                }
            }

        }

        public override void RefreshItemDataLayout(IFlowContext context)
        {
            // A refresh is a full rebuild in the default mode.
            BuildLayout(context);
        }

        public Guid UniqueId { get; set; }
    }
}
