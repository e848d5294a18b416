/*
 * Copies a REST operation definition into a CommandEditRestOpenApi item. AddBasics sets the URL,
 * method, parameters, request and response layouts, content types and name.
 * SetUpPaginationInItemData then picks one of four builders by pattern. Each builder casts
 * PaginationInfo to its concrete type and copies the values into the matching PaginationFields
 * object.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Core;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using PaginationFieldsBase = Selmerel.DataTransfer.REST.PaginationFieldsBase;
using PaginationFieldsCursor = Selmerel.DataTransfer.REST.PaginationFieldsCursor;
using PaginationFieldsNextUrl = Selmerel.DataTransfer.REST.PaginationFieldsNextUrl;
using PaginationFieldsOffset = Selmerel.DataTransfer.REST.PaginationFieldsOffset;
using PaginationFieldsPageNumber = Selmerel.DataTransfer.REST.PaginationFieldsPageNumber;
using System.Collections.Generic;

namespace Selmerel.QueryEditor
{
    public static class EditOpenApiHelper
    {
        #region Public Static Methods 

        public static void SetUpPaginationInItemData(CommandEditRestOpenApi itemData, RestOperation operation)
        {
            var pagination = operation.PaginationInfo;
            // Patterns other than the four listed, such as None, leave PaginationFields unchanged.
            switch (pagination.RestPaginationPattern)
            {
                case RestPaginationPattern.Cursor:
                    SetUpCursorPagination(itemData, operation);
                    break;
                case RestPaginationPattern.NextUrl:
                    SetUpNextUrlPagination(itemData, operation);
                    break;
                case RestPaginationPattern.Offset:
                    SetUpOffsetPagination(itemData, operation);
                    break;
                case RestPaginationPattern.PageNumber:
                    SetUpPageNumberPagination(itemData, operation);
                    break;
            }
        }

        public static void SetUpPageNumberPagination(CommandEditRestOpenApi itemData, RestOperation operation)
        {
            // The shared values come straight from PaginationInfo, and only the page-number values
            // need the cast. The cast throws InvalidCastException if PaginationInfo is not a
            // PaginationInfoPageNumber.
            PaginationFieldsBase fields = new PaginationFieldsPageNumber()
            {
                FieldLocation = operation.PaginationInfo.FieldLocation,
                Limit = operation.PaginationInfo.Limit,
                LimitParameterName = operation.PaginationInfo.LimitParameterName,
                ReadTillEnd = operation.PaginationInfo.ReadTillEnd,
                StartPageNumber = ((PaginationInfoPageNumber)operation.PaginationInfo).StartPageNumber,
                TotalPagesToRequest = operation.PaginationInfo.TotalPagesToRequest,
                PageNumberParameterName = ((PaginationInfoPageNumber)operation.PaginationInfo).PageNumberParameterName,
                EndPageNumber = ((PaginationInfoPageNumber)operation.PaginationInfo).EndPageNumber,
            };
            itemData.PaginationFields = fields as PaginationFieldsPageNumber;
        }

        public static void SetUpOffsetPagination(CommandEditRestOpenApi itemData, RestOperation operation)
        {
            // Every value, including Limit and TotalPagesToRequest, is read through the
            // PaginationInfoOffset cast, which throws if the info is of another type.
            var fields = new PaginationFieldsOffset()
            {
                Offset = ((PaginationInfoOffset)operation.PaginationInfo).Offset,
                InitialOffset = ((PaginationInfoOffset)operation.PaginationInfo).InitialOffset,
                OffsetParameterName = ((PaginationInfoOffset)operation.PaginationInfo).OffsetParameterName,
                Limit = ((PaginationInfoOffset)operation.PaginationInfo).Limit,
                TotalPagesToRequest = ((PaginationInfoOffset)operation.PaginationInfo).TotalPagesToRequest,
                LimitParameterName = ((PaginationInfoOffset)operation.PaginationInfo).LimitParameterName
            };
            itemData.PaginationFields = fields;
        }

        public static void SetUpNextUrlPagination(CommandEditRestOpenApi itemData, RestOperation operation)
        {
            // Copies how the next URL is located in a response together with the limit settings.
            // The offset and cursor fields do not apply here.
            var fields = new PaginationFieldsNextUrl
            {
                ReadTillEnd = ((PaginationInfoNextUrl)operation.PaginationInfo).ReadTillEnd,
                NextUrlReceivedParameterPath =
                    ((PaginationInfoNextUrl)operation.PaginationInfo).NextUrlReceivedParameterPath,
                Limit = ((PaginationInfoNextUrl)operation.PaginationInfo).Limit,
                TotalPagesToRequest = ((PaginationInfoNextUrl)operation.PaginationInfo).TotalPagesToRequest,
                LimitParameterName = ((PaginationInfoNextUrl)operation.PaginationInfo)?.LimitParameterName
            };
            itemData.PaginationFields = fields;
        }

        public static void SetUpCursorPagination(CommandEditRestOpenApi itemData, RestOperation operation)
        {
            // Copies both the request parameter that sends the cursor and the path where the
            // cursor is read from a response.
            var fields = new PaginationFieldsCursor
            {
                CursorParameterName = ((PaginationInfoCursor)operation.PaginationInfo).CursorParameterName,
                CursorRecievedParameterPath = ((PaginationInfoCursor)operation.PaginationInfo).CursorRecievedParameterPath,
                Limit = ((PaginationInfoCursor)operation.PaginationInfo).Limit,
                LimitParameterName = ((PaginationInfoCursor)operation.PaginationInfo).LimitParameterName,
                ReadTillEnd = ((PaginationInfoCursor)operation.PaginationInfo).ReadTillEnd,
                TotalPagesToRequest = ((PaginationInfoCursor)operation.PaginationInfo).TotalPagesToRequest
            };
            itemData.PaginationFields = fields;
        }

        public static void AddBasics(CommandEditRestOpenApi itemData, RestOperation operation, RestApiSet apiSet)
        {
            itemData.BaseUrl = apiSet.BaseUrl;
            itemData.SharedConnectionName = apiSet.ApiSharedConnection;

            // Enum.Parse is case-sensitive and throws ArgumentException when the method text is
            // not a RestMethod name.
            itemData.RestMethod = (RestMethod)System.Enum.Parse(typeof(RestMethod), operation.Method);

            // Parameters are first copied from the operation's property list. Parameters found in
            // the URL are then merged in below.
            itemData.RestParameters.AddRange(operation.RestParameterPropertiesList);

            if (!string.IsNullOrEmpty(apiSet.BaseUrl))
            {
                // Only runs when the base URL is non-empty. A URL parameter whose name already
                // exists marks that parameter as a resource parameter, and a new name is added, so
                // no name appears twice.
                RestApiHelper.GetUrlParametersFromApiUrl(apiSet.BaseUrl, operation.ResourcePath
                    , true)
                .ForEach(obj =>
                {
                    if (itemData.RestParameters.Contains(obj.Name))
                        itemData.RestParameters[obj.Name].IsResourceParameter = true;
                    else
                        itemData.RestParameters.Add(obj);
                });
            }

            // RequestLayout is assigned before BuildInputLayout, and RestApiResponses before
            // BuildOutputLayout. Keep these pairs in this order when rearranging the code.
            itemData.RequestLayout = GetRequestBody(operation.RequestMeta, itemData.RestMethod);
            itemData.BuildInputLayout(true);
            itemData.RestApiResponses = operation.Responses;
            itemData.BuildOutputLayout(true);
            itemData.Resource = operation.ResourcePath;
            itemData.InputContentType = operation.InputContentType;
            itemData.OutputContentType = operation.OutputContentType;
            itemData.Summary = operation.Summary;
            itemData.InputText = operation.InputText;
            itemData.ResponseText = operation.ResponseText;
            // Uses the valid name made from OperationId and falls back to one made from the method
            // when that result is null.
            itemData.Name = Common.MakeValidName(operation.OperationId) ?? Common.MakeValidName(operation.Method);
            itemData.GraphQLQuery = operation.GraphQLQuery;
            itemData.InputRawContent = operation.InputRawContent;
            itemData.InputRawContentType = operation.InputRawContentType;
            itemData.HeaderNames = operation.HeaderNames;
        }

        /// <summary>
        /// A non-GET request with no request metadata gets a placeholder "Body" meta converted by
        /// LayoutConverter. Existing metadata is converted directly. A GET request with no metadata
        /// gets a RecordLayout wrapped around the placeholder.
        /// </summary>
        private static BaseLayout GetRequestBody (MetaObject reqMeta,RestMethod restMethod)
        {
            if(reqMeta == null && restMethod!=RestMethod.Get)
                reqMeta = RestApiLayoutHelper.CreateRestMetaPlaceHolder ("Body");
            
            if (reqMeta != null)
                return  new LayoutConverter().CreateRestLayout(reqMeta, null);
            
            return new RecordLayout(RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body"));
            
        }
        #endregion Public Static Methods 
    }
}
