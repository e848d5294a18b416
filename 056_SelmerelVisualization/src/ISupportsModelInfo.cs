namespace Selmerel.Visualization;

/// <summary>
/// Represents the core model_info properties of Analytics Tab
/// </summary>
public enum ModelInfoType
{
        /// <summary>
        /// Member order defines the underlying values; reordering changes any stored integer
        /// values.
        /// </summary>
        CorrelationAnalysis,
        LinearRegression,
        ContingencyTable,
        GeneralizedLinearModel,
        ModelComparison,
        PreAnalyticsTesting,
        DecisionTree,
        AutoML
}

/// <summary>
/// Interface to indiciate the given object supports Model Info.
/// </summary>
public interface ISupportsModelInfo : ISupportsHTMLRendering
{
    /// <summary>
    /// Model type to render in the Model Info Tab
    /// </summary>
    ModelInfoType ModelType { get; set; }

    /// <summary>
    /// Holds the tab names shown for the model info, alongside ModelType.
    /// </summary>
    string[] ModelInfoTabs { get; set; }
}
