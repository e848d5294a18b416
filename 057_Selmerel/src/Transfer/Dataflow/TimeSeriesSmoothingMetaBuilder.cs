/*
 * Describes the output of a time series smoothing item as two referenced objects, Output and
 * Summary, appended after Input. Output holds one object per non-time field, named after the
 * field. Each has a Point_Forecast table and, when fitted and residual values are requested, a
 * Moving_Average or Fitted_and_Residuals table chosen by that field's smoothing method. Summary
 * always has the Diagnostics table and, according to item flags, adds advanced diagnostics,
 * parameter values and a wide Fitted_and_Forecast table.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class TimeSeriesSmoothingMetaBuilder(DataflowItemDataMultiGroupTransformation itemData)
    : MetaBuilderBase(itemData)
{
    private DataflowItemDataTimeSeriesSmoothing TimeSeries =>
        (DataflowItemDataTimeSeriesSmoothing)ItemData;

    public override MetaObject AddOutbound(MetaObject meta)
    {
        MetaObject output = new MetaObject("Output");

        for (int i = 0; i < TimeSeries.Layout.Fields.Count; i++)
        {
            // Time variable fields are skipped and get no output object of their own.
            if (!TimeSeries.Layout.Fields[i].IsTimeVariable)
            {
                var modelName = TimeSeries.Layout.Fields[i].Name;

                var variableSpecificOutput = new MetaObject(modelName);
                variableSpecificOutput.Children.Add(GetPointForecastMeta());

                if (TimeSeries.FittedAndResidualValues)
                {
                    // A field without a stored property falls to the else branch and gets
                    // Fitted_and_Residuals. Example: with fields Date (time), Sales using simple
                    // moving average and Cost using another method, Sales gets Point_Forecast plus
                    // Moving_Average and Cost gets Point_Forecast plus Fitted_and_Residuals.
                    if (
                        TimeSeries.HasProperty(modelName)
                        && TimeSeries.GetProperty(modelName).SmoothingMethodType
                            == SmoothingMethod.SimpleMovingAverage
                    )
                    {
                        variableSpecificOutput.Children.Add(GetMovingAverageMeta());
                    }
                    else
                    {
                        variableSpecificOutput.Children.Add(GetFittedResidualMeta());
                    }
                }
                output.Referenced.Add(variableSpecificOutput);
            }
        }

        meta.Referenced.Add(output);

        MetaObject summaryOutput = new MetaObject("Summary");
        summaryOutput.Children.Add(GetDiagnosticsMeta());

        if (TimeSeries.AdvanceDiagnostics)
        {
            summaryOutput.Children.Add(GetAdvanceDiagnosticsMeta());
        }

        if (TimeSeries.ParameterValues)
        {
            summaryOutput.Children.Add(GetParameterValuesMeta());
        }

        // Fitted_and_Forecast is also skipped when HasSimpleMovingAveragesOnly is set. With the
        // example fields above, it would hold _Time and Cost.
        if (TimeSeries.FittedAndForecastValues && !TimeSeries.HasSimpleMovingAveragesOnly)
        {
            summaryOutput.Children.Add(GetFittedForecastMeta());
        }

        meta.Referenced.Add(summaryOutput);

        return meta;
    }

    private MetaObject GetPointForecastMeta()
    {
        MetaObject pointForecast = new MetaObject("Point_Forecast");
        pointForecast.AddElement("Time", DataType.String);
        pointForecast.AddElement("Point_Forecast", DataType.Real);

        // The four bound columns appear only when confidence levels are enabled, so Point_Forecast
        // has either two or six elements.
        if (TimeSeries.EnableConfidenceLevel)
        {
            pointForecast.AddElement("Lower_Bound_Lo", DataType.Real);
            pointForecast.AddElement("Lower_Bound_Hi", DataType.Real);
            pointForecast.AddElement("Upper_Bound_Lo", DataType.Real);
            pointForecast.AddElement("Upper_Bound_Hi", DataType.Real);
        }

        return pointForecast;
    }

    private MetaObject GetFittedResidualMeta()
    {
        MetaObject fittedResiduals = new MetaObject("Fitted_and_Residuals");
        fittedResiduals.AddElement("Time", DataType.String);
        fittedResiduals.AddElement("Fitted", DataType.Real);
        fittedResiduals.AddElement("Residuals", DataType.Real);

        return fittedResiduals;
    }

    private MetaObject GetMovingAverageMeta()
    {
        MetaObject movingAverage = new MetaObject("Moving_Average");
        movingAverage.AddElement("Time", DataType.String);
        movingAverage.AddElement("Moving_Average", DataType.Real);

        return movingAverage;
    }

    private MetaObject GetDiagnosticsMeta()
    {
        MetaObject diagnostics = new MetaObject("Diagnostics");
        diagnostics.AddElement("Field", DataType.String);
        diagnostics.AddElement("Loglikelihood", DataType.Real);
        diagnostics.AddElement("AIC", DataType.Real);
        diagnostics.AddElement("BIC", DataType.Real);
        diagnostics.AddElement("Corrected_AIC", DataType.Real);
        diagnostics.AddElement("Mean_Squared_Error", DataType.Real);
        diagnostics.AddElement("Average_Mean_Squared_Error", DataType.Real);

        return diagnostics;
    }

    private MetaObject GetAdvanceDiagnosticsMeta()
    {
        MetaObject advanceDiagnostics = new MetaObject("Advance_Diagnostics");
        advanceDiagnostics.AddElement("Field", DataType.String);
        advanceDiagnostics.AddElement("ME", DataType.Real);
        advanceDiagnostics.AddElement("RMSE", DataType.Real);
        advanceDiagnostics.AddElement("MAE", DataType.Real);
        advanceDiagnostics.AddElement("MPE", DataType.Real);
        advanceDiagnostics.AddElement("MAPE", DataType.Real);
        advanceDiagnostics.AddElement("MASE", DataType.Real);
        advanceDiagnostics.AddElement("ACF1", DataType.Real);

        return advanceDiagnostics;
    }

    private MetaObject GetParameterValuesMeta()
    {
        MetaObject parameterValues = new MetaObject("Parameters");
        parameterValues.AddElement("Field", DataType.String);
        parameterValues.AddElement("Smoothing_Method", DataType.String);
        parameterValues.AddElement("Level_Smoothing_Method", DataType.String);
        parameterValues.AddElement("Trend_Smoothing_Method", DataType.String);
        parameterValues.AddElement("Damping_Parameter", DataType.String);
        parameterValues.AddElement("Seasonal_Smoothing_Method", DataType.String);
        parameterValues.AddElement("Initial_Value_Level", DataType.String);
        parameterValues.AddElement("Initial_Value_Trend", DataType.String);

        return parameterValues;
    }

    private MetaObject GetFittedForecastMeta()
    {
        MetaObject fittedForecast = new MetaObject("Fitted_and_Forecast");
        // The time column is named _Time here, unlike Time in the per-field tables.
        fittedForecast.AddElement("_Time", DataType.String);

        for (int i = 0; i < TimeSeries.Layout.Fields.Count; i++)
        {
            var modelName = TimeSeries.Layout.Fields[i].Name;

            // A field becomes a column only if it has a stored property, does not use simple
            // moving average and is not a time variable. The checks short-circuit, so the name
            // lookup in the layout runs only after the first two pass. Fields without a property
            // are left out here, although AddOutbound still gives them a Fitted_and_Residuals
            // table.
            if (
                TimeSeries.HasProperty(modelName)
                && TimeSeries.GetProperty(modelName).SmoothingMethodType
                    != SmoothingMethod.SimpleMovingAverage
                && !TimeSeries.Layout.Fields[modelName, true].IsTimeVariable
            )
            {
                fittedForecast.AddElement(modelName, DataType.Real);
            }
        }

        return fittedForecast;
    }
}
