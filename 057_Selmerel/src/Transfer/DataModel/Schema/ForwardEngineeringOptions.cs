/*
 * Holds the settings of a forward-engineering run: which kind of item is compared on each side,
 * what to generate, optional name filters and rename maps, and where models and output live. The
 * parameterless constructor keeps the property defaults. The context constructor copies target
 * database info, model file paths, the index and foreign-key switches, the flow context and the
 * loaded source model from a ForwardEngineerContext. Verify checks that each side compared as a
 * data model has a location before the run starts.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.DataModel.Schema
{
    public class ForwardEngineeringOptions
    {
        /// <summary>
        /// Backing value for SourceDbInfo, read only when there is no source model document or that
        /// document carries no DbInfo.
        /// </summary>
        private DatabaseInfo _sourceDbInfo;

        public CompareItemType SourceCompareType { get; set; } = CompareItemType.DataModel;
        public CompareItemType TargetCompareType { get; set; } = CompareItemType.Database;
        public bool GenerateIndexes { get; set; } = true;
        public bool GenerateForeignKeys { get; set; } = true;
        public bool GeneratePrimaryKeys { get; set; } = true;
        public string TableNames { get; set; } = string.Empty;
        public string[] Names { get; set; } = Array.Empty<string>();
        public string DataModelViewName { get; set; } = string.Empty;
        public NamedObjectList<RenameMap> TableRenameMap { get; set; } = new();
        public NamedObjectList<RenameMap> ColumnRenameMap { get; set; } = new();
        public bool AddSourceItemsNotInTarget { get; set; } = true;

        [XmlIgnore]
        public TraceWriter TraceWriter { get; set; } = TraceWriter.Null;

        public int MaxErrorCount { get; set; } = 5;

        public ForwardEngineeringOptions()
        {
        }

        public ForwardEngineeringOptions(ForwardEngineerContext context, IFlowRuntimeContext flowContext)
        {
            // Only these members come from the context; every other setting keeps its initializer
            // value, so the compare types stay data model for the source and database for the
            // target.
            TargetDbInfo = context.TargetDbInfo;
            SourceModelFilePath = context.DataModelFilePath?.UncPath;
            TargetModelFilePath = context.ForwardEngineerTargetOptions.OutputScriptFilePath?.UncPath;
            GenerateIndexes = context.ForwardEngineerTargetOptions.GenerateIndexes;
            GenerateForeignKeys = context.ForwardEngineerTargetOptions.GenerateForeignKeys;
            FlowContext = flowContext;
            SourceModelDocument = context.DataModel;
        }

        /// <summary>
        /// Details about the flow containing the target.
        /// No need to serialize this as it's populated during runtime.
        /// </summary>
        [XmlIgnore]
        public IFlowRuntimeContext FlowContext { get; set; }
        public DataModelDocument SourceModelDocument { get; init; }
        public string SourceModelFilePath { get; set; }
        public string TargetModelFilePath { get; set; }
        public ForwardEngineerBackgroundTaskProcessor.StartCommandType CommandType { get; set; }
        public bool UseTransaction { get; set; }

        /// <summary>
        /// Prefers the source model document's DbInfo. A value set here is returned only while
        /// SourceModelDocument or its DbInfo is null, so assigning it has no visible effect when a
        /// document with DbInfo is attached.
        /// </summary>
        public DatabaseInfo SourceDbInfo
        {
            get => SourceModelDocument?.DbInfo ?? _sourceDbInfo;
            set => _sourceDbInfo = value;
        }

        public DatabaseInfo TargetDbInfo { get; set; }

        /// <summary>Information about user provided (existing) file path where output should be written to.</summary>
        public string OutputFilePath { get; set; }

        public bool IgnoreColumnDefault { get; set; }
        public bool IsCaseSensitive { get; }

        /// <summary>
        /// Gets or Sets a value determining if the destination model will be compared to the database
        /// to give a descriptive view of changes that are going to be applied through FE script.
        /// </summary>
        public bool CheckValuesInDatabase { get; set; }

        public bool DeleteTargetItemsNotInSource { get; set; }

        /// <summary>
        /// Chooses between culture-aware case-sensitive and case-insensitive name comparison,
        /// depending on IsCaseSensitive.
        /// </summary>
        [XmlIgnore]
        public StringComparer StringComparer => IsCaseSensitive
            ? StringComparer.CurrentCulture
            : StringComparer.CurrentCultureIgnoreCase;

        public bool AddTransactionEnvelope { get; set; }
        public bool GenerateDropStatements { get; set; }

        /// <summary>
        /// Adds one message for each side that lacks a location rather than stopping at the first.
        /// A data-model source passes with either a file path or an already loaded document, while
        /// a data-model target needs a non-blank path.
        /// </summary>
        public void Verify(VerificationContext context)
        {
            if (SourceCompareType == CompareItemType.DataModel &&
                string.IsNullOrWhiteSpace(SourceModelFilePath) && SourceModelDocument == null)
            {
                context.AddMessage(Localizable.Messages.SourceDataModelPathIsNotProvided.Text);
            }

            if (TargetCompareType == CompareItemType.DataModel &&
                string.IsNullOrWhiteSpace(TargetModelFilePath))
            {
                context.AddMessage(Localizable.Messages.TargetDataModelPathIsNotProvided.Text);
            }
        }

        public SchemaDiffBuilder CreateDiffBuilder(IDataModelOperation operation)
        {
            return null;
        }
    }
}
