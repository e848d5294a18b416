/*
 * Holds a job's email notification settings: whether it is enabled, the address list, when to
 * notify (start and/or end flags), on which outcome, the content type and the attachment tokens.
 * Verify checks only the address list, and only when enabled. It reports problems as
 * VerificationError messages on the context instead of throwing.
 */
using System.Collections.Generic;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

[Serializable]
public class NotificationEmail : IVerifiable
{
    public const string DestinationFile = "Transfer Destination File";
    public const string RejectedRecordsFile = "Rejected Records File";
    public const string TransferProfileFile = "Transfer Profile File";
    public const string SourceFile = "Transfer Source File";

    public bool IsEnabled { get; set; } = false;
    public string EmailAddresses;
    public JobNotificationTime NotificationTime = JobNotificationTime.End;
    public JobNotificationType NotificationType = JobNotificationType.OnFailure;
    public EmailContentType EmailContentType;
    public List<string> AttachmentTokens { get; set; } = new List<string>();

    /// <summary>
    /// NotificationTime is a flag set, so one value can turn on both NotifyOnStart and NotifyOnEnd.
    /// </summary>
    public bool NotifyOnStart => NotificationTime.HasFlag(JobNotificationTime.Start);
    public bool NotifyOnEnd => NotificationTime.HasFlag(JobNotificationTime.End);


    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        // if it is not enabled, no need to verify email. This covers the case e.g. when you want to send email when failed, it doesn't verify
        // it just needs the proper error messaging to be sent later. 
        if (!IsEnabled)
        {
            return;
        }

        VerifyEmailAddresses(context);
    }

    private void VerifyEmailAddresses(VerificationContext context)
    {
        try
        {
            // A null, empty or whitespace-only list gives the 'required' error.
            if (string.IsNullOrEmpty(EmailAddresses) || string.IsNullOrEmpty(EmailAddresses.Trim()))
            {
                context.Messages.Add(new VerificationError(Messages.OneOrMoreEmailAddressesAreRequiredForNotification.Text,
                    Messages.NotificationEmail.Text));
                return;
            }

            var addresses = new System.Net.Mail.MailAddressCollection();
            // MailAddressCollection.Add parses a comma-separated list and throws FormatException
            // on a malformed address. The catch turns that into an error carrying the exception
            // text.
            addresses.Add(EmailAddresses);
        }
        catch (Exception e)
        {
            context.Messages.Add(new VerificationError(string.Format(Messages.InvalidEmailAddresses_P0.Text, e.Message),
                Messages.NotificationEmail.Text));
        }
    }
}
