namespace RepositoryUpgrade.Models
{
    /// <summary>
    /// Represents the current progress state of the upgrade process.
    /// </summary>
    public class UpgradeProgress
    {
        /// <summary>
        /// Set by UpgradeService to 10, 30, 60, 85 and 100, then reset to 0 on failure.
        /// </summary>
        public int PercentComplete { get; set; }
        public string StatusMessage { get; set; } = string.Empty;
        public UpgradeStep CurrentStep { get; set; }

        public UpgradeProgress() { }

        public UpgradeProgress(int percent, string message, UpgradeStep step)
        {
            PercentComplete = percent;
            StatusMessage = message;
            CurrentStep = step;
        }
    }

    /// <summary>
    /// Represents the current step in the upgrade process.
    /// </summary>
    public enum UpgradeStep
    {
        Initializing,
        BuildingMultiTenantDatabase,
        BuildingTenantRepository,
        UpdatingServerConfiguration,
        /// <summary>
        /// Completed and Failed are the terminal steps; only one of them is reported per run.
        /// </summary>
        Completed,
        Failed
    }
}
