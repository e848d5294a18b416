/*
 * Holds the SendGrid template identifier for invitation emails.
 */
namespace MultitenantLandlordService.Constants
{
    public static class SendGridEmailTemplates
    {
        public static readonly string InvitationEmail = "<sendgrid-invitation-template-id>";
    }
}
