/*
 * Names image kinds 0 to 13 for autocomplete items, such as field, function and keyword, with
 * Default as zero.
 */
namespace Selmerel.RulesEngine.Parser_Files.ParserAutoComplete
{
    public enum ImageType
    {
        Default = 0,
        Field = 1,
        Function = 2,
        Dataset = 3,
        Variable = 4,
        Custom = 5,
        Keyword = 6,
        Connection = 7,
        Action = 8,
        LookUp = 9,
        Parameter = 10,
        Collection = 11,
        Referenced = 12,
        Delimiter = 13,
    }
}
