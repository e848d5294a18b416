/*
 * Supplies generalized linear model HTML: a heading, an italic block describing the fit, a block
 * of fit statistics read by position from an object array, and encoded table header cells.
 */
using System.Net;

namespace Selmerel.Visualization
{
    public class HTMLGeneralizedLinearModelRenderer : HTMLModelInfoRenderer
    {
        public override string InitializeSetColumnFields(string type)
        {
            return
                "      <h1 style=\"text-align: left; font-family: sans-serif; font-size: 18px; color: #333333\"><b>" + type + "</b></h1>\n";
        }

        /// <summary>
        /// The estimation and optimization lines are fixed text. The family, link and counts come
        /// from the arguments, and the dependent variable name is HTML-encoded.
        /// </summary>
        public override string TextualInformationGLM(string dependentElement, string familyFunction, string methodParam, int coefficients, int recordCount)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Dependent Variable: " + WebUtility.HtmlEncode(dependentElement) + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Family Distribution: " + familyFunction + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Link Function: " + methodParam + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Estimation Type: Maximum Likelihood</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Optimization Type: Iterative Reweighted Least Square (IWLS)</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of coefficients: " + coefficients + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of observations: " + recordCount + "</i></p>\n";
        }

        /// <summary>
        /// Reads obj[1] to obj[6], skipping obj[0]: dispersion, residual deviance, null deviance,
        /// AIC, Fisher scoring iterations and pseudo R-squared. The array needs at least seven
        /// elements, otherwise IndexOutOfRangeException is thrown, and a null element prints empty.
        /// </summary>
        public override string AddTextualInformationGLM(object[] obj)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Dispersion Parameter: " + obj[1] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Residual Deviance: " + obj[2] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Null Deviance: " + obj[3] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Akaike Information Criterion: " + obj[4] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Number of Fisher Scoring Iterations: " + obj[5] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Pseudo R-Squared:  " + obj[6] + "</p>\n";
        }

        /// <summary>
        /// Yields one encoded th cell per column name.
        /// </summary>
        public override string SetColumnFields(string name)
        {
            return
                "          <th>" + WebUtility.HtmlEncode(name) + "</th>\n";
        }
    }
}
