using Selmerel.Core;

namespace Selmerel.Transfer.Match
{
    /// <summary>
    /// Represents a type of attribute used within the match framework for defining and configuring field-level
    /// matching strategies, including standard, contextual, and phonetic matching algorithms.
    /// </summary>
    public enum FieldMatchType
    {
        /// <summary>
        /// None is 0 and marks an unassigned match type; name and address roles, phonetic
        /// algorithms and generic comparisons share one numbering in declaration order, so add new
        /// members at the end.
        /// </summary>
        None = 0,

        Salutation,
        FirstName,
        MiddleName,
        LastName,
        FullName,
        Suffix,
        Qualification,
        Organization,
        Department,
        JobTitle,
        Address1,
        Address2,
        Address3,
        Address4,
        Address5,
        City,
        State,
        Zip,
        Plus4,
        DeliveryPoint,
        Country,
        UniqueRef,
        Email,
        Phone,
        Fax,
        DateOfBirth,
        Soundex,
        RefinedSoundex,
        DoubleMetaphone,
        ExactMatch,
        JarroWinkler,
        FuzzyMatch,
        CreateDate,
    }
}
