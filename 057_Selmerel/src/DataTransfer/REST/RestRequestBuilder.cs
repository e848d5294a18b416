/*
 * Turns an incoming endpoint request into a record laid out by RestInput.OutboundMeta.
 * BuildCompleteRecord fills the body, request info, parameters and headers. Each section slot is
 * found by name, and a section whose index is -1 is skipped. The body is parsed by a reader chosen
 * by the request format and is checked against the layout; an empty body is rejected when one is
 * required or when data was sent. Parameters combine query values with URL-decoded URL values, and
 * headers are stored as sent. A required parameter or header that is missing raises a bad-request
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Rest;

namespace Selmerel.DataTransfer.REST
{
    public class RestRequestBuilder : DisposableBase
    {
        protected readonly IRestInput RestInput;

        public RestRequestBuilder(IRestInput restInput)
        {
            RestInput = restInput;
        }

        /// <summary>
        /// Each step writes a different referenced slot of the same record, so the steps do not
        /// overwrite one another.
        /// </summary>
        public RecordObject BuildCompleteRecord(IEndpointRequest context)
        {
            var meta = RestInput.OutboundMeta;
            var requestObject = new RecordObject(meta);

            SetBody(context, requestObject);
            SetResponseProperties(context, requestObject);
            SetParameters(context, requestObject);
            SetHeaders(context, requestObject);

            return requestObject;
        }

        protected virtual void SetBody(IEndpointRequest context, RecordObject requestObject)
        {
            // Without a request body section, the Body slot is left unset.
            if (!RestInput.HasRequestBody)
                return;

            var reader = DataReaderRestFactory.CreateInsatnce(RestInput.RequestFormat, RestInput.DoNotOverrideDefaults);
            var body = BuildBody(context, reader);

            // The layout check runs before the body is attached, so a rejected body is never
            // placed in the record.
            VerifyRequestLayout(context.RequestData, body);

            SetRecordObject(body, ref requestObject);
        }

        protected virtual IDataObject BuildBody(IEndpointRequest context, IDataReaderRest reader)
        {
            // Invalid JSON is not handed to the reader; an empty object of the input layout takes
            // its place, and VerifyRequestLayout then decides whether that is acceptable.
            if (IsJsonCorrupt(context))
                return new CDataObject(RestInput.InputLayout);

            return reader.Read(context.RequestData, RestInput.InputLayout);
        }

        private static bool IsJsonCorrupt(IEndpointRequest context) =>
            context.RequestContentType == "application/json" && !JsonHelpers.ValidateJson(context.RequestData).IsValid;

        private void VerifyRequestLayout(string requestData, IDataObject body)
        {
            var isForgedLayout = IsForgedLayout(requestData, body);

            if (isForgedLayout)
                throw new SelmerelApiBadRequestException(Localizable.Messages.BadRequestPleaseRectifyTheParameters.Text);
        }
        private bool IsForgedLayout(string requestData, IDataObject body)
        {
            // The body counts as null only when both its first referenced object and its first
            // child are null or empty.
            var isBodyNull = body.IsReferencedNull(0) && IsChildNull(body);

            // Example: an empty body is rejected when the input requires a body. An empty parse of
            // non-empty request data is also rejected, even when the body is optional.
            return IsBodyRequiredAndNull(isBodyNull) || IsBodyRcvdButInvalid(requestData, isBodyNull);
        }

        private bool IsBodyRequiredAndNull(bool isBodyNull) =>
            RestInput.RequestBodyRequired & isBodyNull;

        private bool IsBodyRcvdButInvalid(string requestData, bool isBodyNull) =>
            !string.IsNullOrEmpty(requestData) & isBodyNull;

        private bool IsChildNull(IDataObject body)
        {
            // A CDataObject with no children is treated as null before GetChild is called.
            if (body is CDataObject cdataObject && cdataObject.Children.Count() == 0)
                return true;
            
            var child = body.GetChild(0);

            if (child == null)
                return true;

            // A child that exists but holds zero items also counts as null.
            return child.GetCount() == 0;
        }

        private void SetParameters(IEndpointRequest context, RecordObject result)
        {
            // The index is -1 when the outbound layout has no Parameters section.
            var parameterIndex = GetIndex("Parameters");

            if (parameterIndex < 0)
                return;

            var parameters = SetUrlAndQueryParameters(context, parameterIndex);
            result.SetReferenced(parameters, parameterIndex);
        }
        
        private void SetHeaders(IEndpointRequest context, RecordObject requestObject)
        {
            var headerIndex = GetIndex("Headers");

            if (headerIndex < 0)
                return;

            var headerParamsMeta = RestInput.OutboundMeta.GetReferencedAt(headerIndex);
            var record = new RecordObject(headerParamsMeta);
            SetHeaderParameters(context, record);
            // Only fields declared with a header location are checked here; all other fields are
            // validated with the query and URL parameters.
            var listofParams = RestInput.Parameters.Fields.OfType<RecordField>().Where(x => x.ParameterType == RestParameterLocationType.Header);
            ValidateHeaders(context, listofParams);

            requestObject.SetReferenced(record, headerIndex);
        }

        /// <summary>
        /// Throws on the first required header that is missing, naming it in the message.
        /// </summary>
        private void ValidateHeaders(IEndpointRequest context, IEnumerable<RecordField> listofParams) =>
            listofParams.ForEach(field =>
            {
                // Header names are compared without regard to letter case.
                if (field.RestParameterRequired
                 && !context.RequestHeaders.Any(x => string.Equals(x.Name, field.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new SelmerelApiBadRequestException(new ApiExceptionErrorInfo(
                        string.Format(Localizable.Strings.RequiredheaderParamIsMissing, field.Name)
                    ));
            });
        private int GetIndex(string constraint)
        {
            var meta = RestInput.OutboundMeta;
            // The lookup is by section name and returns -1 when the name is absent.
            return meta.Referenced.IndexOf(constraint);
        }

        protected void SetRecordObject(IDataObject body, ref RecordObject requestObject)
        {
            var bodyRo = new RecordObject(body);
            // The body is wrapped in a new RecordObject and stored in the slot named "Body" of the
            // request record's own layout.
            var index = requestObject.Meta.Referenced.IndexOf("Body");
            requestObject.SetReferenced(bodyRo, index);
        }

        protected IEnumerable<RecordField> GetRestInputRecords()
        {
            var metaRoot = new RecordObject(RestInput.InputLayout) { Meta = RestInput.InputLayout.Meta };
            // Returns every field of the input layout's meta, cast to RecordField.
            var recordFields = metaRoot.Meta.GetAllFields().Cast<RecordField>();

            return recordFields;
        }

        private void SetResponseProperties(IEndpointRequest context, RecordObject requestObject)
        {
            // Request details are built from the endpoint request and stored in the request-info
            // slot.
            var request = RequestMetaHandler.BuildDataObject(context, (IShowRequestInfoMeta)RestInput);
            var requestIndex = requestObject.Meta.Referenced.IndexOf(RequestMetaHandler.STR_ResquestInfo);
            requestObject.SetReferenced(request, requestIndex);
        }

        private RecordObject SetUrlAndQueryParameters(IEndpointRequest context, int parameterIndex)
        {
            // Query values are set first. URL parameters of the same name then overwrite them.
            var record = ParseQueryParameters(context, parameterIndex);
            SetUrlParameters(context, record);
            var listofParams = RestInput.Parameters.Fields.OfType<RecordField>().Where(x => x.ParameterType != RestParameterLocationType.Header);
            ValidateParameters(context, listofParams);
            return record;
        }

        private void ValidateParameters(IEndpointRequest context, IEnumerable<RecordField> listofParams) =>
            listofParams.ForEach(field =>
             {
                 if (ParamNotProvided(context, field))
                     throw new SelmerelApiBadRequestException(new ApiExceptionErrorInfo(
                         string.Format(Localizable.Strings.RequiredqueryParamIsMissing, field.Name)
                 ));
             });

        private static bool ParamNotProvided(IEndpointRequest context, RecordField field)
        {
            // A required parameter counts as provided if it appears either in the query string or
            // among the URL parameters. URL names are matched case-sensitively, unlike header
            // names.
            return field.RestParameterRequired
                && !context.QueryParams.ContainsParam(field.Name)
                && !context.UrlParameters.Any(x => x.Name == field.Name);
        }

        private void SetHeaderParameters(IEndpointRequest context, RecordObject recordObject) =>
           SetParameters(recordObject, context.RequestHeaders, RestParameterLocationType.Header);

        private void SetUrlParameters(IEndpointRequest context, RecordObject recordObject) =>
            SetParameters(recordObject, context.UrlParameters, RestParameterLocationType.Url);

        private void SetParameters(RecordObject ro, List<NameValue> parameters, RestParameterLocationType parameterType)
        {
            parameters.ForEach(p =>
            {
                // Incoming names that are not in the target record's layout are ignored.
                if (!ro.Meta.Elements.Contains(p.Name))
                    return;

                var paramField = (RecordField)RestInput.Parameters.Fields[p.Name, true];
                // A value is stored only when the parameter's declared location matches the
                // source, so a URL value cannot fill a header field.
                if (paramField.ParameterType == parameterType)
                {
                    // URL decoding turns "a%20b" into "a b"; header values are stored as sent.
                    var value = parameterType == RestParameterLocationType.Header ? p.Value : HttpUtility.UrlDecode(p.Value);
                    ro.SetValue(p.Name, value);
                }
            });
        }

        private RecordObject ParseQueryParameters(IEndpointRequest context, int parameterIndex)
        {
            var queryParameters = context.QueryParams;
            var parameterMeta = RestInput.OutboundMeta.GetReferencedAt(parameterIndex);
            var record = new RecordObject(parameterMeta);

            // With no query string, the record is returned with no query values set; URL
            // parameters are applied afterwards.
            if (queryParameters == null)
                return record;

            // Only declared parameters are copied; query keys with no matching declaration are
            // dropped.
            foreach (var param in RestInput.Parameters.Fields.OfType<RecordField>())
            {
                if (queryParameters.ContainsKey(param.Name))
                    record.SetValue(param.Name, queryParameters.FirstValue(param.Name));
            }

            return record;
        }
    }
}
