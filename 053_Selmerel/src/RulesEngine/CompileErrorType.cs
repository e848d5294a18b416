/*
 * Classifies compile errors as syntax, semantic or parser-exception kinds, coded 0 to 5.
 */
namespace Selmerel.RulesEngine
{
    public enum CompileErrorType
    {
        Syntax = 0,
        Semantic = 1,
        FailedPredicate = 2,
        InputMismatch = 3,
        LexorNoViableAltException = 4,
        NoViableAltException = 5
    }
}
