/*
 * Supplies the HTML heading and descriptive paragraphs for AutoML results by overriding the base
 * renderer's hooks. The heading is a plain h1 with no table opened. Two italic paragraph blocks
 * then describe the run and the pipeline.
 */
using System.Net;

namespace Selmerel.Visualization
{
    /// <summary>
    /// Renderer for HTML elements of AutoML results.
    /// </summary>
    public class HTMLAutoMLRenderer : HTMLModelInfoRenderer
    {
        /// <summary>
        /// The type text goes into the heading as given. Unlike the correlation renderer, this
        /// starts no table or header row.
        /// </summary>
        public override string InitializeSetColumnFields(string type)
        {
            return
                "      <h1 style=\"text-align: left; font-family: sans-serif; font-size: 18px; color: #333333\"><b>" + type + "</b></h1>\n";
        }
        /// <summary>
        /// The dependent variable name is HTML-encoded so characters such as &lt; or &amp; in a
        /// column name show as text. The counts use int's default formatting.
        /// </summary>
        public override string TextualInformationAutoML(string dependentElement, string problemType,
            string rankingMetric, int numberofObservation, int numberofIndependentVariables)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Dependent Variable: " + WebUtility.HtmlEncode(dependentElement) + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Problem Type: " + problemType + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Model Ranking Metric: " + rankingMetric + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>No. of Observations: " + numberofObservation + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of Independent Variables: " + numberofIndependentVariables + "</i></p>\n";
        }

        /// <summary>
        /// trainingTime arrives as a preformatted string and ' ms' is appended to it, so the caller
        /// supplies milliseconds.
        /// </summary>
        public override string TextualInformationAutoMLPipepline(string optimzationObject, int numberofFeatures, string trainingTime)
        {
            return
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Object of Optimization: " + optimzationObject + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of Features: " + numberofFeatures + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Training Time: " + trainingTime + " ms</i></p>\n";
        }
    }
}
