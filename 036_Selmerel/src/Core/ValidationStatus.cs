namespace Selmerel.Core
{
    /// <summary>
    /// Defines validation status for TransformationRecords
    /// </summary>
    public enum ValidationStatus
    {
        /// <summary>
        /// Validation passed without issues
        /// </summary>
        Passed,
        
        /// <summary>
        /// Validation failed - transformation processing will be stopped
        /// </summary>
        Failed,
        
        /// <summary>
        /// Validation passed with warnings - processing continues but issues are logged
        /// </summary>
        Warning,
        
        /// <summary>
        /// Validation was skipped
        /// </summary>
        Skipped
    }
}
