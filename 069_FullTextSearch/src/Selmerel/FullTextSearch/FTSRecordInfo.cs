/*
 * Holds the four text values of one search-index row, built for each file, action or field and
 * written by the index manager.
 */
namespace Selmerel.FullTextSearch;

internal class FTSRecordInfo
{
    internal string FilePath;
    internal string Name;
    internal string Type;
    internal string Parent;

    internal FTSRecordInfo(string filePath, string name, string type, string parent)
    {
        FilePath = filePath;
        Name = name;
        Type = type;
        Parent = parent;
    }
}
