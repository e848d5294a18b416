/*
 * Holds the tokenizer and separator settings for an SQLite full-text table, with "unicode61" and
 * "default" as defaults.
 */
using Selmerel.Core;

namespace Selmerel.FullTextSearch;

public class SQLiteFTSTableOptions : IFTSTableOptions
{
    public string Tokenizer;
    public string Separator;

    public  SQLiteFTSTableOptions(string tokenizer = "unicode61", string separator = "default")
    {
        Tokenizer = tokenizer;
        Separator = separator;
    }
}
