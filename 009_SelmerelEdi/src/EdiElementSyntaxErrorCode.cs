namespace Selmerel.Edi
{
    /// <summary>
    /// Element-level syntax errors reported in AK4/IK4. The numbered members carry the X12 code as
    /// their value (EdiErrorCodeExtensions.GetCodeValue writes the number, or an "I" code for the
    /// members it maps); members must not be renumbered.
    /// </summary>
    public enum EdiElementSyntaxErrorCode
    {
        None = 0,
        MissingRequiredDataElement = 1,
        FailedRequiredCondition = 2,
        TooManyDataElements = 3,
        DataElementIsTooShort = 4,
        DataElementIsTooLong = 5,
        InvalidCharactersInDataElement = 6,
        InvalidCodeValue = 7,
        InvalidDate = 8,
        InvalidTimeInDataElement = 9,
        FailedDependentCondition = 10,
        RepetitionCountIsNotExceeded = 12,
        UnexpectedDataElementOccurrencesInACompositeElement = 13,
        MandatoryDataElementMissing = 14,
        TooManyRepetitionsInCompositeDataElement = 15,
        MoreThanTheMinimumNumberOfCompositeRepeatingElementsPresent = 16,
        DataElementNotUsed = 17,
        CodeValueNotUsed = 18,
        DataElementFailsPatternTest = 19,
        NoOccurenceOfTheTriggerSegment = 20,
        InvalidCharacterInadataElement = 21,
        InvalidDataElementSeparator = 22,
        InvalidDecimalNumber = 23,
        InvalidCompositeDataStructure = 24,
        InvalidRepetitionTerminator = 25,
        InvalidSegmentTerminator = 26,
    }
}
