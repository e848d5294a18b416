namespace Selmerel.Core
{
    /// <summary>
    /// Values for <see cref="BulkInsertOptions.CopyOptions"/>. The drivers convert CopyOptions to
    /// their own bulk copy flags by number, so each value is the number the drivers' flags give
    /// the same option (SqlBulkCopyOptions.KeepIdentity is 1).
    /// </summary>
    public static class BulkCopyOptions
    {
        /// <summary>
        /// Keeps the identity values given in the rows instead of letting the database assign
        /// them.
        /// </summary>
        public const int KeepIdentity = 1;
    }
}
