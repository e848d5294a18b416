// Stand-in for the Rebex library (SMTP client of Rebex.Net), written from the calls this product makes.
// It is not the vendor's code; the work is handed on to MailKit's SmtpClient.
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using Rebex.Mail;

namespace Rebex.Net
{
    public enum SmtpAuthentication
    {
        /// <summary>SASL XOAUTH2 with a Base64 initial response (same as <see cref="XOAuth2"/>).</summary>
        OAuth20 = 200,
        XOAuth2 = OAuth20
    }

    public class SmtpResponse
    {
        public SmtpResponse(int code, string description)
        {
            Code = code;
            Description = description;
        }

        /// <summary>The reply code, e.g. 535 for rejected credentials.</summary>
        public int Code { get; }
        public string Description { get; }
    }

    public class SmtpException : NetworkSessionException
    {
        public SmtpException(string message) : base(message) { }

        public SmtpException(string message, SmtpResponse response, Exception inner) : base(message, inner)
            => Response = response;

        /// <summary>The server's reply, or null when the error did not come from a reply.</summary>
        public SmtpResponse Response { get; }
    }

    public class Smtp : MailClientBase
    {
        private protected override MailService CreateService(IProtocolLogger logger) => new SmtpClient(logger);

        private protected override Exception Translate(Exception e) => e switch
        {
            SmtpCommandException c => new SmtpException(c.Message, new SmtpResponse((int)c.StatusCode, c.Message), c),
            AuthenticationException a => new SmtpException(a.Message, new SmtpResponse(535, a.Message), a),
            SmtpProtocolException p => new SmtpException(p.Message, null, p),
            _ => null
        };

        public void Login(string userName, string password) => Authenticate(userName, password, 0);

        /// <param name="token">Base64 SASL XOAUTH2 initial response.</param>
        public Task LoginAsync(string token, SmtpAuthentication method) => AuthenticateXOAuth2Async(token);

        public void Send(MailMessage message) => Run(() => ((SmtpClient)Service).Send(message.ToMime()));
    }
}
