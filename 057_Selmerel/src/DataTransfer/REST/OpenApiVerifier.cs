/*
 * Checks the configuration of a REST OpenAPI dataflow item and reports each problem to a shared
 * FlowDocumentVerifier under the item's name, instead of throwing. Verify runs every check in a
 * fixed sequence: layouts, shared connection and authentication, the pagination field in the
 * output layout, pagination parameters, pagination template fields, and ETag headers. No check
 * stops the ones after it. The constructor keeps the item data along with its name, pagination
 * settings, parameters and shared connection name. The verifier's RestApiSharedConnections
 * dictionary is the only outside state that is read.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.REST
{
    internal class OpenApiVerifier:  DisposableBase
    {
        private readonly DataflowItemDataRestOpenApi _ItemData;
        private readonly string Name;
        private readonly PaginationFieldsBase PaginationFields;
        private readonly RestParameterPropertiesList RestParameters;
        private readonly string SharedConnectionName;
        private FlowDocumentVerifier Verifier;
        public OpenApiVerifier(DataflowItemDataRestOpenApi openApi, FlowDocumentVerifier verifier)
        {
            _ItemData = openApi;
            Name = openApi.Name;
            PaginationFields = openApi.PaginationFields;
            RestParameters = openApi.RestParameters;
            SharedConnectionName = openApi.SharedConnectionName;
            Verifier = verifier;
        }

        /// <summary>
        /// Collects problems through separate helpers. Pagination parameter errors are gathered
        /// into a local list first and then forwarded as messages.
        /// </summary>
        public void Verify()
        {
            var restClientLayoutHandler = new RestClientLayoutHandler(_ItemData);
            restClientLayoutHandler.VerifyLayouts(Name, Verifier);
            VerifySharedConnectionStuff();
            VerifyFieldsRemovedForPagination();

            var parameterErrors = new List<string>();
            PaginationFields.VerifyParameters(RestParameters, parameterErrors);
            parameterErrors.ForEach(m => Verifier.AddMessage(Name, m));
            VerifyPaginationFields();
            
            VerifyHeaders();
        }

        /// <summary>
        /// ETag checks apply only when EnableEtags is set. The retrieving and updating checks are
        /// independent, so an item that does both gets both checks.
        /// </summary>
        private void VerifyHeaders()
        {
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
            // The header name is compared by exact, case-sensitive equality with "If-Match".
            if (_ItemData.HeaderNames.Any(x => x == "If-Match"))
            {
                Verifier.AddError(Name, Localizable.Strings.InvalidEtagUpdate);
            }
        }

        private void VerifyEtagRetrival()
        {
            if (_ItemData.HeaderNames.Any(x => x == "If-None-Match"))
            {
                Verifier.AddError(Name, Localizable.Strings.InvalidEtagRetrival);
            }
        }

        private void VerifyFieldsRemovedForPagination()
        {
            // When PaginationFields is null, null == false is false, so the check goes on. It
            // skips only when a pagination pattern explicitly does not use an incoming value.
            if (PaginationFields?.UsesIncomingValue == false) return;
            // Needs an output layout with at least one referenced object, otherwise there is
            // nothing to search.
            if (_ItemData.OutputLayout == null || _ItemData.OutputLayout.Referenced.Count <= 0) return;

            var elementPaths = GetElementPaths(_ItemData.OutputLayout);
            // The cursor's received path takes priority. The next-URL path is used only when the
            // cursor path is null or empty, which includes the case where the pattern is not a
            // cursor pattern.
            var fieldName = (PaginationFields as PaginationFieldsCursor)?.CursorRecievedParameterPath;
            
            if (string.IsNullOrEmpty(fieldName))
            {
                fieldName = (PaginationFields as PaginationFieldsNextUrl)?.NextUrlReceivedParameterPath;
            }

            // When fieldName is not among the qualified paths, a message is added. This includes
            // the case where neither pattern supplied a path.
            if (!elementPaths.Contains(fieldName))
            {
                Verifier.AddMessage(Name, string.Format(Localizable.Messages.PaginationBodyFieldCannotBeEmpty.Text, PaginationFields?.RestPaginationPattern.ToString().PascalCaseWithSpace()));
            }
        }

        private void VerifyPaginationFields()
        {
            // Pagination types opt in through interfaces. The output-layout check and the
            // input-layout check are independent, and one type may implement both.
            if ((PaginationFields as IVerifyPaginationFields) is { } template)
            {
                var templateFields = template.VerifyFields(_ItemData.OutputLayout);
                templateFields.ForEach(x => Verifier.AddMessage(Name, x));
            }
            
            if ((PaginationFields as IVerifyInputPaginationFields) is {} templateInput)
            {
                templateInput.Verify(_ItemData.InputLayout).ForEach(x => Verifier.AddMessage(Name, x));
            }
        }

        /// <summary>
        /// Runs only for items that name a shared connection. An empty BaseUrl is reported but
        /// checking continues. An unknown connection stops before VerifyAuthInfo, since there is
        /// nothing to inspect.
        /// </summary>
        private void VerifySharedConnectionStuff()
        {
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
                var error = string.Format(Localizable.Messages.SharedConnectionP0NotFoundOrNotAccessible.Text, SharedConnectionName);
                Verifier.AddMessage(Name, error);
                return;
            }
            
            VerifyAuthInfo();
        }

        /// <summary>
        /// Looks the connection up again. It reports a message when the connection, its connect
        /// info or its authentication info is null, or when IsInvalid returns true.
        /// </summary>
        private void VerifyAuthInfo()
        {
            Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection sharedConnection = null;
            
            Verifier.RestApiSharedConnections?.TryGetValue(SharedConnectionName, out sharedConnection);
            var authentication = sharedConnection?.ApiConnectInfo?.AuthenticationInfo;
            if (authentication == null || authentication.IsInvalid())
            {
                var error = string.Format(Localizable.Messages.NullAccessAndRequestToken.Text, SharedConnectionName);
                Verifier.AddMessage(Name, error);
            }
        }

        /// <summary>
        /// Qualifies each non-collection element path with the layout name. For example, layout
        /// "Output" with path "paging.cursor" yields "Output.paging.cursor".
        /// </summary>
        private List<string> GetElementPaths(IMetaObject layout)
        {
            var elementPaths = layout.GetElementPathsExcludingCollection();
            elementPaths = elementPaths.Select(s => layout.Name + "." + s).ToList();
            return elementPaths;
        }
    }
}
