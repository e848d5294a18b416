// Stand-in for CallAutomationClient of Azure.Communication.CallAutomation (no registry here serves it): the
// connection string is read as the SDK reads it ("endpoint=...;accesskey=..."); answering a call would go to the
// Azure Communication Services endpoint, which is not reachable from here, so it fails with Azure.Core's
// RequestFailedException.
using Azure;

namespace Azure.Communication.CallAutomation
{
    public class CallAutomationClient
    {
        private readonly Uri _endpoint;

        /// <summary>Reads an Azure Communication Services connection string: "endpoint=https://...;accesskey=...".</summary>
        public CallAutomationClient(string connectionString)
        {
            ArgumentException.ThrowIfNullOrEmpty(connectionString);
            var parts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var segment in connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                var index = segment.IndexOf('=');
                if (index <= 0)
                {
                    throw new FormatException($"Invalid connection string segment '{segment}'.");
                }

                parts[segment.Substring(0, index).Trim()] = segment.Substring(index + 1).Trim();
            }

            if (!parts.TryGetValue("endpoint", out var endpoint) || string.IsNullOrEmpty(endpoint))
            {
                throw new InvalidOperationException("Required connection string parameter 'endpoint' is missing.");
            }

            if (!parts.TryGetValue("accesskey", out var accessKey) || string.IsNullOrEmpty(accessKey))
            {
                throw new InvalidOperationException("Required connection string parameter 'accesskey' is missing.");
            }

            _endpoint = new Uri(endpoint, UriKind.Absolute);
        }

        /// <summary>Answers an incoming call, with the callback and media streaming the options give.</summary>
        public virtual Task<Response<AnswerCallResult>> AnswerCallAsync(AnswerCallOptions options,
            CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(options);
            cancellationToken.ThrowIfCancellationRequested();

            return Task.FromException<Response<AnswerCallResult>>(new RequestFailedException(0,
                $"No Azure Communication Services call automation service is reachable from here ({_endpoint.Host}): the call was not answered."));
        }
    }
}
