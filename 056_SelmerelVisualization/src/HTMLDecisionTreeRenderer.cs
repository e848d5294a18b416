/*
 * Supplies decision-tree HTML: an h1 heading, an italic paragraph block describing the model
 * setup, and a plain paragraph block of classification metrics read by position from an object
 * array.
 */
using System.Net;

namespace Selmerel.Visualization
{
    /// <summary>
    /// Generates Decision Tree model specific html elements.
    /// </summary>

    public class HTMLDecisionTreeRenderer : HTMLModelInfoRenderer
    {
        public override string InitializeSetColumnFields(string type)
        {
            return
                "      <h1 style=\"text-align: left; font-family: sans-serif; font-size: 18px; color: #333333\"><b>" + type + "</b></h1>\n";
        }
        /// <summary>
        /// This parameter order puts independent variables before observations, the reverse of the
        /// AutoML method, and the lines print in that same order. The dependent variable name is
        /// HTML-encoded so it displays as text.
        /// </summary>
        public override string TextualInformationDT(string dependentElement, string algoType, string qualityMeasure, string splitStrategy, int numberofIndependentVariables, int numberofObservation)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Dependent Variable: " + WebUtility.HtmlEncode(dependentElement) + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Algorithm Type: " + algoType + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Quality Measure: " + qualityMeasure + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Split Strategy: " + splitStrategy + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of Independent Variables: " + numberofIndependentVariables + "</i></p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>Number of observations: " + numberofObservation + "</i></p>\n";
        }
        /// <summary>
        /// Reads obj[0] to obj[3] as accuracy, Hamming loss, Jaccard score and Matthews correlation
        /// coefficient. The array needs at least four elements, otherwise IndexOutOfRangeException
        /// is thrown, and a null element prints as nothing.
        /// </summary>
        public override string AddTextualInformationDT(object[] obj)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Accuracy: " + obj[0] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Hamming Loss: " + obj[1] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Jaccard Score: " + obj[2] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Matthews Correlation Coefficient: " + obj[3] + "</p>\n";
        }
    }
}
