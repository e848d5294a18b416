/*
 * Turns a parameter collection into a form-style body of escaped name=value pairs joined by '&'. A
 * null or empty collection gives an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Unicode;
using System.Web;

namespace Selmerel.DataTransfer;

public class UrlEncoder
{
    public static string ConvertToUrlEncodedBody(ParameterCollection parameters)
    {
        if (parameters == null || parameters.Count == 0)
        {
            return string.Empty;
        }

        var stringBuilder = new StringBuilder();

        // Parameters with blank names are skipped. The '&' depends on the builder already holding
        // text, so skips leave no stray separator. For example, a=1, a blank name and b give
        // "a=1&b=".
        foreach (var parameter in parameters.Where(parameter => !string.IsNullOrWhiteSpace(parameter.Name)))
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append('&');
            }

            stringBuilder.Append(Uri.EscapeDataString(parameter.Name));
            stringBuilder.Append('=');
            if (!string.IsNullOrWhiteSpace(parameter.DefaultValue))
                stringBuilder.Append(Uri.EscapeDataString(parameter.DefaultValue));
        }

        return stringBuilder.ToString();
    }
}
