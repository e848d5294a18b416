/*
 * Configures a dimension lookup step. It finds surrogate keys in a slowly changing dimension table
 * by business key. Depending on how the current row is identified, it also matches by a fact date
 * or by an active-row flag. The role of each field comes from its ScdFieldType in the DbLayout:
 * business keys and a derived $FactDate field form the inputs and condition parameters, surrogate
 * keys form the output, and the cache also carries the date-range or active-flag columns.
 * BuildSqlStatement produces the SELECT that DimLookupProcessor completes with its own WHERE
 * clause, and BuildCacheLoadStatement produces the query that loads the processor's cache. Input
 * fields, the meta object and the key comparer are built lazily, and ActionModified clears all
 * three together.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DBLookup2")]
    public class DataflowItemDataDimLookup : DataflowItemDataSqlStatementMap2, IDataflowItemDataDBLookupMap,
                                             ISupportsViewTableDataAndSchema, IHasDbLayout
    {
        /// <summary>
        /// Name given to the renamed copy of the table's date field that carries the incoming fact
        /// date. It is used both as an input field and as a writable meta element, so both places
        /// must use this same name.
        /// </summary>
        public const string FactDateElementName = "$FactDate";

        /// <summary>
        /// Built lazily by Comparer from the input and cache fields, and reset to null by
        /// ActionModified.
        /// </summary>
        private Selmerel.Core.KeyComparerFlat _Comparer;

        /// <summary>
        /// Caches the identification type as it is likely to be used multiple times during processing.
        /// </summary>
        private DimLookupCurrentRowIdentification? _currentRowIdentificationType;

        private BaseField[] _InputFields;

        private Selmerel.Core.MetaObject _Meta;

        public List<string> InputParameters { get; set; } = new List<string>();

        public int NumberOfConnectionsToKeepOpen { get; set; } = 5;

        public bool KeepDatabaseConnectionsOpen { get; set; }

        /// <summary>
        /// Gets or sets the table info for the dimension lookup transformation. In SCD type 2, this control
        /// has its corresponding table name while it is not available for other SCD type transformations.
        /// </summary>
        private Selmerel.Core.TableInfo _TableInfo = new Selmerel.Core.TableInfo();

        public DataflowItemDataDimLookup()
        {
            Layout = new DbLayout();
        }

        /// <summary>
        /// The value is read once from DbLayout and then kept. The first get stores the layout's
        /// value, and later gets return that stored value even after the layout changes, because
        /// ActionModified does not clear it.
        /// </summary>
        public DimLookupCurrentRowIdentification CurrentRowIdentificationType
        {
            get
            {
                var value = _currentRowIdentificationType ?? DbLayout.CurrentRowIdentificationType;
                _currentRowIdentificationType ??= value;
                return value;
            }
        }

        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        public override bool IsParametered
        {
            get => false;
            set
            {
            }
        }

        /// <summary>
        /// Inbound, outbound and display meta all return the same lazily built meta object.
        /// </summary>
        public override Selmerel.Core.IMetaObject InboundMeta => Meta;

        public override Selmerel.Core.IMetaObject OutboundMeta => Meta;

        public override Selmerel.Core.IMetaObject DisplayMeta => Meta;

        [System.Xml.Serialization.XmlIgnore]
        private Selmerel.Core.MetaObject Meta
        {
            get
            {
                // The first access runs BuildMetaObjects, which assigns the result back through
                // this property's setter.
                if (_Meta == null)
                {
                    BuildMetaObjects();
                }

                return _Meta;
            }

            set => _Meta = value;
        }

        public override BaseField[] InputFields
        {
            get
            {
                if (_InputFields != null)
                    return _InputFields;

                // Input order is the business keys in DbFields order, followed by at most one
                // $FactDate field. DimLookupProcessor numbers its parameter markers in this same
                // order, so the two must stay aligned.
                var fields = DbLayout.DbFields.Where(item => item.ScdFieldType == ScdFieldType.BusinessKey);
                fields = fields.Concat(CurrentRowFields);

                var arr = fields.Cast<BaseField>().ToArray();
                _InputFields = arr;

                return _InputFields;
            }
        }

        public override Selmerel.Core.KeyComparerFlat Comparer
        {
            get
            {
                if (_Comparer != null)
                    return _Comparer;

                // Maps each input field, by name, to its position among the cache fields. Example:
                // if DbFields holds SK, BK1, BK2 in that order, the cache fields start SK, BK1,
                // BK2, and inputs BK1 and BK2 get key indices 1 and 2.
                var cacheFields = CacheFields.ToArray();
                var keyIndices = new int[InputFields.Length];
                for (var i = 0; i < InputFields.Length; i++)
                {
                    var inputField = InputFields[i];
                    keyIndices[i] = cacheFields.IndexOf(item => item.Name == inputField.Name);
                }

                _Comparer = Selmerel.Core.KeyComparer.Create(keyIndices);
                return _Comparer;
            }
        }

        /// <summary>
        /// Yields the $FactDate field only in EffectiveExpiryDateRange mode, and only when the
        /// table has an effective, expiry or effective-with-default date column. The first such
        /// column in DbFields order is copied and renamed.
        /// </summary>
        private IEnumerable<DbLayoutField> CurrentRowFields
        {
            get
            {
                DbLayoutField factDateField;
                switch (CurrentRowIdentificationType)
                {
                    case DimLookupCurrentRowIdentification.EffectiveExpiryDateRange:
                        factDateField = DbLayout.DbFields.FirstOrDefault(item =>
                            item.ScdFieldType == ScdFieldType.EffectiveDate ||
                            item.ScdFieldType == ScdFieldType.ExpirationDate ||
                            item.ScdFieldType == ScdFieldType.EffectiveDateWithDefault);

                        if (factDateField != null)
                        {
                            yield return new DbLayoutField(factDateField) { Name = FactDateElementName };
                        }

                        break;
                }
            }
        }

        // fields contributing to the cache
        private IEnumerable<DbLayoutField> CacheFields
        {
            get
            {
                // Surrogate and business keys come first, followed by the columns that decide
                // which row is current: the date columns in date-range mode, or the active flag in
                // active-flag mode. This order fixes the column order of the cache load SELECT and
                // the positions that Comparer's key indices point to.
                IEnumerable<DbLayoutField> dbFields = DbLayout.DbFields.Where(item =>
                    item.ScdFieldType == ScdFieldType.SurrogateKey ||
                    item.ScdFieldType == ScdFieldType.BusinessKey);

                switch (CurrentRowIdentificationType)
                {
                    case DimLookupCurrentRowIdentification.EffectiveExpiryDateRange:
                        dbFields = dbFields.Concat(DbLayout.DbFields.Where(item =>
                            item.ScdFieldType == ScdFieldType.EffectiveDate ||
                            item.ScdFieldType == ScdFieldType.ExpirationDate ||
                            item.ScdFieldType == ScdFieldType.EffectiveDateWithDefault));
                        break;

                    case DimLookupCurrentRowIdentification.ActiveRowFlag:
                        dbFields = dbFields.Concat(DbLayout.DbFields.Where(item =>
                            item.ScdFieldType == ScdFieldType.WhetherActive));

                        break;
                }

                return dbFields;
            }
        }

        /// <summary>
        /// Surrogate keys in Layout.Fields order, which is the same order BuildSelectAndFrom
        /// selects them. DimLookupProcessor.SetDbValues relies on this when it copies result values
        /// by position.
        /// </summary>
        public override BaseField[] LookupFields =>
            Layout.Fields.Cast<DbLayoutField>()
                .Where(element => element.ScdFieldType == ScdFieldType.SurrogateKey)
                .Cast<BaseField>()
                .ToArray();

        /// <summary>
        /// The condition parameters are the input fields, so one array supplies both the values
        /// read from each record and the command parameters.
        /// </summary>
        public override BaseField[] ConditionParameters => InputFields;

        public override FieldPropertyTypes[] SupportedFieldProperties =>
            Dataflow.DimensionFieldsEditorHelper.GetDimensionFieldPropertyTypesForEditor(DbInfo, false);

        /// <summary>
        /// Gets or sets the table info for the dimension lookup transformation. In SCD type 2, this control
        /// has its corresponding table name while it is not available for other SCD type transformations.
        /// </summary>
        public Selmerel.Core.TableInfo TableInfo
        {
            get => _TableInfo;
            set
            {
                if (value == null)
                {
                    _TableInfo = null;
                    return;
                }

                _TableInfo = value;
            }
        }

        /// <summary>
        /// The cast assumes Layout is a DbLayout, as the constructor sets it.
        /// </summary>
        public DbLayout DbLayout => (DbLayout)Layout;

        /// <summary>
        /// Returns copies of the database and table info, or null if either one is missing.
        /// </summary>
        Selmerel.Core.DatabaseInfo ISupportsViewTableDataAndSchema.DbInfo =>
            DbInfo == null || TableInfo == null
                ? null
                : new Selmerel.Core.DatabaseInfo(DbInfo) { TableInfo = new Selmerel.Core.TableInfo(TableInfo) };

        #region IDataflowItem methods     

        public void BuildSqlStatement()
        {
            // Cleared first so that repeated builds do not add duplicate conditions; both
            // CreateProcessor and the processor constructor call this method.
            LookupConditions.Clear();

            var parameters = ConditionParameters.Cast<DbLayoutField>().ToArray();

            // This is the column for the effective-with-default condition: the first parameter
            // that is either an effective date or a business key. Because business keys come first
            // in the input order, it is the first business key whenever one exists.
            var scdEffectiveDateField = parameters.FirstOrDefault(item =>
                item.ScdFieldType == ScdFieldType.EffectiveDate ||
                item.ScdFieldType == ScdFieldType.BusinessKey);

            foreach (var field in parameters)
            {
                // The operator is chosen from the field's ScdFieldType. Null entries and fields of
                // any other type add no condition.
                switch (field?.ScdFieldType)
                {
                    case ScdFieldType.EffectiveDate:
                    case ScdFieldType.ExpirationDate:
                    {
                        var condition = new LookupCondition
                        {
                            DbElementName = field.ColumnName, Operator = LookupOperator.GreaterThanEqual,
                            InputElementName = field.Name
                        };
                        LookupConditions.Add(condition);

                        break;
                    }
                    case ScdFieldType.BusinessKey:
                    {
                        var condition = new LookupCondition
                        {
                            DbElementName = field.ColumnName, Operator = LookupOperator.Equal,
                            InputElementName = field.Name
                        };
                        LookupConditions.Add(condition);

                        break;
                    }
                    case ScdFieldType.EffectiveDateWithDefault:
                    {
                        // Thrown only when an effective-with-default parameter exists but there is
                        // no effective-date or business-key parameter to compare it against.
                        if (scdEffectiveDateField == null)
                        {
                            throw new TransferException(Localizable.Strings.EffectiveDateFieldNotSpecified);
                        }

                        var condition = new LookupCondition
                        {
                            DbElementName = scdEffectiveDateField.ColumnName, Operator = LookupOperator.LessThan,
                            InputElementName = field.Name
                        };
                        LookupConditions.Add(condition);

                        break;
                    }
                }
            }

            // The generated statement holds only SELECT and FROM, and does not use
            // LookupConditions. DimLookupProcessor.InitCommand appends the WHERE clause.
            var sql = BuildSelectAndFrom();
            SqlStatement = DbInfo.GenerateSql(sql);
        }

        private Selmerel.Core.SqlQuery BuildSelectAndFrom()
        {
            var lookupFields = from element in Layout.Fields.Cast<DbLayoutField>()
                where element.ScdFieldType == ScdFieldType.SurrogateKey
                select element;

            // The table alias is the step's Name. DimLookupProcessor.BuildWhere qualifies its
            // columns with the same alias, so the two must agree.
            var sql = new Selmerel.Core.SqlQuery
            {
                From =
                {
                    Table = new Selmerel.Core.SqlTable(TableInfo) { Alias = Name }
                }
            };

            sql.Select.AddColumns(lookupFields.Select(item => item.ColumnName).ToArray());

            return sql;
        }

        public string BuildCacheLoadStatement()
        {
            var sql = new Selmerel.Core.SqlQuery
            {
                From =
                {
                    Table = new Selmerel.Core.SqlTable(TableInfo) { Alias = Name }
                }
            };

            // Selects all cache fields in CacheFields order, which is the order Comparer's key
            // indices are computed against.
            sql.Select.AddColumns(CacheFields.Select(item => item.ColumnName).ToArray());

            // In active-flag mode, only rows whose flag equals the field's ActiveValue are loaded.
            // In date-range mode, all rows are loaded together with their date columns.
            if (CurrentRowIdentificationType == DimLookupCurrentRowIdentification.ActiveRowFlag)
            {
                // get the active flag field
                var field = DbLayout.DbFields.FirstOrDefault(item =>
                    item.ScdFieldType == ScdFieldType.WhetherActive);

                if (field != null)
                {
                    sql.Where.AddBinaryExpression(field.Name, field.ActiveValue);
                }
            }

            return DbInfo.GenerateSql(sql);
        }

        public override Selmerel.Core.IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // Builds the statement before the processor is created; the processor constructor
            // builds it again and then copies SqlStatement.
            BuildSqlStatement();
            return new DimLookupProcessor(context, this);
        }

        #endregion

        #region IDataflowInOutMap implementation

        public override BaseLayout BuildLayout(IFlowContext context)
        {
            // Builds a fresh layout from the lookup table's schema.
            var layoutBuilder = new Selmerel.Transfer.UiSupport.DbLayoutBuilder(DbInfo, TableInfo);

            var layout = (BaseLayout)layoutBuilder.BuildRecordLayout();

            // ensure all the layout stuff is correctly set
            foreach (var field in layout.Fields)
            {
                // Every table column becomes an output-only field with the Lookup role added.
                field.IsInput = false;
                field.FieldRoles = field.FieldRoles.Add(FieldRoles.Lookup);
            }

            // With no existing layout, the schema fields are returned as they are; otherwise user
            // fields are added to the new layout.
            if (Layout == null)
                return layout;

            AddUserFields(layout);

            return layout;
        }

        #endregion

        public override bool IsActionRoleAllowed(FlowActionRole role)
        {
            // Only the Normal and Detached roles are allowed; every other role returns false.
            switch (role)
            {
                case FlowActionRole.Normal:
                case FlowActionRole.Detached:
                    return true;

                default:
                    return false;
            }
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            // Clearing these caches makes the next access rebuild them from the changed layout.
            // The cached current-row identification type is kept.
            _InputFields = null;
            _Meta = null;
            _Comparer = null;
        }

        public override void BuildMetaObjects()
        {
            var meta = new Selmerel.Core.MetaObject()
            {
                Name = this.Name
            };

            // get the lookup fields
            var lookupFields = from @field in Layout.Fields.Cast<DbLayoutField>()
                where @field.ScdFieldType == ScdFieldType.BusinessKey ||
                      @field.ScdFieldType == ScdFieldType.SurrogateKey
                select @field;


            foreach (var @field in lookupFields)
            {
                AddElement(meta, @field);
            }

            // get the second key field for fact date value
            var scdDateField = DbLayout.DbFields.FirstOrDefault(item =>
                item.ScdFieldType == ScdFieldType.EffectiveDate ||
                item.ScdFieldType == ScdFieldType.ExpirationDate ||
                item.ScdFieldType == ScdFieldType.EffectiveDateWithDefault);

            if (scdDateField != null)
            {
                var fact = new DbLayoutField(scdDateField);
                fact.Name = FactDateElementName;
                meta.Elements.Add(new Selmerel.Core.MetaElement(fact) { CanWrite = true, CanRead = false });
            }

            Meta = meta;
        }

        private static void AddElement(Selmerel.Core.MetaObject meta, DbLayoutField field)
        {
            // Surrogate keys are readable, while business keys and effective dates are writable.
            // Example: a BusinessKey field gets CanRead false and CanWrite true, and a
            // SurrogateKey field gets the reverse.
            var element = new Selmerel.Core.MetaElement(field)
            {
                CanRead = field.ScdFieldType == ScdFieldType.SurrogateKey,
                CanWrite = field.ScdFieldType == ScdFieldType.BusinessKey ||
                           field.ScdFieldType == ScdFieldType.EffectiveDate
            };

            meta.Elements.Add(element);
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // Reading Meta builds the meta object first if needed, so the new name is always
            // applied to an existing object.
            Meta.Name = newName;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            VerifyLookupTable(name, verifier);
        }

        public override bool CanAddElement(string objectPath)
        {
            return false;
        }

        private void VerifyLookupTable(string name, FlowDocumentVerifier verifier)
        {
            // A missing table name is reported and ends verification. With a shared connection,
            // the schema check that follows is skipped.
            if (string.IsNullOrWhiteSpace(TableInfo?.Name))
            {
                verifier.AddMessage(name, Localizable.Messages.LookupTableNameNotSpecified_PleaseSelectALookupTable
                    .Text);
                return;
            }

            if (SharingConnection) return;

            try
            {
                // The schema lookup only checks that the table can be reached. Provider errors
                // become a verification message with the table name and the error text; other
                // exceptions propagate.
                DbInfo.GetProvider().GetTableSchema(TableInfo, DbInfo);
            }
            catch (Core.DbProviderException e)
            {
                verifier.AddMessage(name,
                    string.Format(
                        Localizable.Messages.UnableToAccessLookupTableP0ForVerification_P1.Text,
                        TableInfo.Name, e.Message));
            }
        }

        public string WhereClause { get; set; }
    }
}
