/*
 * Builds a plain-text HTTP-style packet from a RawTextInfo into one StringBuilder. Build writes a
 * request: a method and resource line, a Host line, header parameter lines, non-blank info rows,
 * then the body text. The path fills "{name}" placeholders from URL parameters and gains a query
 * string from query parameters, with values looked up by name in ParamsData. BuildResponsePacket
 * writes a status, Date and header lines instead. StrBuilder is never cleared, so each build call
 * appends after earlier output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

/// <summary>
/// Represents a builder class for constructing raw text packets.
/// </summary>
public class RawPacketBuilder: DisposableBase
{
    public RawPacketBuilder(RawTextInfo info)
    {
        Info = info;
        StrBuilder = new StringBuilder();
    }

    public RawTextInfo Info { get; }

    public StringBuilder StrBuilder { get; }

    /// <summary>
    /// The response subclass overrides this to call BuildResponsePacket instead.
    /// </summary>
    internal virtual string Build()
    {
        BuildRequestPacket();
        return StrBuilder.ToString();
    }

    protected void BuildResponsePacket()
    {
        AppendStatus();
        StrBuilder.AppendLine();
        AppendDate();
        BuildResponseForHeader();
        WriteInfo();
        WriteBody();
    }

    private void AppendDate()
    {
        StrBuilder.Append($"{"Date"}: {DateTime.Now}");
    }

    /// <summary>
    /// A null HttpStatus leaves the first line empty.
    /// </summary>
    private void AppendStatus()
    {
        StrBuilder.Append($"{Info.HttpStatus?.ToUpper()}");
    }

    /// <summary>
    /// Writes every RecordField of Parameters as a header line, whatever its location type.
    /// </summary>
    protected virtual void BuildResponseForHeader()
    {
        Info.Parameters.Fields.OfType<RecordField>().ForEach(AddHeaders);
    }

    /// <summary>
    /// Each part after the first begins with AppendLine, so lines are separated without a trailing
    /// newline and the body follows a single line break.
    /// </summary>
    protected void BuildRequestPacket()
    {
        AppendMethodResource();
        StrBuilder.AppendLine();
        AppendHostName();
        AppendHeaders();
        WriteInfo();
        WriteBody();
    }

    private void AppendHeaders()
    {
        GetHeaders().ForEach(AddHeaders);
    }

    /// <summary>
    /// Returns an empty sequence when Parameters or its Fields is null, so a request without a
    /// layout still gets its method, Host and body lines.
    /// </summary>
    private IEnumerable<RecordField> GetHeaders()
    {
        if (Info.Parameters?.Fields == null)
            return Enumerable.Empty<RecordField>();

        return Info.Parameters.Fields.OfType<RecordField>()
            .Where(x => x.ParameterType == RestParameterLocationType.Header);
    }

    private void AppendHostName()
    {
        StrBuilder.Append($"{"Host"}: {Info.BaseUrl}");
    }

    private void AppendMethodResource()
    {
        var resource = GetResourceWithParams();
        StrBuilder.Append($"{Core.EnumProcessor.GetDescription(Info.Method).ToUpper()} {resource}");
    }

    protected void WriteBody()
    {
        StrBuilder.AppendLine();
        StrBuilder.Append(Info.Text);
    }

    /// <summary>
    /// Rows with a blank or whitespace value are skipped; the rest become "Name : Value" lines.
    /// </summary>
    protected void WriteInfo()
    {
        foreach (DataRow row in Info.Info.Rows)
        {
            var key = row["Name"].ToString();
            var value = row["Value"].ToString();

            if (string.IsNullOrWhiteSpace(value))
                continue;

            StrBuilder.AppendLine();
            StrBuilder.Append($"{key} : {value}");
        }
    }

    protected void AddHeaders(RecordField field)
    {
        StrBuilder.AppendLine();
        StrBuilder.Append($"{field.Name} : {GetValue(field)}");
    }

    /// <summary>
    /// Scans ParamsData in order and returns the first row whose Name equals the field name
    /// exactly; with no match it returns a placeholder, e.g. "&lt;'String'&gt;" for a DataType of
    /// String.
    /// </summary>
    protected string GetValue(RecordField field)
    {
        foreach (DataRow row in Info.ParamsData.Rows)
        {
            if (row["Name"].ToString() == field.Name)
                return row["Value"].ToString();
        }

        return $"{"<"}'{field.DataType}'{">"}";
    }

    protected string GetResourceWithParams()
    {
        var preFix = "/" + Info.Resource;
        var resource = GetUrlParamsStr(preFix);
        var queryParams = GetQueryParamsStr();
        return resource + queryParams;
    }

    /// <summary>
    /// Get the query parameters string which is built by the Query Parameters in the Parameters Grid
    /// </summary>
    /// <returns>query parameters </returns>
    private string GetQueryParamsStr()
    {
        var queryParams = new StringBuilder();
        if (!HasParameterLocType(RestParameterLocationType.Query))
            return queryParams.ToString();

        GetQueryParameters().ForEach(field =>
        {
            queryParams.Append(field.Name);
            queryParams.Append("=");
            var queryParamValue = GetValue(field);

            // An unmatched field still contributes its DataType placeholder, passed through
            // EncodeURL, rather than being dropped.
            var paramValue = queryParamValue?.ToString().EncodeURL();
            queryParams.Append($"{paramValue}");
            queryParams.Append("&");
        });

        // Every pair ends in "&", which GetFormattedString trims, so fields a=1 and b=2 give
        // "?a=1&b=2".
        return "?" + GetFormattedString(queryParams);
    }

    private IEnumerable<RecordField> GetQueryParameters()
    {
        return Info.Parameters.Fields.OfType<RecordField>()
            .Where(x => x.ParameterType == RestParameterLocationType.Query);
    }

    /// <summary>
    /// Removes the last character from the parameters e.g. ( Query? Params&)
    /// </summary>
    /// <param name="queryParams"></param>
    private string GetFormattedString(StringBuilder queryParams)
    {
        return queryParams.ToString().RemoveLastChar();
    }

    /// <summary>
    /// Get the value of the URL Parameters which is built by the URL Parameters in the Parameters Grid
    /// </summary>
    /// <param name="preFix"></param>
    /// <returns>url parameters </returns>
    private string GetUrlParamsStr(string preFix)
    {
        if (!HasParameterLocType(RestParameterLocationType.Url))
        {
            return preFix;
        }

        return AddUrlParameters(preFix);
    }

    private string AddUrlParameters(string preFix)
    {
        var resolvedPreFix = new StringBuilder(preFix);
        GetUrlParameters().ForEach(field =>
        {
            ReplaceUriParamsWithValue(resolvedPreFix, field?.Name);
        });
        return resolvedPreFix.ToString();
    }

    private void ReplaceUriParamsWithValue(StringBuilder preFix, string fieldName)
    {
        var uriName = "{" + fieldName + "}";
        var uriValue = ResolveUriParamToValue(fieldName);

        ReplaceOrAddParam(preFix, uriName, uriValue);
    }

    /// <summary>
    /// With Resource "users/{id}" and id resolving to 5 the placeholder is replaced, giving
    /// "/users/5"; if "{id}" is absent, "/5" is appended. A null value leaves an empty segment.
    /// </summary>
    private void ReplaceOrAddParam(StringBuilder preFix, string uriName, string uriValue)
    {
        if (!preFix.ToString().Contains(uriName))
        {
            preFix.Append("/" + uriValue);
            return;
        }

        preFix.Replace(uriName, uriValue);
    }

    private IEnumerable<RecordField> GetUrlParameters()
    {
        return Info.Parameters.Fields.OfType<RecordField>()
            .Where(x => x.ParameterType == RestParameterLocationType.Url);
    }

    private string ResolveUriParamToValue(string fieldName)
    {
        // DataRowCollection.Find searches by primary key and throws if ParamsData has none; a
        // missing row gives null here, not a placeholder.
        return Info?.ParamsData?.Rows.Find(fieldName)?["Value"]?.ToString()?.EncodeURL();
    }

    /// <summary>
    /// False when Parameters or Fields is null, so the query and URL helpers that read Fields
    /// directly run only when a layout exists.
    /// </summary>
    private bool HasParameterLocType(RestParameterLocationType type)
    {
        return Info.Parameters?.Fields != null &&
            Info.Parameters.Fields.OfType<RecordField>().Any(x => x.ParameterType == type);
    }
}
