// Stand-in for CallAutomationEventParser and the call automation events of Azure.Communication.CallAutomation (no
// registry here serves it): a cloud event that Azure Communication Services posts to a call's callback URL is read
// by its type ("Microsoft.Communication.<Event>") into the event of that name; a type this stand-in does not know
// gives null, as the SDK gives for events it does not know.
using System.Text.Json;
using Azure.Messaging;

namespace Azure.Communication.CallAutomation
{
    public static class CallAutomationEventParser
    {
        private const string EventPrefix = "Microsoft.Communication.";

        private static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true };

        public static CallAutomationEventBase Parse(CloudEvent cloudEvent)
        {
            ArgumentNullException.ThrowIfNull(cloudEvent);
            if (cloudEvent.Data is null)
            {
                throw new ArgumentException("The cloud event carries no data.", nameof(cloudEvent));
            }

            var eventType = cloudEvent.Type ?? string.Empty;
            if (eventType.StartsWith(EventPrefix, StringComparison.OrdinalIgnoreCase))
            {
                eventType = eventType.Substring(EventPrefix.Length);
            }

            var json = cloudEvent.Data.ToString();
            return eventType switch
            {
                nameof(CallConnected) => JsonSerializer.Deserialize<CallConnected>(json, Options),
                nameof(CallDisconnected) => JsonSerializer.Deserialize<CallDisconnected>(json, Options),
                nameof(MediaStreamingStarted) => JsonSerializer.Deserialize<MediaStreamingStarted>(json, Options),
                nameof(MediaStreamingStopped) => JsonSerializer.Deserialize<MediaStreamingStopped>(json, Options),
                nameof(MediaStreamingFailed) => JsonSerializer.Deserialize<MediaStreamingFailed>(json, Options),
                _ => null
            };
        }
    }

    /// <summary>What every call automation event carries.</summary>
    public abstract class CallAutomationEventBase
    {
        public string CallConnectionId { get; set; }

        public string ServerCallId { get; set; }

        public string CorrelationId { get; set; }

        public string OperationContext { get; set; }

        public ResultInformation ResultInformation { get; set; }
    }

    /// <summary>The outcome an event reports: code, sub-code and message.</summary>
    public class ResultInformation
    {
        public int? Code { get; set; }

        public int? SubCode { get; set; }

        public string Message { get; set; }
    }

    public class CallConnected : CallAutomationEventBase
    {
    }

    public class CallDisconnected : CallAutomationEventBase
    {
    }

    public class MediaStreamingStarted : CallAutomationEventBase
    {
    }

    public class MediaStreamingStopped : CallAutomationEventBase
    {
    }

    public class MediaStreamingFailed : CallAutomationEventBase
    {
    }
}
