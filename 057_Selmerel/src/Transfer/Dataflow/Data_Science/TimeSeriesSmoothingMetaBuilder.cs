/*
 * Describes the output shape of a time-series smoothing step as a tree of MetaObject nodes.
 * AddOutbound adds an Output record with one entry per non-time field, then a Summary record. Each
 * private builder returns one column group, and flags on the item data choose which groups appear.
 * GetFittedForecastMeta is the only builder whose columns depend on the layout's fields.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow.Data_Science;

namespace Selmerel.Transfer.Dataflow.Data_Science;

internal class TimeSeriesSmoothingMetaBuilder : MetaBuilderBase
{
    /// <summary>
    /// Throws InvalidCastException on first use unless the item data passed to the constructor is a
    /// DataflowItemDataTimeSeriesSmoothing.
    /// </summary>
    private DataflowItemDataTimeSeriesSmoothing TimeSeries => (DataflowItemDataTimeSeriesSmoothing)ItemData;

    public TimeSeriesSmoothingMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    /// <summary>
    /// Changes and returns the meta it is given. Example: with fields Date (time variable), Sales
    /// (non-SMA method) and Visits (SimpleMovingAverage), and FittedAndResidualValues on, Output
    /// gets Sales with Point_Forecast and Fitted_and_Residuals, and Visits with Point_Forecast and
    /// Moving_Average. Date is skipped.
    /// </summary>
    public override MetaObject AddOutbound(MetaObject meta)
    {
        var inboundRecord = new MetaObject("Output");

        for (var i = 0; i < TimeSeries.Layout.Fields.Count; i++)
        {
            // Time-variable fields get no entry here; instead, each per-field group has its own
            // Time string column.
            if (!TimeSeries.Layout.Fields[i].IsTimeVariable)
            {
                var fieldName = TimeSeries.Layout.Fields[i].Name;
                var fieldMeta = new MetaObject(fieldName);
                fieldMeta.Children.Add(GetPointForecastMeta());

                if (TimeSeries.FittedAndResidualValues)
                {

                    // A field with no property goes to the else branch and is handled like any
                    // non-SMA method, so it receives Fitted_and_Residuals.
                    if (TimeSeries.HasProperty(fieldName) && TimeSeries.GetProperty(fieldName).SmoothingMethodType == SmoothingMethod.SimpleMovingAverage)
                    {
                        fieldMeta.Children.Add(GetMovingAverageMeta());
                    }
                    else
                    {
                        fieldMeta.Children.Add(GetFittedResidualMeta());
                    }
                }

                inboundRecord.Referenced.Add(fieldMeta);
            }
        }

        meta.Referenced.Add(inboundRecord);

        var summaryMeta = new MetaObject("Summary");
        summaryMeta.Children.Add(GetDiagnosticsMeta());
        if (TimeSeries.AdvanceDiagnostics)
            summaryMeta.Children.Add(GetAdvanceDiagnosticsMeta());
        if (TimeSeries.ParameterValues)
            summaryMeta.Children.Add(GetParameterValuesMeta());
        // GetFittedForecastMeta adds no column for SMA fields. When HasSimpleMovingAveragesOnly is
        // set, this condition also drops the whole group, even if FittedAndForecastValues asks for
        // it.
        if (TimeSeries.FittedAndForecastValues && !TimeSeries.HasSimpleMovingAveragesOnly)
            summaryMeta.Children.Add(GetFittedForecastMeta());

        meta.Referenced.Add(summaryMeta);

        return meta;
    }

    private MetaObject GetPointForecastMeta()
    {
        var meta = new MetaObject("Point_Forecast");
        meta.AddElement("Time", DataType.String);
        meta.AddElement("Point_Forecast", DataType.Decimal);

        // The confidence bounds add four decimal columns, taking the group from two columns to
        // six.
        if (TimeSeries.EnableConfidenceLevel)
        {
            meta.AddElement("Lower_Bound_Lo", DataType.Decimal);
            meta.AddElement("Lower_Bound_Hi", DataType.Decimal);
            meta.AddElement("Upper_Bound_Lo", DataType.Decimal);
            meta.AddElement("Upper_Bound_Hi", DataType.Decimal);
        }

        return meta;
    }

    private MetaObject GetFittedResidualMeta()
    {
        var meta = new MetaObject("Fitted_and_Residuals");
        meta.AddElement("Time", DataType.String);
        meta.AddElement("Fitted", DataType.Decimal);
        meta.AddElement("Residuals", DataType.Decimal);

        return meta;
    }

    private MetaObject GetMovingAverageMeta()
    {
        var meta = new MetaObject("Moving_Average");
        meta.AddElement("Time", DataType.String);
        meta.AddElement("Moving_Average", DataType.Decimal);

        return meta;
    }

    /// <summary>
    /// Added to Summary on every call. Its seven columns are fixed, unlike those of
    /// Fitted_and_Forecast.
    /// </summary>
    private MetaObject GetDiagnosticsMeta()
    {
        var meta = new MetaObject("Diagnostics");
        meta.AddElement("Field", DataType.String);
        meta.AddElement("Loglikelihood", DataType.Decimal);
        meta.AddElement("AIC", DataType.Decimal);
        meta.AddElement("BIC", DataType.Decimal);
        meta.AddElement("Corrected_AIC", DataType.Decimal);
        meta.AddElement("Mean_Squared_Error", DataType.Decimal);
        meta.AddElement("Average_Mean_Squared_Error", DataType.Decimal);

        return meta;
    }

    private MetaObject GetAdvanceDiagnosticsMeta()
    {
        var meta = new MetaObject("Advance_Diagnostics");
        meta.AddElement("Field", DataType.String);
        meta.AddElement("ME", DataType.Decimal);
        meta.AddElement("RMSE", DataType.Decimal);
        meta.AddElement("MAE", DataType.Decimal);
        meta.AddElement("MPE", DataType.Decimal);
        meta.AddElement("MAPE", DataType.Decimal);
        meta.AddElement("MASE", DataType.Decimal);
        meta.AddElement("ACF1", DataType.Decimal);

        return meta;
    }

    /// <summary>
    /// Every parameter column, including Damping_Parameter and the initial values, is typed as
    /// string, not decimal.
    /// </summary>
    private MetaObject GetParameterValuesMeta()
    {
        var meta = new MetaObject("Parameters");
        meta.AddElement("Field", DataType.String);
        meta.AddElement("Smoothing_Method", DataType.String);
        meta.AddElement("Level_Smoothing_Method", DataType.String);
        meta.AddElement("Trend_Smoothing_Method", DataType.String);
        meta.AddElement("Damping_Parameter", DataType.String);
        meta.AddElement("Seasonal_Smoothing_Method", DataType.String);
        meta.AddElement("Initial_Value_Level", DataType.String);
        meta.AddElement("Initial_Value_Trend", DataType.String);

        return meta;
    }

    private MetaObject GetFittedForecastMeta()
    {
        var meta = new MetaObject("Fitted_and_Forecast");

        meta.AddElement("_Time", DataType.String);

        // Adds one decimal column per field, in layout order. It keeps only fields that have a
        // property, do not use SimpleMovingAverage and are not the time variable. In the earlier
        // example the columns are _Time and Sales.
        for (var i = 0; i < TimeSeries.Layout.Fields.Count; i++)
        {
            var fieldName = TimeSeries.Layout.Fields[i].Name;
            if (TimeSeries.HasProperty(fieldName) 
                && TimeSeries.GetProperty(fieldName).SmoothingMethodType != SmoothingMethod.SimpleMovingAverage
                && !TimeSeries.Layout.Fields[fieldName, true].IsTimeVariable)
            {
                meta.AddElement(fieldName, DataType.Decimal);
            }
        }

        return meta;
    }
}
