using System;

namespace Selmerel.Core.Web
{
    /// <summary>
    /// One file to send to a trading partner over AS2: where to, from and to whom, and the
    /// certificates that sign and encrypt it.
    /// </summary>
    public class FileSendRequest
    {
        public Uri Uri { get; set; }

        /// <summary>
        /// Only the file name part is sent to the partner.
        /// </summary>
        public string FileName { get; set; }

        public byte[] FileData { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        /// <summary>
        /// Name holds the proxy address; an empty name sends without a proxy.
        /// </summary>
        public WebTestPlugins.AS2Helpers.ProxySettings ProxySettings { get; set; }

        public int TimeoutMs { get; set; }

        /// <summary>
        /// A PKCS#12 file holding the sender's certificate with its private key.
        /// </summary>
        public string SigningCertFilename { get; set; }

        public string SigningCertPassword { get; set; }

        /// <summary>
        /// The partner's public certificate; without one the message is sent signed only.
        /// </summary>
        public string RecipientCertFilename { get; set; }
    }
}
