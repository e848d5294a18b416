/*
 * Describes a database table as a record layout that can act as both the source and the
 * destination of a transfer. On the source side, ProcessSourcePaths turns the mapped paths into
 * the AddToSelect bits and the SelectFieldToLayoutFieldMap order. BuildSelectFrom reads both to
 * emit SELECT/FROM, and GetSql appends an incremental-read filter, the user's WHERE text and an
 * optional ORDER BY, in that order. On the destination side, ProcessDestinationPaths fills
 * MappedFields, which HasLongField, IsWriteable and IsFieldWritable consult. Verify checks the
 * layout itself, then CompareWithTable builds a second layout from the live table and matches
 * fields by column name. Several flags are computed lazily on first read and kept afterwards.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Newtonsoft.Json.Linq;
using Polly;
using Polly.Retry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Layout of one database table or view, serializable to XML, with the reader and writer
    /// options it uses for each direction and the key, index and relationship lists that describe
    /// the table.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof(DbLayoutDebugView))]
    public class DbLayout : DbLayoutBase, ISourceLayout, IDestinationLayout, ISupportsDataContext
    {
        #region Private fields

        /// <summary>
        /// Case-sensitive fragment that FindBestIncrementalAuditField looks for in lower-cased Date
        /// field names, so a field named "LastModified" qualifies.
        /// </summary>
        private const string last = "last";
        /// <summary>
        /// Lazily computed answers for HasBlobField, HasLongField and HasSystemGeneratedKey; null
        /// means not yet computed, and this class only assigns them inside those getters, so later
        /// field or mapping changes are not reflected once a value is stored.
        /// </summary>
        private bool? _HasBlobField;
        private bool? _HasLongField;
        private bool? _HasSystemGenerated;
        /// <summary>
        /// One bit per layout field, set by ProcessSourcePaths; BuildSelectFrom selects only fields
        /// whose bit is true, and treats a null array as "select every field".
        /// </summary>
        internal BitArray AddToSelect;

        /// <summary>
        /// Maps each position in the generated SELECT list to the layout field index it reads, so
        /// the column order in the query can differ from the order of Fields; null means positions
        /// equal field indexes.
        /// </summary>
        [XmlIgnore]
        internal int[] SelectFieldToLayoutFieldMap;

        /// <summary>
        /// Paths resolved by ProcessDestinationPaths and ProcessSourcePaths; they start as empty
        /// arrays rather than null, so readers need no null check before the first processing call.
        /// </summary>
        internal ObjectPath[] _DestinationPaths = ObjectPath.EmptyArray;
        internal ObjectPath[] _SourcePaths = ObjectPath.EmptyArray;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates fresh reader and writer options and a DatabaseInfo; both option objects hold a
        /// back reference to this layout, so they must be created before anything reads Layout from
        /// them.
        /// </summary>
        public DbLayout()
        {
            _ReaderOptions = new DbReaderOptions();
            _WriterOptions = new DbWriterOptions();

            _ReaderOptions.Layout = this;
            _WriterOptions.Layout = this;
            // Starts with its own connection description rather than the current database; callers
            // set provider and table afterwards.
            DbInfo = new DatabaseInfo();
            DbInfo.UseCurrentDatabase = false;
        }

        /// <summary>
        /// Builds the layout from table metadata: the table name goes to both option sets through
        /// TableName, and each metadata element becomes one DbLayoutField in element order.
        /// </summary>
        public DbLayout(IDbMetaObject meta) : this()
        {
            TableName = meta.TableName;
            Fields.AddRange(meta.Elements.Cast<IDbMetaElement>().Select(item => new DbLayoutField(item)));
        }
        
        #endregion

        #region Public properties
        public override RecordType RecordType => RecordType.Database;

        /// <summary>
        /// True only when no mapped long-typed field exists, the writer is set to Synchronize, and
        /// the writer's provider reports synchronization support; HasLongField is evaluated first
        /// and is cached from then on.
        /// </summary>
        public bool CanSynchronize {
            get 
            {
                return !HasLongField
                       && WriterOptions.WriteStrategy == DbWriteStrategyType.Synchronize
                       && WriterOptions.DbInfo.GetProvider().SupportsSynchronization;
            }
        }

        /// <summary>
        /// One bit per field marking fields that a destination path writes; null means no mapping
        /// was recorded, and every consumer then treats all fields as mapped.
        /// </summary>
        [XmlIgnore]
        internal BitArray MappedFields { get; set; }

        [XmlIgnore]
        public bool IsRelationshipFieldsChanged { get; set; }

        public DataProviderType DataProviderType => DbInfo.DataProvider;

        public ForeignKeyList ForeignKeys { get; } = new ForeignKeyList();

        public ForeignKeyList ReferencingForeignKeys { get; } = new ForeignKeyList();

        [XmlIgnore]
        public FlowDocumentRelationshipList Relationships { get; } = new FlowDocumentRelationshipList();

        [XmlIgnore]
        public IndexList Indexes { get; } = new IndexList();

        public List<string> PrimaryKey { get; } = new List<string>();

        /// <summary>
        /// Falls back to the description of RecordType when the writer connection has no table set.
        /// </summary>
        public override string ShortDescriptionDestination
        {
            get
            {
                var description = GetShortDescription(WriterOptions.DbInfo);
                if (!string.IsNullOrEmpty(description))
                    return description;

                return EnumProcessor.GetDescription(RecordType);
            }
        }

        public override string ShortDescriptionSource => GetShortDescription(ReaderOptions.DbInfo);

        /// <summary>
        /// Reads the name from the writer's TableInfo, with an empty string when that is null; the
        /// setter writes both the reader's table name and the writer's TableInfo.Name, so
        /// WriterOptions.TableInfo must already exist when it is assigned.
        /// </summary>
        [XmlIgnore]
        public string TableName
        {
            get => WriterOptions.TableInfo == null ? string.Empty : WriterOptions.TableInfo.Name;
            set
            {
                ReaderOptions.TableName = value;
                WriterOptions.TableInfo.Name = value;
            }
        }

        /// <summary>
        /// Keeps reader and writer table types in step; the getter reports the writer's value.
        /// </summary>
        [XmlIgnore]
        public TableObjectTypes TableType
        {
            get => WriterOptions.TableType;
            set
            {
                WriterOptions.TableType = value;
                ReaderOptions.TableType = value;
            }
        }

        /// <summary>
        /// Serialized under the element name DefaultReaderOptions; the getter casts the stored base
        /// options, so the stored value has to be a DbReaderOptions.
        /// </summary>
        [XmlElement("DefaultReaderOptions")]
        public DbReaderOptions ReaderOptions
        {
            get => (DbReaderOptions)_ReaderOptions; 
            set => _ReaderOptions = value;
        }

        /// <summary>
        /// The setter re-points the new options' Layout at this instance, so writer options loaded
        /// from XML or assigned from elsewhere refer back to this layout.
        /// </summary>
        [XmlElement("DefaultWriterOptions")]
        public DbWriterOptions WriterOptions
        {
            get => (DbWriterOptions)_WriterOptions;
            set
            {
                _WriterOptions = value;
                _WriterOptions.Layout = this;
            }
        }

        public IEnumerable<DbLayoutField> PrimaryKeyFields => DbFields.Where(item => item.IsPrimaryKey);

        /// <summary>
        /// Computed on first read as "any field is system generated" and stored in
        /// _HasSystemGenerated, so adding such a field later does not change the answer.
        /// </summary>
        [XmlIgnore]
        public bool HasSystemGeneratedKey
        {
            get
            {
                return _HasSystemGenerated ?? (bool)(_HasSystemGenerated = Fields.Cast<DbLayoutField>()
                    .Any(dbLayoutField => dbLayoutField.IsSystemGenerated));
            }
        }

        public IEnumerable<DbLayoutField> DbFields => Fields.Cast<DbLayoutField>();

        public bool AllowsScd3AndScd6FieldRoles { get; set; }
        public bool HasScd2Field => DbFields.Any(item => item.ScdFieldType == ScdFieldType.Scd2);
        /// <summary>
        /// True if any field plays the SCD2 role or either SCD6 role (current or previous).
        /// </summary>
        public bool HasScd2OrScd6Field => DbFields.Any(item => item.ScdFieldType is ScdFieldType.Scd2 or ScdFieldType.Scd6Current or ScdFieldType.Scd6Previous);
        public bool HasCurrentRowField => DbFields.Any(item => item.ScdFieldType == ScdFieldType.WhetherActive);
        public bool HasSurrogateKey => DbFields.Any(item => item.ScdFieldType == ScdFieldType.SurrogateKey);
        public bool HasPreviousSurrogateKey => DbFields.Any(item => item.ScdFieldType == ScdFieldType.PreviousSurrogateKey);
        /// <summary>
        /// Both the plain effective-date role and the variant with a default value count as an
        /// effective date.
        /// </summary>
        public bool HasEffectiveDate => DbFields.Any(item => item.ScdFieldType is ScdFieldType.EffectiveDate or ScdFieldType.EffectiveDateWithDefault);
        public bool HasExpiryDate => DbFields.Any(item => item.ScdFieldType is ScdFieldType.ExpirationDate);
        public bool HasEffectiveOrExpiryDate => HasEffectiveDate || HasExpiryDate;

        public bool HasBusinessKey => DbFields.Any(item => item.ScdFieldType == ScdFieldType.BusinessKey);

        public bool HasPrimaryKey => DbFields.Any(item => item.IsPrimaryKey);

        [XmlIgnore]
        public int SystemGeneratedKeyIndex => DbFields.IndexOf(item => item.IsSystemGenerated);

        [XmlIgnore]
        public int SequenceObjectFieldIndex => DbFields.IndexOf(item => !string.IsNullOrWhiteSpace(item.SequenceObjectName));

        /// <summary>
        /// Only fields that a destination path maps count, unless MappedFields is null; the first
        /// read fixes the cached value, so ProcessDestinationPaths must run before anything reads
        /// this.
        /// </summary>
        [XmlIgnore]
        public bool HasLongField
        {
            get
            {
                if(_HasLongField.HasValue) 
                    return _HasLongField.Value;
                // The false value is stored before the scan, so a scan that finds nothing leaves a
                // cached false instead of recomputing on every read.
                _HasLongField = false;

                var dbProvider = WriterOptions.DbInfo.GetProvider();
                foreach(DbLayoutField @field in Fields)
                    if (MappedFields == null || MappedFields[@field.Index])
                        if(dbProvider.IsLongDataType(@field.CoreDbType))
                        {
                            _HasLongField = true;
                            break;
                        }
                return _HasLongField.Value;
            }
        }

        /// <summary>
        /// Unlike HasLongField, this scan ignores MappedFields and asks the writer provider about
        /// every field's CoreDbType.
        /// </summary>
        [XmlIgnore]
        public bool HasBlobField
        {
            get
            {
                if (_HasBlobField.HasValue)
                    return _HasBlobField.Value;

                _HasBlobField = false;
                var provider = WriterOptions.DbInfo.GetProvider();
                return (bool)(_HasBlobField = Fields.Cast<DbLayoutField>().Any(dbLayoutField => provider.IsBlobDataType(dbLayoutField.CoreDbType)));
            }
        }

        public override string LicenseCode => DbInfo.DataProvider.ToString();

        public bool IsCaseSensitive { get; set; }

        /// <summary>
        /// Chooses how a dimension lookup finds the current row, in order of precedence: both dates
        /// give a date range, then effective date alone, expiry date alone, an active-row flag
        /// field, a version number field, else None. For example, a layout with an effective date
        /// and an active flag resolves to EffectiveDate.
        /// </summary>
        public DimLookupCurrentRowIdentification CurrentRowIdentificationType 
            => this switch
            {
                _ when HasEffectiveDate && HasExpiryDate => DimLookupCurrentRowIdentification.EffectiveExpiryDateRange,
                _ when HasEffectiveDate => DimLookupCurrentRowIdentification.EffectiveDate,
                _ when HasExpiryDate => DimLookupCurrentRowIdentification.ExpirationDate,
                _ when DbFields.Any(item=>item.ScdFieldType == ScdFieldType.WhetherActive) => DimLookupCurrentRowIdentification.ActiveRowFlag,
                _ when DbFields.Any(item=>item.ScdFieldType == ScdFieldType.VersionNumber) => DimLookupCurrentRowIdentification.VersionNumber,
                _ => DimLookupCurrentRowIdentification.None
            };

        public string Topic{ get; set; }

        public bool HasContext { get; set; }

        #endregion


        #region Public methods

        public override BaseLayout CreateLayout()
        {
            return new DbLayout();
        }

        public override BaseField CreateField()
        {
            return new DbLayoutField();
        }

        /// <summary>
        /// When the field's type name is known to the provider's type processor, copies the core
        /// type, the canonical type name and the length/scale capability flags from that type;
        /// unknown or blank names leave the field untouched.
        /// </summary>
        public override void UpdateFieldDependencies(BaseField field)
        {
            var dbField = (DbLayoutField)field;
            if (!string.IsNullOrWhiteSpace(dbField.DbDataTypeName) && DbInfo.GetProvider().DbTypeProcessor.Contains(dbField.DbDataTypeName))
            {
                var dataType = DbInfo.GetProvider().DbTypeProcessor[dbField.DbDataTypeName];
                dbField.CoreDbType = dataType.CoreDbType;
                dbField.DbDataTypeName = dataType.Name;
                dbField.IsDecimalAllowed = dataType.IsScaleSupported;
                dbField.IsLengthRequired = dataType.IsLengthOrPrecisionRequired;
                dbField.IsLengthAllowed = dataType.IsLengthOrPrecisionSupported;
            }
        }

        /// <summary>
        /// Deferred query over DbFields; the filter runs each time the result is enumerated.
        /// </summary>
        public IEnumerable<DbLayoutField> GetDbFields(Func<DbLayoutField, bool> filter)
        {
            return DbFields.Where(filter);
        }

        public DbLayoutField GetDbField(string fieldName)
        {
            return (DbLayoutField)Fields[fieldName];
        }

        /// <summary>
        /// A null last value means the audit-field branch of GetSql adds no WHERE, so this returns
        /// a full read with only the reader's own WHERE text and ordering.
        /// </summary>
        public virtual string GetSql()
        {
            return GetSql(null);
        }

        /// <summary>
        /// Builds SELECT/FROM and appends the given text as a WHERE with no incremental-read
        /// filter, so the text gets its own WHERE keyword unless it already starts with WHERE or
        /// ORDER BY.
        /// </summary>
        internal virtual string GetSqlWithUserWhere(string userWhere)
        {
            var sb = BuildSelectFrom(ReaderOptions.DbInfo);
            AppendUserWhere(sb, userWhere);

            return sb.ToString();
        }

        /// <summary>
        /// Assembles the reader query: SELECT/FROM first, then an incremental filter (audit field
        /// or trigger CDC) that may open the WHERE, then the reader's WHERE text joined with AND
        /// when a WHERE already exists. For ChangesSinceLastRead it then adds an ORDER BY on the
        /// incremental keys.
        /// </summary>
        internal string GetSql(object lastIncrementalFieldValue, bool isWhereFromParameter = false)
        {
            var dbInfo = ReaderOptions.DbInfo;
            var sb = BuildSelectFrom(dbInfo);

            var whereAdded = false;

            // AuditFieldWithoutFile enters here too, but the helper only builds a filter for
            // AuditFields, so that strategy gets no WHERE from this step.
            if (ReaderOptions.IncrementalReadStrategy is IncrementalReadStrategy.AuditFields or IncrementalReadStrategy.AuditFieldWithoutFile)
            {
                whereAdded = AppendIncrementalReadAuditFieldWhere(lastIncrementalFieldValue, dbInfo, sb);
            }
            else if (ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC)
            {
                whereAdded = AppendTriggerCdcReadFieldWhere(dbInfo, sb);
            }

            // Where clause isn't being appended from parameter. It's being taken from the Reader options.
            if (!isWhereFromParameter)
            {
                AppendUserWhere(sb, ReaderOptions.WhereClause, whereAdded);

                // Ordering by the incremental keys is added only together with the reader's own
                // WHERE text, so a caller that passes isWhereFromParameter also drops it.
                if (ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.ChangesSinceLastRead)
                    AddIncrementalReadHashOrderBy(sb);
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Adds "WHERE column &gt; value" only for the AuditFields strategy with a named
        /// incremental field and a non-null last value, and returns whether it did so, so that
        /// later WHERE text is joined with AND.
        /// </summary>
        private bool AppendIncrementalReadAuditFieldWhere(object lastIncrementalFieldValue, DatabaseInfo dbInfo, StringBuilder builder)
        {
            var whereAdded = false;
            if (ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.AuditFields
                && !string.IsNullOrEmpty(ReaderOptions.IncrementalTransferFieldName)
                && lastIncrementalFieldValue != null)
            {
                // we want to use the last field value to perform the requested incremental read

                // change the value if necessary: to string for older versions, to byte[] for revid.
                object inverseConverted;
                // Binary fields keep the stored value as is; other types go through
                // Convert.ChangeType, which throws if the value cannot become the field's type.
                // For example, the string "42" on an int field becomes 42 and renders as "WHERE
                // <quoted column> > 42".
                if (Fields[ReaderOptions.IncrementalTransferFieldName].FieldDataType == typeof(byte[]))
                    inverseConverted = lastIncrementalFieldValue;
                else
                    inverseConverted = Convert.ChangeType(lastIncrementalFieldValue, Fields[ReaderOptions.IncrementalTransferFieldName].FieldDataType);
                // The provider turns the converted value into a literal for this database, so
                // quoting and date formats follow the provider.
                string incrementalFieldValue = DbInfo.GetProvider().GetDatabaseString(inverseConverted, DbInfo);

                string strToBeAppended = string.Empty;

                builder.Append(string.Format("\nWHERE {0} > {1} {2}",
                                        dbInfo.BuildColumnName((Fields[ReaderOptions.IncrementalTransferFieldName] as DbLayoutField).ColumnName),
                                        incrementalFieldValue,
                                        strToBeAppended));
                whereAdded = true;
            }

            return whereAdded;
        }

        /// <summary>
        /// For trigger-based CDC, builds a provider-specific change query over the primary key
        /// columns between the last and current run times, and limits the read to rows for which
        /// that query returns a match.
        /// </summary>
        private bool AppendTriggerCdcReadFieldWhere(DatabaseInfo dbInfo, StringBuilder builder)
        {
            var whereAdded = false;

            if (ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC && ReaderOptions.CdcInfo != null)
            {
                if (ReaderOptions.CdcInfo.PrimaryKeys?.Length != 0)
                {
                    var cdcProviderOptions = new CdcProviderOptions
                    {
                        Table = DbInfo.TableInfo,
                        Columns = ReaderOptions.CdcInfo.PrimaryKeys,
                        LowerTime = ReaderOptions.CdcInfo.LastRunMaxTime,
                        UpperTime = ReaderOptions.CdcInfo.CurrentRunMaxTime,
                        SourceTableAlias = Name,
                        DbInfo = DbInfo
                    };

                    var cdcProvider = DbInfo.GetProvider().CreateCdcProvider(cdcProviderOptions);

                    // The EXISTS filter is skipped only when a full load is requested and the CDC
                    // provider reports its first run, so that run reads the whole table.
                    if (IsFullLoadOnFirstRun(cdcProvider))
                    {
                        var cdcQuery = DbInfo.GetProvider().CreateSqlCodeGenerator(cdcProvider.GenerateCdcQuery()).GenerateSql();

                        builder.Append($"\nWHERE EXISTS ({cdcQuery})");

                        whereAdded = true;
                    }
                }
            }

            return whereAdded;
        }

        /// <summary>
        /// True when a full load is not requested or this is not the CDC provider's first run; in
        /// both cases the caller adds the change filter.
        /// </summary>
        private bool IsFullLoadOnFirstRun(ICdcProvider cdcProvider)
        {
            return !ReaderOptions.PerformFullLoad || !cdcProvider.IsFirstRun();
        }

        /// <summary>
        /// A field counts as writeable when unmapped fields are not left untouched, when no mapping
        /// was recorded, when a destination path maps it, or when it has a default value to write
        /// instead.
        /// </summary>
        public bool IsWriteable(int index)
        {
            var field = (DbLayoutField)Fields[index];

            return WriterOptions.FieldsWithNoMappingAction != FieldsWithNoMappingAction.DoNotModify
                   || MappedFields == null
                   || MappedFields[field.Index]
                   || !string.IsNullOrEmpty(field.DefaultValue);
        }

        /// <summary>
        /// Builds a name from the reader's table name and a new GUID, for example
        /// "Orders_&lt;guid&gt;", so each call gives a distinct name; a missing table name becomes
        /// "UnknownTable".
        /// </summary>
        public string GenerateIncrementalReadFileName()
        {
            var tableName = ReaderOptions.DbInfo.TableName;
            if (string.IsNullOrEmpty(tableName))
                tableName = "UnknownTable";
            tableName += $"_{Guid.NewGuid()}";

            return tableName;
        }

        /// <summary>
        /// Appends the incremental keys verbatim as ORDER BY columns, so they must already be valid
        /// column expressions for the provider. For example, keys Id and Region give "\nORDER BY
        /// Id, Region"; no keys add nothing.
        /// </summary>
        private void AddIncrementalReadHashOrderBy(StringBuilder builder)
        {
            if (ReaderOptions.IncrementalTransferKeys.Count == 0)
                return;

            builder.Append("\nORDER BY ");
            for (var index = 0; index < ReaderOptions.IncrementalTransferKeys.Count; index++)
            {
                //Filling in set of specified columns that should make up a row uniquely.
                if (index != 0)
                    builder.Append(", ");
                builder.Append(ReaderOptions.IncrementalTransferKeys[index]);
            }
        }

        /// <summary>
        /// Text starting with WITH( (spaces ignored, any case) is skipped here, because
        /// BuildSelectFrom places it after the table name as a table hint. Other text gets a WHERE
        /// keyword, or is joined with AND when the incremental filter already opened the WHERE.
        /// </summary>
        private void AppendUserWhere(StringBuilder builder, string whereClause, bool whereAlreadyAdded = false)
        {
            if (!string.IsNullOrWhiteSpace(whereClause))
            {
                // don't add "WHERE" if this is a dataflow source because whereClause is provided by the user in the sql query UI
                if (ReaderOptions.DoNotAddWhereKeywordToUserWhereClause)
                {
                    builder.Append(whereClause);
                }
                else if (!whereClause.RemoveChars(' ').ToLower().StartsWith("with("))
                {
                    var trimmedWhereClause = whereClause.Trim();

                    // where has already been added by incremental read, append the user where clause after removing the word "where"
                    if(whereAlreadyAdded)
                    {
                        if(trimmedWhereClause.ToUpper().StartsWith("WHERE "))
                        {
                            builder.Append("\nAND  ");
                            // Drops the six characters of "WHERE " so that "WHERE a = 1" becomes
                            // "\nAND  a = 1" after the incremental condition.
                            builder.Append(trimmedWhereClause[6..]);
                        }
                        else if (trimmedWhereClause.ToUpper().StartsWith("ORDER BY "))
                        {
                            // An ORDER BY cannot follow AND, so it goes after the incremental
                            // WHERE unchanged.
                            builder.Append("\n");
                            builder.Append(trimmedWhereClause);
                        }
                        else
                        {
                            builder.Append("\nAND  ");
                            builder.Append(trimmedWhereClause);
                        }
                    }
                    else
                    {
                        // The SELECT part already ends in a newline, so the WHERE keyword can be
                        // written without one. For example, "a = 1" becomes "WHERE a = 1", while
                        // text already starting with WHERE or ORDER BY is kept as written.
                        if (!trimmedWhereClause.Trim().ToUpper().StartsWith("WHERE ") && !trimmedWhereClause.Trim().ToUpper().StartsWith("ORDER BY "))
                        {
                            builder.Append("WHERE ");
                            builder.Append(trimmedWhereClause);
                        }
                        else
                        {
                            builder.Append(trimmedWhereClause);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Indexes run over one combined range: 0 to Fields.Count-1 are fields, then Children, then
        /// Referenced. Hierarchy reads take every index in that range; otherwise the loop follows
        /// SelectFieldToLayoutFieldMap when present, or every index filtered by AddToSelect.
        /// </summary>
        internal StringBuilder BuildSelectFrom(DatabaseInfo dbInfo)
        {
            var builder = new StringBuilder();

            builder.Append("SELECT ");

            var first = true;

            int fieldLength;
            if (ReaderOptions.IsHierarchy) //no one uses SelectFieldToLayoutFieldMap when reading hierarchy
                fieldLength = Fields.Count + Children.Count + Referenced.Count;
            else
            {
                // With a map, the loop runs once per mapped position; without one it covers
                // fields, children and references.
                fieldLength = SelectFieldToLayoutFieldMap?.Length ?? Fields.Count + Children.Count + Referenced.Count; //get the original length if no source were selected
            }
            var selectedFieldsInModel = 0;
            for (var i = 0; i < fieldLength; i++)
            {
                // The position counter advances only when a column is appended, so the map is read
                // in order. For example, map [1,3,0] gives columns for fields 1, 3 and 0 in that
                // order. ProcessSourcePaths sets the AddToSelect bit of every index it puts in the
                // map, so each step appends.
                var refI = ReaderOptions.IsHierarchy ? i : SelectFieldToLayoutFieldMap?[selectedFieldsInModel] ?? i; //we want to append fields in database model that shadow layout fields in the same order/position
                if (ReaderOptions.IsHierarchy || AddToSelect == null || AddToSelect[refI])
                {
                    if (!first)
                        builder.Append(", ");
                    else
                        first = false;
                    AddFields(dbInfo, refI, builder);
                    selectedFieldsInModel++;
                    builder.Append("\n");
                }
            }

            // A query with no columns would be invalid, so an empty selection stops here with the
            // layout name in the message.
            if (selectedFieldsInModel == 0)
                throw new TransferException(string.Format(NoSourceFieldsWereMapped, Name));

            builder.Append("FROM ");
            // The provider decides how the table name is written, including any no-lock hint it
            // supports.
            builder.Append(ReaderOptions.DbInfo.GetProvider().BuildTableNameWithNoLock(dbInfo.TableInfo, dbInfo));

            // For providers that take DML and don't run OQL directly, the layout Name is added as
            // a table alias; AddFields qualifies columns with that same name in this case, so both
            // parts must stay in step.
            if (!ReaderOptions.DbInfo.GetProvider().RunsOqlDirectly && ReaderOptions.DbInfo.GetProvider().SupportsDml)
                builder.Append($" {ReaderOptions.DbInfo.GetProvider().BuildTableName(Name)}");

            // A reader WHERE text that is really a table hint, such as "with (nolock)", goes right
            // after the table name; AppendUserWhere skips the same text so it is not emitted
            // twice.
            if (!string.IsNullOrWhiteSpace(ReaderOptions.WhereClause) && ReaderOptions.WhereClause.RemoveChars(' ').ToLower().StartsWith("with("))
            {
                builder.Append($" {ReaderOptions.WhereClause} ");
            }

            builder.Append("\n");

            return builder;
        }

        private readonly string NoSourceFieldsWereMapped = "{0}: No source fields were mapped. Cannot run this query.";

        /// <summary>
        /// Resolves one combined index to a field, child or reference and appends its column name.
        /// For example, with 3 fields and 2 children, index 4 is Children[1] and index 5 is
        /// Referenced[0]. The name is bare for OQL providers, alias-qualified for DML providers,
        /// and table-qualified otherwise.
        /// </summary>
        private void AddFields(DatabaseInfo dbInfo, int i, StringBuilder builder)
        {
            var field = i < Fields.Count ? Fields[i] as DbLayoutField : null;
            var child = i >= Fields.Count && i - Fields.Count < Children.Count ? Children[i - Fields.Count] : null;
            var reference = i >= Fields.Count + Children.Count ? Referenced[i - Fields.Count - Children.Count] : null;

            string fullName;
            var columnName = field != null ? field.ColumnName : child != null ? child.Name : reference.Name;
            if (dbInfo.GetProvider().RunsOqlDirectly)
                fullName = dbInfo.BuildColumnName(columnName);
            else if (dbInfo.GetProvider().SupportsDml)
                fullName = dbInfo.BuildTableName(Name) + "." + dbInfo.BuildColumnName(columnName);
            else
                fullName = dbInfo.BuildFullColumnName(dbInfo.TableInfo.Name, columnName);

            builder.Append(fullName);
        }

        /// <summary>
        /// When the writer is told to write null numbers as zero or null strings as empty, such
        /// values are not reported as null for those data types; every other case uses the base
        /// rule.
        /// </summary>
        protected override bool IsNull(BaseField field, object data)
        {
            if (WriterOptions.WriteNullNumericValuesAsZeros
                && field.DataType is DataType.Integer or DataType.Decimal or DataType.Real)
                return false;

            if (WriterOptions.WriteNullStringAsEmptyString && field.DataType == DataType.String)
                return false;

            return base.IsNull(field, data);
        }

        /// <summary>
        /// Takes the provider list from the server instance for the current tenant when running on
        /// a non-embedded server, otherwise from the client, then switches to that provider's type.
        /// </summary>
        public void ChangeProvider(DataProviderType currentProviderType, TableInfo tableInfo)
        {

            var dbProviders = JaldaLinContext.IsServer && !JaldaLinContext.IsEmbeddedServer() ? JaldaLinContext.GetInstance(TenantContext.TenantName).DbProviders : JaldaLinContext.Client.DbProviders;
            var currentProvider = dbProviders.GetDbProvider(currentProviderType);
            ChangeProvider(currentProvider, tableInfo);
        }

        /// <summary>
        /// Resets the connection descriptions, lets the provider convert the field list for its own
        /// type system, then points each field back at this layout and the current provider type.
        /// </summary>
        public void ChangeProvider(IDbProvider provider, TableInfo tableInfo)
        {
            // Create new DatabaseInfo objects for reader and writer
            ReaderOptions.DbInfo = new DatabaseInfo();
            DbInfo.DataProvider = provider.ProviderType;

            WriterOptions.DbInfo = new DatabaseInfo();
            DbInfo.DataProvider = provider.ProviderType;

            provider.ChangeProvider(Fields, tableInfo);

            AssignProviderType(Fields);

            // Names longer than the provider allows are cut to its maximum; for example, a
            // 40-character name with a limit of 30 keeps the first 30 characters.
            if (Name.Length > provider.MaxTableNameLength)
                Name = Name.Substring(0, provider.MaxTableNameLength);
        }

        private void AssignProviderType(LayoutFieldList layoutFieldList)
        {
            foreach (var field in layoutFieldList)
            {
                field.Layout = this;
                if (field is DbLayoutField dbLayoutField)
                    dbLayoutField.DbProviderType = DbInfo.DataProvider;
            }
        }

        /// <summary>
        /// Formats the table's full name when both TableInfo and a table name are set; otherwise
        /// returns a fixed generic label.
        /// </summary>
        private string GetShortDescription(DatabaseInfo dbInfo)
        {
            if (dbInfo.TableInfo != null && !string.IsNullOrEmpty(dbInfo.TableName))
                return string.Format(Localizable.Strings.TableP01, dbInfo.TableInfo.FullName);

            return "Database Table";
        }

        /// <summary>
        /// Returns the first field, in layout order, that is either a TimeStamp data type or a SQL
        /// Server timestamp/rowversion column, or null if there is none.
        /// </summary>
        public BaseField GetTimestampField()
        {
            foreach (DbLayoutField field in Fields)
            {
                if (field.DataType == DataType.TimeStamp)
                    return field;

                if (IsSqlServerTimestamp(field))
                    return field;
            }

            return null;
        }

        /// <summary>
        /// Only applies when the reader connects to SQL Server; the type name is compared
        /// case-insensitively with both spellings of that row-version type.
        /// </summary>
        private bool IsSqlServerTimestamp(DbLayoutField field)
        {
            var dbInfo = ReaderOptions.DbInfo;
            return dbInfo != null
                   && dbInfo.DataProvider == DataProviderType.SqlServer
                   && !string.IsNullOrEmpty(field.DbDataTypeName)
                   && (field.DbDataTypeName.ToLower() == "timestamp" || field.DbDataTypeName.ToLower() == "rowversion");
        }

        /// <summary>
        /// Prefers a timestamp or rowversion field; otherwise takes the first Date field whose
        /// lower-cased name contains "last", such as "LastUpdated"; returns null when neither
        /// exists.
        /// </summary>
        public BaseField FindBestIncrementalAuditField()
        {
            var timestampField = GetTimestampField();
            if (timestampField != null)
                return timestampField;

            return Fields.Cast<BaseField>().FirstOrDefault(dateField => dateField.DataType == DataType.Date && dateField.Name.ToLower().Contains(last));
        }

        /// <summary>
        /// Rebuilds the source selection on every call. Path element names are looked up in Fields
        /// and unmatched names are dropped. The map lists the selected fields in layout order, not
        /// path order, with the incremental field appended last. For example, with fields A,B,C,D,
        /// paths to D and B, and A as the audit field, the map is [1,3,0].
        /// </summary>
        public override void ProcessSourcePaths(IEnumerable<ObjectPath> pathsEnum)
        {
            var paths = pathsEnum.ToArray();
            base.ProcessSourcePaths(paths);

            _SourcePaths = ProcessPaths(paths);
            // AddToSelect is sized to the field count only, so children and references are never
            // set in it.
            AddToSelect = new BitArray(Fields.Count);

            if (_SourcePaths.Length > 0)
            {
                var l = new List<int>();
                var sourcePathIndexList = _SourcePaths
                    .Select(sourcePath => sourcePath.MetaElement.Name)
                    .Select(element => Fields.IndexOf(element))
                    .Where(item => item >= 0);

                foreach (var index in sourcePathIndexList)
                {
                    AddToSelect[index] = true;
                }

                for (var i = 0; i < Fields.Count; i++)
                {
                    if (AddToSelect[i])
                        l.Add(i);
                }
                AddIncrementalReadFields(l);

                SelectFieldToLayoutFieldMap = l.ToArray();
            }
            else
            {
                // No source paths means every field is read, in layout order.
                SelectFieldToLayoutFieldMap = new int[Fields.Count];
                for (var i = 0; i < Fields.Count; i++)
                {
                    SelectFieldToLayoutFieldMap[i] = i;
                    AddToSelect[i] = true;
                }
            }
        }

        /// <summary>
        /// Under the AuditFields strategy, the incremental field must be in the SELECT even if
        /// unmapped, so its last value can be read; it is added at the end only when it exists and
        /// isn't already selected.
        /// </summary>
        private void AddIncrementalReadFields(List<int> selectToLayout)
        {
            if (ReaderOptions.IncrementalReadStrategy != IncrementalReadStrategy.AuditFields) return;
            
            if (!string.IsNullOrEmpty(ReaderOptions.IncrementalTransferFieldName))
            {
                // Also Select Incremental Transfer Field
                var f = Fields.IndexOf(ReaderOptions.IncrementalTransferFieldName);
                if (f >= 0 && !AddToSelect[f])
                {
                    AddToSelect[f] = true;
                    selectToLayout.Add(f);
                }
            }
        }

        /// <summary>
        /// An empty or null path set returns early and leaves any earlier MappedFields in place;
        /// otherwise a fresh bit array marks each path's ElementIndex.
        /// </summary>
        public override void ProcessDestinationPaths(IEnumerable<ObjectPath> pathsEnum)
        {
            var paths = pathsEnum.ToArray();
            base.ProcessDestinationPaths(paths);

            _DestinationPaths = ProcessPaths(paths);

            if (_DestinationPaths == null || _DestinationPaths.Length == 0)
                return;

            MappedFields = new BitArray(Fields.Count);
            foreach (var path in _DestinationPaths)
                MappedFields[path.ElementIndex] = true;
        }

        /// <summary>
        /// True when any primary key name resolves to a null value in the record; an empty
        /// PrimaryKey list gives false.
        /// </summary>
        public bool IsKeyNull(RecordObject record)
        {
            return PrimaryKey.Any(keyName => record[keyName] == null);
        }

        /// <summary>
        /// Stricter than IsWriteable: system-generated fields are never writable here, and a
        /// default value does not make an unmapped field writable.
        /// </summary>
        public override bool IsFieldWritable(BaseField field)
        {
            return !((DbLayoutField)field).IsSystemGenerated
                    && (WriterOptions.FieldsWithNoMappingAction != FieldsWithNoMappingAction.DoNotModify || MappedFields == null || MappedFields[field.Index]);
        }

        /// <summary>
        /// Returns a one-element array holding a new DatabaseInfo built from the reader's, so
        /// callers work on their own instance rather than the reader's.
        /// </summary>
        internal override DatabaseInfo[] GetSourceDbInfo()
        {
            var thisDbInfo = new DatabaseInfo(ReaderOptions.DbInfo);
            return new[] { thisDbInfo };
        }

        internal override DatabaseInfo[] GetDestinationDbInfo()
        {
            var thisDbInfo = new DatabaseInfo(WriterOptions.DbInfo);
            return new[] { thisDbInfo };
        }

        /// <summary>
        /// The map collection supplies the DatabaseInfo that replaces the reader's current one.
        /// </summary>
        internal override void ReplaceSourceDbInfos(DatabaseInfoMapCollection maps)
        {
            ReaderOptions.DbInfo = maps.GetReplacement(ReaderOptions.DbInfo);
        }

        internal override void ReplaceDestinationDbInfos(DatabaseInfoMapCollection maps)
        {
            WriterOptions.DbInfo = maps.GetReplacement(WriterOptions.DbInfo);
        }

        /// <summary>
        /// A fresh layout filled from this one through Fill, so whatever Fill copies is also what a
        /// clone carries.
        /// </summary>
        public override BaseLayout Clone()
        {
            var clone = new DbLayout();
            clone.Fill(this);
            return clone;
        }

        /// <summary>
        /// After the base copy, takes a new DatabaseInfo built from the source's and appends its
        /// primary key names; nothing is copied when the source is not a DbLayout.
        /// </summary>
        internal override void Fill(BaseLayout obj)
        {
            base.Fill(obj);

            var meta = obj as DbLayout;
            if (meta == null)
                return;

            ReaderOptions.DbInfo = new DatabaseInfo(meta.DbInfo);

            foreach (var keyName in meta.PrimaryKey)
                PrimaryKey.Add(keyName);
        }

        /// <summary>
        /// Besides the base reset, starts a new DatabaseInfo and empties PrimaryKey, which Fill
        /// only appends to.
        /// </summary>
        internal override void Clear()
        {
            base.Clear();

            DbInfo = new DatabaseInfo();
            PrimaryKey.Clear();
        }

        /// <summary>
        /// Builds a table model with one column per field, in field order, named after the given
        /// table info rather than this layout's own connection.
        /// </summary>
        public Table CreateTable(TableInfo tableInfo)
        {
            var table = new Table
            {
                Schema = tableInfo.Schema,
                Name = tableInfo.Name,
                Database = tableInfo.Database
            };

            var columns = DbFields.Select(field => CreateColumn(field));

            foreach (var column in columns)
            {
                table.Columns.Add(column);
            }

            return table;
        }

        /// <summary>
        /// Copies the field's column settings; the length and scale flags come from the provider's
        /// type definition when it knows the type name, otherwise from the field's own flags.
        /// </summary>
        private TableColumn CreateColumn(DbLayoutField field)
        {
            var column =  new TableColumn
                {
                    Name = field.ColumnName, 
                    DataType = field.DataType, 
                    IsPrimaryKey = field.IsPrimaryKey,
                    IsDistributionKey = field.IsDistributionKey,
                    IsSystemGenerated = field.IsSystemGenerated,
                    SequenceObjectName = field.SequenceObjectName,
                    Length = field.Length,
                    AllowsNull = field.AllowsNull,
                    DbDataTypeName = field.DbDataTypeName,
                    DecimalLength = field.DecimalLength,
                    IsForeignKey = field.IsForeignKey,
                    CoreDbType = field.CoreDbType,
                    IsColumnRenamed = field.IsColumnRenamed,
                    PreviousColumnName = field.PreviousColumnName,
                    DefaultValue = field.DefaultValue,
                    DBDefaultValue = field.DBDefaultValue,
                    ScdFieldType = field.ScdFieldType,
                    PredefinedValues = field.PredefinedValues,
                    ActiveValue = field.ActiveValue,
                    InactiveValue = field.InactiveValue,
                };

                if (!string.IsNullOrWhiteSpace(column.DbDataTypeName) && DbInfo.GetProvider().DbTypeProcessor.Contains(column.DbDataTypeName))
                {
                    var dataType = DbInfo.GetProvider().DbTypeProcessor[column.DbDataTypeName];
                    column.IsDecimalAllowed = dataType.IsScaleSupported;
                    column.IsLengthRequired = dataType.IsLengthOrPrecisionRequired;
                    column.IsLengthAllowed = dataType.IsLengthOrPrecisionSupported;
                }
                else
                {
                    column.IsDecimalAllowed = field.IsDecimalAllowed;
                    column.IsLengthRequired = field.IsLengthRequired;
                    column.IsLengthAllowed = field.IsLengthAllowed;
                }

                return column;
        }

        internal void CheckWriteability(string[] updateMatchingKeys = null)
        {

        }

        /// <summary>
        /// Runs the base checks, then requires a table name except for deployment and FE data-model
        /// contexts, compares the layout with the live table where that applies, adds writer
        /// warnings for destinations, and finally checks system-generated keys, column name
        /// uniqueness and the duplicate-key option.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Entity tables and ODBC or providers without mappable connection strings are always
            // compared; database and SQL-query sources are compared only when no document map
            // writes to their connection-string parameter; any other item is not.
            bool ShouldVerify(LayoutVerificationContext layoutVerificationContext)
            {
                var itemData = layoutVerificationContext.ItemData;
                if (itemData is DataModelItemDataEntityTable)
                    return true;

                if (DbInfo.DataProvider == DataProviderType.ODBC || !DbInfo.GetProvider().SupportsMappableConnectionString)
                    return true;

                var document = layoutVerificationContext.DocumentContext.Document;
                if ((itemData is DataflowItemDataSourceDatabase or DataflowItemDataSourceSqlQuery))
                {
                    var queryName = $"{itemData.Name}.QueryParams.$ConnectionString";
                    return !document.Maps.Any(map => map.End.StartsWith(queryName ?? string.Empty));
                }
                return false;
            }

            base.Verify(context, contextIndex, contextType);

            // A null contextType becomes the default ContextType value, so the switch still runs.
            var verifiedContextType = ((ContextType?)contextType).GetValueOrDefault();

            switch (verifiedContextType)
            {
                case ContextType.DataModelForReadAndWriteDeployment
                    or ContextType.DataModelForReadOnlyDeployment:
                    break;
                default:
                {
                    // A missing table name adds an error and ends verification here, so none of
                    // the later checks run.
                    if (verifiedContextType != ContextType.DataModelForFE && !VerifyTable(context))
                        return;

                    break;
                }
            }

            if (verifiedContextType.MatchesAny(ContextType.DestinationRecord, ContextType.DataflowDestination, ContextType.DataflowDestinationWithSharedConnection))
            {
                // A destination that will create its own table has nothing to compare with.
                if (!WriterOptions.CreateNewTable)
                    CompareWithTable(context as LayoutVerificationContext, contextIndex, contextType);
            }
            else if (verifiedContextType.MatchesAny(ContextType.SourceRecord, ContextType.DataflowSourceWithSharedConnection, ContextType.DataModelForReadAndWriteDeployment, ContextType.DataModelForReadOnlyDeployment))
            {
                var layoutVerificationContext = context as LayoutVerificationContext;
                if (ShouldVerify(layoutVerificationContext))
                    CompareWithTable(layoutVerificationContext, contextIndex, contextType);
            }

            switch (verifiedContextType)
            {
                case ContextType.DestinationRecord or ContextType.DataflowDestination:
                    {
                        // These checks apply to DestinationRecord and DataflowDestination only.
                        // Long-typed columns clash with bulk insert, with synchronization, and
                        // with providers that can't bind parameters, so each such case adds a
                        // message.
                        if (HasLongField && WriterOptions.UseBulkInsert)
                        {
                            var msg = Localizable.Messages.BulkInsertDoesNotSupportLongDataBlobTextUnicodeTextAndVarBinary_SingleInsertWillBeUsedForTheTransfer.Text;
                            context.Errors.Add(new VerificationMessage(msg) { MessageType = MessageType.Warning });
                        }

                        if (HasLongField && WriterOptions.WriteStrategy == DbWriteStrategyType.Synchronize)
                        {
                            var msg = Localizable.Messages.SynchronizationCannotBeUsedWithLongDataBlobTextUnicodeTextAndVarBinary_UpsertWillBeUsedForTheTransfer.Text;
                            context.Warnings.Add(new VerificationMessage(msg) { MessageType = MessageType.Warning });
                        }

                        if (!DbInfo.GetProvider().SupportsParameterizedQuery && HasLongField)
                        {
                            var msg = Localizable.Messages.ThisDataProviderDoesNotSupportWritingOfBinaryDataImageAndByteArray_SuchFieldsWillBeOmmitedWhileWritingIntoTheDestination.Text;
                            context.Warnings.Add(new VerificationMessage(msg) { MessageType = MessageType.Warning });
                        }

                        // Synchronization updates the non-key fields, so all fields being keys
                        // leaves nothing to update; for example, three fields that are all keys
                        // give an error.
                        if (WriterOptions.WriteStrategy == DbWriteStrategyType.Synchronize && WriterOptions.KeyFields.Count == Fields.Count)
                        {
                            var errorMsg = Localizable.Messages.ThereMustBeAtLeastOneFieldThatCanBeUpdated_AllTheFieldsInThisCaseArePartOfTheSynchronizationKey.Text;
                            context.Errors.Add(new VerificationMessage(errorMsg));
                        }
                        break;
                    }
            }

            VerifySystemGeneratedKeysUniqueness(context, contextIndex, contextType);
            VerifyColumnNameUniqueNess(context, contextType);
            VerifyCheckDuplicateKeyFlag(context, contextIndex, contextType);
        }

        /// <summary>
        /// Fails with an error when the connection has no table name; the caller stops verifying in
        /// that case.
        /// </summary>
        protected virtual bool VerifyTable(VerificationContext context)
        {
            if (string.IsNullOrEmpty(DbInfo.TableName))
            {
                context.Errors.Add(new VerificationMessage(Localizable.Messages.TableNameMustBeProvided.Text));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports every system-generated field by name when there is more than one. For example,
        /// Id and RowId produce the list " &lt;Id&gt;, &lt;RowId&gt;" followed by the closing text.
        /// </summary>
        private void VerifySystemGeneratedKeysUniqueness(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            var systemGeneratedKeys = Fields.Cast<DbLayoutField>().Where(field => field.IsSystemGenerated).ToArray();
            if (systemGeneratedKeys.Length > 1)
            {
                var msg = Localizable.Messages.YouMayNotHaveMoreThanOneSystemGeneratedFields_Fields.Text;
                for (var i = 0; i < systemGeneratedKeys.Length; i++)
                {
                    if (i != 0)
                        msg += ",";
                    msg += " <" + systemGeneratedKeys[i].Name + ">";
                }
                msg += Localizable.Messages.AreAllMarkedAsSystemGeneratedKeys.Text;

                context.Errors.Add(new VerificationMessage(msg, "", contextIndex, contextType));
            }
        }

        /// <summary> 
        /// This method validates db-layout to prevent parse errors at data-flow run
        /// time when duplicate key values are true and a system generated key is also present
        /// </summary>
        /// <param name="context"></param>
        /// <param name="contextIndex"></param>
        /// <param name="contextType"></param>
        private void VerifyCheckDuplicateKeyFlag(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Contexts are compared by their string form, and a null context returns early.
            if (contextType?.ToString() != ContextType.DestinationRecord.ToString() && contextType?.ToString() != ContextType.DataflowDestination.ToString())
                return;

            if (!WriterOptions.CheckDuplicateKeyValues)
                return;

            foreach (var dbLayoutField in
                Fields.Cast<DbLayoutField>().Where(field => field.IsSystemGenerated == true))
            {
                AddError(dbLayoutField);
            }

            void AddError(DbLayoutField field)
            {
                var errorMessage = string.Format(Localizable.Messages.YouMayNotSpecifyASystemGeneratedFieldP0AsKeyWhenTheCheckForDuplicatePrimaryKeyValuesIsOn.Text, field.Name);
                context.Errors.Add(new VerificationMessage(errorMessage, "", contextIndex, contextType));
            }
        }

        /// <summary>
        /// Hashtable keys use the string's default equality, so names that differ only in case,
        /// such as "ID" and "Id", are not reported. The first field keeps the name, and each later
        /// duplicate gets its own error.
        /// </summary>
        private void VerifyColumnNameUniqueNess(VerificationContext context, object contextType = null)
        {
            var columnNames = new Hashtable();

            foreach(DbLayoutField field in Fields)
            {
                if (columnNames[field.ColumnName] != null)
                {
                    var message = string.Format(Localizable.Messages.DuplicateColumnNameP0.Text, field.ColumnName);
                    context.Errors.Add(new VerificationMessage(message, field.Name, field.Index, contextType));
                    continue;
                }

                columnNames[field.ColumnName] = field;
            }
        }

        /// <summary>
        /// Copies the primary key field as a non-key, non-system-generated foreign key with a new
        /// id and no SCD role. The optional name sets both field and column name, and both are then
        /// made unique within this layout before it is added.
        /// </summary>
        public DbLayoutField AddForeignKeyField(DbLayoutField pk, string name = null)
        {
            var field = new DbLayoutField(pk)
            {
                IsForeignKey = true,
                IsPrimaryKey = false,
                UniqueId = Guid.NewGuid(),
                ScdFieldType = ScdFieldType.NotUsed
            };

            if (!string.IsNullOrWhiteSpace(name))
                field.Name = field.ColumnName = name;

            field.IsSystemGenerated = false;
            AssignUniqueFieldName(field);

            field.ColumnName = field.ColumnName.GetUniqueName(proposed => !DbFields.Any(item => item.ColumnName == proposed));

            Fields.Add(field);

            return field;
        }

        /// <summary>
        /// Chooses the field context and whether the builder reads the table as a source, then
        /// builds a layout from the live table through the item's connection and table info.
        /// Without such an item, nothing is compared. A TransferException from the database becomes
        /// one error naming the table.
        /// </summary>
        public virtual void CompareWithTable(LayoutVerificationContext context, int contextIndex, object contextType)
        {
            DbLayout layout = null;
            var verifiable = (ContextType)contextType;
            var fieldContext = ContextType.DestinationField;
            var useActualTable = false;

            if (verifiable.MatchesAny(ContextType.DestinationRecord, ContextType.DataflowDestination, ContextType.DataflowDestinationWithSharedConnection))
            {
                layout = this;
                fieldContext = ContextType.DestinationField;

                if (WriterOptions.DbInfo.CreateNewTable)
                    return;
            }
            else if (verifiable.MatchesAny(ContextType.SourceRecord, ContextType.DataflowSourceWithSharedConnection))
            {
                layout = this;
                fieldContext = ContextType.SourceField;
                useActualTable = true;
            }
            else if (verifiable.MatchesAny(ContextType.DataModelForReadAndWriteDeployment,
                         ContextType.DataModelForReadOnlyDeployment))
            {
                layout = this;
                fieldContext = verifiable;
            }

            if (layout == null)
                return;

            DbLayout comparisonLayout;
            try
            {
                DbLayoutBuilder builder = null;
                if (context.ItemData is IHasDbLayout hasDbLayout)
                    builder = new DbLayoutBuilder(hasDbLayout.DbInfo, hasDbLayout.TableInfo);

                comparisonLayout = (DbLayout)builder?.BuildRecordLayout(IsSource: useActualTable);
            }
            catch (TransferException ex)
            {
                TableInfo tableInfo = null;
                if(context.ItemData is IHasDbLayout hasDbLayout)
                    tableInfo = hasDbLayout.TableInfo;
                context.Errors.Add(new VerificationMessage(
                    string.Format(Localizable.Messages.ErrorAccessingDatabaseTableP0ForVerification_P1.Text, tableInfo?.FullName,
                        ex.Message), "", contextIndex, contextType) { ErrorInfo = new ErrorInfo(ex) });
                return;
            }

            if (comparisonLayout != null)
                VerifyFieldList(context, layout, comparisonLayout, fieldContext);
        }

        /// <summary>
        /// Column names are matched case-insensitively when the layout is compared with the
        /// database table.
        /// </summary>
        static readonly StringComparer stringComparer = JaldaLinContext.Comparers.CaseInsensitiveComparer;

        /// <summary>
        /// Returns the first field whose column name matches without regard to case, or null.
        /// </summary>
        DbLayoutField GetFieldForColumnName(DbLayout layout, string columnName)
        {
            return layout.Fields.Cast<DbLayoutField>().FirstOrDefault(field => stringComparer.Compare(field.ColumnName, columnName) == 0);
        }

        /// <summary>
        /// First pass: each layout field is matched to a table column by name and checked, or
        /// reported as missing. Second pass, for destination fields only: each table column that is
        /// not nullable and has no layout field gets a warning, since inserts could fail.
        /// </summary>
        private void VerifyFieldList(LayoutVerificationContext context, DbLayout layout, DbLayout dbLayout, object fieldContext)
        {
            var isDataModel = (ContextType)fieldContext;
            for (var i = 0; i < layout.Fields.Count; i++)
            {
                var field = (DbLayoutField)layout.Fields[i];
                var dbField = GetFieldForColumnName(dbLayout, field.ColumnName);

                if (dbField != null)
                {
                    if (isDataModel.MatchesAny(ContextType.DataModelForReadAndWriteDeployment, ContextType.DataModelForReadOnlyDeployment))
                        VerifyFieldPropertiesMatch(field, dbField, context);
                    else
                        VerifyField(field, dbField);
                }
                else
                {
                    // Names the side reported in the message: entity for data-model contexts,
                    // otherwise source or destination.
                    var recordType = isDataModel.MatchesAny(ContextType.DataModelForReadAndWriteDeployment, ContextType.DataModelForReadOnlyDeployment) ? "entity" :
                        (isDataModel == ContextType.SourceField ? "source" : "destination");

                    var tableName = context.ItemData is IHasDbLayout hasDbLayout
                        ? hasDbLayout.TableInfo.SchemaTableName
                        : DbInfo.TableInfo.FullName;

                    var msg = string.Format(Localizable.Messages.FieldP0ExistsInP1RecordLayoutButDoesNotExistInDatabaseTableP2.Text, field.Name, recordType, tableName);

                    context.Errors.Add(new VerificationMessage(msg, field.Name, i, fieldContext));
                }
            }

            for (var i = 0; i < dbLayout.Fields.Count; i++)
            {
                var dbField = (DbLayoutField)dbLayout.Fields[i];
                var field = GetFieldForColumnName(layout, dbField.ColumnName);

                if ((field == null) && (dbField.AllowsNull == false) && isDataModel == ContextType.DestinationField)
                {
                    var msg = string.Format(Localizable.Messages.DatabaseFieldP0DoesNotExistInTheRecordLayout_ThisFieldIsMarkedAsNotNullInTheDatabaseAndMayCauseDatabaseInsertsToFail.Text, dbField.Name);
                    var verificationMessage = new VerificationMessage(msg, dbField.Name, i, ContextType.DestinationField)
                    {
                        MessageType = MessageType.Warning
                    };

                    context.Warnings.Add(verificationMessage);
                }
            }
        }

        /// <summary>
        /// When the core types differ, the layout field takes the table's data type, type name,
        /// length and scale, so verification can change the layout it checks.
        /// </summary>
        private void VerifyField(DbLayoutField field, DbLayoutField dbField)
        {
            // Return if the favor local layout option is selected as there is no point in verifying the local layout
            if (ReaderOptions.FavorLocalLayout)
                return;

            if (dbField.CoreDbType != field.CoreDbType)
            {
                field.DataType = dbField.DataType;
                field.CoreDbType = dbField.CoreDbType;
                field.DbDataTypeName = dbField.DbDataTypeName;
                field.DecimalLength = dbField.DecimalLength;
                field.Length = dbField.Length;
            }
        }

        /// <summary>
        /// Compares one layout field with its table column. Type mismatches are warned about only
        /// for entity tables, and only when neither converter allows the conversion and the type
        /// names differ. Scale and length differences give warnings when the type supports them;
        /// nullability gives an error; key (entity tables only) and system-generated differences
        /// give warnings.
        /// </summary>
        private void VerifyFieldPropertiesMatch(DbLayoutField field, DbLayoutField dbField, VerificationContext context)
        {
            var entityTable = (context as LayoutVerificationContext)?.ItemData as DataModelItemDataEntityTable;
            if (context is LayoutVerificationContext layoutVerificationContext)
            {
                var dataModelItemDataEntityTable = layoutVerificationContext.ItemData as DataModelItemDataEntityTable;

                if (dataModelItemDataEntityTable != null)
                {
                    if (!DataModelValueConverter.IsConversionAllowed(dbField.DataType, field.DataType)
                        && AreDbDataTypeNamesDifferent(dbField.DbDataTypeName, field.DbDataTypeName))
                       
                    {
                        context.Warnings.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.ForFieldP0NumericDatabasetype2DoesNotMatchWIthValueP3InTheDatabase.Text,
                            field.Name, field.DataType.ToString(), dbField.DataType.ToString()), field.Name, -1, context));
                    }
                    else if (!ValueConverter.IsConversionAllowed(dbField.DataType, field.DataType) 
                        && AreDbDataTypeNamesDifferent(dbField.DbDataTypeName, field.DbDataTypeName))
                       
                    {
                        context.Warnings.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.ForFieldP0NumericDatabasetype2DoesNotMatchWIthValueP3InTheDatabase.Text,
                            field.Name, field.DataType.ToString(), dbField.DataType.ToString()), field.Name, -1, context));
                    }
                }
            }

            if (field.IsDecimalAllowed && field.DecimalLength != dbField.DecimalLength)
                context.Warnings.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.ForFieldP0ValueForP1P2DoesNotMatchWIthValueP3InTheDatabase.Text,
                    field.Name, Selmerel.Localization.Localizable.Strings.Scale, field.DecimalLength.ToString(), dbField.DecimalLength.ToString()), field.Name, -1, context));
            
            // A length difference is reported only when VerifyFieldDefaultLength says the length
            // matters for this field.
            if (field.IsLengthAllowed && field.Length != dbField.Length && VerifyFieldDefaultLength(field))
                context.Warnings.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.ForFieldP0ValueForP1P2DoesNotMatchWIthValueP3InTheDatabase.Text,
                    field.Name, "Length", field.Length.ToString(), dbField.Length.ToString()), field.Name, -1, context));
            
            if (field.AllowsNull != dbField.AllowsNull)
                context.Errors.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.ForFieldP0ValueForP1P2DoesNotMatchWIthValueP3InTheDatabase.Text,
                    field.Name, "AllowsNull", field.AllowsNull.ToString(), dbField.AllowsNull.ToString()), field.Name, -1, context));
            
            if (entityTable != null && field.IsPrimaryKey != dbField.IsPrimaryKey)
                context.Warnings.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.ForFieldP0ValueForP1P2DoesNotMatchWIthValueP3InTheDatabase.Text,
                    field.Name, "IsPrimaryKey", field.IsPrimaryKey.ToString(), dbField.IsPrimaryKey.ToString()), field.Name, -1, context));
            
            if (field.IsSystemGenerated != dbField.IsSystemGenerated)
                context.Warnings.Add(new VerificationMessage(string.Format(Selmerel.Localization.Localizable.Messages.ForFieldP0ValueForP1P2DoesNotMatchWIthValueP3InTheDatabase.Text,
                    field.Name, "IsSystemGenerated", field.IsSystemGenerated.ToString(), dbField.IsSystemGenerated.ToString()), field.Name, -1, context));
        }

        bool AreDbDataTypeNamesDifferent(string dbFieldDbDataTypeName, string fieldDbDataTypeName)
        {
           // Type names compare without regard to case, so "varchar" and "VARCHAR" count as the
           // same.
           return dbFieldDbDataTypeName.ToUpperInvariant() != fieldDbDataTypeName?.ToUpperInvariant();
        }

        /// <summary>
        /// This method verifies if the field should have a specified length.
        /// </summary>
        /// <returns>
        /// True in case the length has to be verified.
        /// </returns>
        private bool VerifyFieldDefaultLength(DbLayoutField field)
        {
            var dataTypeToCheckLength =DbInfo?.GetProvider().DbTypeProcessor?.GetDbDataType(field.DbDataTypeName, 0, 0, DbInfo); 

            // A length of -1 or 0 means no length was given, which matters only when the
            // provider's type requires a length or precision; any other length is always checked.
            if(field.Length == -1 || field.Length == 0)
            {
                if(!dataTypeToCheckLength.IsLengthOrPrecisionRequired)
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Opens a connection with a copy of the reader's DatabaseInfo and disposes it right away
        /// at the end of the try block. A provider failure adds an error naming server and database
        /// and returns false.
        /// </summary>
        internal override bool VerifySource(VerificationContext context)
        {
            var dbInfo = new DatabaseInfo(ReaderOptions.DbInfo);
            try
            {
                using var connection = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);
            }
            catch (DbProviderException ex)
            {
                var message = new VerificationMessage(string.Format(Localizable.Messages.UnableToConnectToDatabaseP0_P1_P2.Text,
                        dbInfo.Server, dbInfo.Database, ex.Message))
                { ErrorInfo = new ErrorInfo(ex) };
                context.Errors.Add(message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the metadata constructor, this sets the layout Name rather than TableName, and
        /// adds one field per column in element order.
        /// </summary>
        public static DbLayout Create(IDbMetaObject meta)
        {
            var layout = new DbLayout { Name = meta.Name };
            foreach (IColumn item in meta.Elements)
            {
                var layoutField = new DbLayoutField(item);
                layout.Fields.Add(layoutField);
            }
            return layout;
        }

        /// <summary>
        /// Builds a layout with the same name and copies of each field; options, keys and
        /// connection details are not carried over.
        /// </summary>
        public static DbLayout Create(DbLayout meta)
        {
            var layout = new DbLayout { Name = meta.Name };
            foreach (DbLayoutField item in meta.Fields)
            {
                var layoutField = new DbLayoutField(item);
                layout.Fields.Add(layoutField);
            }
            return layout;
        }

        public IEnumerable<DbLayoutField> BusinessKeys => DbFields.Where(item => item.ScdFieldType == ScdFieldType.BusinessKey);

        /// <summary>
        /// True when any field keeps history through the SCD2 or SCD6-current role.
        /// </summary>
        public bool HasAnyHistoryElements => DbFields.Any(item => item.ScdFieldType is ScdFieldType.Scd6Current or ScdFieldType.Scd2);


        /// <summary>
        /// Only Sqlite and DuckDb layouts are changed. Each field whose DataType that provider does
        /// not support gets a data type derived from its CoreDbType, and every other field is left
        /// as it is.
        /// </summary>
        public void RepairLegacyDbTypes()
        {
            var provider = DbInfo.GetProvider();
            if (provider.ProviderType is not (DataProviderType.Sqlite or DataProviderType.DuckDb))
            {
                return;
            }
            foreach (var field in DbFields)
            {
                if (!provider.GetSupportedDataTypes().Contains(field.DataType))
                {
                    var dataType = field.CoreDbType.GetDataType();
                    field.DataType = dataType;
                }
            }
        }

        #endregion
    }
}
