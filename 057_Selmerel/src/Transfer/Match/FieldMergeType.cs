namespace Selmerel.Transfer.Match
{
    /// <summary>
    /// Determines how the value flowing through this field should be selected if both records contain the field.
    /// LookupValue is defaulted to Master if absent.
    /// </summary>
    public enum FieldMergeType
    {
        /// <summary>
        /// MasterValue is 0, so it is the default when no merge rule is set.
        /// </summary>
        MasterValue,
        LookupValue,
        LargerValue,
        SmallerValue,
        ReplaceIfNull,
        NewerRecordValue,
        OlderRecordValue,
        Expression,
    }
}
