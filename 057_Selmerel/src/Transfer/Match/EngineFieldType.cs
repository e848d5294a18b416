using Selmerel.Core;

namespace Selmerel.Transfer.Match
{
    /// <summary>
    /// Defines unique field types for internal parsing engine use
    /// </summary>
    public enum EngineFieldType
    {
        /// <summary>
        /// None is 0 so an unset field type is the default; the rest number upward in declaration
        /// order, so insertions shift stored values.
        /// </summary>
        None = 0,
        BoxNumber,
        City,
        Country,
        State,
        Street,
        StreetName,
        StreetNumber,
        StreetPostDir,
        StreetPreDir,
        StreetSuffix,
        SuiteNumber,
        Zip,
        Zip4,
        NamePrefix,
        FirstName,
        MiddleName,
        LastName,
        NameSuffix,
        Qualification,
    }
}
