using System;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Represents the test properties of Lag Selection Statistics in the time series diagnostics.
    /// </summary>
	[Serializable]
	public class LagSelectionStatisticProperties : TimeSeriesDiagnosticsTestProperties
	{
        /// <summary>
        /// The lag selection criteria for the test.
        /// </summary>
        public LagSelectionCriteria Criteria = LagSelectionCriteria.BIC;

        /// <summary>
        /// The maximum number of lags to be used in the test.
        /// </summary>
        public int MaximumLags = 1;

        /// <summary>
        /// Gets the time series diagnostics test type.
        /// </summary>
        public override TimeSeriesDiagnosticsTestType Property => TimeSeriesDiagnosticsTestType.LagSelectionStatistic;
		
        /// <summary>
        /// Gets the description of the test.
        /// </summary>
        public override string Description => Selmerel.Localization.Localizable.LocalizedStrings.Strings.LagSelectionDescription;
        
        /// <summary>
        /// Gets the outbound metadata associated with the test.
        /// </summary>
        public override MetaObject OutBoundMeta
        {
            get
            {
                // A fresh MetaObject is built on every read, so callers never share or alter one
                // cached instance.
                var metaObject = new MetaObject("Lag_Selection");
                metaObject.AddElement("Optimal_Lag", DataType.Integer, null);
                metaObject.AddElement("Criterion", DataType.Integer, null);
                metaObject.AddElement("Criterion_Value", DataType.Integer, null);
                return metaObject;
            }
        }
        /// <summary>
        /// Validates the test model based on the maximum number of lags.
        /// </summary>
        /// <param name="model">The time series diagnostics data flow item.</param>
        /// <param name="n">The size of the dataset.</param>
        /// <exception cref="Exception">Thrown when the maximum number of lags exceeds the number of data points.</exception>
		public override void Validation(DataflowItemDataTimeSeriesDiagnostics model, int n)
		{
            // Rejects a lag count equal to the row count as well, so at least one more data point
            // than lags is needed; with 10 rows, MaximumLags may be at most 9.
            if (MaximumLags >= n)
			{
                // The test's enum description names the failing node in the error message, so the
                // message stays correct if the display text changes.
                var node = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType), Property);
                throw new Exception(string.Format(Messages.TimeSeriesDiagnosticsP0ErrorLagsExceedDataPoints.Text, node));
			}
		}
    }

    /// <summary>
    /// Represents the properties for the Theil's U statistic test in time series diagnostics.
    /// </summary>
    [Serializable]
	public class TheilUStatisticProperties : TimeSeriesDiagnosticsTestProperties
	{
        /// <summary>
        /// Gets the time series diagnostics test type.
        /// </summary>
        public override TimeSeriesDiagnosticsTestType Property => TimeSeriesDiagnosticsTestType.TheilUStatistic;

        /// <summary>
        /// Gets a value indicating whether the test requires residuals.
        /// </summary>
        public override bool HasResiduals => true;
    
        /// <summary>
        /// Gets a value indicating whether the test requires fitted predictions.
        /// </summary>
        public override bool HasFitted => true;

        /// <summary>
        /// Gets the description of the Theil's U statistic test.
        /// </summary>
        public override string Description => Selmerel.Localization.Localizable.LocalizedStrings.Strings.TheilUStatisticTestDescription;

        /// <summary>
        /// Gets a string indicating the requirement for residuals and fitted values to be provided by the users when running the test.
        /// </summary>
        public override string Requirement => Selmerel.Localization.Localizable.LocalizedStrings.Strings.TimeSeriesResidualsAndFitted;

        /// <summary>
        /// Gets the estimation type - whether it is a pre-estimation or post-estimation diagnostics test.
        /// </summary>
        public override DiagnosticsType TestEstimationType => DiagnosticsType.PostEstimation;

        /// <summary>
        /// Gets the outbound metadata associated with the test.
        /// </summary>
        public override MetaObject OutBoundMeta
        {
            get
            {
                // The object and its single element share the name "Theil_U_Statistic".
                var metaObject = new MetaObject("Theil_U_Statistic");
                metaObject.AddElement("Theil_U_Statistic", DataType.Integer, null);
                return metaObject;
            }
        }

        /// <summary>
        /// Defines the type of Theil's U statistic test.
        /// </summary>
        public TheilUStatisticType TestType;
    }
    
    /// <summary>
    /// Represents the base class for time series smoothing properties.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SimpleMovingAverageProperties))]
    [XmlInclude(typeof(NaiveForecastingProperties))]
    [XmlInclude(typeof(SingleExponentialSmoothingProperties))]
    [XmlInclude(typeof(DoubleExponentialSmoothingProperties))]
    [XmlInclude(typeof(HoltWintersSmoothingProperties))]
	public class TimeSeriesSmoothingProperties
	{
        /// <summary>
        /// Gets the smoothing method type.
        /// </summary>
        public virtual SmoothingMethod SmoothingMethodType => SmoothingMethod.SimpleMovingAverage;
        
        /// <summary>
        /// Gets or sets the Box-Cox transformation type.
        /// </summary>
        public BoxCoxTransformation BoxCoxTransformationType;
        
        /// <summary>
        /// Gets or sets the null treatment value.
        /// </summary>
        public NullTreatment NullTreatType;

        /// <summary>
        /// converts all parameters as a string.
        /// </summary>
		public override string ToString()
		{
			// Writes comma-separated JSON members without enclosing braces; subclasses append to
			// it with ",\n", so the text is only a valid object once a caller wraps it.
			return $"\"SmoothingMethodType\": \"{SmoothingMethodType}\",\n" +
				   $"\"NullTreatment\": \"{NullTreatType}\",\n" +
                   $"\"BoxCoxTransform\": \"{BoxCoxTransformationType}\"";
		}

        /// <summary>
        /// Clones the time series smoothing properties from the specified property.
        /// </summary>
        /// <param name="property">The property to clone from.</param>
		public virtual void Clone(TimeSeriesSmoothingProperties property)
		{
            // Copies only the base settings; each subclass override adds its own fields after
            // calling this.
            NullTreatType = property.NullTreatType;
            BoxCoxTransformationType = property.BoxCoxTransformationType;
        }
    }

    /// <summary>
    /// Represents the properties for simple moving average smoothing in time series forecasting.
    /// </summary>
    [Serializable]
    public class SimpleMovingAverageProperties : TimeSeriesSmoothingProperties
    {
        /// <summary>
        /// Gets the smoothing method type.
        /// </summary>
        public override SmoothingMethod SmoothingMethodType => SmoothingMethod.SimpleMovingAverage;

        /// <summary>
        /// Gets or sets the window size used for smoothing.
        /// </summary>
        public int WindowSize = 1;

        /// <summary>
        /// Checks if the window size is larger than the number of rows in the input data.
        /// </summary>
        /// <param name="n">The number of rows in the input data.</param>
        /// <exception cref="CPException">Thrown if the window size is larger than the number of rows.</exception>
        public void CheckWindowSize(int n)
        {
            // The window must be strictly smaller than the row count; with 5 rows, WindowSize 5
            // throws and 4 is accepted.
            if (n <= WindowSize)
                throw new CPException(Messages.TimeSeriesSmoothingWindowSizeTooLarge.Text);
        }

        /// <summary>
        /// Returns a string representation of the simple moving average smoothing properties.
        /// </summary>
        /// <returns>A string representation of the simple moving average smoothing properties.</returns>
        public override string ToString()
        {
            return base.ToString() + ",\n" +
                   $"\"WindowSize\": {WindowSize}";
        }

        /// <summary>
        /// Clones the simple moving average smoothing properties from another instance.
        /// </summary>
        /// <param name="property">The instance to clone from.</param>
        public override void Clone(TimeSeriesSmoothingProperties property)
        {
            // The cast throws InvalidCastException when the source is a different smoothing type,
            // so Clone only works between instances of the same class or a subclass.
            var sma = (SimpleMovingAverageProperties)property;
            base.Clone(sma);
            WindowSize = sma.WindowSize;
        }
    }

    /// <summary>
    /// Represents the properties of the naive forecasting method for time series forecasting.
    /// </summary>
    [Serializable]
    public class NaiveForecastingProperties : TimeSeriesSmoothingProperties
    {
        /// <summary>
        /// Gets the smoothing method type.
        /// </summary>
        public override SmoothingMethod SmoothingMethodType => SmoothingMethod.NaiveForecast;

        /// <summary>
        /// Gets or sets a value indicating whether the forecast should use the seasonal naive method.
        /// </summary>
        public bool SeasonalNaive;

        /// <summary>
        /// Converts the naive forecasting properties to a string representation.
        /// </summary>
        /// <returns>A string representation of the naive forecasting properties.</returns>
        public override string ToString()
        {
            // SeasonalNaive is written as a quoted string ("True"/"False"), not as a JSON boolean.
            return base.ToString() + ",\n" +
                   $"\"SeasonalNaive\": \"{SeasonalNaive}\"";
        }

        /// <summary>
        /// Clones the naive forecasting properties from the specified model.
        /// </summary>
        /// <param name="property">The naive forecasting properties to clone from.</param>
        public override void Clone(TimeSeriesSmoothingProperties property)
        {
            var nf = (NaiveForecastingProperties)property;
            base.Clone(nf);
            SeasonalNaive = nf.SeasonalNaive;
        }
    }

    /// <summary>
    /// Represents the properties for single exponential smoothing in time series forecasting.
    /// </summary>
    [Serializable]
    public class SingleExponentialSmoothingProperties : TimeSeriesSmoothingProperties
    {
        /// <summary>
        /// Gets the smoothing method type.
        /// </summary>
        public override SmoothingMethod SmoothingMethodType => SmoothingMethod.SingleExponentialSmoothing;

        /// <summary>
        /// The value of the smoothing parameter level.
        /// </summary>
        public object SmoothingParameterLevel = "NULL";

        /// <summary>
        /// Returns a string representation of the single exponential smoothing properties.
        /// </summary>
        /// <returns>A string representation of the single exponential smoothing properties.</returns>
        public override string ToString()
        {
            // The parameter is an object that defaults to the string "NULL", so it is always
            // quoted here whether it holds that marker or a number.
            return base.ToString() + ",\n" +
                   $"\"SmoothingParameterLevel\": \"{SmoothingParameterLevel}\"";
        }

        /// <summary>
        /// Clones the single exponential smoothing properties from the specified source.
        /// </summary>
        /// <param name="property">The source properties to clone from.</param>
        public override void Clone(TimeSeriesSmoothingProperties property)
        {
            var ses = (SingleExponentialSmoothingProperties)property;
            base.Clone(ses);
            SmoothingParameterLevel = ses.SmoothingParameterLevel;
        }
    }

    /// <summary>
    /// Represents the properties for double exponential smoothing in time series forecasting.
    /// </summary>
    [Serializable]
    public class DoubleExponentialSmoothingProperties : SingleExponentialSmoothingProperties
    {
        /// <summary>
        /// Gets the smoothing method type.
        /// </summary>
        public override SmoothingMethod SmoothingMethodType => SmoothingMethod.DoubleExponentialSmoothing;

        /// <summary>
        /// Trend parameter for double exponential smoothing.
        /// </summary>
        public object SmoothingParameterTrend = "NULL";

        /// <summary>
        /// Gets or sets a value indicating whether the double exponential smoothing is damped.
        /// </summary>
        public bool DampedTrend;

        /// <summary>
        /// Gets or sets a value indicating whether the double exponential smoothing uses an exponential trend.
        /// </summary>
        public bool ExponentialTrend;

        /// <summary>
        /// Gets or sets the damped trend parameter for double exponential smoothing.
        /// </summary>
        public object DampedTrendParameter = "NULL";

        /// <summary>
        /// Gets or sets the initial value type for double exponential smoothing.
        /// </summary>
        public InitialValue InitialValueType;

        /// <summary>
        /// Converts the double exponential smoothing properties to a string representation.
        /// </summary>
        /// <returns>A string representation of the double exponential smoothing properties.</returns>
        public override string ToString()
        {
            // Base output comes first, so the level parameter precedes the trend settings in the
            // text.
            return base.ToString() + ",\n" +
                   $"\"SmoothingParameterTrend\": \"{SmoothingParameterTrend}\",\n" +
                   $"\"DampedTrend\": \"{DampedTrend}\",\n" +
                   $"\"DampedTrendParameter\": \"{DampedTrendParameter}\",\n" +
                   $"\"ExponentialTrend\": \"{ExponentialTrend}\",\n" +
                   $"\"InitialValueType\": \"{InitialValueType}\"";
        }

        /// <summary>
        /// Clones the double exponential smoothing properties from another instance.
        /// </summary>
        /// <param name="property">The property to clone from.</param>
        public override void Clone(TimeSeriesSmoothingProperties property)
        {
            // Calling base.Clone first also copies the single-smoothing level parameter, since
            // this class derives from it.
            var des = (DoubleExponentialSmoothingProperties)property;
            base.Clone(des);
            InitialValueType = des.InitialValueType;
            SmoothingParameterTrend = des.SmoothingParameterTrend;
            DampedTrend = des.DampedTrend;
            ExponentialTrend = des.ExponentialTrend;
            DampedTrendParameter = des.DampedTrendParameter;
        }
    }

    /// <summary>
    /// Represents the properties of the Holt-Winters smoothing method for time series forecasting.
    /// </summary>
    [Serializable]
    public class HoltWintersSmoothingProperties : DoubleExponentialSmoothingProperties
    {
        /// <summary>
        /// Gets the smoothing method type.
        /// </summary>
        public override SmoothingMethod SmoothingMethodType => SmoothingMethod.HoltWintersSmoothing;

        /// <summary>
        /// The seasonality of the time series data.
        /// </summary>
        public Seasonality Seasonality = Seasonality.multiplicative;

        /// <summary>
        /// The value of the smoothing parameter seasonality.
        /// </summary>
        public object SmoothingParameterSeasonality = "NULL";

        /// <summary>
        /// Returns a string representation of the Holt-Winters smoothing properties.
        /// </summary>
        /// <returns>A string representation of the Holt-Winters smoothing properties.</returns>
        public override string ToString()
        {
            return base.ToString() + ",\n" +
                   $"\"Seasonality\": \"{this.Seasonality}\",\n" +
                   $"\"SmoothingParameterSeasonality\": \"{this.SmoothingParameterSeasonality}\"";
        }

        /// <summary>
        /// Clones the Holt-Winters smoothing properties from the specified property.
        /// </summary>
        /// <param name="property">The property to clone from.</param>
        public override void Clone(TimeSeriesSmoothingProperties property)
        {
            // The chain of base calls copies null treatment, Box-Cox, level, trend and damping
            // settings before the seasonal ones.
            var holtWinter = (HoltWintersSmoothingProperties)property;
            base.Clone(holtWinter);
            this.Seasonality = holtWinter.Seasonality;
            this.SmoothingParameterSeasonality = holtWinter.SmoothingParameterSeasonality;
        }
    }
}
