/*
 * Turns an incoming endpoint request into a record shaped by the input's OutboundMeta, filling its
 * Body, request info, Parameters and Headers slots in that order. The body is parsed with a reader
 * for the configured request format. It is rejected with a bad-request exception when it is
 * required but empty, or when data was sent but parsed to nothing. Query and URL values fill the
 * parameter record and request headers fill the header record. A parameter or header marked
 * required but absent from the request also raises a bad-request exception, so any returned record
 * has passed these checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Rest;

namespace Selmerel.Transfer.Dataflow;

public class RestRequestBuilder
{
    private readonly IRestInput RestInput;

    public RestRequestBuilder(IRestInput restInput)
    {
        RestInput = restInput;
    }

    /// <summary>
    /// Any of the Set steps can throw SelmerelApiBadRequestException; the body is checked first, so
    /// an invalid body is reported before missing parameters or headers.
    /// </summary>
    public RecordObject BuildCompleteRecord(IEndpointRequest context)
    {
        var requestRecord = new RecordObject(RestInput.OutboundMeta);

        SetBody(context, requestRecord);
        SetResponseProperties(context, requestRecord);
        SetParameters(context, requestRecord);
        SetHeaders(context, requestRecord);

        return requestRecord;
    }

    private void SetBody(IEndpointRequest context, RecordObject requestObject)
    {
        if (!RestInput.HasRequestBody)
            return;

        IDataObject body;
        var reader = DataReaderRestFactory.CreateInsatnce(RestInput.RequestFormat, RestInput.DoNotOverrideDefaults);

        body = BuildBody(context, reader);

        VerifyRequestLayout(context.RequestData, body);

        SetRecordObject(body, ref requestObject);
    }

    private IDataObject BuildBody(IEndpointRequest context, IDataReaderRest reader)
    {
        // Corrupt JSON yields an empty data object on the input layout instead of an exception
        // here; VerifyRequestLayout then decides whether that empty body is acceptable.
        if (IsJsonCorrupt(context))
            return new CDataObject(RestInput.InputLayout, null);
        return reader.Read(context.RequestData, RestInput.InputLayout);
    }

    // Returning default body layout if JSON body passed in the request is invalid.
    private static bool IsJsonCorrupt(IEndpointRequest context)
    {
        // The content type is compared exactly, so a value with a charset suffix skips this check
        // and goes straight to the reader.
        return context.RequestContentType == "application/json"
               && !JsonHelpers.ValidateJson(context.RequestData).Item1;
    }

    private void VerifyRequestLayout(string requestData, IDataObject body)
    {
        if (IsForgedLayout(requestData, body))
            throw new SelmerelApiBadRequestException(Localizable.Messages.BadRequestPleaseRectifyTheParameters.Text);
    }

    private bool IsForgedLayout(string requestData, IDataObject body)
    {
        // A body counts as empty only when its first reference is null and it has no usable first
        // child.
        bool isBodyNull = body.IsReferencedNull(0) && IsChildNull(body);
        // For example, an optional empty body with no request data passes, while the same empty
        // body with non-empty request data is rejected.
        return IsBodyRequiredAndNull(isBodyNull) || IsBodyRcvdButInvalid(requestData, isBodyNull);
    }

    private bool IsBodyRequiredAndNull(bool isBodyNull)
    {
        return RestInput.RequestBodyRequired & isBodyNull;
    }

    private bool IsBodyRcvdButInvalid(string requestData, bool isBodyNull)
    {
        return !string.IsNullOrEmpty(requestData) & isBodyNull;
    }

    private bool IsChildNull(IDataObject body)
    {
        // A CDataObject with no children is treated as empty before GetChild is called.
        if (body is CDataObject { Children.Length: 0 })
        {
            return true;
        }

        var child = body.GetChild(0);
        if (child is null)
        {
            return true;
        }

        // A present first child with a count of zero also counts as empty.
        return child.GetCount() == 0;
    }

    private void SetParameters(IEndpointRequest context, RecordObject result)
    {
        // A negative index means the outbound meta has no Parameters slot, so parameter filling
        // and required-parameter validation are both skipped.
        var parameterIndex = GetIndex("Parameters");
        if (parameterIndex < 0) return;
        var parameterRecord = SetUrlAndQueryParameters(context, parameterIndex);
        result.SetReferenced(parameterRecord, parameterIndex);
    }

    private void SetHeaders(IEndpointRequest context, RecordObject requestObject)
    {
        int idx = GetIndex("Headers");
        if (idx < 0)
        {
            return;
        }

        var headerMeta = RestInput.OutboundMeta.GetReferencedAt(idx);

        var header = new RecordObject(headerMeta);
        SetHeaderParameters(context, header);
        // Only parameters declared with the Header location are checked against the request
        // headers.
        var headers = RestInput.Parameters.Fields.OfType<RecordField>()
            .Where(x => x.ParameterType == RestParameterLocationType.Header);

        ValidateHeaders(context, headers);

        requestObject.SetReferenced(header, idx);
    }

    /// <summary>
    /// This method handles the case if a required header is provided in the 
    /// header parameters of the node, but it's not provided in the request.
    /// </summary>
    /// <param name="context">The context conataining the request data</param>
    /// <param name="listofParams">The dictionary containing the parameters</param>
    private void ValidateHeaders(IEndpointRequest context, IEnumerable<RecordField> listofParams)
    { 
        // Header names are matched case-insensitively, as HTTP header names are; the first missing
        // required header stops the build with its name in the message.
        listofParams.ForEach(field =>
        {
            if (
                field.RestParameterRequired
                && !context.RequestHeaders.Any(x => string.Equals(x.Name, field.Name, StringComparison.OrdinalIgnoreCase))
            )
            {
                throw new SelmerelApiBadRequestException(new ApiExceptionErrorInfo(
                    String.Format(Localizable.Strings.RequiredheaderParamIsMissing, field.Name)));
            }
        });
    }

    /// <summary>
    /// Returns the position of the named referenced meta; callers treat a negative value as an
    /// absent slot.
    /// </summary>
    private int GetIndex(string constraint) => RestInput.OutboundMeta.Referenced.IndexOf(constraint);

    private void SetRecordObject(IDataObject body, ref RecordObject requestObject)
    {
        RecordObject bodyRecord = new RecordObject(body, null);
        int index = requestObject.Meta.Referenced.IndexOf("Body");
        requestObject.SetReferenced(bodyRecord, index);
    }

    private void SetResponseProperties(IEndpointRequest context, RecordObject requestObject)
    {
        // The cast requires RestInput to also implement IShowRequestInfoMeta; otherwise it throws
        // InvalidCastException.
        var requestInfo = RequestMetaHandler.BuildDataObject(context, (IShowRequestInfoMeta)RestInput);
        int index = requestObject.Meta.Referenced.IndexOf(RequestMetaHandler.STR_ResquestInfo);
        requestObject.SetReferenced(requestInfo, index);
    }

    private RecordObject SetUrlAndQueryParameters(IEndpointRequest context,
        int parameterIndex)
    {
        // Query values are set first, then URL values overwrite any Url-located field of the same
        // name, so a path value wins over a query value.
        var parameterRecord = ParseQueryParameters(context, parameterIndex);
        SetUrlParameters(context, parameterRecord);

        // Header parameters are left out here because SetHeaders validates them against the
        // request headers.
        var parameters = RestInput.Parameters.Fields.OfType<RecordField>()
            .Where(x => x.ParameterType != RestParameterLocationType.Header);

        ValidateParameters(context, parameters);

        return parameterRecord;
    }

    /// <summary>
    /// This method handles the case if a required parameter (query or URL)
    /// is provided in the endpoint parameter of the node,
    /// but it's not provided in the request.
    /// </summary>
    /// <param name="context">The context conataining the request data</param>
    /// <param name="listofParams">The list containing the parameters</param>
    private void ValidateParameters(IEndpointRequest context,
        IEnumerable<RecordField> listofParams)
    {
        listofParams.ForEach(field =>
        {
            if (ParamNotProvided(context, field))
            {
                throw new SelmerelApiBadRequestException(new ApiExceptionErrorInfo(
                    String.Format(Localizable.Strings.RequiredqueryParamIsMissing, field.Name)));
            }
        });
    }

    private static bool ParamNotProvided(IEndpointRequest context, RecordField field)
    {
        // A required parameter passes if it appears in either the query or the URL parameters; URL
        // names are compared case-sensitively.
        return field.RestParameterRequired &&
               !context.QueryParams.ContainsParam(field.Name)
               && !context.UrlParameters.Any(x => x.Name == field.Name);
    }

    private void SetHeaderParameters(IEndpointRequest context, RecordObject recordObject)
    {
        SetParameters(recordObject, context.RequestHeaders, RestParameterLocationType.Header);
    }

    private void SetUrlParameters(IEndpointRequest context, RecordObject recordObject)
    {
        SetParameters(recordObject, context.UrlParameters, RestParameterLocationType.Url);
    }

    private void SetParameters(RecordObject ro,
        List<NameValue> parameters,
        RestParameterLocationType parameterType)
    {
        parameters.ForEach(p =>
        {
            // Names that the target record's meta does not define are ignored.
            if (!ro.Meta.Elements.Contains(p.Name))
                return;

            // This if statement prevents misplacing parameter values at some edge cases.
            if (((RecordField)RestInput.Parameters.Fields[p.Name, true]).ParameterType == parameterType)
            {
                // Values are URL-decoded before storing, so "%20" becomes a space; header values
                // are stored as sent.
                var value = parameterType == RestParameterLocationType.Header ? p.Value : System.Web.HttpUtility.UrlDecode(p.Value);
                ro.SetValue(p.Name, value);
            }
        });
    }

    private RecordObject ParseQueryParameters(IEndpointRequest context, int parameterIndex)
    {
        var queryParams = context.QueryParams;

        var paramConstraint = RestInput.OutboundMeta
            .GetReferencedAt(parameterIndex);

        var record = new RecordObject(paramConstraint);
        // With no query collection an empty parameter record is returned, and the caller still
        // applies URL values and validation.
        if (queryParams == null)
            return record;
        // Each declared parameter found in the query gets the value from FirstValue; query keys
        // that are not declared are ignored.
        foreach (RecordField field in RestInput.Parameters.Fields.OfType<RecordField>())
        {
            if (queryParams.ContainsKey(field.Name))
                record.SetValue(field.Name, queryParams.FirstValue(field.Name));
        }

        return record;
    }
}
