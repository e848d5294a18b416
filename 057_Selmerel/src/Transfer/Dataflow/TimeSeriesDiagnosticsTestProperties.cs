/*
 * Settings for each time series diagnostic test, stored with XmlSerializer. The base class
 * supplies the defaults: no residuals or fitted values, an empty description, a univariate-series
 * requirement, a pre-estimation type, no output shape and no validation. Each subclass overrides
 * these to name its test through Property, to describe its output columns as a MetaObject and, in
 * some cases, to reject a sample size n in Validation by throwing an Exception whose message
 * carries the test's enum description. Every output column is declared as String.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// XmlSerializer can only handle a subclass met through a base-typed reference if it is listed
    /// here, so a new test class must be added to these attributes.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ShapiroWilkTestProperties))]
    [XmlInclude(typeof(AugmentedDickeyFullerTestProperties))]
    [XmlInclude(typeof(PhillipsPerronTestProperties))]
    [XmlInclude(typeof(PortmanteauTestProperties))]
    [XmlInclude(typeof(LagrangeMultiplierTestProperties))]
    [XmlInclude(typeof(DurbinWatsonTestProperties))]
    [XmlInclude(typeof(ChowTestProperties))]
    [XmlInclude(typeof(GrangerCausalityTestProperties))]
    [XmlInclude(typeof(BreuschGodfreyTestProperties))]
    [XmlInclude(typeof(LagSelectionStatisticProperties))]
    [XmlInclude(typeof(TheilUStatisticProperties))]
    public class TimeSeriesDiagnosticsTestProperties
    {
        /// <summary>
        /// This get-only auto property returns the enum's default value in the base class.
        /// Subclasses override it, and the overrides feed the error text in Validation.
        /// </summary>
        public virtual TimeSeriesDiagnosticsTestType Property { get; }
        /// <summary>
        /// A new instance starts with Perform set to true, including when the XML being read leaves
        /// the element out. Only this setter and the public fields of the subclasses are read/write
        /// members, so the overridden getters are not stored.
        /// </summary>
        public bool Perform { get; set; } = true;

        public virtual bool HasResiduals
        {
            get { return false; }
        }

        public virtual bool HasFitted
        {
            get { return false; }
        }

        public virtual string Description
        {
            get { return string.Empty; }
        }

        public virtual string Requirement
        {
            get { return Strings.UnivariateTimeSeries; }
        }

        /// <summary>
        /// PreEstimation is the default; subclasses that work on model output switch to
        /// PostEstimation or Both.
        /// </summary>
        public virtual DiagnosticsType TestEstimationType
        {
            get { return DiagnosticsType.PreEstimation; }
        }

        /// <summary>
        /// No initializer and no setter, so the base returns null. Only subclasses describe an
        /// output shape.
        /// </summary>
        public virtual MetaObject OutBoundMeta { get; }

        /// <summary>
        /// n is the number of data points checked by the overrides. No override shown here reads
        /// model.
        /// </summary>
        public virtual void Validation(DataflowItemDataTimeSeriesDiagnostics model, int n)
        {
        }
    }

    [Serializable]
    public class ShapiroWilkTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.ShapiroWilkTest; }
        }

        public override bool HasResiduals
        {
            get { return true; }
        }

        public override string Description
        {
            get { return Strings.ShapiroWilkTestDescription; }
        }

        public override string Requirement
        {
            get { return Strings.TimeSeriesResiduals; }
        }

        public override DiagnosticsType TestEstimationType
        {
            get { return DiagnosticsType.PostEstimation; }
        }

        /// <summary>
        /// Each read builds a new MetaObject with three elements, so changing the returned object
        /// does not affect later reads.
        /// </summary>
        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Shapiro_Wilk");
                outbound.AddElement("Method", DataType.String);
                outbound.AddElement("W_Statistic", DataType.String);
                outbound.AddElement("P-Value", DataType.String);

                return outbound;
            }
        }

        public override void Validation(DataflowItemDataTimeSeriesDiagnostics model, int n)
        {
            // The accepted range is 3 to 5000 inclusive: n = 2 or n = 5001 throws, while n = 3 and
            // n = 5000 pass.
            if (n < 3 || n > 5000)
            {
                // The enum description of Property fills the placeholder in the localized message.
                var test = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType),
                    Property);

                throw new Exception(string.Format(
                    Messages.TimeSeriesDiagnosticsSampleSizeMustBeBetweenToRunP0Test.Text, test));
            }
        }
    }

    [Serializable]
    public class AugmentedDickeyFullerTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        /// <summary>
        /// The lag order starts at 1. AlternateHypothesis starts at the enum's default value.
        /// </summary>
        public int LagOrder = 1;
        public AlternateHypothesisType AlternateHypothesis;

        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.AugmentedDickeyFullerTest; }
        }

        public override string Description
        {
            get { return Strings.AugmentedDickeyFullerTestDescription; }
        }

        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Augmented_Dickey_Fuller");
                outbound.AddElement("Method", DataType.String);
                outbound.AddElement("ADF_Statistic", DataType.String);
                outbound.AddElement("Lag_Order", DataType.String);
                outbound.AddElement("P-Value", DataType.String);

                return outbound;
            }
        }
    }

    [Serializable]
    public class PhillipsPerronTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        /// <summary>
        /// The short-term lag choice starts as true. AlternateHypothesis and TestType take their
        /// enum defaults.
        /// </summary>
        public bool ShortTermLag = true;
        public AlternateHypothesisType AlternateHypothesis;
        public PhillipsPerronTestType TestType;

        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.PhillipsPerronTest; }
        }

        public override string Description
        {
            get { return Strings.PhillipsPerronTestDescription; }
        }

        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Phillips_Perron");
                outbound.AddElement("Method", DataType.String);
                outbound.AddElement("PP_Statistic", DataType.String);
                // The column here is Lag_Parameter, not the Lag_Order used by the Augmented
                // Dickey-Fuller output.
                outbound.AddElement("Lag_Parameter", DataType.String);
                outbound.AddElement("P-Value", DataType.String);

                return outbound;
            }
        }
    }

    [Serializable]
    public class PortmanteauTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        /// <summary>
        /// The lag count starts at 1, and TestType takes its enum default.
        /// </summary>
        public int MaximumLags = 1;
        public PortmanteauTestType TestType;

        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.PortmanteauTest; }
        }

        public override bool HasResiduals
        {
            get { return true; }
        }

        public override string Description
        {
            get { return Strings.PortmanteauTestDescription; }
        }

        /// <summary>
        /// The requirement is a model or residuals, which matches TestEstimationType Both below.
        /// </summary>
        public override string Requirement
        {
            get { return Strings.TimeSeriesModelOrResiduals; }
        }

        public override DiagnosticsType TestEstimationType
        {
            get { return DiagnosticsType.Both; }
        }

        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Portmanteau");
                outbound.AddElement("Method", DataType.String);
                outbound.AddElement("Q_Statistic", DataType.String);
                outbound.AddElement("Degrees of Freedom", DataType.String);
                outbound.AddElement("P-Value", DataType.String);

                return outbound;
            }
        }
    }

    [Serializable]
    public class LagrangeMultiplierTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        /// <summary>
        /// The lag count starts at 2 and the significance level at 0.05.
        /// </summary>
        public int MaximumLags = 2;
        public double SignificanceLevel = 0.05;

        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.LagrangeMultiplierTest; }
        }

        public override string Description
        {
            get { return Strings.LagrangeMultiplierTestDescription; }
        }

        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Lagrange_Multiplier");
                outbound.AddElement("Method", DataType.String);
                outbound.AddElement("LM_Statistic", DataType.String);
                outbound.AddElement("Degrees of Freedom", DataType.String);
                outbound.AddElement("P-Value", DataType.String);
                // A fifth column, Is_Heteroscedastic, follows the usual four.
                outbound.AddElement("Is_Heteroscedastic", DataType.String);

                return outbound;
            }
        }
    }

    [Serializable]
    public class DurbinWatsonTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        /// <summary>
        /// The lag count starts at 1, and the bootstrap method takes its enum default.
        /// SimulateBootstrapping starts false.
        /// </summary>
        public int MaximumLags = 1;
        public DurbinWatsonTestBootstrapType BootstrapMethod;
        public bool SimulateBootstrapping;

        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.DurbinWatsonTest; }
        }

        public override string Description
        {
            get { return Strings.DurbinWatsonTestDescription; }
        }

        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Durbin_Watson");
                // This shape has no Method column and ends with Alternative, unlike most of the
                // other tests.
                outbound.AddElement("DW_Statistic", DataType.String);
                outbound.AddElement("Autocorrelation", DataType.String);
                outbound.AddElement("P-Value", DataType.String);
                outbound.AddElement("Alternative", DataType.String);

                return outbound;
            }
        }

        public override void Validation(DataflowItemDataTimeSeriesDiagnostics model, int n)
        {
            // Lags equal to n are accepted. With MaximumLags = 10, n = 10 passes and n = 9 throws.
            if (MaximumLags > n)
            {
                var test = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType),
                        Property);

                throw new Exception(string.Format(
                    Messages.TimeSeriesDiagnosticsP0ErrorLagsExceedDataPoints.Text, test));
            }
        }
    }

    [Serializable]
    public class ChowTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.ChowTest; }
        }

        public override string Description
        {
            get { return Strings.ChowTestDescription; }
        }

        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Chow");
                outbound.AddElement("Method", DataType.String);
                outbound.AddElement("F-Statistic", DataType.String);
                outbound.AddElement("P-Value", DataType.String);

                return outbound;
            }
        }
    }

    [Serializable]
    public class GrangerCausalityTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        public int LagOrder = 1;

        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.GrangerCausalityTest; }
        }

        public override string Description
        {
            get { return Strings.GrangerCausalityTestDescription; }
        }

        /// <summary>
        /// This is the only test here that requires a bivariate series.
        /// </summary>
        public override string Requirement
        {
            get { return Strings.BivariateTimeSeries; }
        }

        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Granger_Causality");
                // The columns describe degrees of freedom and a Wald statistic rather than the
                // Method/Statistic/P-Value pattern used elsewhere.
                outbound.AddElement("Residual_Df", DataType.String);
                outbound.AddElement("Diff_Df", DataType.String);
                outbound.AddElement("Wald_Statistic", DataType.String);
                outbound.AddElement("P-Value", DataType.String);

                return outbound;
            }
        }
    }

    [Serializable]
    public class BreuschGodfreyTestProperties : TimeSeriesDiagnosticsTestProperties
    {
        /// <summary>
        /// The maximum order starts at 1, and TestType takes its enum default.
        /// </summary>
        public int MaxOrder = 1;
        public BreuschGodfreyTestType TestType;

        public override TimeSeriesDiagnosticsTestType Property
        {
            get { return TimeSeriesDiagnosticsTestType.BreuschGodfreyTest; }
        }

        public override string Description
        {
            get { return Strings.BreuschGodfreyTestDescription; }
        }

        public override MetaObject OutBoundMeta
        {
            get
            {
                var outbound = new MetaObject("Breusch_Godfrey");
                outbound.AddElement("Method", DataType.String);
                outbound.AddElement("LM_Statistic", DataType.String);
                outbound.AddElement("Degrees of Freedom", DataType.String);
                outbound.AddElement("P-Value", DataType.String);

                return outbound;
            }
        }

        public override void Validation(DataflowItemDataTimeSeriesDiagnostics model, int n)
        {
            // This check is stricter than Durbin-Watson's: MaxOrder must stay below n - 1. With n
            // = 5, MaxOrder 3 passes and MaxOrder 4 throws.
            if (MaxOrder >= n - 1)
            {
                var test = EnumProcessor.GetDescription(typeof(TimeSeriesDiagnosticsTestType),
                        Property);

                throw new Exception(string.Format(
                    Messages.TimeSeriesDiagnosticsP0ErrorMaxOrderExceedDataPoints.Text, test));
            }
        }
    }
}
