using System.Net.Mail;
using System.Text;
using System.Text.Json;
using Selmerel.DataContracts;

namespace MultitenantLandlordService.Common;

public static class EmailUtility
{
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

    internal static string GetConfirmationLink(EmailConfirmationDTO confirmationDTO)
    {
        var orgAsString = JsonSerializer.Serialize(confirmationDTO);
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(orgAsString));
    }
}
