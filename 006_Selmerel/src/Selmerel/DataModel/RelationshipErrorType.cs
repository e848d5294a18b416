namespace Selmerel.DataModel
{
    /// <summary>
    /// Indicates the type of error that occurs while verifying a <see cref="Relationship"/>.
    /// </summary>
    public enum RelationshipErrorType
    {
        /// <summary>
        /// Zero is the default value, so an unset field reads as no error.
        /// </summary>
        NoError = 0,
        /// <summary>
        /// The only error kind listed beside NoError.
        /// </summary>
        ReferentialIntegrity = 1,
    }
}
