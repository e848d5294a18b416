/*
 * Shared state and checks for the predictive-model dataflow items. The dependent variable is not
 * stored on its own: it is the IsDependent flag on the Layout fields, so the index and name
 * properties read and write that flag. Setting previewType picks a new MetaBuilder, and
 * GetAdvancedDiagnosticsMeta reads that builder. The categorical helpers use the same flags to
 * choose which fields count as predictors.
 */
using Selmerel.AnalyticsWorkbench;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Base class for MLR and RandomForest models 
    /// </summary>
    public abstract class DataflowItemDataPredictiveModelBase : DataflowItemDataAnalytics, INeedsDependentVariable, ISavesModelFile, ISupportsHTMLRendering, ISupportsAdvancedDiagnostics, ISupportsChampionModel, ISupportsModelInfo, ISupportsPrediction
    {
        public abstract PlotPropertiesBase PlotProperties { get; set; }

        public string TempFilePath { get; set; } = string.Empty;
        public string FileExtension { get; set; } = "html";

        public abstract ModelInfoType ModelType { get; set; }

        public abstract string[]? ModelInfoTabs { get; set; }

        [Parameterize("FilePath")]
        public FilePath SaveModelPath { get; set; } = new FilePath();

        public FilePath SavePlotPath { get; set; } = new FilePath();

        private StatsPreviewType _previewType = StatsPreviewType.Output;

        public virtual int SplitPercentage { get; set; } = 30;

        public abstract PredictionModelType PredictionModelType { get; set; }
        public abstract ModelScriptType ModelScriptType { get; set; }

        protected DataflowItemDataPredictiveModelBase()
        {
            // Every helper below reads Layout, so an empty one is created here; no field is
            // flagged yet, so IsDependentVariableSet starts out false.
            Layout = new RecordLayout();
        }
        public int DependentVariableIndex
        {
            // If several fields carry the flag, the last one wins.
            get => Layout.Fields.Cast<BaseField>().LastIndexOf(x => x.IsDependent);

            set
            {
                // All flags are cleared before one is set, so at most one field is dependent after
                // any assignment; a value outside 0..Count-1, such as -1, just leaves none
                // flagged.
                Layout.Fields.Cast<BaseField>().ForEach(x => x.IsDependent = false);

                if (value > -1 && value < Layout.Fields.Count)
                {
                    Layout.Fields[value].IsDependent = true;
                }
            }
        }

        public string DependentVariableName
        {
            get => DependentVariableIndex > -1 && DependentVariableIndex < Layout.Fields.Count
                ? Layout.Fields[DependentVariableIndex].Name
                : string.Empty;

            // Names are matched with exact string Equals; a name with no match gives an index that
            // the setter treats as clearing the dependent variable.
            set => DependentVariableIndex = Layout.Fields.Cast<BaseField>().IndexOf(x => x.Name.Equals(value));
        }

        public bool SaveModelCheckBox { get; set; }
        public bool SavePlotCheckBox { get; set; }
        public bool SortInput { get; set; }

        public StatsPreviewType previewType
        {
            get => _previewType;
            set
            {
                // The backing field is written before GetMetaBuilder(this) runs, so the builder is
                // chosen from the new preview type.
                _previewType = value;
                // set metabuilder based on preview type selection

                MetaBuilder = MetaBuilderBase.GetMetaBuilder(this);
            }
        }


        public IMetaObject? GetAdvancedDiagnosticsMeta()
        {
            // Returns null when the current builder does not implement IHasAdvancedDiagnostics.
            return (MetaBuilder as IHasAdvancedDiagnostics)?.GetMeta();
        }

        public bool IsChampionModel { get; set; }
        public int NoOfObservations { get; set; }

        public override MetaUsage GetPathUsage(ObjectPath path) => GetSingleInputMultiOutputPathUsage(path);

        protected void VerifyModelFilePath(string name, FlowDocumentVerifier verifier)
        {
            // The save path is only checked when saving is switched on, so an empty path passes
            // while the checkbox is off.
            if (SaveModelCheckBox)
            {
                ValidateFilePath(SaveModelPath, name, verifier);
            }
        }

        public bool IsDependentVariableSet() => DependentVariableIndex > -1;

        public IEnumerable<string> GetCategoricalVariables()
        {
            // A field counts as categorical when it is included, not dependent, and either flagged
            // categorical or not numeric; this reads Layout.Meta.Elements rather than
            // Layout.Fields.
            return Layout.Meta.Elements
                .Cast<RecordField>()
                .Where(x => x.IsDependent == false && x.IsIncluded && (x.IsCategorical || !IsNumericField(x)))
                .Select(x => x.Name);
        }

        public bool IsCategoricalVariableValid()
        {
            var isAny = false;

            // At least one included field must be neither categorical nor dependent.
            foreach (RecordField field in Layout.Fields)
            {
                if (field.IsIncluded && !field.IsCategorical && !field.IsDependent)
                {
                    isAny = true;
                    break;
                }
            }

            if (!isAny)
            {
                return false;
            }

            var selectedCategoricalCount = GetCategoricalVariables().Count();
            var totalFieldsCount = Layout.Fields.Count;
            // Two fields are kept back from the categorical count; with 5 fields, 3 categorical
            // passes and 4 fails.
            return selectedCategoricalCount <= totalFieldsCount - 2;
        }
    }
}
