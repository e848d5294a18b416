/*
 * Sends Identity e-mail using the mail setup held in the cluster settings of the running transfer
 * server bootstrap. SendEmailConfirmationAsync builds an HTML confirmation body and passes it to
 * SendEmailAsync, which does the sending.
 */
using System;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using System.Net.Mail;

namespace Selmerel.TransferServiceWebApi.Services
{
    public class EmailSender : IEmailSender
    {
        private MailSetup _MailSetup => Startup.Bootstrap.TransferServer?.ClusterSettings?.MailSetup;

        public Task SendEmailAsync(string email, string subject, string text)
        {
            var mailSetup = _MailSetup;
            // The setup is read again on each call. It is null when the bootstrap, its cluster
            // settings or its mail setup is missing, and sending then fails with a localized
            // exception.
            if (mailSetup == null)
            {
                throw new Exception(Localizable.Messages.EmailSettingsNotFound.Text);
            }

            MailSender mailSender = new MailSender(_MailSetup);

            MailMessage mailMessage = new MailMessage(_MailSetup.FromAddress, email, subject, text)
            {
                IsBodyHtml = true
            };

            // The send runs synchronously before a completed task is returned, so a send error is
            // thrown to the caller directly and not through the task.
            mailSender.Send(mailMessage);

            return Task.CompletedTask;
        }

        public Task SendEmailConfirmationAsync(string email, string link)
        {
            // The link is HTML-encoded because it sits inside a quoted href attribute.
            return SendEmailAsync(email, Localizable.Strings.LorlaviaConfirmYourEmail,
                "Please confirm your account by clicking this link: <a href='" + HtmlEncoder.Default.Encode(link) +
                "'>link</a>");
        }
    }
}
