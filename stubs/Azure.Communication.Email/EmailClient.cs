// Stand-in for EmailClient of Azure.Communication.Email (no registry here serves it): the connection string is read
// as the SDK reads it ("endpoint=...;accesskey=..."), a send checks its arguments, and then fails with Azure.Core's
// RequestFailedException, since no Azure Communication Services endpoint is reachable from here.
using Azure;

namespace Azure.Communication.Email
{
    public class EmailClient
    {
        private readonly Uri _endpoint;

        /// <summary>Reads an Azure Communication Services connection string: "endpoint=https://...;accesskey=...".</summary>
        public EmailClient(string connectionString)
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

        /// <summary>Sends one e-mail to one recipient.</summary>
        public virtual Task<EmailSendOperation> SendAsync(WaitUntil waitUntil, string senderAddress, string recipientAddress,
            string subject, string htmlContent, string plainTextContent = default,
            CancellationToken cancellationToken = default)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(senderAddress);
            ArgumentException.ThrowIfNullOrWhiteSpace(recipientAddress);
            ArgumentException.ThrowIfNullOrWhiteSpace(subject);
            cancellationToken.ThrowIfCancellationRequested();

            return Task.FromException<EmailSendOperation>(new RequestFailedException(0,
                $"No Azure Communication Services email service is reachable from here ({_endpoint.Host}): the e-mail to {recipientAddress} was not sent."));
        }
    }
}
