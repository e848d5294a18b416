/*
 * Copies a diagram REST/OpenAPI item's settings onto a new RestOperation before it is added to an
 * API set. Parameters and responses are cloned by XML serialization rather than shared with the
 * item. Pagination is copied only when a pattern is chosen. A factory first creates the
 * PaginationInfo, and then the fields for that pattern are copied, chosen by the runtime type of
 * the item's pagination fields. Each pattern-specific method casts the factory's result to the
 * info type that matches its fields.
 */
using Selmerel.Core;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using PaginationFieldsCursor = Selmerel.DataTransfer.REST.PaginationFieldsCursor;
using PaginationFieldsNextUrl = Selmerel.DataTransfer.REST.PaginationFieldsNextUrl;
using PaginationFieldsOffset = Selmerel.DataTransfer.REST.PaginationFieldsOffset;
using PaginationFieldsPageNumber = Selmerel.DataTransfer.REST.PaginationFieldsPageNumber;

namespace Selmerel.QueryEditor
{
    public class ApiBrowserTreeDragDropHelper
    {
        /// <summary>
        /// Parameters are appended without clearing the list first, which suits the freshly
        /// constructed operation that AddToApiSet passes in.
        /// </summary>
        public static void PopulateOperation(DataflowItemDataRestOpenApi itemData, RestOperation restOperation)
        {
            foreach (RestParameterProperties param in itemData.RestParameters)
                restOperation.RestParameterPropertiesList.Add(param.CloneWithXmlSerialization());

            restOperation.InputContentType = itemData.InputContentType;
            restOperation.OutputContentType = itemData.OutputContentType;
            // RequestMeta is null when the item has no input layout or no meta.
            restOperation.RequestMeta = itemData.InputLayout?.Meta?.CreateRestMetaObject();
            restOperation.Responses = itemData.RestApiResponses.CloneWithXmlSerialization();
            restOperation.Method = itemData.RestMethod.ToString();

            // Falls back to the item name only when the summary yields null, not when it yields an
            // empty string. Example: if MakeValidName returns "get_user_list", the summary becomes
            // "get user list".
            restOperation.Summary = GetValidSummary(itemData.Summary) ?? GetValidSummary(itemData.Name);

            restOperation.OperationId = itemData.Name;
            restOperation.ResourcePath = itemData.Resource;
            restOperation.InputText = itemData.InputText;
            restOperation.ResponseText = itemData.ResponseText;
            restOperation.GraphQLQuery = itemData.GraphQLQuery;
            restOperation.InputRawContent = itemData.InputRawContent;
            restOperation.InputRawContentType = itemData.InputRawContentType;
        }

        public static void PopulatePaginationFields(DataflowItemDataRestOpenApi itemData, RestOperation restOperation)
        {
            // With no pattern, PaginationInfo keeps whatever the RestOperation constructor gave
            // it.
            if (itemData.PaginationFields.RestPaginationPattern == RestPaginationPattern.None)
                return;

            // We want to keep all of the pagination info
            SetPaginationFields(restOperation, itemData);
        }

        private static void SetPaginationFields(RestOperation restOperation, DataflowItemDataRestOpenApi itemData)
        {
            // The casts in the Update methods depend on this factory returning the info type that
            // pairs with the fields type, such as PaginationInfoOffset for PaginationFieldsOffset;
            // a mismatch throws InvalidCastException.
            restOperation.PaginationInfo = PaginationInfoBase.CreateInstance(itemData.PaginationFields);

            // The first matching type wins. A fields type not listed here keeps only what the
            // factory set.
            if (itemData.PaginationFields is PaginationFieldsOffset offset)
                UpdateFieldsOffset(restOperation, offset);

            else if (itemData.PaginationFields is PaginationFieldsCursor cursor)
                UpdateFieldsCursor(restOperation, cursor);

            else if (itemData.PaginationFields is PaginationFieldsNextUrl nextUrl)
                UpdateFieldsNextUrl(restOperation, nextUrl);

            else if (itemData.PaginationFields is PaginationFieldsPageNumber paginationFieldsPageNumber)
                UpdateFieldsPageNumber(restOperation, paginationFieldsPageNumber);
        }

        private static void UpdateFieldsPageNumber(RestOperation restOperation, PaginationFieldsPageNumber paginationFieldsPageNumber)
        {
            var paginationInfo = (PaginationInfoPageNumber)restOperation.PaginationInfo;

            paginationInfo.FieldLocation = paginationFieldsPageNumber.FieldLocation;
            paginationInfo.Limit = paginationFieldsPageNumber.Limit;
            paginationInfo.LimitParameterName = paginationFieldsPageNumber.LimitParameterName;
            paginationInfo.ReadTillEnd = paginationFieldsPageNumber.ReadTillEnd;
            paginationInfo.StartPageNumber = paginationFieldsPageNumber.StartPageNumber;
            paginationInfo.TotalPagesToRequest = paginationFieldsPageNumber.TotalPagesToRequest;
            paginationInfo.PageNumberParameterName = paginationFieldsPageNumber.PageNumberParameterName;
            paginationInfo.EndPageNumber = paginationFieldsPageNumber.EndPageNumber;

            restOperation.PaginationInfo = paginationInfo;
        }

        private static void UpdateFieldsOffset(RestOperation restOperation, PaginationFieldsOffset paginationFieldsOffset)
        {
            var paginationInfo = (PaginationInfoOffset)restOperation.PaginationInfo;

            paginationInfo.Offset = paginationFieldsOffset.Offset;
            paginationInfo.InitialOffset = paginationFieldsOffset.InitialOffset;
            paginationInfo.Limit = paginationFieldsOffset.Limit;
            paginationInfo.LimitParameterName = paginationFieldsOffset.LimitParameterName;
            paginationInfo.TotalPagesToRequest = paginationFieldsOffset.TotalPagesToRequest;
            paginationInfo.OffsetParameterName = paginationFieldsOffset.OffsetParameterName;

            restOperation.PaginationInfo = paginationInfo;
        }

        private static void UpdateFieldsCursor(RestOperation restOperation, PaginationFieldsCursor paginationFieldsCursor)
        {
            var paginationInfo = (PaginationInfoCursor)restOperation.PaginationInfo;

            paginationInfo.CursorParameterName = paginationFieldsCursor.CursorParameterName;
            paginationInfo.CursorRecievedParameterPath = paginationFieldsCursor.CursorRecievedParameterPath;
            paginationInfo.Limit = paginationFieldsCursor.Limit;
            paginationInfo.LimitParameterName = paginationFieldsCursor.LimitParameterName;
            paginationInfo.ReadTillEnd = paginationFieldsCursor.ReadTillEnd;
            paginationInfo.TotalPagesToRequest = paginationFieldsCursor.TotalPagesToRequest;

            restOperation.PaginationInfo = paginationInfo;
        }

        private static void UpdateFieldsNextUrl(RestOperation restOperation, PaginationFieldsNextUrl paginationfieldsNextUrl)
        {
            var paginationInfo = (PaginationInfoNextUrl)restOperation.PaginationInfo;

            paginationInfo.NextUrlReceivedParameterPath = paginationfieldsNextUrl.NextUrlReceivedParameterPath;
            paginationInfo.ReadTillEnd = paginationfieldsNextUrl.ReadTillEnd;
            paginationInfo.Limit = paginationfieldsNextUrl.Limit;
            paginationInfo.TotalPagesToRequest = paginationfieldsNextUrl.TotalPagesToRequest;
            paginationInfo.LimitParameterName = paginationfieldsNextUrl.LimitParameterName;

            restOperation.PaginationInfo = paginationInfo;
        }

        private static string GetValidSummary(string name)
        {
            // Underscores are turned into spaces after the name is made valid, so the summary
            // reads as words.
            return name.MakeValidName()?.Replace("_", " ");
        }
    }
}
