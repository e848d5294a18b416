namespace Selmerel.Core
{
    /// <summary>
    /// Defines FindObjects search modes
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// Defines the normal search mode, which searches for object IDs, Class IDs, names, user attributes and inherited class IDs
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Defines the extended search mode, which appends <see cref="SearchMode.Normal" /> search mode functionality by
        /// searching in object properties and links and resolving their values
        /// </summary>
        Extended = 1,

        /// <summary>
        /// Defines regex search mode, which uses customizeable regex patter, that has the same behavior as a
        /// LIKE [%$_[]-^SEARCH_PATTERN] in SQL, but optionaly can search in files for patter occurrence
        /// </summary>
        Regex = 2,
    }
}
