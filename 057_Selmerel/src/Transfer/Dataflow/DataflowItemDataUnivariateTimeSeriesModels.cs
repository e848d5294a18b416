/*
 * Configures a univariate time-series modelling step. Public fields hold the model type, ARIMA
 * orders, tests, confidence levels and report choices, and CreateProcessor hands the object to
 * UnivariateTimeSeriesModelsTransformationProcessor. Output metadata comes from Layout in two
 * passes: AddOutput picks either a summary (two fields or fewer) or a Model_Path element, and
 * AddDiagnostics then adds the optional report objects. GetModifiedLayout copies the incoming
 * columns and records where the response, time and regressor fields sit in Yindex, Tindex and
 * XRegList. Verify checks those field roles, and BuildComparer turns SortKeys into a KeyComparer
 * over the outbound metadata.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("Univariate Time Series Models")]
    public class DataflowItemDataUnivariateTimeSeriesModels : DataflowItemDataAnalytics, ISupportsScope, INeedsTimeSeriesVariable
    {
        /// <summary>
        /// Sort keys name inbound fields. ActionModified drops any key whose field no longer
        /// resolves against InboundMeta, and BuildComparer reads the keys that remain.
        /// </summary>
        public SortKeyList SortKeys { get; } = new SortKeyList();
        public bool HasTimeVariable { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataflowItemDataUnivariateTimeSeriesModels"/> class.
        /// </summary>
        public DataflowItemDataUnivariateTimeSeriesModels()
        {
            // Starts with an empty RecordLayout, so the metadata builders and Verify can read
            // Layout right away.
            Layout = new RecordLayout();
        }

        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.IsResponseVariable,
            FieldPropertyTypes.IsTimeVariable,
            FieldPropertyTypes.TimeSeriesXReg,
            FieldPropertyTypes.Calculation
        };

        public override IMetaObject InboundMeta
        {
            get
            {
                // Each of the three metadata properties is built on first read and then returned
                // from its cache field while that field stays non-null. Building outbound or
                // display metadata also rewrites FieldCount and may change ReportSummary or
                // PointForecast.
                if (_InboundMeta == null)
                {
                    _InboundMeta = new MetaObject(Name);
                    AddInboundObjects(_InboundMeta);
                }
                return _InboundMeta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (_DisplayMeta == null)
                    BuildDisplayMeta();
                return _DisplayMeta;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_OutboundMeta == null)
                {
                    _OutboundMeta = new MetaObject(Name);
                    AddOutbound(_OutboundMeta);
                }
                return _OutboundMeta;
            }
        }

        public override bool SupportsTreeLayout => false;

        public bool IsCaseSensitive { get; set; }
        public bool IsNullHighest { get; set; }
        public override bool IsBlocking => true;

        /*---Univariate Time Series Models Reporting ---------------*/
        public bool AdvanceDiagnostics;
        public bool AllowDrift;
        public bool AllowMean;
        /// <summary>
        /// The ARIMA order settings start as a boxed int 0. Because they are typed object, readers
        /// have to unbox or convert them to get a number.
        /// </summary>
        public object ArimaAROrder = 0;
        public object ArimaD = 0;
        public object ArimaDegOfDiff = 0;
        public object ArimaMAOrder = 0;
        public object ArimaP = 0;
        public object ArimaPeriod = 0;
        public object ArimaQ = 0;
        public FittingMethod ArimaFittingMethod;
        public bool ArimaMean;
        public bool ArimaSeasonality;
        public BoxCoxTransformation BoxCoxTransformationType;

        public bool EnableConfidenceLevel;
        /// <summary>
        /// Overwritten with Layout.Fields.Count each time AddOutbound runs. AddOutput and
        /// AddDiagnostics both branch on it, with 2 as the cut-off.
        /// </summary>
        public int FieldCount;
        public bool FittedAndResidualValues;
        public InfoCriterion IC = InfoCriterion.aic;
        public int NModels;
        public NullTreatment NullTreatType;
        public bool OnlyResponseAndTime;
        public int OutofSamplePerioudCount = 10;
        public bool PointForecast;
        public bool ReportSummary;
        public UnitRootTest RootTest = UnitRootTest.adf;
        public bool Seasonal;
        public SeasonalTest SeasTest;
        public int Starting_p;
        public int Starting_P;
        public int Starting_q;
        public int Starting_Q;
        public bool Stationary;
        public bool Stepwise;
        public bool Trace;
        public double ConfidenceLevelLower = 85.0;
        public double ConfidenceLevelUpper = 95.0;
        public TSLMRegressor TSLMRegressorType;
        public UnivariateModelType UnivariateModelMethodType;
        /*-----------------------------------------*/

        private void AddInboundObjects(MetaObject meta)
        {
            MetaObject metaInput = MetaObjectBuilder.Build(Layout.Meta);
            var inputMeta = new MetaObject(metaInput, "Input");

            meta.Referenced.Add(inputMeta);
        }

        /// <summary>
        /// Collects the optional report objects under one Diagnostics object. That object is added
        /// even when every flag is off and it stays empty.
        /// </summary>
        private void AddDiagnostics(MetaObject meta)
        {
            MetaObject outputMetaObject = new MetaObject("Diagnostics");

            if (ReportSummary)
            {
                // A summary is only added here for more than two fields. With two or fewer,
                // AddOutput has already put the summary under Output, so it is not emitted twice.
                if (FieldCount > 2)
                {
                    MetaObject summaryObject = new MetaObject("Summary");

                    // Tslm gets the regression-style summary columns. Any other model type gets
                    // the six variance, likelihood, information-criterion and observation-count
                    // columns.
                    if (UnivariateModelMethodType == UnivariateModelType.Tslm)
                    {
                        summaryObject.AddElement("Number_Of_Coefficients", DataType.Integer);
                        summaryObject.AddElement("R-Squared", DataType.Real);
                        summaryObject.AddElement("Adj_R_Squared", DataType.Real);
                        summaryObject.AddElement("Residual_Standard_Error", DataType.Real);
                        summaryObject.AddElement("F-Statistic", DataType.Real);
                        summaryObject.AddElement("P-Value", DataType.String);
                        summaryObject.AddElement("Den_df", DataType.Real);
                        summaryObject.AddElement("Loglikelihood", DataType.Real);
                        summaryObject.AddElement("AIC", DataType.Real);
                        summaryObject.AddElement("BIC", DataType.Real);
                        summaryObject.AddElement("Deviance", DataType.Real);
                        summaryObject.AddElement("Num_df", DataType.Integer);
                        summaryObject.AddElement("Nobs", DataType.Integer);
                    }
                    else
                    {
                        summaryObject.AddElement("Variance", DataType.Real);
                        summaryObject.AddElement("Sigma", DataType.Real);
                        summaryObject.AddElement("Loglikelihood", DataType.Real);
                        summaryObject.AddElement("AIC", DataType.Real);
                        summaryObject.AddElement("BIC", DataType.Real);
                        summaryObject.AddElement("Nobs", DataType.Integer);

                    }

                    MetaObject modelEstimatesObject = new MetaObject("Model_Estimates");

                    modelEstimatesObject.AddElement("Estimators", DataType.String);
                    modelEstimatesObject.AddElement("Estimates", DataType.Real);
                    modelEstimatesObject.AddElement("Std_Error", DataType.Real);

                    // Only Tslm estimates carry a t statistic and a p-value, and P-Value is
                    // declared as String, as it is in the summary.
                    if (UnivariateModelMethodType == UnivariateModelType.Tslm)
                    {
                        modelEstimatesObject.AddElement("T_Statistic", DataType.Real);
                        modelEstimatesObject.AddElement("P-Value", DataType.String);
                    }

                    summaryObject.Children.Add(modelEstimatesObject);
                    outputMetaObject.Referenced.Add(summaryObject);
                }
            }

            if (PointForecast)
            {
                MetaObject pointForecast = new MetaObject("Point_Forecast");
                pointForecast.AddElement("Time", DataType.String);
                pointForecast.AddElement("Point_Forecast", DataType.Real);

                // With EnableConfidenceLevel, the forecast carries four bound columns: a low and a
                // high value for each of the lower and upper bounds.
                if (EnableConfidenceLevel)
                {
                    pointForecast.AddElement("Lower_Bound_Lo", DataType.Real);
                    pointForecast.AddElement("Lower_Bound_Hi", DataType.Real);
                    pointForecast.AddElement("Upper_Bound_Lo", DataType.Real);
                    pointForecast.AddElement("Upper_Bound_Hi", DataType.Real);
                }

                outputMetaObject.Children.Add(pointForecast);
            }

            if (AdvanceDiagnostics)
            {
                MetaObject adv_diagnostics = new MetaObject("Advance_Diagnostics");

                adv_diagnostics.AddElement("ME", DataType.Real);
                adv_diagnostics.AddElement("RMSE", DataType.Real);
                adv_diagnostics.AddElement("MAE", DataType.Real);
                adv_diagnostics.AddElement("MPE", DataType.Real);
                adv_diagnostics.AddElement("MAPE", DataType.Real);
                adv_diagnostics.AddElement("MASE", DataType.Real);
                adv_diagnostics.AddElement("ACF1", DataType.Real);

                outputMetaObject.Children.Add(adv_diagnostics);
            }

            if (FittedAndResidualValues)
            {
                MetaObject fitted_residual_object = new MetaObject("Fitted_and_Residuals");
                fitted_residual_object.AddElement("Time", DataType.String);
                fitted_residual_object.AddElement("Fitted", DataType.Real);
                fitted_residual_object.AddElement("Residuals", DataType.Real);

                outputMetaObject.Children.Add(fitted_residual_object);
            }
            meta.Referenced.Add(outputMetaObject);
        }

        /// <summary>
        /// Chooses the shape of Output from FieldCount. With two fields or fewer, for example a
        /// time column and a response column, Output holds the Summary and Model_Estimates objects
        /// and ReportSummary is forced on. With three or more fields, Output gets a single
        /// Model_Path element and PointForecast is forced off, so AddDiagnostics then omits
        /// Point_Forecast.
        /// </summary>
        private void AddOutput(MetaObject meta)
        {
            MetaObject outputMetaObject = new MetaObject("Output");

            if (FieldCount <= 2)
            {
                MetaObject summaryObject = new MetaObject("Summary");

                if (UnivariateModelMethodType == UnivariateModelType.Tslm)
                {
                    summaryObject.AddElement("Number_Of_Coefficients", DataType.Integer);
                    summaryObject.AddElement("R-Squared", DataType.Real);
                    summaryObject.AddElement("Adj_R_Squared", DataType.Real);
                    summaryObject.AddElement("Residual_Standard_Error", DataType.Real);
                    summaryObject.AddElement("F-Statistic", DataType.Real);
                    summaryObject.AddElement("P-Value", DataType.String);
                    summaryObject.AddElement("Den_df", DataType.Real);
                    summaryObject.AddElement("Loglikelihood", DataType.Real);
                    summaryObject.AddElement("AIC", DataType.Real);
                    summaryObject.AddElement("BIC", DataType.Real);
                    summaryObject.AddElement("Deviance", DataType.Real);
                    summaryObject.AddElement("Num_df", DataType.Integer);
                    summaryObject.AddElement("Nobs", DataType.Integer);
                }
                else
                {
                    summaryObject.AddElement("Variance", DataType.Real);
                    summaryObject.AddElement("Sigma", DataType.Real);
                    summaryObject.AddElement("Loglikelihood", DataType.Real);
                    summaryObject.AddElement("AIC", DataType.Real);
                    summaryObject.AddElement("BIC", DataType.Real);
                    summaryObject.AddElement("Nobs", DataType.Integer);

                }

                MetaObject modelEstimatesObject = new MetaObject("Model_Estimates");

                modelEstimatesObject.AddElement("Estimators", DataType.String);
                modelEstimatesObject.AddElement("Estimates", DataType.Real);
                modelEstimatesObject.AddElement("Std_Error", DataType.Real);

                if (UnivariateModelMethodType == UnivariateModelType.Tslm)
                {
                    modelEstimatesObject.AddElement("T_Statistic", DataType.Real);
                    modelEstimatesObject.AddElement("P-Value", DataType.String);
                }
                
                summaryObject.Children.Add(modelEstimatesObject);
                outputMetaObject.Referenced.Add(summaryObject);
                ReportSummary = true;
            }
            else
            {
                outputMetaObject.AddElement("Model_Path", DataType.String);
                // These flag changes stay on the object after the metadata is built, so any later
                // reader of ReportSummary or PointForecast sees the forced value.
                PointForecast = false;
            }

            meta.Referenced.Add(outputMetaObject);
        }

        private void AddOutbound(MetaObject meta)
        {
            // FieldCount must be refreshed before AddOutput runs. AddOutput must also run before
            // AddDiagnostics, because the diagnostics pass reads the flags that AddOutput may have
            // changed.
            FieldCount = Layout.Fields.Count;
            AddOutput(meta);
            AddDiagnostics(meta);
        }

        private void BuildDisplayMeta()
        {
            var dm = new MetaObject(Name);
            AddInboundObjects(dm);
            AddOutbound(dm);
            _DisplayMeta = dm;
        }

        /// <summary>
        /// Copies each incoming field's name and type into a new DelimitedLayout and records column
        /// positions. i, tcount and xcount advance together, so each equals the field's zero-based
        /// position. For fields Date (time), Sales (response) and Promo (regressor), Tindex is 0,
        /// Yindex is 1 and XRegList is [2]. If several fields share a role, Yindex and Tindex keep
        /// the last one; with no such field, they keep their earlier values.
        /// </summary>
        public override DelimitedLayout GetModifiedLayout(BaseLayout layout)
        {
            var newLayout = new DelimitedLayout();
            XRegList.Clear();
            int i = 0;
            int tcount = 0;
            int xcount = 0;
            foreach (RecordField field in layout.Meta.Elements)
            {
                newLayout.AddField(field.Name, field.DataType, null);
                if (field.IsResponseVariable)
                {
                    Yindex = i;
                }

                if (field.IsTimeVariable)
                {
                    Tindex = tcount;
                }
                if (field.TimeSeriesXReg)
                {
                    // Positions are appended to the list, which this method clears before the
                    // loop.
                    XRegList.Add(xcount);
                }
                i++;
                tcount++;
                xcount++;
            }

            return newLayout;
        }

        public int Yindex { get; set; }
        public int Tindex { get; set; }

        public List<int> XRegList = new List<int>();

        public TimeFrequency TimeFrequencyType { get; set; }

        public TimeFrequency AggregateFrequencyType { get; set; }

        public TimeSeriesAggregateType AggregateType { get; set; }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            // Path usage comes from the base helper for one input and several outputs, matching
            // the single Input object and the Output and Diagnostics objects built above.
            return GetSingleInputMultiOutputPathUsage(path);
        }

        /// <summary>
        /// Reading OutboundMeta here may build it, which runs AddOutbound and its flag changes. A
        /// tree-shaped outbound meta resolves the sort keys as object paths, while a flat one
        /// matches them by field name. Both branches use the same case sensitivity and descending
        /// flags, and null ordering is applied afterwards.
        /// </summary>
        public KeyComparer BuildComparer()
        {
            KeyComparer keyComparer;

            if (OutboundMeta.IsTree())
            {
                keyComparer = KeyComparer.Create(SortKeys.GetPaths(new ObjectPath(OutboundMeta)), IsCaseSensitive, SortKeys.GetDescending());
            }
            else
            {
                keyComparer = KeyComparer.Create(OutboundMeta, SortKeys.GetFieldNames(), IsCaseSensitive, SortKeys.GetDescending());
            }

            keyComparer.IsNullHighest = IsNullHighest;

            return keyComparer;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new UnivariateTimeSeriesModelsTransformationProcessor(context, this);
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            // Walks backwards so that RemoveAt does not shift keys that have not been checked yet.
            for (int i = SortKeys.Count - 1; i >= 0; i--)
            {
                var key = SortKeys[i];

                // A key is dropped when its field name no longer resolves against InboundMeta, for
                // example after its column is removed.
                if (!ObjectPath.IsValidWithDefault(key.FieldName, InboundMeta))
                {
                    SortKeys.RemoveAt(i);
                }
            }

        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Further checks run only when the base verification recorded no messages under this
            // item's Name.
            if (verifier.Messages.ContainsKey(Name) && verifier.Messages[Name].Count > 0)
                return;

            bool time = false;
            bool resp = false;
            bool correctResp = false;

            foreach (var f in Layout.Fields)
            {
                if (f.IsTimeVariable)
                {
                    time = true;
                    break;
                }
            }

            if (!time)
            {
                verifier.AddError(name, Localizable.Messages.IsTimeVariableNotSet.Text);
            }

            // Only the first field marked as response is checked. resp becomes true, and
            // correctResp becomes true only if that field's type is Decimal, Real or Integer; a
            // String response therefore yields InvalidResponseVariable.
            foreach (var f in Layout.Fields)
            {
                if (f.IsResponseVariable)
                {
                    resp = true;

                    if (f.DataType == DataType.Decimal || f.DataType == DataType.Real || f.DataType == DataType.Integer)
                    {
                        correctResp = true;
                        break;
                    }

                    break;
                }
            }
            if (!resp)
            {
                verifier.AddError(name, Localizable.Messages.IsResponseVariableNotSet.Text);

            }

            // The invalid-type error is only added when a response exists, so a missing response
            // reports just IsResponseVariableNotSet.
            if (!correctResp & resp)
            {
                verifier.AddError(name, Localizable.Messages.InvalidResponseVariable.Text);
            }
            // With three fields and both time and response set, OnlyResponseAndTime becomes false.
            // With exactly two such fields it becomes true. If either role is missing, the value
            // is left unchanged.
            if (Layout.Fields.Count > 2 & time & resp)
            {
                OnlyResponseAndTime = false;
            }
            else if (Layout.Fields.Count == 2 & time & resp)
            {
                OnlyResponseAndTime = true;
            }

            // Tslm does not accept external regressors. Each field marked TimeSeriesXReg adds its
            // own XRegNotInTslm error, so two such fields produce two messages.
            if (UnivariateModelMethodType == UnivariateModelType.Tslm)
            {
                foreach (var f in Layout.Fields)
                {
                    if (f.TimeSeriesXReg)
                    {
                        verifier.AddError(name, Localizable.Messages.XRegNotInTslm.Text);
                    }
                }
            }
        }

    }
}
