/*
 * Selects the mail protocol, with upper-case descriptions for display.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum EmailProtocol
{
    [EnumDescription("IMAP")] Imap,

    [EnumDescription("POP3")] Pop3,

    [EnumDescription("SMTP")] Smtp
}
