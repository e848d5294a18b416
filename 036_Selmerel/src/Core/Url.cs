/*
 * Builds request URLs from a template. Setting Template splits off the query string, records path
 * placeholders and query pairs as parameters and discards earlier ones. SetParamValue then fills
 * values, encoding them unless sent as plain text, and GetFullUrl substitutes path values and
 * appends the query parameters in stored order. Template must be set before SetParamValue, which
 * throws for unknown names.
 */
using Selmerel.Localization;
using System.Text;
using System.Web;

namespace Selmerel.Core;

public class Url
{
    public string BaseUrl { get; private set; } = string.Empty;

    private readonly List<RestParameterProperties> _Parameters = [];

    public string? Template
    {
        // A null or empty template is ignored, leaving the earlier base URL and parameters in
        // place.
        set
        {
            if (!string.IsNullOrEmpty(value))
                ParseTemplate(value);
        }
    }
    private void ParseTemplate(string template)
    {
        // Only the text between the first and second '?' becomes the query; anything after a
        // second '?' is dropped.
        string[] sections = template.Split('?');
        BaseUrl = sections[0];
        string? queryString = sections.Length > 1 ? sections[1] : null;

        _Parameters.Clear();

        RestApiHelper.GetUrlParametersFromApiResourcePath(string.Empty, BaseUrl)
            .ForEach(p => _Parameters.Add(new RestParameterProperties { Name = p.Name, ParameterType = RestParameterLocationType.Url }));

        if (!string.IsNullOrEmpty(queryString))
        {
            queryString.Split('&').ForEach(p =>
            {
                string[] nameValue = p.Split('=');
                // Only the first '=' splits name from value, so "filter=a=b" gives name "filter"
                // and value "a=b", and a bare "flag" gets a null value; template values are stored
                // as written, without encoding.
                AddQueryParameter(nameValue[0], nameValue.Length > 1 ? string.Join("=", nameValue.Skip(1)) : null, false);
            });
        }
    }

    public string GetFullUrl(bool includeEmptyQueryValues = true, bool includeUrlParameterName = true)
    {
        string url = BaseUrl;

        // Replace values in the path of the Url
        foreach (RestParameterProperties p in _Parameters.Where(p => p.ParameterType == RestParameterLocationType.Url))
        {
            // When includeUrlParameterName is false the placeholders stay in the URL; a null value
            // removes the placeholder, since String.Replace treats a null replacement as empty.
            if (includeUrlParameterName)
            {
                url = url.Replace("{" + p.Name + "}", p.Value);
            }
        }

        string queryParamString = BuildQueryParamString(includeEmptyQueryValues);

        return url + queryParamString;
    }

    private string BuildQueryParamString(bool includeEmptyQueryValues)
    {
        StringBuilder queryParamString = new();
        bool first = true;
        foreach (RestParameterProperties param in _Parameters.Where(p => p.ParameterType == RestParameterLocationType.Query))
        {
            // Null values are left out only when includeEmptyQueryValues is false: a=1 and b=null
            // give "?a=1&b=" by default and "?a=1" otherwise, and no parameters give an empty
            // string.
            if (includeEmptyQueryValues || param.Value != null)
            {
                if (first)
                {
                    queryParamString.Append('?');
                }
                else
                {
                    queryParamString.Append('&');
                }
                first = false;

                queryParamString.Append(param.Name);
                queryParamString.Append('=');
                queryParamString.Append(param.Value);
            }
        }
        return queryParamString.ToString();
    }

    public void AddQueryParameter(string name, string? value = null, bool sendAsPlainText = false)
    {
        // The first one wins for a repeated query name, so a template with "a=1&a=2" keeps only
        // a=1.
        if (!_Parameters.Any(p => p.ParameterType == RestParameterLocationType.Query && p.Name == name))
        {
            _Parameters.Add(new RestParameterProperties { Name = name, Value = value, ParameterType = RestParameterLocationType.Query, SendValueAsPlainText = sendAsPlainText });
        }
    }

    public void SetParamValue(string paramName, string value)
    {
        SetParamValue(paramName, value, false);
    }

    public void SetParamValue(string paramName, string value, bool sendAsPlainText)
    {
        // Matches by name in any location, path or query, taking the first such parameter.
        RestParameterProperties? param = _Parameters.FirstOrDefault(p => p.Name == paramName);

        if (param == null)
        {
            throw new RestParameterException(string.Format(Localizable.Strings.ParameterNotFound, paramName));
        }

        param.SendValueAsPlainText = sendAsPlainText;
        param.Value = GetValue(value, param);
    }

    private string GetValue(string? value, RestParameterProperties param)
    {
        if (param.SendValueAsPlainText)
        {
            return value;
        }

        return GetEncodedUrl(value);
    }

    private string GetEncodedUrl(string value)
    {
        // URI.EscapeDataString escape method encodes spaces to %20
        // On the other hand HttpUtility.Encode method encodes spaces to + which  does not work for REST API parameters
        // Thus we override the spaces encoding to %20 if the value contains a space
        if (!String.IsNullOrWhiteSpace(value) && value.Contains(' '))
        {
            return Uri.EscapeDataString(value);
        }

        return HttpUtility.UrlEncode(value);
    }

    public bool AnyQueryValuesMissing()
    {
        // An empty string counts as provided; only null values count as missing.
        return _Parameters.Any(p => p.ParameterType == RestParameterLocationType.Query && p.Value == null);
    }

    public IEnumerable<RestParameterProperties> GetQueryParameters()
    {
        return _Parameters.Where(p => p.ParameterType == RestParameterLocationType.Query);
    }
}
