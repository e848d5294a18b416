/*
 * Shared strings for the raw preview: grid column names, punctuation used when assembling text,
 * tab page names and the label of the content row.
 */
namespace Selmerel.TransferControls;

public class RawPreviewConstants
{
    #region Raw Preview Constants

    /// <summary>
    /// RawPreviewBuilder also looks up these three columns by the literal strings "Name",
    /// "Parameter Location" and "Value", so renaming one here means changing those too.
    /// </summary>
    public const string ColName = "Name";
    public const string ColParameterLocation = "Parameter Location";
    public const string ColParameterValue = "Value";
    public const string QuestionMark = "?";
    public const string ExclamatoryMark = "!";
    public const string EqualMark = "=";
    public const string AndMark = "&";
    public const string LessThanMark = "<";
    public const string GreaterThanMark = ">";
    public const string Date = "Date";
    public const string Host = "Host";
    public const string ForwardSlash = "/";
    public const string CurlyBracketOpen = "{";
    public const string CurlyBracketClose = "}";
    public const string SelectAll = "Select All";
    public const string Copy = "Copy";
    public const string TabPageRaw = "TabPageRaw";
    public const string tabPageJson = "tabPageJson";
    public const string STR_FILENAME = "JSON Body";
    /// <summary>
    /// Matched against the first cell of response body rows to find the raw content.
    /// </summary>
    public const string Content = "Content";

    #endregion
}
