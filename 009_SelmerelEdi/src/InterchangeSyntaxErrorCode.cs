/*
 * Interchange-level syntax error codes with explicit numbers; None is 0 and no member has the
 * value 2.
 */
namespace Selmerel.Edi
{
    public enum InterchangeSyntaxErrorCode
    {
        None = 0,
        InterchangeNotSupported = 1,
        InterchangeTrailerMissing = 3,
        InterchangeControlNumberInHeaderAndTrailerDoNotMatch = 4,
        NumberOfIncludedFunctionalGroupsDoesNotMatchActualCount = 5,
        InterchangeNumberViolatesSyntax = 6,
    }
}
