/*
 * Supplies the h1 heading and HTML-encoded header cells for contingency tables.
 */
using System.Net;

namespace Selmerel.Visualization
{
    public class HTMLContingencyRenderer : HTMLModelInfoRenderer
    {
        public override string InitializeSetColumnFields(string type)
        {
            return
                "      <h1 style=\"text-align: left; font-family: sans-serif; font-size: 18px; color: #333333\"><b>" + type + "</b></h1>\n";
        }

        /// <summary>
        /// Each call yields one th cell. Encoding keeps field names that contain markup characters
        /// as plain text.
        /// </summary>
        public override string SetColumnFields(string name)
        {
            return
                "          <th>" + WebUtility.HtmlEncode(name) + "</th>\n";
        }
    }
}
