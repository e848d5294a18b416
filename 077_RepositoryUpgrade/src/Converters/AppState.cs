namespace RepositoryUpgrade.Converters
{
    /// <summary>
    /// Represents the current state of the application UI.
    /// Used for state-driven visibility management.
    /// </summary>
    public enum AppState
    {
        /// <summary>Initial state, loading data from server config.</summary>
        Loading,

        /// <summary>Displaying server/database connection info for user review.</summary>
        Review,

        /// <summary>Displaying pre-upgrade advisories (warnings about what will be affected).</summary>
        Advisories,

        /// <summary>Upgrade in progress.</summary>
        Upgrading,

        /// <summary>Upgrade completed successfully.</summary>
        Success,

        /// <summary>Error state.</summary>
        Error
    }
}
