using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Selmerel.Core.Web;

namespace WebTestPlugins.AS2Helpers
{
    /// <summary>
    /// Sends a file to an AS2 partner: signed with the sender's certificate, encrypted for the
    /// partner when a partner certificate is given, and posted with the AS2 headers.
    /// </summary>
    public static class AS2Send
    {
        /// <summary>
        /// Throws when the partner does not answer with a success status.
        /// </summary>
        public static HttpStatusCode SendFile(FileSendRequest request)
        {
            var fileName = Path.GetFileName(request.FileName);
            var contentPart = AS2MIMEUtilities.CreateContentPart(request.FileData, fileName);
            var signature = AS2Encryption.Sign(Encoding.ASCII.GetBytes(contentPart), request.SigningCertFilename, request.SigningCertPassword);
            var boundary = "_" + Guid.NewGuid().ToString("N") + "_";
            var message = Encoding.ASCII.GetBytes(AS2MIMEUtilities.CreateSignedMessage(contentPart, signature, boundary));

            ByteArrayContent body;
            if (string.IsNullOrWhiteSpace(request.RecipientCertFilename))
            {
                // Without encryption the signed entity's headers become the HTTP headers.
                var separator = Array.IndexOf(message, (byte)'\n') + 3;
                body = new ByteArrayContent(message, separator, message.Length - separator);
                body.Headers.TryAddWithoutValidation("Content-Type", $"multipart/signed; protocol=\"application/pkcs7-signature\"; micalg=sha-256; boundary=\"{boundary}\"");
            }
            else
            {
                body = new ByteArrayContent(AS2Encryption.Encrypt(message, request.RecipientCertFilename));
                body.Headers.TryAddWithoutValidation("Content-Type", "application/pkcs7-mime; smime-type=enveloped-data; name=\"smime.p7m\"");
                body.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = "smime.p7m" };
            }

            using var handler = new HttpClientHandler();
            if (!string.IsNullOrWhiteSpace(request.ProxySettings.Name))
            {
                handler.Proxy = new WebProxy(request.ProxySettings.Name)
                {
                    Credentials = string.IsNullOrWhiteSpace(request.ProxySettings.Username)
                        ? CredentialCache.DefaultCredentials
                        : new NetworkCredential(request.ProxySettings.Username, request.ProxySettings.Password, request.ProxySettings.Domain)
                };
                handler.UseProxy = true;
            }

            using var client = new HttpClient(handler);
            if (request.TimeoutMs > 0)
            {
                client.Timeout = TimeSpan.FromMilliseconds(request.TimeoutMs);
            }

            using var httpRequest = new HttpRequestMessage(HttpMethod.Post, request.Uri) { Content = body };
            httpRequest.Headers.TryAddWithoutValidation("AS2-Version", "1.2");
            httpRequest.Headers.TryAddWithoutValidation("AS2-From", Quote(request.From));
            httpRequest.Headers.TryAddWithoutValidation("AS2-To", Quote(request.To));
            httpRequest.Headers.TryAddWithoutValidation("Message-ID", $"<{Guid.NewGuid():N}@{Environment.MachineName}>");
            httpRequest.Headers.TryAddWithoutValidation("Subject", fileName);
            httpRequest.Headers.TryAddWithoutValidation("Mime-Version", "1.0");

            using var response = client.Send(httpRequest);
            response.EnsureSuccessStatusCode();
            return response.StatusCode;
        }

        /// <summary>
        /// AS2 names with spaces are sent in quotes.
        /// </summary>
        private static string Quote(string name)
        {
            return name != null && name.Contains(' ') ? "\"" + name + "\"" : name;
        }
    }
}
