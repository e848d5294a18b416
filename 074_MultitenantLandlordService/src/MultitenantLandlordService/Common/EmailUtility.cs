/*
 * Sends the sign-up confirmation email. It loads the SMTP settings, turns an EmailConfirmationDTO
 * into a protected token, composes the message with that token, and sends it.
 */
using System.Net.Mail;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.DataProtection;
using Selmerel.DataContracts;

namespace MultitenantLandlordService.Common;

public static class EmailUtility
{
    // Confirmation links are protected (encrypted and signed) so that only a link this service made is accepted.
    internal static readonly IDataProtector ConfirmationLinkProtector =
        DataProtectionProvider.Create("MultitenantLandlordService").CreateProtector("EmailConfirmationLink");

    /// <summary>
    /// Settings are loaded before composing because ComposeMessage and SendEmail both need them;
    /// the message is disposed after sending.
    /// </summary>
    public static void SendConfirmationEmail(UserSignUpDTO tenantSignUpDTO)
    {
        var emailSettingsProvider = new EmailSettingsProvider();
        var emailComposer = new EmailComposer();
        var emailSender = new EmailSender();
        var settings = emailSettingsProvider.GetEmailSettings();

        var confirmationLink = GetConfirmationLink(new EmailConfirmationDTO(tenantSignUpDTO));

        using var mailMessage = emailComposer
            .ComposeMessage(settings, tenantSignUpDTO, confirmationLink);

        emailSender.SendEmail(settings, mailMessage);
    }

    /// <summary>
    /// The DTO is serialized to JSON and then protected; the string Protect overload returns
    /// base64url text, and only this protector's purpose chain can unprotect it.
    /// </summary>
    internal static string GetConfirmationLink(EmailConfirmationDTO confirmationDTO)
    {
        var orgAsString = JsonSerializer.Serialize(confirmationDTO);
        return ConfirmationLinkProtector.Protect(orgAsString);
    }
}
