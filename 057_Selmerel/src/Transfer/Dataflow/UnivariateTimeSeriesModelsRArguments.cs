/*
 * Collects the settings for the univariate time series forecasting R script and passes them as one
 * quoted command-line argument of 'name'= value pairs. CreateArguments copies values from a
 * DataflowItemDataUnivariateTimeSeriesModels and converts enums to the strings the script expects
 * through the Get... mappers; ToString then assembles the argument text. The output paths,
 * LongestSequenceIndex, NullTreatment and RDSModelTempFilePath are not set here and go out as the
 * caller left them. FilesToCheck lists the result files that RExecuterBase.ErrorHandler requires
 * to exist after a run with no recognized error.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace Selmerel.Transfer.Dataflow
{
    public class UnivariateTimeSeriesModelsRArguments : RArgumentsBase
    {
        /// <summary>
        /// Rebuilt on each read, so it follows the report flags as they are when ErrorHandler
        /// checks.
        /// </summary>
        public override string[] FilesToCheck => GetDependentFiles();

        /// <summary>
        /// EstimatesFilePath is always included; the others only when their report is requested.
        /// Example: with only PointForecast on, the result is ForecastFilePath then
        /// EstimatesFilePath. Blank paths are skipped by ErrorHandler.
        /// </summary>
        private string[] GetDependentFiles()
        {
            List<string> filesToCheck = new List<string>();
            if (FittedAndResidualValues)
            {
                filesToCheck.Add(ReportFitResFilePath);
            }
            if (AdvanceDiagnostics)
            {
                filesToCheck.Add(AdvanceDiagnosticsFilePath);
            }
            if (PointForecast)
            {
                filesToCheck.Add(ForecastFilePath);
            }
            if (ReportSummary)
            {
                filesToCheck.Add(SummaryFilePath);
            }
            filesToCheck.Add(EstimatesFilePath);
            return filesToCheck.ToArray();
        }

        /// <summary>
        /// Several names differ from the keys ToString writes; for example, _TimeFrequency goes out
        /// as TimeFrequency and starting_NModels as NModels.
        /// </summary>
        public int _TimeFrequency, Tindex, LongestSequenceIndex, OutofSamplePeriodCount, starting_NModels, starting_p;
        public int starting_P, starting_q, starting_Q, Yindex;
        public string arimaFittingMethod, BoxCoxTransform, EstimatesFilePath;
        public string ForecastFilePath, iC, RDSModelTempFilePath, ReportFitResFilePath;
        public string rootTest, seasTest, TslmRegressor, UnivariateModel, XRegList;
        public string AdvanceDiagnosticsFilePath, SummaryFilePath;
        public double ConfidenceLevelLower, ConfidenceLevelUpper;
        public bool EnableConfidenceInterval, FittedAndResidualValues;
        public bool PointForecast, ReportSummary;
        /// <summary>
        /// Written by its enum member name.
        /// </summary>
        public NullTreatment NullTreatment;

        public bool AdvanceDiagnostics, allowDrift, allowMean, arimaMean;
        /// <summary>
        /// These are kept as object and printed with their own ToString; a null value prints as
        /// nothing after the "= ".
        /// </summary>
        public object arimaAROrder, arimaD, arimaDegOfDiffOrder,
            arimaMAOrder, arimaP, arimaPeriod, arimaQ;
        public bool arimaSeasonality, onlyResponseAndTime;
        public bool seasonal, stationary, stepwise, trace;
        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            // The cast requires the univariate model type; any other model throws
            // InvalidCastException.
            DataflowItemDataUnivariateTimeSeriesModels ItemData = (DataflowItemDataUnivariateTimeSeriesModels)itemdata;
            UnivariateModel = GetUnivariateModelType(ItemData.UnivariateModelMethodType);
            // Only the NULL option maps to "NULL"; every other Box-Cox choice is sent as "auto".
            BoxCoxTransform = ItemData.BoxCoxTransformationType == BoxCoxTransformation.NULL ? "NULL" : "auto";
            TslmRegressor = GetTslmRegressor(ItemData.TSLMRegressorType);
            EnableConfidenceInterval = ItemData.EnableConfidenceLevel;
            OutofSamplePeriodCount = ItemData.OutofSamplePerioudCount;
            ConfidenceLevelLower = ItemData.ConfidenceLevelLower;
            ConfidenceLevelUpper = ItemData.ConfidenceLevelUpper;

            Yindex = ItemData.Yindex;
            Tindex = ItemData.Tindex;
            // Unlike the smoothing arguments, errors from GetTimeFrequency propagate here without
            // the item name added.
            _TimeFrequency = GetTimeFrequency(ItemData.TimeFrequencyType, ItemData.Name);
            onlyResponseAndTime = ItemData.OnlyResponseAndTime;
            FittedAndResidualValues = ItemData.FittedAndResidualValues;
            AdvanceDiagnostics = ItemData.AdvanceDiagnostics;
            PointForecast = ItemData.PointForecast;
            ReportSummary = ItemData.ReportSummary;

            arimaAROrder = ItemData.ArimaAROrder;
            arimaDegOfDiffOrder = ItemData.ArimaDegOfDiff;
            arimaMAOrder = ItemData.ArimaMAOrder;
            arimaFittingMethod = GetArimaFittingMethod(ItemData.ArimaFittingMethod);
            arimaSeasonality = ItemData.ArimaSeasonality;
            arimaMean = ItemData.ArimaMean;
            arimaP = ItemData.ArimaP;
            arimaD = ItemData.ArimaD;
            arimaQ = ItemData.ArimaQ;
            arimaPeriod = ItemData.ArimaPeriod;
            iC = GetICMethod(ItemData.IC);
            rootTest = GetRootTestMethod(ItemData.RootTest);
            seasTest = GetSeasTestMethod(ItemData.SeasTest);
            stationary = ItemData.Stationary;
            seasonal = ItemData.Seasonal;
            trace = ItemData.Trace;
            allowDrift = ItemData.AllowDrift;
            allowMean = ItemData.AllowMean;
            stepwise = ItemData.Stepwise;
            starting_p = ItemData.Starting_p;
            starting_q = ItemData.Starting_q;
            starting_P = ItemData.Starting_P;
            starting_Q = ItemData.Starting_Q;
            starting_NModels = ItemData.NModels;
            // Joins the regressor entries with bare commas, so 3 and 5 give "3,5"; the list sits
            // inside the same comma-separated argument as the pairs.
            XRegList = string.Join(",", ItemData.XRegList.Select(x => x.ToString()).ToArray());

            // Set before the base call, which runs last.
            RScriptResourceName = "UnivariateTSF.R";
            base.CreateArguments(itemdata);
        }

        public override string ToString()
        {
            // The whole list is one argument in double quotes after the script path, with no space
            // after each comma and a trailing comma before the closing quote. Example start:
            // 'Tindex'= 1,'Yindex'= 2,. Bools print as True or False, the two confidence levels
            // use the invariant culture, and paths and strings go in as their raw text.
            return $"{RScriptPath} \"" +
            $"'Tindex'= {Tindex}," +
            $"'Yindex'= {Yindex}," +
            $"'OnlyResponseAndTime'= {onlyResponseAndTime}," +
            $"'SourceFilePath'= {SourceFilePath}," +
            $"'ForecastFilePath'= {ForecastFilePath}," +
            $"'ReportFitResFilePath'= {ReportFitResFilePath}," +
            $"'SummaryFilePath'= {SummaryFilePath}," +
            $"'EstimatesFilePath'= {EstimatesFilePath}," +
            $"'AdvanceDiagnosticsFilePath'= {AdvanceDiagnosticsFilePath}," +
            $"'FittedAndResidualValues'= {FittedAndResidualValues}," +
            $"'AdvanceDiagnostics'= {AdvanceDiagnostics}," +
            $"'PointForecast'= {PointForecast}," +
            $"'ReportSummary'= {ReportSummary}," +
            $"'UnivariateModelType'= {UnivariateModel}," +
            $"'BoxCoxTransform'= {BoxCoxTransform}," +
            $"'TSLMRegressor'= {TslmRegressor}," +
            $"'TimeFrequency'= {_TimeFrequency}," +
            $"'EnableConfidenceInterval'= {EnableConfidenceInterval}," +
            $"'OutofSamplePeriodCount'= {OutofSamplePeriodCount}," +
            $"'ConfidenceLevelLower'= {ConfidenceLevelLower.ToString(CultureInfo.InvariantCulture)}," +
            $"'ConfidenceLevelUpper'= {ConfidenceLevelUpper.ToString(CultureInfo.InvariantCulture)}," +
            $"'arimaAROrder'= {arimaAROrder}," +
            $"'arimaDegOfDiffOrder'= {arimaDegOfDiffOrder}," +
            $"'arimaMAOrder'= {arimaMAOrder}," +
            $"'arimaFittingMethod'= {arimaFittingMethod}," +
            $"'arimaSeasonality'= {arimaSeasonality}," +
            $"'arimaMean'= {arimaMean}," +
            $"'arimaP'= {arimaP}," +
            $"'arimaD'= {arimaD}," +
            $"'arimaQ'= {arimaQ}," +
            $"'arimaPeriod'= {arimaPeriod}," +
            $"'iC'= {iC}," +
            $"'rootTest'= {rootTest}," +
            $"'seasTest'= {seasTest}," +
            $"'stationary'= {stationary}," +
            $"'seasonal'= {seasonal}," +
            $"'trace'= {trace}," +
            $"'allowDrift'= {allowDrift}," +
            $"'allowMean'= {allowMean}," +
            $"'stepwise'= {stepwise}," +
            $"'startingp'= {starting_p}," +
            $"'startingq'= {starting_q}," +
            $"'startingP'= {starting_P}," +
            $"'startingQ'= {starting_Q}," +
            $"'NModels'= {starting_NModels}," +
            $"'NullTreatment'= {NullTreatment}," +
            $"'LongestSequenceIndex'= {LongestSequenceIndex}," +
            $"'RDSModelTempFilePath'= {RDSModelTempFilePath}," +
            $"'XRegList'= {XRegList}," + "\"";
        }

        /// <summary>
        /// Maps the model enum to the script's labels; Tslm and any unlisted value both give
        /// "Linear", and AutoArima gives "Auto-ARIMA".
        /// </summary>
        public string GetUnivariateModelType(UnivariateModelType ModelType)
        {
            switch (ModelType)
            {
                case UnivariateModelType.Tslm:
                    return "Linear";
                case UnivariateModelType.Arima:
                    return "ARIMA";
                case UnivariateModelType.AutoArima:
                    return "Auto-ARIMA";
                default:
                    return "Linear";
            }
        }

        /// <summary>
        /// Unlisted values fall back to "TrendAndSeasonality", the same as the explicit case.
        /// </summary>
        public string GetTslmRegressor(TSLMRegressor Regressor)
        {
            switch (Regressor)
            {
                case TSLMRegressor.Trend:
                    return "Trend";
                case TSLMRegressor.Seasonality:
                    return "Seasonality";
                case TSLMRegressor.TrendAndSeasonality:
                    return "TrendAndSeasonality";
                default:
                    return "TrendAndSeasonality";
            }
        }

        /// <summary>
        /// CSSML is sent with a hyphen as "CSS-ML"; unlisted values fall back to "ML".
        /// </summary>
        public string GetArimaFittingMethod(FittingMethod fittingMethod)
        {
            switch (fittingMethod)
            {
                case FittingMethod.ML:
                    return "ML";
                case FittingMethod.CSS:
                    return "CSS";
                case FittingMethod.CSSML:
                    return "CSS-ML";
                default:
                    return "ML";
            }
        }

        /// <summary>
        /// Unlisted values fall back to "aic".
        /// </summary>
        public string GetICMethod(InfoCriterion IC)
        {
            switch (IC)
            {
                case InfoCriterion.aicc:
                    return "aicc";
                case InfoCriterion.aic:
                    return "aic";
                case InfoCriterion.bic:
                    return "bic";
                default:
                    return "aic";
            }
        }

        /// <summary>
        /// Unlisted values fall back to "adf".
        /// </summary>
        public string GetRootTestMethod(UnitRootTest RT)
        {
            switch (RT)
            {
                case UnitRootTest.kpss:
                    return "kpss";
                case UnitRootTest.adf:
                    return "adf";
                case UnitRootTest.pp:
                    return "pp";
                default:
                    return "adf";
            }
        }

        /// <summary>
        /// Unlisted values fall back to "seas".
        /// </summary>
        public string GetSeasTestMethod(SeasonalTest ST)
        {
            switch (ST)
            {
                case SeasonalTest.seas:
                    return "seas";
                case SeasonalTest.ocsb:
                    return "ocsb";
                case SeasonalTest.hegy:
                    return "hegy";
                case SeasonalTest.ch:
                    return "ch";
                default:
                    return "seas";
            }
        }
    }
}
