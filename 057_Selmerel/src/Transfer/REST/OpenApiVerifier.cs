/*
 * Checks an OpenAPI REST dataflow item's settings and reports problems to a FlowDocumentVerifier
 * under the item's name. The constructor copies the item's name, pagination fields, parameters and
 * shared connection name, and other checks read the item directly. Verify runs the layout,
 * shared-connection, pagination and ETag header checks in sequence, each adding messages or errors
 * to the verifier.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using DataflowItemDataRestOpenApi = Selmerel.Transfer.Dataflow.DataflowItemDataRestOpenApi;
using DataflowItemDataSharedRestApiConnection = Selmerel.Transfer.Dataflow.DataflowItemDataSharedRestApiConnection;

namespace Selmerel.Transfer.REST
{
    internal class OpenApiVerifier : DisposableBase
    {
        private readonly DataflowItemDataRestOpenApi _ItemData;
        private FlowDocumentVerifier Verifier;

        private readonly string Name;
        private readonly PaginationFieldsBase PaginationFields;
        private readonly RestParameterPropertiesList RestParameters;
        private readonly string SharedConnectionName;

        /// <summary>
        /// These values are captured once, so later changes to them on the item are not seen, while
        /// _ItemData is read live.
        /// </summary>
        public OpenApiVerifier(DataflowItemDataRestOpenApi openApi, FlowDocumentVerifier verifier)
        {
            _ItemData = openApi;
            Name = openApi.Name;
            PaginationFields = openApi.PaginationFields;
            RestParameters = openApi.RestParameters;
            SharedConnectionName = openApi.SharedConnectionName;

            Verifier = verifier;
        }

        public void Verify()
        {
            var clientLayoutHandler = new RestClientLayoutHandler(_ItemData); //Verifying the layouts
            clientLayoutHandler.VerifyLayouts(Name, Verifier);

            VerifySharedConnectionStuff();
            VerifyFieldsRemovedForPagination();

            var paginationFieldErrors = new List<string>();

            // Parameter errors are gathered into a list and then each is added with the Error
            // type.
            PaginationFields.VerifyParameters(RestParameters, paginationFieldErrors);
            paginationFieldErrors.ForEach(m => Verifier.AddMessage(Name, m, MessageType.Error));

            VerifyPaginationFields();
            VerifyHeaders();
        }

        private void VerifyHeaders()
        {
            // ETag header checks run only when ETags are enabled, and both run when the item both
            // retrieves and updates.
            if (!_ItemData.EnableEtags)
            {
                return;
            }

            if (_ItemData.IsRetrieving)
            {
                VerifyEtagRetrival();
            }

            if (_ItemData.IsUpdating)
            {
                VerifyEtagUpdating();
            }
        }

        private void VerifyEtagUpdating()
        {
            // The comparison is exact and case-sensitive, so an explicit "If-Match" header counts
            // only with this casing.
            var etagHeaderExists = _ItemData.HeaderNames.Any(x => x == "If-Match");
            if (etagHeaderExists)
            {
                Verifier.AddError(Name, Localizable.Strings.InvalidEtagUpdate);
            }
        }

        private void VerifyEtagRetrival()
        {
            var etagHeaderExists = _ItemData.HeaderNames.Any(x => x == "If-None-Match");
            if (etagHeaderExists)
            {
                Verifier.AddError(Name, Localizable.Strings.InvalidEtagRetrival);
            }
        }

        private void VerifyFieldsRemovedForPagination()
        {
            // The "!= false" test is true when PaginationFields is null or UsesIncomingValue is
            // true, and the check also needs referenced output elements.
            var outgoingFieldsExist = PaginationFields?.UsesIncomingValue != false && _ItemData.OutputLayout != null && _ItemData.OutputLayout.Referenced.Count > 0;

            if (!outgoingFieldsExist) return;

            // Paths are prefixed with the layout name, so layout "Out" with element "data.next"
            // gives "Out.data.next".
            var outputFields = GetElementPaths(_ItemData.OutputLayout);

            // The cursor path is preferred, and the next-URL path is the fallback. If
            // PaginationFields is neither type, pathName stays null, no path matches, and the
            // message is added.
            var pathName = (PaginationFields as PaginationFieldsCursor)?.CursorRecievedParameterPath;
            if (string.IsNullOrEmpty(pathName))
            {
                pathName = (PaginationFields as PaginationFieldsNextUrl)?.NextUrlReceivedParameterPath;
            }

            if (!outputFields.Contains(pathName))
            {
                Verifier.AddMessage(Name, string.Format(Localizable.Messages.PaginationBodyFieldcannotbeEmpty.Text, PaginationFields?.RestPaginationPattern.ToString()?.PascalCaseWithSpace()));
            }
        }

        private void VerifyPaginationFields()
        {
            // An object implementing both interfaces gets both the output and the input checks.
            if (PaginationFields is IVerifyPaginationFields iOutPagination)
            {
                iOutPagination.VerifyFields(_ItemData.OutputLayout).ForEach(x =>
                {
                    Verifier.AddMessage(Name, x);
                });
            }

            if (PaginationFields is IVerifyInputPaginationFields iInPagination)
            {
                var result = iInPagination.Verify(_ItemData.InputLayout);
                result.ForEach(x =>
                {
                    Verifier.AddMessage(Name, x);
                });
            }
        }

        private void VerifySharedConnectionStuff()
        {
            // Runs only for items that name a shared connection. An empty BaseUrl is reported
            // without stopping, but an unknown connection name ends the check before the
            // authentication test.
            if (string.IsNullOrEmpty(SharedConnectionName))
            {
                return;
            }

            if (string.IsNullOrEmpty(_ItemData.BaseUrl))
            {
                Verifier.AddMessage(Name, Localizable.Messages.BaseUrlIsEmpty.Text);
            }

            if (!Verifier.RestApiSharedConnections.ContainsKey(SharedConnectionName))
            {
                var message = string.Format(Localizable.Messages.SharedConnectionP0NotFoundOrNotAccessible.Text, SharedConnectionName);
                Verifier.AddMessage(Name, message);
                return;
            }

            VerifyAuthInfo();
        }

        private void VerifyAuthInfo()
        {
            DataflowItemDataSharedRestApiConnection sharedConnection = null;
            // The ContainsKey test above ensures a lookup hit. A missing or invalid
            // AuthenticationInfo produces the message.
            Verifier.RestApiSharedConnections?.TryGetValue(SharedConnectionName, out sharedConnection);
            var authInfo = sharedConnection?.ApiConnectInfo?.AuthenticationInfo;
            if (authInfo == null || authInfo.IsInvalid())
            {
                var message = string.Format(Localizable.Messages.NullAccessAndRequestToken.Text, SharedConnectionName);
                Verifier.AddMessage(Name, message);
            }
        }

        private List<string> GetElementPaths(IMetaObject layout)
        {
            return layout.GetElementPathsExcludingCollection().Select(s => layout.Name + "." + s).ToList();
        }
    }
}
