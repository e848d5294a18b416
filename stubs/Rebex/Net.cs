// Stand-in for the Rebex library (namespace Rebex.Net: shared session types and the SFTP error), written
// from the calls this product makes. It is not the vendor's code. The SMTP, IMAP and POP3 clients hand
// their work on to MailKit through MailClientBase below.
using System.Net;
using System.Text;
using MailKit;
using MailKit.Security;

namespace Rebex.Net
{
    public enum SslMode
    {
        /// <summary>No TLS.</summary>
        None,
        /// <summary>TLS from the first byte (e.g. IMAPS 993, SMTPS 465, FTPS 990).</summary>
        Implicit,
        /// <summary>Plain connect, then upgrade with STARTTLS / AUTH TLS.</summary>
        Explicit
    }

    /// <summary>Base of the protocol errors.</summary>
    public class NetworkSessionException : Exception
    {
        public NetworkSessionException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>SFTP error. The product only catches it; it calls no SFTP client of this library.</summary>
    public class SftpException : NetworkSessionException
    {
        public SftpException(string message, string protocolCode = null, Exception inner = null) : base(message, inner)
            => ProtocolCode = protocolCode;

        /// <summary>The SFTP status code as text, e.g. "2" for no such file.</summary>
        public string ProtocolCode { get; }
    }

    /// <summary>Connect, TLS, login and logging shared by the SMTP, IMAP and POP3 clients.</summary>
    public abstract class MailClientBase : IDisposable
    {
        private MailService _service;
        private int _timeout = 60000;

        /// <summary>Set before Connect; protocol traffic (without secrets) goes to it.</summary>
        public ILogWriter LogWriter { get; set; }

        /// <summary>Timeout of each operation, in milliseconds.</summary>
        public int Timeout
        {
            get => _timeout;
            set { _timeout = value; if (_service != null) _service.Timeout = value; }
        }

        public bool IsConnected => _service?.IsConnected == true;
        public bool IsAuthenticated => _service?.IsAuthenticated == true;
        public TlsSocket TlsSocket => new(() => IsConnected);

        private protected abstract MailService CreateService(IProtocolLogger logger);

        private protected MailService Service
        {
            get
            {
                if (_service == null)
                {
                    _service = CreateService(LogWriter == null ? new NullProtocolLogger() : new LogWriterProtocolLogger(LogWriter, GetType().Name));
                    _service.Timeout = _timeout;
                }
                return _service;
            }
        }

        /// <summary>Translates the underlying library's errors into this library's exception types.</summary>
        private protected virtual Exception Translate(Exception e) => null;

        private protected T Run<T>(Func<T> action)
        {
            try { return action(); }
            catch (Exception e) when (Translate(e) is { } translated) { throw translated; }
        }

        private protected void Run(Action action) => Run(() => { action(); return true; });

        /// <param name="serverPort">0 picks the protocol's usual port for the SSL mode.</param>
        public void Connect(string serverName, int serverPort, SslMode security = SslMode.None)
            => Run(() => Service.Connect(serverName, serverPort, Map(security)));

        /// <summary>Connects on the usual port; a verifier in <paramref name="parameters"/> may accept a certificate.</summary>
        public async Task<bool> ConnectAsync(string serverName, SslMode security = SslMode.None, TlsParameters parameters = null)
        {
            var service = Service;
            if (parameters?.CertificateVerifier != null)
                service.ServerCertificateValidationCallback = (_, cert, chain, errors) =>
                    TlsParameters.Validate(parameters.CertificateVerifier, TlsSocket, parameters.CommonName ?? serverName, cert, chain, errors);
            try { await service.ConnectAsync(serverName, 0, Map(security)).ConfigureAwait(false); }
            catch (Exception e) when (Translate(e) is { } translated) { throw translated; }
            return service.IsConnected;
        }

        private static SecureSocketOptions Map(SslMode mode) => mode switch
        {
            SslMode.Implicit => SecureSocketOptions.SslOnConnect,
            SslMode.Explicit => SecureSocketOptions.StartTls,
            _ => SecureSocketOptions.None
        };

        /// <summary>
        /// Signs in with user name and password. The method numbers are shared by the IMAP and POP3
        /// authentication enums (and the product's AuthenticationMode): 0 Auto, 1 Plain, 2 DigestMD5,
        /// 3 CramMD5, 4 Login, 5 ClearText, 7 Ntlm, 9 GssApi, 100 Secure, 200 OAuth 2.0 (password = access token).
        /// </summary>
        private protected void Authenticate(string userName, string password, int method)
        {
            var service = Service;
            Run(() =>
            {
                switch (method)
                {
                    case 1: service.Authenticate(new SaslMechanismPlain(userName, password)); break;
                    case 2: service.Authenticate(new SaslMechanismDigestMd5(userName, password)); break;
                    case 3: service.Authenticate(new SaslMechanismCramMd5(userName, password)); break;
                    case 4: service.Authenticate(new SaslMechanismLogin(userName, password)); break;
                    case 7: service.Authenticate(new SaslMechanismNtlm(userName, password)); break;
                    case 9: service.Authenticate(new SaslMechanismGssapi(userName, password)); break;
                    case 200: service.Authenticate(new SaslMechanismOAuth2(userName, password)); break;
                    case 5:
                        // The protocol's own clear-text login (IMAP LOGIN, POP3 USER/PASS) instead of SASL.
                        service.AuthenticationMechanisms.Clear();
                        service.Authenticate(userName, password);
                        break;
                    case 100:
                        // Never send the password in the clear over an unencrypted channel.
                        if (!service.IsSecure)
                        {
                            service.AuthenticationMechanisms.Remove("PLAIN");
                            service.AuthenticationMechanisms.Remove("LOGIN");
                        }
                        service.Authenticate(userName, password);
                        break;
                    default: service.Authenticate(userName, password); break;
                }
            });
        }

        /// <summary>
        /// OAuth 2.0 sign-in with a Base64 SASL XOAUTH2 string: "user=NAME\x01auth=Bearer TOKEN\x01\x01".
        /// </summary>
        private protected async Task AuthenticateXOAuth2Async(string base64InitialResponse)
        {
            var text = Encoding.ASCII.GetString(Convert.FromBase64String(base64InitialResponse));
            string user = null, token = null;
            foreach (var field in text.Split('\x01', StringSplitOptions.RemoveEmptyEntries))
            {
                if (field.StartsWith("user=", StringComparison.Ordinal)) user = field.Substring(5);
                else if (field.StartsWith("auth=Bearer ", StringComparison.OrdinalIgnoreCase)) token = field.Substring(12);
            }
            if (user == null || token == null)
                throw new ArgumentException("The string is not a Base64 XOAUTH2 initial response.", nameof(base64InitialResponse));
            try { await Service.AuthenticateAsync(new SaslMechanismOAuth2(user, token)).ConfigureAwait(false); }
            catch (Exception e) when (Translate(e) is { } translated) { throw translated; }
        }

        /// <summary>Says goodbye to the server (POP3 deletions are committed here) and closes the connection.</summary>
        public void Disconnect()
        {
            if (_service?.IsConnected == true)
                Run(() => _service.Disconnect(true));
        }

        public void Dispose()
        {
            _service?.Dispose();
            _service = null;
        }
    }

    /// <summary>Hands MailKit's protocol trace to an <see cref="ILogWriter"/>, with secrets masked.</summary>
    internal sealed class LogWriterProtocolLogger : IProtocolLogger
    {
        private readonly ILogWriter _writer;
        private readonly string _area;

        public LogWriterProtocolLogger(ILogWriter writer, string area)
        {
            _writer = writer;
            _area = area;
        }

        public IAuthenticationSecretDetector AuthenticationSecretDetector { get; set; }

        public void LogConnect(Uri uri) => _writer.Write(LogLevel.Info, _area, "Connecting to " + uri);
        public void LogClient(byte[] buffer, int offset, int count) => Log("C: ", buffer, offset, count, mask: true);
        public void LogServer(byte[] buffer, int offset, int count) => Log("S: ", buffer, offset, count, mask: false);

        private void Log(string prefix, byte[] buffer, int offset, int count, bool mask)
        {
            var copy = new byte[count];
            Buffer.BlockCopy(buffer, offset, copy, 0, count);
            if (mask && AuthenticationSecretDetector != null)
                foreach (var secret in AuthenticationSecretDetector.DetectSecrets(buffer, offset, count))
                    for (var i = 0; i < secret.Length; i++)
                        copy[secret.StartIndex - offset + i] = (byte)'*';
            _writer.Write(LogLevel.Info, _area, prefix + Encoding.UTF8.GetString(copy).TrimEnd('\r', '\n'));
        }

        public void Dispose() { }
    }
}
