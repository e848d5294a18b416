namespace Selmerel.Core;

/// <summary>
/// A mail to send: subject, body and recipient. With includeLink set, the body is a format whose
/// {0} receives the login link before sending.
/// </summary>
public class EmailModel
{
    public string subject { get; set; }

    public string body { get; set; }

    public string to { get; set; }

    public bool includeLink { get; set; }
}
