/*
 * Base for READ commands. It holds the optional destination dataset and the words used in
 * descriptions, and it turns the command name and the command's own ToString text into a short
 * header snippet. Derived types supply both CommandName and ToString, so the snippet depends on
 * how each subclass words its description.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public abstract class AtlRead : AtlCommand, ISupportsDestinationDataset
{
    public AeIdentifier DestinationDataset { get; set; }

    /// <summary>
    /// Keyword that starts a read command in the generated script.
    /// </summary>
    protected const string Read = "READ";

    /// <summary>
    /// Command words of the descriptions of the read commands.
    /// </summary>
    protected static class Commands
    {
        public const string READ = "READ";
        public const string RETURN = "RETURN";
    }

    /// <summary>
    /// Words of the descriptions; lower case, as they stand inside a sentence.
    /// </summary>
    protected static class Phrases
    {
        public const string CONNECTION = "connection";
        public const string FROM = "from";
        public const string QUERY = "query";
        public const string SET = "set";
        public const string SOURCE = "source";
        public const string TABLE = "table";
        public const string THE = "the";
        public const string TO = "to";
        public const string WITH = "with";
    }

    protected static class Words
    {
        public const string RECORDS = "records";
    }

    protected static class Tokens
    {
        public const string COMMA = ",";
    }

    protected static class Keyword
    {
        public const string Dot = ".";
    }

    public override void Accept(AtlVisitor visitor)
    {
    }

    /// <summary>
    /// Every read reports that it changes the meta and does not use an existing dataset, whatever
    /// the derived type.
    /// </summary>
    public override bool ChangesMeta => true;

    public override bool UsesAnExistingDataset => false;

    /// <summary>
    /// Builds "&lt;type&gt; &lt;subject&gt;". The type word is chosen by exact match on CommandName
    /// and then lowercased, and the subject comes from GetObjectTypeFromCommand. For example, "Read
    /// Dataset" whose ToString contains "[Sales.csv]" gives "dataset " followed by Sales passed
    /// through the square SurroundWith. A name that matches none of the four cases leaves the type
    /// word empty, so the result starts with a space.
    /// </summary>
    protected string GetConnectionSnippet()
    {
        string commandType = string.Empty;
        switch (this.CommandName)
        {
            case "Read Connection":
                commandType = "TABLE";
                break;
            case "Read Source":
                commandType = "SOURCE";
                break;
            case "Read Dataset":
                commandType = "DATASET";
                break;
            case "Read File":
                commandType = "FILE";
                break;
        }

        commandType = commandType.ToLower();
        commandType += " ";

        var commandSubject = GetObjectTypeFromCommand();

        return $"{commandType}{commandSubject}";
    }

    /// <summary>
    /// Read File takes the destination dataset token without its extension, which is empty when no
    /// destination is set, instead of the name parsed from ToString. A name that matches no case
    /// gives an empty subject, which still goes through SurroundWith.
    /// </summary>
    private string GetObjectTypeFromCommand()
    {
        string tableName = GetTableNameFromDataSource();
        string subject = string.Empty;

        switch (CommandName)
        {
            case "Read Connection":
                subject = tableName;
                break;
            case "Read Source":
                subject = Path.GetFileNameWithoutExtension(tableName);
                break;
            case "Read Dataset":
                subject = tableName;
                break;
            case "Read File":
                subject = Path.GetFileNameWithoutExtension(this.DestinationDataset?.Token ?? string.Empty);
                break;
        }

        subject = subject.SurroundWith(BracesEnum.Square);

        return subject;
    }

    /// <summary>
    /// Takes the text between the last '[' and the last ']' of this command's ToString and drops
    /// any extension. Read File instead strips the extension from the whole ToString text.
    /// </summary>
    private string GetTableNameFromDataSource()
    {
        var text = ToString();
        if (this.CommandName.Equals("Read File"))
        {
            return Path.GetFileNameWithoutExtension(text);
        }
        var start = text.LastIndexOf("[", System.StringComparison.Ordinal);
        var end = text.LastIndexOf("]", System.StringComparison.Ordinal);

        // Empty when either bracket is missing or the last ']' does not come after the last '['.
        if (start == -1 || end == -1 || end <= start)
        {
            return string.Empty;
        }

        var tableNameLength = end - start - 1;

        // Reached for "[]", where end is start + 1 and the length is zero.
        if (tableNameLength <= 0)
        {
            return string.Empty;
        }

        return Path.GetFileNameWithoutExtension(text.Substring(start + 1, tableNameLength));
    }
}
