/*
 * Writes the method and the start of the URL: "-X METHOD ", then the opening Quote and the base
 * URL joined to the resource with its parameters. The closing quote is left to
 * CurlAuthenticationBuilder, which CurlBuilder constructs next.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class CurlRequestBuilder : CurlBuilderBase
    {
        public CurlRequestBuilder(StringBuilder curlInfo)
        {
            OnInitialize(curlInfo);
        }

        protected override void OnInitialize(StringBuilder curlInfo)
        {
            curlInfo.Append($"{QuoteMethod(RawInfo)} ");
            curlInfo.Append(QuoteHostAndResource(RawInfo));
        }

        private string QuoteMethod(RawTextInfo rawInfo)
        {
            // The method's enum description is upper-cased, so a description of post gives -X
            // POST.
            return $"{"-X"} {EnumProcessor.GetDescription(rawInfo.Method).ToUpper()}";
        }

        private string QuoteHostAndResource(RawTextInfo rawInfo)
        {
            var host = QuoteHost(rawInfo);
            var value = GetResourceWithParams();

            return ValidateUrl(host, value);
        }

        private string ValidateUrl(string host, string resource)
        {
            return Quote + CheckForSlashes(host, resource);
        }

        private string CheckForSlashes(string host, string resource)
        {
            if (host.EndsWith('/') && resource.StartsWith('/'))
            {
                return host.RemoveLastChar() + resource;
            }
            else
            {
                return CheckForNoSlash(host, resource);
            }

        }

        private string CheckForNoSlash(string host, string resource)
        {
            if (!host.EndsWith('/') && !resource.StartsWith('/'))
            {
                return host + ($"/{resource}");
            }

            return host + resource;
        }

        private string QuoteHost(RawTextInfo rawInfo)
        {
            return rawInfo?.BaseUrl?.ToString();
        }
    }
}
