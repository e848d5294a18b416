/*
 * Holds the settings of an email source action. The defaults are port 25, the Inbox folder, no
 * sender or subject filter, and both unread-only reading and marking messages as read switched on.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

public class EmailSource2ActionState
{
    public EmailProtocol Protocol { get; set; }

    public string ServerUrl { get; set; } = string.Empty;

    public int ServerPort { get; set; } = 25;

    public string EmailFolder { get; set; } = "Inbox";

    public string FromFilter { get; set; } = null;

    public string SubjectFilter { get; set; } = null;

    public bool ReadUnreadOnly { get; set; } = true;

    public bool MarkEmailAsRead { get; set; } = true;
}
