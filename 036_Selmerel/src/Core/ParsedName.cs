namespace Selmerel.Core;

/// <summary>
/// One person's name split into its parts by NameParser, e.g. "Dr. John A. Smith Jr." gives prefix
/// "Dr.", first "John", middle "A.", last "Smith" and suffix "Jr.". Parts the text lacks are null.
/// </summary>
public class ParsedName
{
    public string Prefix { get; set; }

    public string FirstName { get; set; }

    public string MiddleName { get; set; }

    public string LastName { get; set; }

    public string Suffix { get; set; }

    /// <summary>
    /// First name of a second person named in the same text ("John and Mary Smith"); set by callers
    /// that keep only the first entry.
    /// </summary>
    public string FirstName2 { get; set; }

    /// <summary>
    /// For example, last "Doe" and first "John" give "Doe,John".
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0},{1}", LastName, FirstName);
    }
}
