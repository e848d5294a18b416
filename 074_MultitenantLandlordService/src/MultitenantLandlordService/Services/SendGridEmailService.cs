/*
 * Sends invitation emails through SendGrid with a dynamic template, filling it with the
 * organization name and invitation link. A missing API key fails before any request, and any
 * response other than 202 Accepted becomes an exception carrying the response body.
 */
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using MultitenantLandlordService.Constants;
using SendGrid;
using SendGrid.Helpers.Mail;
using System.Net;

namespace MultitenantLandlordService.Services
{
    public class SendGridEmailService : IEmailService
    {
        private readonly string _apiKey;

        public SendGridEmailService(AppConfig appConfig)
        {
            _apiKey = appConfig.SendGridApiKey;
        }

        public async Task SendInvitationEmailAsync(string recipientEmail, string organizationName, string invitationLink)
        {
            if (string.IsNullOrWhiteSpace(_apiKey))
                throw new ArgumentNullException("SendGridApiKey");

            var client = new SendGridClient(_apiKey);
            var from = new EmailAddress("noreply@mailer.example", "Selmerel");
            var to = new EmailAddress(recipientEmail);

            // No subject or content is set here; the message relies on the template named by
            // SendGridEmailTemplates.
            var msg = new SendGridMessage()
            {
                From = from,
                TemplateId = SendGridEmailTemplates.InvitationEmail
            };
            msg.AddTo(to);

            // These property names become the template data keys, so renaming one changes what the
            // template receives.
            msg.SetTemplateData(new
            {
                organization_name = organizationName,
                invitation_link = invitationLink,
            });

            var response = await client.SendEmailAsync(msg);
            if (response.StatusCode != HttpStatusCode.Accepted)
            {
                var responseBody = await response.Body.ReadAsStringAsync();
                throw new Exception($"Failed to send email. {responseBody}");
            }
        }
    }
}
