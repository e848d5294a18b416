namespace Selmerel.Core
{
    /// <summary>
    /// Pairs an enumeration member name with its localized text; the localized text may be null
    /// when no translation exists.
    /// </summary>
    public class LocalizedEnum
    {
        public LocalizedEnum(string orgName, string locName)
        {
            OrignalName = orgName;
            LocalizedName = locName;
        }

        /// <summary>
        /// Gets the orignal value of the enum
        /// </summary>
        public string OrignalName { get; }

        /// <summary>
        /// Gets the localized value of the enum
        /// </summary>
        public string LocalizedName { get; }
    }
}
