/*
 * Writes the credential part of the curl command and closes the URL quote that the request part
 * left open. The credential text comes from CurlRestClientAuthentication for REST OpenAPI items
 * and from CurlRestPublishingAuthentication for all other items. That text is then either put into
 * the URL as a query pair or written as a -H header.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal sealed class CurlAuthenticationBuilder : CurlBuilderBase
    {
        private ISupportsPreviewRawData _ItemData;

        public CurlAuthenticationBuilder(StringBuilder curlInfo, ISupportsPreviewRawData itemData)
        {
            _ItemData = itemData;
            OnInitialize(curlInfo);
        }

        protected override void OnInitialize(StringBuilder curlInfo)
        {
            var authInfo = GetAuth();
            ProcessAuthentication(authInfo, curlInfo);
            AppendEndToken(curlInfo);
        }

        private void ProcessAuthentication(string authInfo, StringBuilder curlInfo)
        {
            if (!string.IsNullOrEmpty(authInfo))
            {
                AppendAuth(curlInfo, authInfo);
                return;
            }

            // With no credential, only the quote that closes the URL is written, and the end token
            // then adds a space.
            curlInfo.Append(Quote);
        }

        private void AppendAuth(StringBuilder curlInfo, string authInfo)
        {
            if (IsApiKeyQuery())
            {
                var appendToken = GetAppendToken(curlInfo, authInfo);

                curlInfo.Append($"{appendToken}{authInfo}{Quote}");
            }
            else
            {
                // The first Quote closes the URL, e.g. ' -H 'Authorization: Bearer t' when Quote
                // is a single quote.
                curlInfo.Append($"{Quote} -H {Quote}{authInfo}{Quote}");
            }
        }

        private string GetAppendToken(StringBuilder curlInfo, string authInfo)
        {
            // Searches the whole command text so far, so any '?' already written, normally in the
            // URL, makes the separator '&'.
            if (!curlInfo.ToString().Contains('?'))
            {
                return "?";
            }

            return "&";
        }

        private bool IsApiKeyQuery()
        {
            if (_ItemData is DataflowItemDataRestOpenApi restOpenApi)
            {
                return restOpenApi.AuthInfo.ApiKeyLocation == ApiKeyLocationType.Query;
            }

            return false;
        }

        private string GetAuth()
        {
            if (_ItemData is DataflowItemDataRestOpenApi restOpenApi)
            {
                return GetRestClientAuth(restOpenApi);
            }

            return GetRestPublishingAuth(_ItemData as DataflowItemDataApiPublishingBase);
        }

        private string GetRestClientAuth(DataflowItemDataRestOpenApi restOpenApi)
        {
            var curlRestClient = new CurlRestClientAuthentication(restOpenApi);
            return curlRestClient.ProcessAuthentication();
        }

        private string GetRestPublishingAuth(DataflowItemDataApiPublishingBase restPublishing)
        {
            var curlRestPublish = new CurlRestPublishingAuthentication(restPublishing);
            return curlRestPublish.ProcessAuthentication();
        }
    }
}
