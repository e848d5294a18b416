using Selmerel.Core;

namespace Selmerel.Visualization;

/// <summary>
/// The IMetricRenderer is an interface for rendering on HTML. To render metrics onto HTML , The user must implement this interface.
/// The IMetricRenderer is used for MetricsRenderer.
/// </summary>
public interface IMetricRenderer
{
    /// <summary>
    /// This Function Initializes the HTML Ui component for the Renderers.
    /// </summary>
    /// <param name="topHeader">The top Label.</param>
    /// <returns>string.</returns>
    string GetInitialRendererCode(string topHeader);

    /// <summary>
    /// This Function Initializes the Component for the scrolable Localhost component.
    /// </summary>
    /// <param name="colNames"></param>
    /// <returns>string.</returns>
    string InitializeUi(IEnumerable<string> colNames);

    /// <summary>
    /// This Function Generates the Closing notation for the HTML.
    /// </summary>
    /// <returns>string.</returns>
    string GetClosingRendererCode();

    /// <summary>
    /// Returns the json data which is used to render **GetBussinessUi**
    /// </summary>
    /// <param name="properties">The Metric Properties</param>
    /// <param name="value">The value to render.</param>
    /// <returns>
    /// string.
    /// </returns>
    string GetBussinessUi(MetricPropertiesBase properties, object value);

    /// <summary>
    /// This  function is used to get styles for the html.
    /// </summary>
    /// <returns>string of stylesheets.</returns>
    string AddStyles();
}
