/*
 * Builds the sign-up confirmation email as an HTML MailMessage. The sender is the configured SMTP
 * username, the recipient is the sign-up address, and the subject and body come from localized
 * message templates.
 */
using System.Net.Mail;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace MultitenantLandlordService.Common;

public class EmailComposer
{
    public MailMessage ComposeMessage(
        EmailSettings emailSettings,
        UserSignUpDTO tenantSignUpDTO,
        string confirmationLink)
    {
        var message = new MailMessage
        {
            From = new MailAddress(emailSettings.SmtpUsername),
            To = { new MailAddress(tenantSignUpDTO.Email) },
            Subject = Messages.EmailSubjectForSignUp.Text
        };

        // The confirmation token is appended exactly as given, as the value of the verify query
        // parameter.
        var link = "http://localhost:3000/verify?verify=" + confirmationLink;
        // The template gets the email as {0} and the same link as both {1} and {2}; a placeholder
        // index above 2 makes string.Format throw FormatException.
        var bodyText = string.Format(
            Messages.EmailBodyForSignUp.Text, tenantSignUpDTO.Email, link, link
        );

        message.Body = bodyText;
        message.IsBodyHtml = true;
        return message;
    }
}
