/*
 * Runs a fixed chain of validators over each endpoint request and stops at the first validator
 * whose response says not to go on. Initialize must run before Process, because it creates the
 * list that Process reads.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.REST;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
    internal class EndpointRequestValidator : RequestProcessorBase
    {
        private List<IEndpointRequestValidator> _Validators;

        public EndpointRequestValidator(IServerComponentHost host,
            ServerComponentApiEndpointManagerBase epManager)
            : base(epManager)
        {
            Host = host;
        }

        public override void Initialize()
        {
            // The order matters: license, endpoint lookup, service availability, request type,
            // content type, special parameters, then record checks.
            _Validators = [
                new LicenseValidator(EndpointManager),
                new EndpointRuntimeValidator(EndpointManager),
                new ServiceAvailibilityValidator(EndpointManager),
                new RequestTypeValidator(),
                new ContentTypeValidator(EndpointManager),
                new SpecialParametersValidator(EndpointManager),
                new EndpointRequestRecordValidator(EndpointManager)
            ];
        }

        public override bool Process(EndpointRequest request)
        {
            // Select and Where are deferred, so validators run one at a time as the loop pulls
            // them. Returning on the first failed response means the remaining validators are
            // never called.
            var failedResponse = _Validators
                .Select(validator => validator.Validate(request))
                .Where(epResponse => !epResponse.CanProcessNext());

            foreach (var response in failedResponse)
            {
                // The failing response completes the request, and false tells the caller not to
                // continue.
                request.RaiseCompleted(response);
                return false;
            }

            return true;
        }
    }
}
