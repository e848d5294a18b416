namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing
{
    /// <summary>
    /// Defines the access level for context components.
    /// </summary>
    public enum ContextAccessLevel
    {
        /// <summary>No access.</summary>
        None = 0,

        /// <summary>Read-only access.</summary>
        Read = 1,

        /// <summary>Read and write access.</summary>
        ReadWrite = 2,

        /// <summary>Admin level access (can register/unregister components).</summary>
        Admin = 3
    }
}
