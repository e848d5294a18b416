/*
 * Starts the correlation matrix table and supplies its column header cells.
 */
using System.Net;

namespace Selmerel.Visualization
{
    /// <summary>
    /// Renderer for HTML elements of correlation algorithm.
    /// </summary>
    public class HTMLCorrelationRenderer : HTMLModelInfoRenderer
    {
        /// <summary>
        /// Opens table t01 and its header row with an empty first cell above the row labels. Both
        /// are left open so the SetColumnFields cells can follow.
        /// </summary>
        public override string InitializeSetColumnFields(string type)
        {
            return
                "      <h1 style=\"text-align: left; font-family: sans-serif; font-size: 18px; color: #333333\"><b>" +
                type + "</b></h1>\n" +
                "      <table id=\"t01\">\n" +
                "      <tr>\n" +
                "          <th />\n";
        }

        public override string SetColumnFields(string name)
        {
            return
                "          <th>" + WebUtility.HtmlEncode(name) + "</th>\n";
        }
    }
}
