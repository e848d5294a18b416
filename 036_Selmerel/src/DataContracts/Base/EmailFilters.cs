namespace Selmerel.DataContracts.Base;

/// <summary>
/// Represents the filters applied when searching the email.
/// </summary>
public class EmailFilters
{
    /// <summary>
    /// Gets or sets the name of the email folder.
    /// </summary>
    /// <value>
    /// The name of the email folder.
    /// </value>
    public string EmailFolder { get; set; } = "Inbox";

    /// <summary>
    /// Gets or sets the sender's email address filter.
    /// </summary>
    public string FromFilter { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the email subject filter.
    /// </summary>
    public string SubjectFilter { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the message body filter.
    /// </summary>
    public string Body { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the time when the last email check was performed.
    /// </summary>
    /// <value>
    /// The time when the last email check was performed.
    /// </value>
    public DateTime LastCheck { get; set; } = DateTime.MinValue;

    /// <summary>
    /// Gets or sets a value indicating whether email should be marked as read.
    /// </summary>
    /// <value>
    /// <c>true</c> if email should be marked as read; otherwise, <c>false</c>.
    /// </value>
    public bool MarkEmailAsRead { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether email selection should include only unread emails.
    /// </summary>
    /// <value>
    /// <c>true</c> if email selection should include only unread emails; otherwise, <c>false</c>.
    /// </value>
    public bool ReadUnreadOnly { get; set; } = true;

    /// <summary>
    /// Returns a <see cref="string" /> that represents the current <see cref="object" />.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents the current <see cref="object" />.
    /// </returns>
    public override string ToString()
    {
        // Empty or whitespace parts are dropped before joining, so the default filters give just
        // "Inbox".
        var stringList = new[] { EmailFolder, FromFilter, SubjectFilter, Body };
        // With folder "Inbox" and subject "Report" the result is "Inbox.Report".
        return string.Join(".", stringList.Where(part => !string.IsNullOrWhiteSpace(part)));
    }
}
