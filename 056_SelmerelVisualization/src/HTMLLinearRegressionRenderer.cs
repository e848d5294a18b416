/*
 * Supplies linear regression HTML for three fit variants: a plain fit, a GLS fit and a PLS fit.
 * Each variant has its own italic description block and its own statistics block. The statistics
 * methods read fixed positions of an object array, so each one expects the array layout of its own
 * variant. A heading method and an encoded header-cell method complete the set.
 */
using System.Net;

namespace Selmerel.Visualization
{
    public class HTMLLinearRegressionRenderer : HTMLModelInfoRenderer
    {
        public override string InitializeSetColumnFields(string type)
        {
            return
                "      <h1 style=\"text-align: left; font-family: sans-serif; font-size: 18px; color: #333333\"><b>" + type + "</b></h1>\n";
        }

        /// <summary>
        /// Four-line description in which errorType fills the Estimation Type line.
        /// </summary>
        public override string TextualInformationLinearRegression(string dependentElement, string errorType, int coefficients, int recordCount)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Dependent Variable: " + WebUtility.HtmlEncode(dependentElement) + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Estimation Type: " + errorType + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of coefficients: " + coefficients + "</i></p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of observations: " + recordCount + "</i></p>\n";
        }

        /// <summary>
        /// Adds Method and Variance Function lines to the plain description.
        /// </summary>
        public override string TextualInformationLinearRegressionGLS(string dependentElement, string errorType, string method, string varianceFunction, int coefficients, int recordCount)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Dependent Variable: " + WebUtility.HtmlEncode(dependentElement) + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Estimation Type: " + errorType + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Method: " + method + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Variance Function: " + varianceFunction + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of coefficients: " + coefficients + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of observations: " + recordCount + "</i></p>\n";
        }

        /// <summary>
        /// Same signature as the GLS version, but method is shown as Shrinkage Method and
        /// varianceFunction as Tuning Parameter.
        /// </summary>
        public override string TextualInformationLinearRegressionPLS(string dependentElement, string errorType, string method, string varianceFunction, int coefficients, int recordCount)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Dependent Variable: " + WebUtility.HtmlEncode(dependentElement) + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Estimation Type: " + errorType + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Shrinkage Method: " + method + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Tuning Parameter: " + varianceFunction + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of coefficients: " + coefficients + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of observations: " + recordCount + "</i></p>\n";
        }

        /// <summary>
        /// Reads obj[2] to obj[5] and obj[8], and leaves obj[0], obj[1], obj[6] and obj[7] unshown.
        /// The array needs at least nine elements, otherwise IndexOutOfRangeException is thrown. A
        /// null element prints empty.
        /// </summary>
        public override string AddTextualInformation(object[] obj)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">RMSE: " + obj[2] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">R-Squared: " + obj[3] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Adjusted R-Squared: " + obj[4] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">F-Statistics: " + obj[5] + "</p>\n" +
                "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">P-Value: " + obj[8] + "</p>\n";
        }

        /// <summary>
        /// Reads obj[2] to obj[7] in order, so at least eight elements are needed. obj[0] and
        /// obj[1] are not shown.
        /// </summary>
        public override string AddTextualInformationGLS(object[] obj)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Residual Standard Error: " + obj[2] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Alkaike Information Criterion: " + obj[3] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Bayesian Schwartz Criterion: " + obj[4] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Log Likelihood: " + obj[5] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Iterations: " + obj[6] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Pseudo R-Squared: " + obj[7] + "</p>\n";
        }

        /// <summary>
        /// Reads obj[1], obj[4], obj[3] and obj[5], so R-squared prints before residual standard
        /// error even though it sits later in the array. At least six elements are needed.
        /// </summary>
        public override string AddTextualInformationPLS(object[] obj)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Minimum Lambda: " + obj[1] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">R-Squared: " + obj[4] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Residual Standard Error: " + obj[3] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Dev Ratio: " + obj[5] + "</p>\n";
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
