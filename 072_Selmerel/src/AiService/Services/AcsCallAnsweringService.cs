/*
 * Answers incoming calls delivered as Event Grid events. Each answered call gets its own callback
 * URL and bidirectional mixed-audio streaming over a WebSocket on the same service base address. A
 * subscription validation event short-circuits the loop and returns its validation code instead.
 */
using Selmerel.AiService.Models;
using Azure.Communication.CallAutomation;
using Azure.Messaging.EventGrid;
using Azure.Messaging.EventGrid.SystemEvents;
using Selmerel.DataTransfer.AIFeatures.AiVoiceAgent;

namespace Selmerel.AiService.Services
{
    public class AcsCallAnsweringService : ICallAnsweringService
    {
        private CallAutomationClient _automationClient;

        public AcsCallAnsweringService(CallAutomationClient callAutomationClient)
        {
            _automationClient = callAutomationClient;
        }

        /// <summary>
        /// Events are handled in order: a validation event returns at once, so events after it are
        /// not answered, though earlier ones already were. An event IncomingCallInfo cannot read
        /// throws VoiceCallException and stops the loop. Otherwise the result is null.
        /// </summary>
        public async Task<object> AnswerIncomingAsync(string rawRequestBody, string serviceBaseUri)
        {
            // Get event from cloud with data
            foreach (var incomingCallEvent in EventGridEvent.ParseMany(BinaryData.FromString(rawRequestBody)))
            {
                if (incomingCallEvent.EventType == "Microsoft.EventGrid.SubscriptionValidationEvent")
                {
                    var eventData = incomingCallEvent.Data.ToObjectFromJson<SubscriptionValidationEventData>();
                    return new { ValidationCode = eventData.ValidationCode };
                }

                var callAnswerOptions = GetCallAnswerOptions(incomingCallEvent, serviceBaseUri);

                //Answer the caller
                await _automationClient.AnswerCallAsync(callAnswerOptions);
            }

            return null;
        }

        private static AnswerCallOptions GetCallAnswerOptions(EventGridEvent gridEvent, string serviceBaseUri)
        {
            var callInfo = IncomingCallInfo.From(gridEvent);
            if (callInfo == null)
            {
                throw new VoiceCallException("Could not fetch callInfo from event data");
            }

            var rootUrl = new Uri(serviceBaseUri);
            var callbackUriWithId =
                new Uri(rootUrl, $"callbacks/{callInfo.contextId}?callerId={callInfo.callerId}");

            var mediaStreamingOptions = new MediaStreamingOptions(
                transportUri: new Uri(serviceBaseUri.Replace("https", "wss") + "ws"),
                MediaStreamingContent.Audio,
                MediaStreamingAudioChannel.Mixed)
            {
                StartMediaStreaming = true,
                EnableBidirectional = true,
                AudioFormat = AudioFormat.Pcm24KMono
            };

            //Answer the call with Configuration

            var answerCallOptions =
                new AnswerCallOptions(callInfo.incomingCallContext, callbackUriWithId)
                {
                    MediaStreamingOptions = mediaStreamingOptions,
                };

            return answerCallOptions;
        }
    }
}
