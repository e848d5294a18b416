/*
 * Holds angle-bracketed token texts, one public field per delimiter option.
 */
namespace Selmerel.Localization;
public class Delimiters
{
    /// <summary>
    /// Cr, Crlf, Lf and NoDelimiter repeat the CrDelimiter, CrlfDelimiter, LfDelimiter and
    /// NoneDelimiter texts but are separate fields.
    /// </summary>
    public string AutoDelimiter = "<Auto>", Cr = "<CR>", Crlf = "<CR><LF>", Lf = "<LF>", NoDelimiter = "<NoDelimiter>";
    public string CommaDelimiter = "<Comma>";
    public string CrDelimiter = "<CR>";
    public string CrlfDelimiter = "<CR><LF>";
    public string LfDelimiter = "<LF>";
    public string NoneDelimiter = "<NoDelimiter>";
    public string SemicolonDelimiter = "<Semicolon>";
    public string SpaceDelimiter = "<Space>";
    public string TabDelimiter = "<Tab>";
}
