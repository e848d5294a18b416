/*
 * Holds the settings for a forward engineering run: the comparison type, the source data model and
 * view, entity and table names, the target options, and the source and target database info.
 * Attributes expose these as editable parameters, and SetPropertyEnabled and SetPropertyVisible
 * decide which of them the editor offers, based on the action and the comparison type. Initialize
 * must run before use. It resolves the target database from the target connection name when none
 * is set, clears the source database for NoComparison, and derives the source and target compare
 * types. Verify reports missing or conflicting settings to a FlowDocumentVerifier, and
 * CreateDiffBuilder passes this context to the builder that compares source and target.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.DataModel.Schema
{
    [ParameterContainer("Source", 8, IsExpanded = true)]
    public class ForwardEngineerContext : DataModelOperationsContextBase
    {
        [Parameterize(11)]
        public ForwardEngineeringComparisonType ComparisonType { get; set; }

        [ParameterizeFilePath(14, FileTypesAllowed = new[] { FileType.Xml }, ParameterLabel = "Source Data Model Path", Description = "BaseDataModelPathDescription")]
        public override FilePath DataModelFilePath
        {
            get => _dataModelFilePath;
            set => SetDataModelPath(value);
        }

        /// <summary>
        /// Target database info may be set directly; otherwise Initialize looks it up by the target
        /// connection name.
        /// </summary>
        public DatabaseInfo TargetDbInfo { get; set; }

        public override string DatabaseConnectionName { get; set; } = string.Empty;

        [Parameterize(22, ValueType = ParameterValueType.DataModelView, ParameterLabel = "Data Model View",
            Description = "BaseDataModelViewDescription")]
        public override string DataModelViewName { get; set; } = string.Empty;

        public override string EntityNames { get; set; } = string.Empty;

        public override string TableNames { get; set; } = string.Empty;

        [ParameterContainer("Target", 53, IsExpanded = true)]
        public ForwardEngineerTargetOptions ForwardEngineerTargetOptions { get; set; } = new();

        [XmlIgnore] public IFlowRuntimeContext FlowContext { get; set; }

        public bool IsCaseSensitive { get; }


        [XmlIgnore]
        public StringComparer StringComparer
        {
            // Comparisons use the current culture and are case-sensitive only when IsCaseSensitive
            // is set.
            get { return IsCaseSensitive ? StringComparer.CurrentCulture : StringComparer.CurrentCultureIgnoreCase; }
        }

        public bool AddSourceItemsNotInTarget { get; set; } = true;

        internal CompareItemType SourceCompareType { get; set; }
        internal CompareItemType TargetCompareType { get; set; }

        /// <summary>
        /// These flags tell the base class that a data model path is required and a connection name
        /// is not.
        /// </summary>
        protected override bool RequiresDatabaseConnectionName => false;

        protected override bool RequiresDataModelFilePath => true;

        public string Description
        {
            get
            {
                // With description D and path P, the text is "Forward Engineering Task with 'D'."
                // followed by a second line "-- Data Model: P".
                var desc = "Forward Engineering Task with '{0}'.\n" +
                           "-- Data Model: {1}";

                var selectedComparisonType = ComparisonType.GetDescription(ComparisonType);
                // The model name is used when there is no path or its UNC form is null, and 'not
                // provided' is used when neither exists.
                var fileName = DataModelFilePath?.UncPath ?? DataModel?.Name ?? "not provided";

                return string.Format(desc, selectedComparisonType, fileName);
            }
        }

        public bool DeleteTargetItemsNotInSource { get; set; }

        /// <summary>
        /// These properties read through to the target options, so callers can get them from the
        /// context.
        /// </summary>
        public bool GenerateIndexes => ForwardEngineerTargetOptions.GenerateIndexes;
        public bool GenerateForeignKeys => ForwardEngineerTargetOptions.GenerateForeignKeys;
        public bool GeneratePrimaryKeys => ForwardEngineerTargetOptions.GeneratePrimaryKeys;
        public bool GenerateDropStatements => ForwardEngineerTargetOptions.OutputType ==
			ForwardEngineerOutputType.DropAndCreate;


        public override void Initialize(IFlowRuntimeContext context)
        {
            base.Initialize(context);

            // The provider check runs before any lookup, so it applies only when both infos were
            // already set, e.g. when they were supplied directly.
            if (DbInfo != null && TargetDbInfo != null && DbInfo.DataProvider != TargetDbInfo.DataProvider)
            {
                throw new TransferException("Source and target database providers must be the same.");
            }

            TargetDbInfo = TargetDbInfo == null
                ? context.GetDbInfo(ForwardEngineerTargetOptions.TargetConnectionName)
                : TargetDbInfo;

            SetDbInfos(context);
            SetSourceAndTargetCompareType();
        }

        private void SetDbInfos(IFlowRuntimeContext context)
        {
            switch (ComparisonType)
            {
                case ForwardEngineeringComparisonType.NoComparison:
                    // With NoComparison the source database info is cleared, so anything that
                    // reads DbInfo afterward gets null.
                    DbInfo = null!;
                    break;
                case ForwardEngineeringComparisonType.DataModelToDatabase:
                    // This repeats the target lookup from Initialize and only has an effect if
                    // that lookup left the target null.
                    TargetDbInfo = TargetDbInfo == null
                        ? context.GetDbInfo(ForwardEngineerTargetOptions.TargetConnectionName)
                        : TargetDbInfo;
                    break;
            }
        }

        public void SetSourceAndTargetCompareType()
        {
            // The source is the data model for both known comparison types, while the target is
            // None for NoComparison and Database for DataModelToDatabase; any other value throws
            // ArgumentOutOfRangeException.
            SourceCompareType = ComparisonType switch
            {
                ForwardEngineeringComparisonType.NoComparison => CompareItemType.DataModel,
                ForwardEngineeringComparisonType.DataModelToDatabase => CompareItemType.DataModel,
                _ => throw new ArgumentOutOfRangeException()
            };

            TargetCompareType = ComparisonType switch
            {
                ForwardEngineeringComparisonType.NoComparison => CompareItemType.None,
                ForwardEngineeringComparisonType.DataModelToDatabase => CompareItemType.Database,
                _ => throw new ArgumentOutOfRangeException()
            };
        }


        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Script output needs a path and at least one of the two connection names or database
            // infos; applying needs a target connection name, even when TargetDbInfo is set.
            switch (ForwardEngineerTargetOptions.Action)
            {
                case ForwardEngineerAction.WriteToScriptFile:
                    if (string.IsNullOrWhiteSpace(ForwardEngineerTargetOptions.OutputScriptFilePath?.UncPath))
                    {
                        verifier.AddError(name, "Output script file path is not specified.");
                    }

                    //for someone to write to the target script file, they need to either provide the connection name or the target database info
                    if (string.IsNullOrWhiteSpace(DatabaseConnectionName) &&
                        string.IsNullOrWhiteSpace(ForwardEngineerTargetOptions.TargetConnectionName) && DbInfo == null && TargetDbInfo == null)
                    {
                        verifier.AddError(name, "Database connection name or database info must be provided.");
                    }

                    break;

                case ForwardEngineerAction.ApplyToDatabase:
                    if (string.IsNullOrWhiteSpace(ForwardEngineerTargetOptions.TargetConnectionName))
                    {
                        verifier.AddError(name, "Target connection name is not specified.");
                    }

                    break;
                default:
                    break;
            }

            // The two infos are compared with ==, and the check is skipped when either one is
            // null.
            if (DbInfo != null && TargetDbInfo != null && DbInfo == TargetDbInfo)
            {
                verifier.AddError(name, "Source and target database connections cannot be the same.");
            }

            VerifyComparisonType(name, verifier);
        }

        private void VerifyComparisonType(string name, FlowDocumentVerifier verifier)
        {
            switch (ComparisonType)
            {
                case ForwardEngineeringComparisonType.NoComparison:
                    break;
                case ForwardEngineeringComparisonType.DataModelToDatabase:
                    // DataModelToDatabase needs a source model, given by path or already loaded,
                    // and a target, given by info or by connection name.
                    if ((string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath) && DataModel == null) ||
                        (TargetDbInfo == null && string.IsNullOrWhiteSpace(ForwardEngineerTargetOptions.TargetConnectionName)))
                    {
                        verifier.AddError(name, "Source data model and target database connection must be provided.");
                    }

                    break;
            }
        }

        public SchemaDbDiffBuilder CreateDiffBuilder(Core.IDataModelOperation forwardEngineeringBackgroundTask)
        {
            return new SchemaDbDiffBuilder(this, forwardEngineeringBackgroundTask);
        }

        public override void SetPropertyEnabled(IParameterEnableStateSetter editor)
        {
            base.SetPropertyEnabled(editor);

            // mapEnabled and connEnabled are fixed to false here, so the connection name and the
            // target data model path stay disabled and the source model path stays enabled.
            bool mapEnabled = false;
            bool connEnabled = false;
            bool compareEnabled = ComparisonType == ForwardEngineeringComparisonType.NoComparison;

            editor.SetEnabled(() => ForwardEngineerTargetOptions.OutputScriptFilePath, ForwardEngineerTargetOptions.Action == ForwardEngineerAction.WriteToScriptFile);
            // Primary key generation can be toggled only while foreign key generation is off.
            editor.SetEnabled(() => ForwardEngineerTargetOptions.GeneratePrimaryKeys, !ForwardEngineerTargetOptions.GenerateForeignKeys);
			// The output type is editable only with NoComparison.
			editor.SetEnabled(() => ForwardEngineerTargetOptions.OutputType, compareEnabled);
            editor.SetEnabled(() => DatabaseConnectionName, connEnabled);
            editor.SetEnabled(() => DataModelFilePath, !connEnabled);

            editor.SetEnabled(() => ForwardEngineerTargetOptions.TargetDataModelFilePath, mapEnabled);
        }

        public override void SetPropertyVisible(IParameterVisibilityStateSetter editor)
        {
            base.SetPropertyVisible(editor);

            // Entity names are shown only once a data model path is set; the connection name and
            // the target model path are hidden.
            var noDataModel = string.IsNullOrEmpty(DataModelFilePath?.Path);
            var noComparison = ComparisonType == ForwardEngineeringComparisonType.NoComparison;
            var connVisibility = false;
            var mapVisibility = false;

            editor.SetVisibility(() => EntityNames, !noDataModel);
            editor.SetVisibility(() => DatabaseConnectionName, connVisibility);
            editor.SetVisibility(() => ForwardEngineerTargetOptions.TargetDataModelFilePath, mapVisibility);
        }
    }
}
