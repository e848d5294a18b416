/*
 * Exposes subject-start, subject-end and body-end strings for notification emails.
 */
namespace Selmerel.Core;

public interface IProvidesNotificatoinEmailInfo
{
    string MailSubjectStart { get; }
    string MailSubjectEnd { get; }
    string MailBodyEnd { get; }
}
