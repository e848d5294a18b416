/*
 * Works out which field properties a layout grid shows as columns for a given dataflow item, and
 * moves a field's values between a BaseField and an object[] row in that column order. A static
 * catalog, built once, maps each FieldPropertyTypes value to its FieldPropertyInfo. The
 * constructor picks the item's property types, may append DefaultValue, and then resolves
 * ColumnInfos from the catalog in the same order, which GetValues and SetValues also follow. The
 * other members supply cell choice lists (formats, database type names, aggregates, SCD, fact,
 * hub, link, satellite and data-model roles) from the field's DataType. They also match type names
 * containing "number" to a field's length and scale, and parse a chosen name back into them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.NoSql;
using Selmerel.Transfer.Dataflow;
namespace Selmerel.Transfer
{
    /// <summary>
    /// One instance serves one grid: its column list is set only during construction, so a change
    /// to the item's supported properties needs a new instance, while DbInfo can still be replaced
    /// through its setter.
    /// </summary>
    public class LayoutGridSupport
    {
        /// <summary>
        /// Static list of all available custom field properties
        /// </summary>
        static LayoutGridSupport()
        {
            #region All fields list
            // Dictionary.Add throws on a repeated key, so each FieldPropertyTypes value may be
            // added only once; an exception here surfaces as TypeInitializationException and makes
            // the whole type unusable. Any property type a grid asks for needs an entry, or the
            // constructor, the type indexer, GetValues and SetValues throw KeyNotFoundException.
            AllFieldInfos = new Dictionary<FieldPropertyTypes, FieldPropertyInfo>();
            // FieldMemberName is written with nameof, so the member names in this table are
            // checked at compile time against BaseField and the other field classes.
            AllFieldInfos.Add(FieldPropertyTypes.Input, new FieldPropertyInfo(FieldPropertyTypes.Input, DataType.Boolean, true) { FieldMemberName = nameof(BaseField.IsInput) });
            AllFieldInfos.Add(FieldPropertyTypes.IsDependent, new FieldPropertyInfo(FieldPropertyTypes.IsDependent, DataType.Boolean));
            AllFieldInfos.Add(FieldPropertyTypes.IsCategorical, new FieldPropertyInfo(FieldPropertyTypes.IsCategorical, DataType.Boolean));
            AllFieldInfos.Add(FieldPropertyTypes.IsIncluded, new FieldPropertyInfo(FieldPropertyTypes.IsIncluded, DataType.Boolean));
            AllFieldInfos.Add(FieldPropertyTypes.IsTimeVariable, new FieldPropertyInfo(FieldPropertyTypes.IsTimeVariable, DataType.Boolean));
            AllFieldInfos.Add(FieldPropertyTypes.IsLagVariable, new FieldPropertyInfo(FieldPropertyTypes.IsLagVariable, DataType.Boolean));
            AllFieldInfos.Add(FieldPropertyTypes.IsResponseVariable, new FieldPropertyInfo(FieldPropertyTypes.IsResponseVariable, DataType.Boolean));
            AllFieldInfos.Add(FieldPropertyTypes.TimeSeriesXReg, new FieldPropertyInfo(FieldPropertyTypes.TimeSeriesXReg, DataType.Boolean));
            AllFieldInfos.Add(FieldPropertyTypes.IsOrdinal, new FieldPropertyInfo(FieldPropertyTypes.IsOrdinal, DataType.Boolean));
            AllFieldInfos.Add(FieldPropertyTypes.TimeSeriesNullTreatment, new FieldPropertyInfo(FieldPropertyTypes.TimeSeriesNullTreatment, DataType.String));
            AllFieldInfos.Add(FieldPropertyTypes.Output, new FieldPropertyInfo(FieldPropertyTypes.Output, DataType.Boolean, true) { FieldMemberName = nameof(BaseField.IsOutput) });
            AllFieldInfos.Add(FieldPropertyTypes.Lookup, new FieldPropertyInfo(FieldPropertyTypes.Lookup, DataType.Boolean, true));
            AllFieldInfos.Add(FieldPropertyTypes.Return, new FieldPropertyInfo(FieldPropertyTypes.Return, DataType.Boolean, true));
            AllFieldInfos.Add(FieldPropertyTypes.Variable, new FieldPropertyInfo(FieldPropertyTypes.Variable, DataType.Boolean, true) { FieldMemberName = nameof(BaseField.IsVariable) });
            AllFieldInfos.Add(FieldPropertyTypes.GeneratedKey, new FieldPropertyInfo(FieldPropertyTypes.GeneratedKey, DataType.Boolean, true));
            AllFieldInfos.Add(FieldPropertyTypes.FilePath, new FieldPropertyInfo(FieldPropertyTypes.FilePath, DataType.Boolean, true) { FieldMemberName = nameof(BaseField.IsFilePath) });
            AllFieldInfos.Add(FieldPropertyTypes.Name, new FieldPropertyInfo(FieldPropertyTypes.Name, DataType.String));
            AllFieldInfos.Add(FieldPropertyTypes.Expression, new FieldPropertyInfo(FieldPropertyTypes.Expression, DataType.String));
            // Calculation names BaseField.Expression, a member whose name differs from its own
            // key; Scale, FieldRole, PlainText, Type and Required below do the same with their
            // members.
            AllFieldInfos.Add(FieldPropertyTypes.Calculation, new FieldPropertyInfo(FieldPropertyTypes.Calculation, DataType.String) { FieldMemberName = nameof(BaseField.Expression) });
            AllFieldInfos.Add(FieldPropertyTypes.DefaultValue, new FieldPropertyInfo(FieldPropertyTypes.DefaultValue, DataType.String));
            AllFieldInfos.Add(FieldPropertyTypes.Description, new FieldPropertyInfo(FieldPropertyTypes.Description, DataType.String));
            // FieldClass ties an entry to a field class or interface; entries without it carry no
            // class in this table.
            AllFieldInfos.Add(FieldPropertyTypes.ParameterDescription, new FieldPropertyInfo(FieldPropertyTypes.ParameterDescription, DataType.String, false) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.ParameterDescription) });
            AllFieldInfos.Add(FieldPropertyTypes.RestParameterRequired, new FieldPropertyInfo(FieldPropertyTypes.RestParameterRequired, DataType.Boolean) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.RestParameterRequired) });
            AllFieldInfos.Add(FieldPropertyTypes.DataType, new FieldPropertyInfo(FieldPropertyTypes.DataType, DataType.String) { DefaultValue = DataType.String });
            AllFieldInfos.Add(FieldPropertyTypes.Length, new FieldPropertyInfo(FieldPropertyTypes.Length, DataType.Integer));
            AllFieldInfos.Add(FieldPropertyTypes.Header, new FieldPropertyInfo(FieldPropertyTypes.Header, DataType.String));
            AllFieldInfos.Add(FieldPropertyTypes.AlternateHeaders, new FieldPropertyInfo(FieldPropertyTypes.AlternateHeaders, DataType.String));
            AllFieldInfos.Add(FieldPropertyTypes.Format, new FieldPropertyInfo(FieldPropertyTypes.Format, DataType.String) { FieldClass = typeof(FileField) });
            AllFieldInfos.Add(FieldPropertyTypes.SyncComparison, new FieldPropertyInfo(FieldPropertyTypes.SyncComparison, DataType.Boolean) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutFieldBase.IsSyncComparison) });
            AllFieldInfos.Add(FieldPropertyTypes.IsRegressionEnabled, new FieldPropertyInfo(FieldPropertyTypes.IsRegressionEnabled, DataType.Boolean) { FieldClass = typeof(RecordField), FieldMemberName = nameof(BaseField.IsRegressionEnabled) });
            AllFieldInfos.Add(FieldPropertyTypes.FieldRole, new FieldPropertyInfo(FieldPropertyTypes.FieldRole, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.DataModelRole) });
            AllFieldInfos.Add(FieldPropertyTypes.VectorDatabaseFieldRole, new FieldPropertyInfo(FieldPropertyTypes.VectorDatabaseFieldRole, DataType.String) { FieldClass = typeof(VectorDbLayoutField), FieldMemberName = nameof(VectorDbLayoutField.VectorFieldRole) });
            AllFieldInfos.Add(FieldPropertyTypes.Scale, new FieldPropertyInfo(FieldPropertyTypes.Scale, DataType.Integer) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.DecimalLength) });
            AllFieldInfos.Add(FieldPropertyTypes.ColumnName, new FieldPropertyInfo(FieldPropertyTypes.ColumnName, DataType.String) { FieldClass = typeof(DbLayoutField) });
            AllFieldInfos.Add(FieldPropertyTypes.SequenceObjectName, new FieldPropertyInfo(FieldPropertyTypes.SequenceObjectName, DataType.String) { FieldClass = typeof(DbLayoutField) });
            AllFieldInfos.Add(FieldPropertyTypes.PredefinedValues, new FieldPropertyInfo(FieldPropertyTypes.PredefinedValues, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.PredefinedValues) });
            AllFieldInfos.Add(FieldPropertyTypes.PrimaryKey, new FieldPropertyInfo(FieldPropertyTypes.PrimaryKey, DataType.Boolean) { FieldMemberName = nameof(DbLayoutField.IsPrimaryKey) });
            // Here FieldClass is the interface IHasDbType rather than a field class, so the entry
            // is not bound to a single class hierarchy.
            AllFieldInfos.Add(FieldPropertyTypes.DbType, new FieldPropertyInfo(FieldPropertyTypes.DbType, DataType.String) { FieldClass = typeof(IHasDbType), FieldMemberName = nameof(IHasDbType.DbDataTypeName) });
            AllFieldInfos.Add(FieldPropertyTypes.SystemGenerated, new FieldPropertyInfo(FieldPropertyTypes.SystemGenerated, DataType.Boolean) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.IsSystemGenerated) });
            AllFieldInfos.Add(FieldPropertyTypes.Alignment, new FieldPropertyInfo(FieldPropertyTypes.Alignment, DataType.String) { FieldClass = typeof(FixedLayoutField), DefaultValue = Alignment.Left });
            AllFieldInfos.Add(FieldPropertyTypes.StartPosition, new FieldPropertyInfo(FieldPropertyTypes.StartPosition, DataType.Integer) { FieldClass = typeof(FixedLayoutField) });
            AllFieldInfos.Add(FieldPropertyTypes.SourceFieldPath, new FieldPropertyInfo(FieldPropertyTypes.SourceFieldPath, DataType.String));
            // Required and AllowsNull both name BaseField.AllowsNull, so two columns can point at
            // one member.
            AllFieldInfos.Add(FieldPropertyTypes.Required, new FieldPropertyInfo(FieldPropertyTypes.Required, DataType.Boolean) { FieldMemberName = nameof(BaseField.AllowsNull) });
            AllFieldInfos.Add(FieldPropertyTypes.AllowsNull, new FieldPropertyInfo(FieldPropertyTypes.AllowsNull, DataType.Boolean) { FieldMemberName = nameof(BaseField.AllowsNull) });
            AllFieldInfos.Add(FieldPropertyTypes.FactFieldType, new FieldPropertyInfo(FieldPropertyTypes.FactFieldType, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.FactFieldType) });
            // HubFieldType, SatelliteFieldType, LinkFieldType, EffectivitySatelliteFieldType and
            // ScdFieldType all name DbLayoutField.ScdFieldType; the grid gets a different option
            // list for each from the Get...Items methods below, but all point at the same member.
            AllFieldInfos.Add(FieldPropertyTypes.HubFieldType, new FieldPropertyInfo(FieldPropertyTypes.HubFieldType, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.ScdFieldType) });
            AllFieldInfos.Add(FieldPropertyTypes.SatelliteFieldType, new FieldPropertyInfo(FieldPropertyTypes.SatelliteFieldType, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.ScdFieldType) });
            AllFieldInfos.Add(FieldPropertyTypes.LinkFieldType, new FieldPropertyInfo(FieldPropertyTypes.LinkFieldType, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.ScdFieldType) });
            AllFieldInfos.Add(FieldPropertyTypes.EffectivitySatelliteFieldType, new FieldPropertyInfo(FieldPropertyTypes.EffectivitySatelliteFieldType, DataType.Integer) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.ScdFieldType) });
            AllFieldInfos.Add(FieldPropertyTypes.ScdFieldType, new FieldPropertyInfo(FieldPropertyTypes.ScdFieldType, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.ScdFieldType) });
            AllFieldInfos.Add(FieldPropertyTypes.RelatedScdFieldName, new FieldPropertyInfo(FieldPropertyTypes.RelatedScdFieldName, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.RelatedScdFieldName) });
            AllFieldInfos.Add(FieldPropertyTypes.ActiveValue, new FieldPropertyInfo(FieldPropertyTypes.ActiveValue, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.ActiveValue) });
            AllFieldInfos.Add(FieldPropertyTypes.InactiveValue, new FieldPropertyInfo(FieldPropertyTypes.InactiveValue, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.InactiveValue) });
            AllFieldInfos.Add(FieldPropertyTypes.ForeignKey, new FieldPropertyInfo(FieldPropertyTypes.ForeignKey, DataType.Boolean) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.IsForeignKey) });
            AllFieldInfos.Add(FieldPropertyTypes.AggregateFunction, new FieldPropertyInfo(FieldPropertyTypes.AggregateFunction, DataType.String) { FieldClass = typeof(BaseField) });
            AllFieldInfos.Add(FieldPropertyTypes.Regression, new FieldPropertyInfo(FieldPropertyTypes.Regression, DataType.String) { FieldMemberName = nameof(BaseField.RegressionType) });
            // Entries with DefaultValue set carry a preset value: DataType.String, Alignment.Left,
            // SurvivedValueType.Right, SyncSurvivedValueType.New and MergeSurvivedValueType.First.
            AllFieldInfos.Add(FieldPropertyTypes.SurvivorValue, new FieldPropertyInfo(FieldPropertyTypes.SurvivorValue, DataType.String) { FieldClass = typeof(ReconcileField), FieldMemberName = nameof(ReconcileField.SurvivedValueType), DefaultValue = SurvivedValueType.Right });
            AllFieldInfos.Add(FieldPropertyTypes.SyncSurvivorValue, new FieldPropertyInfo(FieldPropertyTypes.SyncSurvivorValue, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.SurvivorValueType), DefaultValue = SyncSurvivedValueType.New });
            AllFieldInfos.Add(FieldPropertyTypes.MergeSurvivorValue, new FieldPropertyInfo(FieldPropertyTypes.MergeSurvivorValue, DataType.String) { FieldClass = typeof(ReconcileField), FieldMemberName = nameof(ReconcileField.MergeSurvivedValueType), DefaultValue = MergeSurvivedValueType.First });
            AllFieldInfos.Add(FieldPropertyTypes.MergeSurvivorValuePrecedence, new FieldPropertyInfo(FieldPropertyTypes.MergeSurvivorValuePrecedence, DataType.String) { FieldClass = typeof(ReconcileField), FieldMemberName = nameof(ReconcileField.MergeSurvivedValuePrecedence) });
            AllFieldInfos.Add(FieldPropertyTypes.MergeRecordVersion, new FieldPropertyInfo(FieldPropertyTypes.MergeRecordVersion, DataType.Boolean) { FieldClass = typeof(ReconcileField), FieldMemberName = nameof(ReconcileField.IsRecordVersionField) });
            AllFieldInfos.Add(FieldPropertyTypes.Condition, new FieldPropertyInfo(FieldPropertyTypes.Condition, DataType.String) { FieldClass = typeof(ReconcileField), FieldMemberName = nameof(ReconcileField.Condition) });
            // Header is set here only for the two COBOL entries; the reconcile case in the
            // constructor is the other place a header is changed.
            AllFieldInfos.Add(FieldPropertyTypes.CobolPicture, new FieldPropertyInfo(FieldPropertyTypes.CobolPicture, DataType.String) { FieldClass = typeof(FixedLayoutField), Header = "COBOL Picture" });
            AllFieldInfos.Add(FieldPropertyTypes.CobolUsage, new FieldPropertyInfo(FieldPropertyTypes.CobolUsage, DataType.String) { FieldClass = typeof(FixedLayoutField), Header = "COBOL Usage" });
            AllFieldInfos.Add(FieldPropertyTypes.RestParameterLocation, new FieldPropertyInfo(FieldPropertyTypes.RestParameterLocation, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.ParameterType) });
            AllFieldInfos.Add(FieldPropertyTypes.InheritedParameter, new FieldPropertyInfo(FieldPropertyTypes.InheritedParameter, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.InheritedParameter) });
            AllFieldInfos.Add(FieldPropertyTypes.OverrideInheritedParameter, new FieldPropertyInfo(FieldPropertyTypes.OverrideInheritedParameter, DataType.Boolean) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.OverrideInheritedParameter) });
            AllFieldInfos.Add(FieldPropertyTypes.PlainText, new FieldPropertyInfo(FieldPropertyTypes.PlainText, DataType.Boolean) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.SendValueAsPlaintext) });
            AllFieldInfos.Add(FieldPropertyTypes.ParameterKey, new FieldPropertyInfo(FieldPropertyTypes.ParameterKey, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.ParameterKey) });
            AllFieldInfos.Add(FieldPropertyTypes.AggregateType, new FieldPropertyInfo(FieldPropertyTypes.AggregateType, DataType.String) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.AggregateType) });
            AllFieldInfos.Add(FieldPropertyTypes.IsSelected, new FieldPropertyInfo(FieldPropertyTypes.IsSelected, DataType.Boolean) { FieldClass = typeof(DbLayoutField), FieldMemberName = nameof(DbLayoutField.IsSelected) });
            AllFieldInfos.Add(FieldPropertyTypes.AccessPermission, new FieldPropertyInfo(FieldPropertyTypes.AccessPermission, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.AccessPermission) });
            AllFieldInfos.Add(FieldPropertyTypes.TimeToLive, new FieldPropertyInfo(FieldPropertyTypes.TimeToLive, DataType.Integer) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.TimeToLive) });
            AllFieldInfos.Add(FieldPropertyTypes.Type, new FieldPropertyInfo(FieldPropertyTypes.Type, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.MultipartFieldType) });
            AllFieldInfos.Add(FieldPropertyTypes.Content, new FieldPropertyInfo(FieldPropertyTypes.Content, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.Content) });
            AllFieldInfos.Add(FieldPropertyTypes.DestinationFolder, new FieldPropertyInfo(FieldPropertyTypes.DestinationFolder, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.DestinationFolder) });
            AllFieldInfos.Add(FieldPropertyTypes.ContentType, new FieldPropertyInfo(FieldPropertyTypes.ContentType, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.ContentType) });
            AllFieldInfos.Add(FieldPropertyTypes.DefaultName, new FieldPropertyInfo(FieldPropertyTypes.DefaultName, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.DefaultName) });
            AllFieldInfos.Add(FieldPropertyTypes.PartitionKey, new FieldPropertyInfo(FieldPropertyTypes.PartitionKey, DataType.Boolean) { FieldClass = typeof(DynamoDbLayoutField), FieldMemberName = nameof(DynamoDbLayoutField.PartitionKey) });
            AllFieldInfos.Add(FieldPropertyTypes.SortingKey, new FieldPropertyInfo(FieldPropertyTypes.SortingKey, DataType.Boolean) { FieldClass = typeof(DynamoDbLayoutField), FieldMemberName = nameof(DynamoDbLayoutField.SortingKey) });
            AllFieldInfos.Add(FieldPropertyTypes.ClusteringKey, new FieldPropertyInfo(FieldPropertyTypes.ClusteringKey, DataType.Boolean) { FieldClass = typeof(CassandraLayoutField), FieldMemberName = nameof(CassandraLayoutField.ClusteringKey) });                
            AllFieldInfos.Add(FieldPropertyTypes.UserPrompt, new FieldPropertyInfo(FieldPropertyTypes.UserPrompt, DataType.String));
            AllFieldInfos.Add(FieldPropertyTypes.InterpolatedPrompt, new FieldPropertyInfo(FieldPropertyTypes.InterpolatedPrompt, DataType.String) { FieldClass = typeof(RecordField), FieldMemberName = nameof(RecordField.InterpolatedPrompt) });
            #endregion
        }

        /// <summary>
        /// Shared by every instance; only the static constructor adds entries, and instances just
        /// look them up by key.
        /// </summary>
        static readonly Dictionary<FieldPropertyTypes, FieldPropertyInfo> AllFieldInfos;

        /// <summary>
        /// Fallback column set for items that do not implement ISupportsFieldEditor.
        /// </summary>
        readonly FieldPropertyTypes[] DefaultProperties = new[] { FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Description, FieldPropertyTypes.IsRegressionEnabled };
        /// <summary>
        /// Column set used whenever the grid is in data context mode, whatever kind of item it is.
        /// </summary>
        readonly FieldPropertyTypes[] DataContextProperties = new[] { FieldPropertyTypes.Name, FieldPropertyTypes.Header, FieldPropertyTypes.DataType, FieldPropertyTypes.Description };

        /// <summary>
        /// Picks the column set for normal mode: the item's own list or DefaultProperties, then one
        /// extra column for licensed data destinations.
        /// </summary>
        FieldPropertyTypes[] GetSupportedFields(object isfr)
        {
            // An item that implements ISupportsFieldEditor fully controls its columns; every other
            // item gets Name, DataType, Description and IsRegressionEnabled.
            FieldPropertyTypes[] properties = isfr is ISupportsFieldEditor supportsFE ? supportsFE.SupportedFieldProperties : DefaultProperties;

            // The license is read from the shared client context each time a grid is built, so the
            // column set follows the package current at that moment.
            bool isRegressionLicensed = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Regression");
            // Both conditions must hold: a licensed package alone adds nothing for other item
            // types.
            if (isRegressionLicensed && isfr is DataflowItemDataDestination)
            {
                // Array.Resize allocates a new array and assigns it to the local, so neither
                // DefaultProperties nor the item's own array is changed; a four-entry list becomes
                // five with IsRegressionEnabled in the last slot.
                Array.Resize(ref properties, properties.Length + 1);
                properties[^1] = FieldPropertyTypes.IsRegressionEnabled;
            }

            return properties;
        }

        /// <summary>
        /// The list of properties supported by the grid
        /// </summary>
        FieldPropertyTypes[] SupportedFieldPropertyTypes;

        /// <summary>
        /// Constructor for creating grid support instance
        /// </summary>
        public LayoutGridSupport(object isfr, bool isDataContextMode)
        {
            // DbInfo stays null for items without IHasDbInfo; the static GetDbTypeNames returns an
            // empty list in that case, but GetProvider needs it set.
            if (isfr is IHasDbInfo hdbi)
                this.DbInfo = hdbi.DbInfo;

            // Data context mode ignores both the item's own list and the Regression license.
            this.SupportedFieldPropertyTypes = isDataContextMode ? DataContextProperties : GetSupportedFields(isfr);

            //There should not be a requirement
            //to implement idefaultvalue interface on a 
            // data flow item simply to have a default value 
            AddDefaultValueIfApplicable(isfr);

            // Must come after AddDefaultValueIfApplicable, which can replace
            // SupportedFieldPropertyTypes with a longer array; building ColumnInfos earlier would
            // drop the DefaultValue column and leave ColumnInfos shorter than the list GetValues
            // and SetValues walk.
            this.ColumnInfos = new FieldPropertyInfo[this.SupportedFieldPropertyTypes.Length];
            for (int index = 0; index < this.SupportedFieldPropertyTypes.Length; index++)
            {
                FieldPropertyTypes fieldInfo = this.SupportedFieldPropertyTypes[index];

                // Index i of ColumnInfos always describes index i of SupportedFieldPropertyTypes;
                // a type missing from the catalog throws KeyNotFoundException here.
                this.ColumnInfos[index] = LayoutGridSupport.AllFieldInfos[fieldInfo];
            }

            // AddDefaultValueIfApplicable returns early for reconcile items, so these columns are
            // exactly the reconcile item's list (or DataContextProperties), and it needs at least
            // three entries or IndexOutOfRangeException follows.
            if (isfr is DataflowItemDataReconcile rec)
            {
                // Only the header text of the third column changes; its property type and position
                // stay as they are.
                this.ColumnInfos[2].Header = Localizable.Strings.Key;
            }
        }

        /// <summary>
        /// Database details for database-backed items; the public setter lets callers supply or
        /// replace it after construction, which GetProvider and GetDbTypeNames then use.
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get;
            set;
        }

        /// <summary>
        /// A specific field property info
        /// </summary>
        public FieldPropertyInfo this[FieldPropertyTypes fieldPropertyType]
        {
            // Reads the static catalog, so it answers for any property type, shown as a column or
            // not, and throws KeyNotFoundException for a type with no entry.
            get
            {
                return LayoutGridSupport.AllFieldInfos[fieldPropertyType];
            }
        }

        /// <summary>
        /// A specific field property info
        /// </summary>
        public FieldPropertyInfo this[int colIndex]
        {
            // Uses the same index as the arrays from GetValues and passed to SetValues; an index
            // outside ColumnInfos throws IndexOutOfRangeException.
            get
            {
                return this.ColumnInfos[colIndex];
            }
        }

        /// <summary>
        /// The list of fields that are going to be shown
        /// </summary>
        public FieldPropertyInfo[] ColumnInfos
        {
            // Get-only and filled only by the constructor, one entry per supported property type
            // in the same order.
            get;
        }

        /// <summary>
        /// Adds the DefaultValue field if the source supports record error options
        /// and is not one of the excluded dataflow items.
        /// </summary>
        ///
        /// <param name="isfr">The supportsFieldEditor</param>
        void AddDefaultValueIfApplicable(object isfr)
        {
            // Items that lack ISupportRecordErrorOptions, and the four item types listed, keep
            // their column list unchanged.
            if (!(isfr is ISupportRecordErrorOptions)
                || isfr is DataflowItemDataReconcile
                || isfr is DataflowItemDataRoute
                || isfr is DataflowItemDataDownloadPathGenerator
                || isfr is DataflowItemDataPredict)
            {
                return;
            }

            // Working on a copy leaves the source array untouched, whether it is
            // DefaultProperties, DataContextProperties or the item's own array.
            var propertyList = new List<FieldPropertyTypes>(SupportedFieldPropertyTypes);

            // The Contains check keeps DefaultValue from appearing twice when the item already
            // lists it; a newly added DefaultValue goes after all other columns.
            if (!propertyList.Contains(FieldPropertyTypes.DefaultValue))
            {
                propertyList.Add(FieldPropertyTypes.DefaultValue);
            }

            // The field is replaced rather than edited in place, so the constructor must read
            // SupportedFieldPropertyTypes only after this call.
            this.SupportedFieldPropertyTypes = propertyList.ToArray();
        }

        /// <summary>
        /// Builds one grid row in which values[i] belongs to column i.
        /// </summary>
        public object[] GetValues(BaseField field)
        {
            // The array length comes from ColumnInfos while the loop runs over
            // SupportedFieldPropertyTypes; the constructor keeps both the same length.
            var values = new object[this.ColumnInfos.Length];
            for (int index = 0; index < this.SupportedFieldPropertyTypes.Length; index++)
            {
                // Looks the entry up in the catalog by key again instead of reading
                // ColumnInfos[index].
                FieldPropertyInfo fieldInfo = LayoutGridSupport.AllFieldInfos[this.SupportedFieldPropertyTypes[index]];
                // Each entry's GetValueForGrid decides how the field's value is read and shaped
                // for the cell.
                values[index] = fieldInfo.GetValueForGrid(field);
            }
            return values;
        }

        /// <summary>
        /// Writes a grid row back into the field in column order. values must hold at least as many
        /// items as there are columns, or IndexOutOfRangeException is thrown partway, after the
        /// earlier columns have already been written.
        /// </summary>
        public void SetValues(BaseField field, object[] values)
        {
            for (int index = 0; index < this.SupportedFieldPropertyTypes.Length; index++)
            {
                FieldPropertyInfo fieldInfo = LayoutGridSupport.AllFieldInfos[this.SupportedFieldPropertyTypes[index]];
                // Calls run in column order, so when two columns name one member (Required and
                // AllowsNull) the later column's SetValue call comes last.
                fieldInfo.SetValue(field, values[index]);
            }
        }

        /// <summary>
        /// Returns the format choices for one cell, filtered to the field's DataType.
        /// </summary>
        public object[] GetFormats(BaseField field)
        {
            // Formats.Load runs on every call; nothing is cached in this class.
            var formats = Formats.Load();

            return formats.GetDataFormatList(field.DataType).Cast<object>().ToArray();
        }

        public object[] GetAllFormats()
        {
            var formats = Formats.Load();

            // DataType.Any is passed to get the full format list, not one filtered by a type.
            return formats.GetDataFormatList(DataType.Any).Cast<object>().ToArray();
        }

        /// <summary>
        /// Needs DbInfo to be set; being virtual, a subclass can override where the provider comes
        /// from.
        /// </summary>
        public virtual IDbProvider GetProvider()
        {
            return this.DbInfo.GetProvider();
        }

        /// <summary>
        /// Instance form of the static overload, bound to this grid's DbInfo.
        /// </summary>
        public virtual object[] GetDbTypeNames(BaseField field)
        {
            return GetDbTypeNames(this.DbInfo, field);
        }

        /// <summary>
        /// Builds the database-type dropdown for a field from the given connection details.
        /// </summary>
        public static object[] GetDbTypeNames(DatabaseInfo dbInfo, BaseField field)
        {
            // No connection details means no choices, rather than an exception.
            if (dbInfo == null)
                return Array.Empty<object>();

            // NoSQL names come from the item's NoSQL provider and the field's DataType, and this
            // branch returns them in the helper's order without sorting.
            if (dbInfo.IsNoSql)
            {
                return NoSqlDataTypes.GetDbDataTypes(dbInfo.NoSqlProvider, field.DataType).Cast<object>().ToArray();
            }

            // A type with a blank DisplayNameFormat shows its Name, and one with a format shows
            // its DisplayName.
            var dbTypes = GetDbTypes(dbInfo, field)
                                .Select(dbType => {
                                    //Do not consider the DisplayNameFormat on GUI layouts.
                                    return string.IsNullOrWhiteSpace(dbType.DisplayNameFormat) ? dbType.Name : dbType.DisplayName;
                                })
                                .Order();
            // Only this relational branch is sorted, with the default string comparer; names built
            // as VARCHAR2, CHAR, NUMBER come out as CHAR, NUMBER, VARCHAR2.
            return dbTypes.Cast<object>().ToArray();
        }

        /// <summary>
        /// Distinct removes repeats using the provider types' own equality; GetDbProviderDataTypes
        /// runs the same query without it, and dbInfo must not be null.
        /// </summary>
        public static IEnumerable<IDbProviderDataType> GetDbTypes(DatabaseInfo dbInfo, BaseField field)
                => dbInfo.GetProvider().DbTypeProcessor.GetDbDataTypes(field.DataType, false).Distinct();

        public object[] GetAggregateTypes(BaseField field = null)
        {
            // A null field, which is the default, is treated as a String field.
            var dataType = field?.DataType ?? DataType.String;
            var aggregates = AggregateMapper.GetFunctions(dataType);

            return aggregates.Cast<object>().ToArray();
        }

        /// <summary>
        /// Turns enum values into display pairs: the name is the description EnumProcessor gives
        /// for the value, the value is its ToString text.
        /// </summary>
        public IEnumerable<NameValue> ProcessEnumList<T>(IEnumerable<T> enumList)
        {
            var items = new List<NameValue>();

            foreach (var enumVal in enumList)
            {
                // Uses each item's runtime type, so a null item throws NullReferenceException
                // here.
                var type = enumVal.GetType();
                string desc = EnumProcessor.GetDescription(type, enumVal);
                string val = enumVal.ToString();

                items.Add(new NameValue(desc, val));
            }

            // The list is filled eagerly, so the source sequence is enumerated once and the caller
            // gets a fixed snapshot.
            return items;
        }
        /// <summary>
        /// This and the hub, link, satellite and fact getters below each ask a helper for the enum
        /// values that suit the field's DataType and pass them through ProcessEnumList;
        /// excludeSCD3and6 goes straight to the helper.
        /// </summary>
        public IEnumerable<NameValue> GetApplicableScdFieldItems(DbLayoutField field, bool excludeSCD3and6 = false)
        {
            var scdFldTypes = ScdFieldTypeHelper.GetApplicableFieldTypes(field.DataType, excludeSCD3and6);

            return ProcessEnumList(scdFldTypes);
        }

        public IEnumerable<NameValue> GetHubFieldItems(DbLayoutField field)
        {
            var scdFldTypes = ScdFieldTypeHelper.GetHubFieldTypes(field.DataType);

            return ProcessEnumList(scdFldTypes);
        }

        public IEnumerable<NameValue> GetLinkFieldItems(DbLayoutField field)
        {
            var scdFldTypes = ScdFieldTypeHelper.GetLinkFieldTypes(field.DataType);

            return ProcessEnumList(scdFldTypes);
        }

        public IEnumerable<NameValue> GetSatelliteFieldItems(DbLayoutField field)
        {
            var scdFldTypes = ScdFieldTypeHelper.GetSatelliteFieldTypes(field.DataType);

            return ProcessEnumList(scdFldTypes);
        }

        public IEnumerable<NameValue> GetApplicableFactItems(DbLayoutField field)
        {
            var factFldTypes = FactFieldTypeHelper.GetApplicableFieldTypes(field.DataType);

            return ProcessEnumList(factFldTypes);
        }

        /// <summary>
        /// Starts from the roles returned for DataModelFieldRole.Unknown and keeps only those
        /// IsApplicableDbMetaDataRole allows for this field.
        /// </summary>
        public IEnumerable<NameValue> GetFieldRoleItems(DbLayoutField field)
        {
            // The Where is deferred, but ProcessEnumList enumerates it at once; CdcAudit drops out
            // for a non-Integer field.
            var fieldRoles = DataModelFieldRoleExtensions.GetFieldRoles(DataModelFieldRole.Unknown)
                .Where(role => IsApplicableDbMetaDataRole(role, field));

            return ProcessEnumList(fieldRoles);
        }

        /// <summary>
        /// Same provider query as GetDbTypes but without Distinct, so repeated types stay in the
        /// result.
        /// </summary>
        public static IEnumerable<IDbProviderDataType> GetDbProviderDataTypes(
            DatabaseInfo dbInfo,
            DbLayoutField field)
        {
            var dbProvider = dbInfo.GetProvider();

            var dbDataTypes = dbProvider.DbTypeProcessor.GetDbDataTypes(field.DataType, false);
            return dbDataTypes;
        }

        /// <summary>
        /// Returns the DisplayName of the first provider type containing "number" whose DisplayName
        /// equals GetFormattedDisplayName for the field's Length and DecimalLength, or null when
        /// none does.
        /// </summary>
        public string GetMatchedTypeDisplayName(DatabaseInfo dbInfo, DbLayoutField field)
        {
            // Returns early only when DbDataTypeName is set and lacks "number"; Contains is
            // case-sensitive, so "NUMBER(10)" returns null, while a null DbDataTypeName makes the
            // comparison false and the search goes on.
            if (field.DbDataTypeName?.Contains("number") == false)
                return null;

            var dbDataTypes = GetDbProviderDataTypes(dbInfo, field);

            // Length and DecimalLength are read once, before the query runs, and reused for every
            // candidate type.
            var length = field.Length;
            var decimalLength = field.DecimalLength;

            // Trace for Length 10, DecimalLength 2: a type with format "number({0},{1})" matches
            // only if its DisplayName is exactly "number(10,2)". A type with no format matches any
            // time Length is 38, otherwise only if its DisplayName is exactly "number". A type
            // with any other format always matches, so provider order decides which one
            // FirstOrDefault returns.
            return dbDataTypes
                .Where(dbt => dbt.DisplayName.Contains("number"))
                .Select(dbType => new
                {
                    dbType,
                    formattedDisplayName = GetFormattedDisplayName(dbType, length, decimalLength)
                })
                .Where(a => a.dbType.DisplayName.Equals(a.formattedDisplayName))  //This is the only way to match without hardcoding the displayNameFormat or the formatted output.
                .Select(a => a.dbType.DisplayName)                                //If the format or the output has changed, there is no assumption made on either of those values.
                .FirstOrDefault();                                                //We simply fetch what type of display name format has been matched to output the
                                                                                  //same name as what's available on the numeric data types list.
        }

        /// <summary>
        /// Rebuilds the name a type would show for a given length and scale. The formats are
        /// compared as exact literals, so "number({0}, {1})" with a space falls to the last arm and
        /// returns DisplayName unchanged. Length 12 and decimalLength 4 with format
        /// "number({0},{1})" give "number(12,4)".
        /// </summary>
        public static string GetFormattedDisplayName(IDbProviderDataType dbType, long length, long decimalLength)
        {
            string formattedDisplayName = dbType.DisplayNameFormat switch
            {
                null => length == 38 ? dbType.DisplayName : "number", //This is a weird older case where there were 5 types with the same name (number) and we only need one with the maximum length/precision (38).
                "number({0})" => $"number({length})",
                "number({0},{1})" => $"number({length},{decimalLength})",
                _ => dbType.DisplayName
            };
            return formattedDisplayName;
        }

        /// <summary>
        /// Parses a chosen type name and writes its precision and scale into the field. A null
        /// field throws ArgumentNullException; a null, empty or whitespace selection, or text with
        /// no "number" in any case, leaves the field unchanged.
        /// </summary>
        public void UpdateLengthAndScaleValues(object selectedValue, DbLayoutField field)
        {
            if (field is null)
                throw new ArgumentNullException(nameof(field));

            // A non-string selection is read through its ToString text.
            string selectedValueStr = selectedValue as string ?? selectedValue?.ToString();

            if (string.IsNullOrWhiteSpace(selectedValueStr))
                return;

            // The match ignores case and is not anchored, so "number(10, 2)" sets Length 10 and
            // DecimalLength 2. A bare "NUMBER" matches only the second alternative and sets both
            // to 0. "number(10)" sets Length 10 and DecimalLength 0, because the scale is optional
            // in the first alternative.
            var regex = new Regex(@"NUMBER\((\d+)(?:,\s*(\d+))?\)|NUMBER", RegexOptions.IgnoreCase);

            var cleanedString = selectedValueStr.Trim();
            // Match returns the first occurrence anywhere in the text, so "MyNUMBER(5)" also sets
            // Length 5.
            var match = regex.Match(cleanedString);

            // With no match, both Length and DecimalLength keep their previous values.
            if (match.Success)
            {
                string number1 = match.Groups[1].Value; // The first number found.
                string number2 = match.Groups[2].Value; // The second number found.
                // A group that did not capture has an empty Value, and digits beyond the int range
                // fail to parse; both become 0, so "number(99999999999)" sets Length 0.
                field.Length = TryParseOrDefault(number1, 0);
                field.DecimalLength = TryParseOrDefault(number2, 0);
            }
        }

        /// <summary>
        /// Returns defaultValue for empty text, non-numeric text and values outside the int range.
        /// </summary>
        private int TryParseOrDefault(string number, int defaultValue)
        {
            if (!int.TryParse(number, out int result))
                return defaultValue;

            return result;
        }

        /// <summary>
        /// Returns the first provider type whose DisplayName equals DbDataTypeName exactly, with
        /// case and spacing significant, or null when none matches.
        /// </summary>
        public static IDbProviderDataType GetDbTypeFromField(DatabaseInfo dbInfo, DbLayoutField field)
        {
            var dbDataTypes = GetDbProviderDataTypes(dbInfo, field);
            var matchedDataType = dbDataTypes?.FirstOrDefault(dbType => dbType.DisplayName == field.DbDataTypeName);
            return matchedDataType;
        }

        /// <summary>
        /// Decides whether a data model role may be offered for this field in the role dropdown
        /// built by GetFieldRoleItems.
        /// </summary>
        internal static bool IsApplicableDbMetaDataRole(DataModelFieldRole role, DbLayoutField field)
        {
            //Transaction Date /UpdateDateTime/CreateDateTime are SQL specific roles for now.
            if (role == DataModelFieldRole.TxnDate || role == DataModelFieldRole.CreateDtTm || role == DataModelFieldRole.UpdateDtTm)
                return false;

            //CDC Audit Action can only be set for the following types

            if (role == DataModelFieldRole.CdcAudit && field.DataType != DataType.Integer)
                return false;

            // Every role not refused above is accepted; the field is consulted only for CdcAudit.
            return true;
        }
    }
}
