/*
 * Turns an Event Grid incoming-call event into a record holding a newly generated context id, the
 * caller's raw identifier, the incoming call context and the server call id.
 */
using Selmerel.DataTransfer.AIFeatures.AiVoiceAgent;
using Azure.Messaging.EventGrid;
using Azure.Messaging.EventGrid.SystemEvents;
using System.Text.Json;

namespace Selmerel.AiService.Models
{
    public record IncomingCallInfo(Guid contextId, CallerId callerId, string incomingCallContext, string serverCallId)
    {
        public static IncomingCallInfo From(EventGridEvent gridEvent)
        {
            var incomingCallEventData = gridEvent.Data.ToObjectFromJson<AcsIncomingCallEventData>();
            // Returns null rather than throwing when the event data deserializes to null, so
            // callers must check the result.
            if (incomingCallEventData is null) { return null; }

            return new IncomingCallInfo
            (
                contextId: Guid.NewGuid(),
                callerId: new CallerId(incomingCallEventData.FromCommunicationIdentifier.RawId),
                incomingCallContext: incomingCallEventData.IncomingCallContext,
                serverCallId: incomingCallEventData.ServerCallId
            );
        }
    }
}
