/*
 * Sends an invitation email through Azure Communication Services. The HTML body comes from a
 * template embedded in the assembly, is filled with the organization name and the invitation link,
 * and is sent from the configured sender address.
 */
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Azure;
using Azure.Communication.Email;

namespace MultitenantLandlordService.Services;

public class AzureEmailService : IEmailService
{
    private readonly AzureEmailConfig? _emailConfig;

    public AzureEmailService(AppConfig appConfig)
    {
        _emailConfig = appConfig?.AzureEmailConfig;
    }

    public async Task SendInvitationEmailAsync(string recipientEmail, string organizationName, string invitationLink)
    {
        // A missing or blank key stops the send before any client is created.
        if (string.IsNullOrWhiteSpace(_emailConfig?.ApiKey))
        {
            throw new ArgumentNullException(nameof(_emailConfig.ApiKey));
        }

        // The configured ApiKey value follows endpoint= to form the connection string that
        // EmailClient takes.
        var endpointWithKey = $"endpoint={_emailConfig?.ApiKey}";
        EmailClient emailClient = new EmailClient(endpointWithKey);
        var sender = _emailConfig?.SenderEmailAddress;
        var recipient = recipientEmail;
        var subject = $"You're invited by {organizationName}!";
        var template = await ReadTemplateAsync("MultitenantLandlordService.Resources.Email_Templates.accept-invitation.html");
        // Placeholder {0} gets the HTML-encoded organization name and {1} gets the link as given.
        // Any literal braces in the template must be doubled for string.Format to accept it.
        template = string.Format(template, System.Net.WebUtility.HtmlEncode(organizationName), invitationLink);

        // WaitUntil.Completed keeps the await going until the send operation finishes. The
        // returned operation is not read.
        EmailSendOperation emailSendOperation = await emailClient.SendAsync(
            waitUntil: WaitUntil.Completed,
            sender,
            recipient,
            subject,
            htmlContent: template
        );
    }

    private static async Task<string> ReadTemplateAsync(string filePath)
    {
        try
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            using Stream? templateContentStream = assembly.GetManifestResourceStream(filePath);

            if (templateContentStream == null)
            {
                throw new Exception("Error reading template.");
            }

            using var reader = new StreamReader(templateContentStream);
            return await reader.ReadToEndAsync();
        }
        catch (Exception ex)
        {
            // Any failure, including the missing-resource case above, reaches the caller wrapped
            // in this exception.
            throw new Exception("Error reading email template.", ex);
        }
    }
}
