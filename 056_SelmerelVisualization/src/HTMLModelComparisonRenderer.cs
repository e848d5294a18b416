/*
 * Supplies the summary paragraph block for a model comparison, read by position from an object
 * array.
 */
using System.Net;

namespace Selmerel.Visualization
{
    public class HTMLModelComparisonRenderer : HTMLModelInfoRenderer
    {
        /// <summary>
        /// Needs at least four elements. obj[2] is converted with ToString and HTML-encoded because
        /// dependent variable names are free text. The ?. operator avoids calling ToString on a
        /// null entry.
        /// </summary>
        public override string AddTextualInformation(object[] obj)
        {
            return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Number of Models: " + obj[0] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Number of Observations: " + obj[1] + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Dependent Variable(s): " + WebUtility.HtmlEncode(obj[2]?.ToString()) + "</p>\n" +
                   "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">Comparison Metric: " + obj[3] + "</p>\n";
        }
    }
}
