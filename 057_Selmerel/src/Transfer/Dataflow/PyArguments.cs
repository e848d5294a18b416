/*
 * Turns analytics step settings into arguments for Python scripts. The AutoML and decision-tree
 * argument classes copy fields from their step models in CreateArguments, fill empty options with
 * fixed values, name the script resource and then hand off to the base. ToString joins the
 * settings into a command line, passing text values through QuoteArgument. The decision-tree class
 * can also write the same settings to ArgsFilePath as Name = value lines. AutoMLPyExecuter maps
 * known Python error texts to localized step errors and passes any other text to the base handler.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public class AutoMLPyArguments : PyArgumentsBase
    {
        public string FeatureImportanceFile;
        public string SummaryFilePath;
        public decimal SplitPercentage;
        public string AlgorithmType;
        public string ModelRankingMetric;
        public string DependentVariable;
        public string AdvancedDiagnosticsFilePath;
        public string CrossValidationFilePath;
        public string MissingValue;
        public string CategoricalType;
        public string RemoveOutlier;
        public string TimeSeriesCheckBox;
        public string ROCCurvePNGFile;
        public string PositiveLabel;
        public string NullValuesCheck;
        public bool SaveModel;
        public string SaveModelFilePath;
        public decimal MaximumModels;

        /// <summary>
        /// Only SummaryFilePath is listed; the other output file fields are left out.
        /// </summary>
        public override string[] FilesToCheck => new[] { SummaryFilePath };

        /// <summary>
        /// The step model must be a DataflowItemDataAutoML, or the cast throws
        /// InvalidCastException. Enum settings are sent by name via ToString.
        /// </summary>
        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            var itemData = (DataflowItemDataAutoML)itemdata;

            DependentVariable = itemData.GetDependentVariable();
            TimeSeriesCheckBox = itemData.timeSeriesOutlier.ToString();
            AlgorithmType = itemData.algorithmType.ToString();
            SplitPercentage = itemData.SplitPercentage;
            // The ranking metric follows the algorithm: Regression sends the regression metric,
            // and any other type sends the classification metric. The comparison is between enum
            // names as text.
            if (AlgorithmType == Convert.ToString(AutoMLAlgorithmType.Regression))
                ModelRankingMetric = itemData.modelRankingRegressionMetric.ToString();
            else
                ModelRankingMetric = itemData.modelClassificationMetric.ToString();

            MaximumModels = itemData.maximumModels;
            MissingValue = itemData.missingValue.ToString();
            CategoricalType = itemData.categoricalValue.ToString();
            RemoveOutlier = itemData.removeOutlier.ToString();
            PositiveLabel = itemData.PositiveLabel;
            NullValuesCheck = itemData.treatMentOfNullValues.ToString();
            // SaveModel goes out as a bare True or False, while an empty save path becomes "." and
            // an empty PositiveLabel becomes "0".
            SaveModel = itemData.SaveModelCheckBox;
            SaveModelFilePath = itemData.SaveModelPath.Path;
            if (string.IsNullOrEmpty(PositiveLabel))
            {
                PositiveLabel = "0";
            }
            if (string.IsNullOrEmpty(SaveModelFilePath))
            {
                SaveModelFilePath = ".";
            }

            PyScriptResourceName = "AutoML.py";
            base.CreateArguments(itemData);
        }

        /// <summary>
        /// Builds the command line: script path first, then one -Name value pair per setting. Text
        /// values go through QuoteArgument; decimals and the SaveModel flag are printed as they
        /// format (True or False), unquoted. A null text field prints as nothing after its flag,
        /// and the result ends with a trailing space.
        /// </summary>
        public override string ToString()
        {
            return $"{QuoteArgument(PyScriptPath)} " +
                $"-SourceFilePath {QuoteArgument(SourceFilePath)} " +
                $"-TimeSeriesCheckBox {QuoteArgument(TimeSeriesCheckBox)} " +
                $"-AlgorithmType {QuoteArgument(AlgorithmType)} " +
                $"-DependentVariable {QuoteArgument(DependentVariable)} " +
                $"-SplitPercentage {SplitPercentage} " +
                $"-ModelRankingMetric {QuoteArgument(ModelRankingMetric)} " +
                $"-MaximumModels {MaximumModels} " +
                $"-PositiveLabel {QuoteArgument(PositiveLabel)} " +
                $"-MissingValue {QuoteArgument(MissingValue)} " +
                $"-CategoricalType {QuoteArgument(CategoricalType)} " +
                $"-RemoveOutlier {QuoteArgument(RemoveOutlier)} " +
                $"-AdvancedDiagnosticsFilePath {QuoteArgument(AdvancedDiagnosticsFilePath)} " +
                $"-CrossValidationFilePath {QuoteArgument(CrossValidationFilePath)} " +
                $"-FeatureImportanceFile {QuoteArgument(FeatureImportanceFile)} " +
                $"-ROCCurvePNGFile {QuoteArgument(ROCCurvePNGFile)} " +
                $"-SummaryFilePath {QuoteArgument(SummaryFilePath)} " +
                $"-NullValuesCheck {QuoteArgument(NullValuesCheck)} " +
                $"-SaveModel {SaveModel} " + 
                $"-SaveModelFilePath {QuoteArgument(SaveModelFilePath)} ";
        }

        /// <summary>
        /// Quotes one argument by the standard Windows argv parsing rules. Null or empty text, and
        /// text with no space, tab, newline, vertical tab or double quote, is returned as is.
        /// Backslashes are counted: before a quote they are doubled and one more is added to escape
        /// the quote; before other characters they are kept as they are; at the end they are
        /// doubled so they do not escape the closing quote.
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (string.IsNullOrEmpty(arg) || arg.IndexOfAny(" \t\n\v\"".ToCharArray()) < 0)
                return arg;
            var sb = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Example: say "hi" becomes "say \"hi\""; C:\My Dir\ becomes "C:\My Dir\\"; and
                // a\"b, with a backslash before a quote, becomes "a\\\"b".
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }

    public class AutoMLPyExecuter : PyExecuterBase
    {
        public AutoMLPyExecuter(DataflowItemDataAutoML AnalyticsModel) : base(AnalyticsModel)
        {
        }
        /// <summary>
        /// Reads the executer's model as the AutoML step; the cast fails if the base holds another
        /// model type.
        /// </summary>
        private DataflowItemDataAutoML AutoMLModel => (DataflowItemDataAutoML)AnalyticsModel;

        /// <summary>
        /// Searches the Python error text for three known fragments in order and throws a localized
        /// CPException naming the step, keeping the raw text as an inner PyScriptException; the
        /// first match wins. Matching is a case-sensitive substring search, so reworded script
        /// messages fall through to the base handler.
        /// </summary>
        public override void ErrorHandler(string errorStr, PyArgumentsBase args)
        {
            if (errorStr.Contains("Regression pipeline can only handle numeric target data"))
            {
                throw new CPException(
                    string.Format(
                        Selmerel.Localization.Localizable.Messages.AutoMLDependentVariableRegressionError.Text,
                        AutoMLModel.Name), new PyScriptException(errorStr));
            }
            // The class-count and split-size errors reuse the decision-tree messages.
            if (errorStr.Contains("The minimum number of groups for any class cannot be less than 2"))
            {
                throw new CPException(
                    string.Format(
                        Selmerel.Localization.Localizable.Messages.DecisonTreeLabelTypeError.Text,
                        AutoMLModel.Name), new PyScriptException(errorStr));
            }
            if (errorStr.Contains("should be either positive and smaller than the number of samples"))
            {
                throw new CPException(
                    string.Format(
                        Selmerel.Localization.Localizable.Messages.DecisonTreeSplitPercentage.Text,
                        AutoMLModel.Name), new PyScriptException(errorStr));
            }
            base.ErrorHandler(errorStr, args);
        }
    }

    /// <summary>
    /// Decision-tree settings passed to DecisionTreeClassifier.py both as a command line and as an
    /// arguments file.
    /// </summary>
    public class DecisionTreePyArguments : PyArgumentsBase
    {
        public string AlgorithmType;
        public decimal AlphaParameter;
        public string CategoricalType;
        public string CategoryVariablesList;
        public bool CenterBeforeScalingCheckBox;
        public string ClassificationReportFilePath;
        public string ConfusionMatrixFilePath;
        public string Criterion;
        public string DependentVariable;
        public string DestinationFilePath;
        public bool ExportTreeCheckBox;
        public string ExportTreePath;
        /// <summary>
        /// HasCategorical and HasOrdinal are 0 or 1 flags, set together with their lists in
        /// CreateArguments.
        /// </summary>
        public int HasCategorical;
        public int HasOrdinal;
        public string ImageFilePath;
        public int IsClassString;
        public decimal MaxDepth;
        public decimal MaxFeatures;

        public string maxFeatureType;
        public decimal MaxLeafNodes;
        public decimal MinImpurityDecrease;
        public decimal MinSamplesSplit;
        public string MissingValue;
        public bool NormalizeCheckBox;
        public int NormalizeRowColumn;
        public string NormalizeTechnique;
        public string OrdinalList;
        public string OrdinalPyScript;
        public string OrdinalRankList;
        public string PredictionComparisnFilePath;
        public bool SaveModel;
        public string SaveModelFilePath;
        public string SaveModelPath;
        public bool ScaleToUnitCheckBox;
        public int SplitPercentage;
        public string SplitterStrategy;
        public string SummaryFilePath;
        public string TestTrainAnalysisFilePath;

        public override string[] FilesToCheck => new[] { ImageFilePath };

        /// <summary>
        /// The model must be a DataflowItemDataDecisionTree. Empty ordinal or categorical lists are
        /// sent as "." with their flag at 0, and an empty save path is sent as "."; numeric options
        /// are copied, and enum options are sent by name.
        /// </summary>
        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)

        {
            var itemData = (DataflowItemDataDecisionTree) itemdata;
            IsClassString = itemData.IsClassString();
            // Example: ColumnList [Size, Grade] gives OrdinalList "Size,Grade", and
            // SetOrderingOrdinals then builds one rank list per column.
            OrdinalList = string.Join(',', itemData.ColumnList);
            CategoryVariablesList = string.Join(',', itemData.GetCategoricalVariables());
            DependentVariable = itemData.DependentVariableName;
            // HasOrdinal becomes 1, and rank lists are built, only when at least one ordinal
            // column is named.
            if (string.IsNullOrEmpty(OrdinalList))
            {
                OrdinalList = ".";
                OrdinalRankList = ".";
                HasOrdinal = 0;
            }
            else
            {
                HasOrdinal = 1;
                SetOrderingOrdinals(itemData);
            }
            if (string.IsNullOrEmpty(CategoryVariablesList))
            {
                CategoryVariablesList = ".";
                HasCategorical = 0;
            }
            else HasCategorical = 1;
            SaveModel = itemData.SaveModelCheckBox;
            SaveModelFilePath = itemData.SaveModelPath.Path;
            if (string.IsNullOrEmpty(SaveModelFilePath))
            {
                SaveModelFilePath = ".";
            }

            // "None" is sent as 0 for both MaxDepth and MaxLeafNodes; any other text must parse as
            // a whole number, or Convert.ToInt64 throws FormatException (OverflowException beyond
            // the Int64 range).
            if (itemData.MaxDepth == "None")
                MaxDepth = 0;
            else
                MaxDepth = Convert.ToInt64(itemData.MaxDepth);
            MinSamplesSplit = itemData.MinSamplesSplit;
            MaxFeatures = itemData.MaxFeatures;
            if (itemData.MaxLeafNodes == "None")
                MaxLeafNodes = 0;
            else
                MaxLeafNodes = Convert.ToInt64(itemData.MaxLeafNodes);
            MinImpurityDecrease = itemData.MinImpurityDecrease;
            AlphaParameter = itemData.AlphaParameter;
            ExportTreePath = itemData.ExportTreePath.Path;
            ExportTreeCheckBox = itemData.ExportTreeCheckBox;
            NormalizeCheckBox = itemData.NormalizeCheckBox;
            CenterBeforeScalingCheckBox = itemData.CenterBeforeScalingCheckBox;
            ScaleToUnitCheckBox = itemData.ScaleToUnitCheckBox;
            AlgorithmType = itemData.AlgorithmType.ToString();
            SplitPercentage = itemData.SplitPercentage;
            NormalizeRowColumn = itemData.NormalizeRowColumn;
            NormalizeTechnique = itemData.NormalizeTechnique.ToString();
            MissingValue = itemData.MissingValue.ToString();
            CategoricalType = itemData.CategoricalValue.ToString();
            SplitterStrategy = itemData.SplitterStrategy.ToString();
            Criterion = itemData.Criterion.ToString();
            maxFeatureType = itemData.MaxFeatureType.ToString();

            PyScriptResourceName = "DecisionTreeClassifier.py";

            
            base.CreateArguments(itemData);
        }
        /// <summary>
        /// Builds OrdinalRankList: one comma-separated list per ordinal column, with lists
        /// separated by semicolons and each column's values ordered by rank. For each lookup list,
        /// ranks 1 to list.Count are looked up by matching OurValue, and the IncomingValue of the
        /// first match is appended; a rank with no match is skipped. Lookup lists beyond
        /// ColumnList.Count are ignored.
        /// </summary>
        public void SetOrderingOrdinals(DataflowItemDataDecisionTree itemData)
        {
                OrdinalRankList = "";
                var colCount = 0;
                foreach (LookupList list in itemData.ListOfLookup)
                {
                    // Example: a list with Low→1, High→3, Mid→2 gives "Low,Mid,High"; with a
                    // second list No→1, Yes→2 the result is "Low,Mid,High;No,Yes".
                    var outCols = 1;
                    if (colCount >= itemData.ColumnList.Count)
                        break;
                    string tmp = "";
                    // Every rank from 1 to the list's entry count is tried as text, so a rank
                    // stored as "01", or one above the count, is never matched.
                    while (outCols <= list.Count)
                    {
                        foreach (Lookup elem in list)
                        {
                            if (elem.OurValue == outCols.ToString())
                            {
                                tmp += elem.IncomingValue + ",";
                                break;
                            }
                        }
                        outCols++;

                    }
                    // Each processed list must contribute at least one value, and at least one
                    // list must be processed; otherwise Substring gets a length of -1 and throws
                    // ArgumentOutOfRangeException.
                    tmp = tmp.Substring(0, tmp.Length - 1);
                    OrdinalRankList += tmp + ";";
                    colCount += 1;
                }
                OrdinalRankList = OrdinalRankList.Substring(0, OrdinalRankList.Length - 1);
        }
        /// <summary>
        /// Writes the same settings to ArgsFilePath, after deleting any earlier file, as one Name =
        /// value line each. Text and boolean values are wrapped in double quotes (booleans as True
        /// or False), and numbers are written bare. Values are inserted as they are, without
        /// QuoteArgument.
        /// </summary>
        public override void CreateArgumentsFile()
        {
            base.CreateArgumentsFile();
            FilePath.DeleteFileIfExists(ArgsFilePath);
            using (var sw = File.CreateText(ArgsFilePath))
            {
                // WriteLine adds one more line break after the final \n, so the file ends with an
                // empty line.
                sw.WriteLine(
                    $"SourceFilePath = \"{SourceFilePath}\"\n" +
                    $"DestinationFilePath = \"{DestinationFilePath}\"\n" +
                    $"HasCategorical = {HasCategorical}\n" +
                    $"CategoryVariablesList = \"{CategoryVariablesList}\"\n" +
                    $"SaveModel = \"{SaveModel}\"\n" +
                    $"SaveModelFilePath = \"{SaveModelFilePath}\"\n" +
                    $"ExportTreeCheckBox = \"{ExportTreeCheckBox}\"\n" +
                    $"ExportTreePath = \"{ExportTreePath}\"\n" +
                    $"NormalizeCheckBox = \"{NormalizeCheckBox}\"\n" +
                    $"CenterBeforeScalingCheckBox = \"{CenterBeforeScalingCheckBox}\"\n" +
                    $"ScaleToUnitCheckBox = \"{ScaleToUnitCheckBox}\"\n" +
                    $"MaxDepth = {MaxDepth}\n" +
                    $"MinSamplesSplit = {MinSamplesSplit}\n" +
                    $"MaxFeatures = {MaxFeatures}\n" +
                    $"MaxLeafNodes = {MaxLeafNodes}\n" +
                    $"MinImpurityDecrease = {MinImpurityDecrease}\n" +
                    $"AlphaParameter = {AlphaParameter}\n" +
                    $"AlgorithmType = \"{AlgorithmType}\"\n" +
                    $"DependentVariable = \"{DependentVariable}\"\n" +
                    $"SplitPercentage = {SplitPercentage}\n" +
                    $"NormalizeRowColumn = {NormalizeRowColumn}\n" +
                    $"NormalizeTechnique = \"{NormalizeTechnique}\"\n" +
                    $"MissingValue = \"{MissingValue}\"\n" +
                    $"SplitterStrategy = \"{SplitterStrategy}\"\n" +
                    $"Criterion = \"{Criterion}\"\n" +
                    $"CategoricalType = \"{CategoricalType}\"\n" +
                    $"maxFeatureType = \"{maxFeatureType}\"\n" +
                    $"OrdinalList = \"{OrdinalList}\"\n" +
                    $"HasOrdinal = {HasOrdinal}\n" +
                    $"OrdinalRankList = \"{OrdinalRankList}\"\n" +
                    $"IsClassString = {IsClassString}\n" +
                    $"ConfusionMatrixFilePath = \"{ConfusionMatrixFilePath}\"\n" +
                    $"ClassificationReportFilePath = \"{ClassificationReportFilePath}\"\n" +
                    $"PredictionComparisnFilePath = \"{PredictionComparisnFilePath}\"\n" +
                    $"TestTrainAnalysisFilePath = \"{TestTrainAnalysisFilePath}\"\n" +
                    $"SummaryFilePath = \"{SummaryFilePath}\"\n");
            }
        }

        /// <summary>
        /// Command-line form of the settings, with text values quoted by QuoteArgument and numbers
        /// and flags printed bare; unlike the AutoML form, the result has no trailing space.
        /// </summary>
        public override string ToString()
        {
            return $"{QuoteArgument(PyScriptPath)} " +
                $"-SourceFilePath {QuoteArgument(SourceFilePath)} " +
                $"-DestinationFilePath {QuoteArgument(DestinationFilePath)} " +
                $"-HasCategorical {HasCategorical} " +
                $"-CategoryVariablesList {QuoteArgument(CategoryVariablesList)} " +
                $"-SaveModel {SaveModel} " +
                $"-SaveModelFilePath {QuoteArgument(SaveModelFilePath)} " +
                $"-ExportTreeCheckBox {ExportTreeCheckBox} " +
                $"-ExportTreePath {QuoteArgument(ImageFilePath)} " +
                $"-NormalizeCheckBox {NormalizeCheckBox} " +
                $"-CenterBeforeScalingCheckBox {CenterBeforeScalingCheckBox} " +
                $"-ScaleToUnitCheckBox {ScaleToUnitCheckBox} " +
                $"-MaxDepth {MaxDepth} " +
                $"-MinSamplesSplit {MinSamplesSplit} " +
                $"-MaxFeatures {MaxFeatures} " +
                $"-MaxLeafNodes {MaxLeafNodes} " +
                $"-MinImpurityDecrease {MinImpurityDecrease} " +
                $"-AlphaParameter {AlphaParameter} " +
                $"-AlgorithmType {QuoteArgument(AlgorithmType)} " +
                $"-DependentVariable {QuoteArgument(DependentVariable)} " +
                $"-SplitPercentage {SplitPercentage} " +
                $"-NormalizeRowColumn {NormalizeRowColumn} " +
                $"-NormalizeTechnique {QuoteArgument(NormalizeTechnique)} " +
                $"-MissingValue {QuoteArgument(MissingValue)} " +
                $"-SplitterStrategy {QuoteArgument(SplitterStrategy)} " +
                $"-Criterion {QuoteArgument(Criterion)} " +
                $"-CategoricalType {QuoteArgument(CategoricalType)} " +
                $"-maxFeatureType {QuoteArgument(maxFeatureType)} " +
                $"-OrdinalList {QuoteArgument(OrdinalList)} " +
                $"-HasOrdinal {HasOrdinal} " +
                $"-OrdinalRankList {QuoteArgument(OrdinalRankList)} " +
                $"-IsClassString {IsClassString} " +
                $"-ConfusionMatrixFilePath {QuoteArgument(ConfusionMatrixFilePath)} " +
                $"-ClassificationReportFilePath {QuoteArgument(ClassificationReportFilePath)} " +
                $"-PredictionComparisnFilePath {QuoteArgument(PredictionComparisnFilePath)} " +
                $"-TestTrainAnalysisFilePath {QuoteArgument(TestTrainAnalysisFilePath)} " +
                $"-SummaryFilePath {QuoteArgument(SummaryFilePath)}";
        }

        /// <summary>
        /// Uses the same quoting rules as AutoMLPyArguments.QuoteArgument: text is left unchanged
        /// unless it has whitespace or a quote; otherwise it is wrapped in quotes, with backslashes
        /// doubled before a quote or the end.
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (string.IsNullOrEmpty(arg) || arg.IndexOfAny(" \t\n\v\"".ToCharArray()) < 0)
                return arg;
            var sb = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
