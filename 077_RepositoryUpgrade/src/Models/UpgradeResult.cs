/*
 * Carries the outcome of an upgrade or build as a success flag, a user-facing message and an
 * optional exception; UpgradeService.RunUpgradeAsync creates it through the two factory methods.
 */
using System;

namespace RepositoryUpgrade.Models
{
    /// <summary>
    /// Represents the result of an upgrade or build operation.
    /// </summary>
    public class UpgradeResult
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
        public Exception Exception { get; set; }

        public static UpgradeResult Successful(string message = "Upgrade completed successfully.")
        {
            return new UpgradeResult { Success = true, Message = message };
        }

        /// <summary>
        /// The exception may be null when a failure has no underlying exception.
        /// </summary>
        public static UpgradeResult Failed(string message, Exception exception = null)
        {
            return new UpgradeResult
            {
                Success = false,
                Message = message,
                Exception = exception
            };
        }
    }
}
