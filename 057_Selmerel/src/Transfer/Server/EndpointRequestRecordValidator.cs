/*
 * Checks the record read from the request. A missing record gives 400 with a generic
 * rectify-the-parameters message, and a record that reports messages gives 400 listing them.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using System.Linq;
using System.Net;

namespace Selmerel.Transfer.Server
{
    internal class EndpointRequestRecordValidator : ValidatorBase
    {
        public EndpointRequestRecordValidator(ServerComponentApiEndpointManagerBase epManager) : base(epManager) { }

        public override EndpointResponse Validate(EndpointRequest request)
        {
            var response = new EndpointResponse();

            AddInfo(request, Localizable.Strings.ValidatingRequestRecord);

            var record = request.GetRequestRecord();
            if (record is null)
            {
                AddError(request, Localizable.Strings.InvalidRequestRecord);
                return new EndpointResponse(HttpStatusCode.BadRequest, new ErrorInfo(Localizable.Messages.BadRequestPleaseRectifyTheParameters.Text));
            }

            var messages = record?.GetMessagesDeep().ToArray();

            // All messages from GetMessagesDeep are joined with newlines, so messages A and B
            // become the error text "A\nB". With no messages, the default response is returned.
            if (messages is not null && messages.GetCount() > 0)
            {
                response = new EndpointResponse(HttpStatusCode.BadRequest,
                    new ErrorInfo(messages.Select(item => item.Message).ToDelimitedString("\n")));
            }

            return response;
        }
    }
}
