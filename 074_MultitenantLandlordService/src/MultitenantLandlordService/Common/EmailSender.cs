/*
 * Sends a composed MailMessage through an SMTP client that authenticates with the configured
 * username and password over SSL.
 */
using System.Net;
using System.Net.Mail;

namespace MultitenantLandlordService.Common;

public class EmailSender
{
    public void SendEmail(EmailSettings emailSettings, MailMessage message)
    {
        using var client = new SmtpClient(emailSettings.SmtpServer, emailSettings.SmtpPort);

        client.UseDefaultCredentials = false;
        client.Credentials = new NetworkCredential(emailSettings.SmtpUsername, emailSettings.SmtpPassword);
        client.EnableSsl = true;

        try
        {
            client.Send(message);
        }
        catch (Exception ex)
        {
            // Only the message text of the original failure is kept; the caught exception is not
            // attached as an inner exception.
            throw new Exception("Failed to send email: " + ex.Message);
        }
    }
}
