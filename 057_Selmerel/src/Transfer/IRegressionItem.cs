namespace Selmerel.Transfer
{
    /// <summary>
    /// Interface for regression run.  Implement this for a component, if it should be regressed
    /// </summary>
    public interface IRegressionItem
    {
        /// <summary>
        /// Run a regression on the component.
        /// </summary>
        void RunRegression();

        /// <summary>
        /// Records baseline output that later regression runs are compared with.
        /// </summary>
        void RunBaseLine();
    }
}
