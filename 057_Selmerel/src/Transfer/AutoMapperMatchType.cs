/*
 * Lists field-matching strategies, from sequential position to AI and alias matching.
 */
namespace Selmerel.Transfer;

public enum AutoMapperMatchType
{
    Sequential,
    ExactName,
    CaseInsensitiveMatch,
    FuzzyMatch,
    SynonymMatch,
    AiMatch,
    ByAlias,
}
