namespace Selmerel.UIRegression.UITEST
{
    /// <summary>
    /// Types of test UI test cases.
    /// </summary>
    public enum TestType
    {
        /// <summary>
        /// Represents the test type for comparing two documents in the application.
        /// The DocumentDataflowComparison enumeration value is used to identify a specific 
        /// test scenario where the side by side comparison of two documents is performed 
        /// to ensure their similarity or difference is properly handled by the application.
        /// </summary>
        DocumentDataflowComparison
    }
}
