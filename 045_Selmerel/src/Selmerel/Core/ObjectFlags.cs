namespace Selmerel.Core
{
    /// <summary>
    /// Defines object meta attribute
    /// </summary>
    public enum ObjectFlags
    {
        /// <summary>
        /// Defines that this object is loaded from repository
        /// </summary>
        Loaded,

        /// <summary>
        /// Defines that this object is changed and sould be stored
        /// </summary>
        Dirty,

        /// <summary>
        /// Defines that this object is deleted and should be deleted in repository
        /// </summary>
        Deleted,

        /// <summary>
        /// The values below carry no explicit numbers, so inserting one shifts the values of every
        /// later entry.
        /// </summary>
        Discarded,

        LoadOnDemand,

        Hidden,

        Disabled,

        DisallowedEdit,

        DisallowedView,

        /// <summary>
        /// Referenced and Child mark objects that are reached through another object.
        /// </summary>
        Referenced,

        Child
    }
}
