namespace Selmerel.Core
{
    public interface IChecksForSameValues
    {
        /// <summary>
        /// returns bool if the element has same values
        /// </summary>
        bool SameValues { get; set; }

        /// <summary>
        /// a flag which checks if all changes are zero
        /// </summary>
        bool AllZeros { get; set; }

        /// <summary>
        /// Previous value provided will help in computing whether the value is same as before
        /// </summary>
        object PreviousValue { get; set; }
    }
}
