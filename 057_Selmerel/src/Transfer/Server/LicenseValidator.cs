/*
 * Blocks endpoint requests when the host's current license package lacks the Data Services item,
 * answering 402 Payment Required. Otherwise it returns a default response.
 */
using System.Net;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.REST;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
    internal class LicenseValidator : ValidatorBase
    {
        public LicenseValidator(ServerComponentApiEndpointManagerBase epManager) : base(epManager)
        {
        }

        public override EndpointResponse Validate(EndpointRequest request)
        {
            var response = new EndpointResponse();

            // CurrentPackage is read on every request, so a license change is seen on the next
            // call.
            if (!Host.LicenseManager.CurrentPackage.IsItemLicensed("Data Services"))
            {
                response = new EndpointResponse(HttpStatusCode.PaymentRequired,
                    new ErrorInfo(Localizable.Strings.DataservicePkgRequired));
            }

            return response;
        }
    }
}
