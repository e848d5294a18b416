namespace Selmerel.Sdk
{
    /// <summary>
    /// Type of request to be executed by CLI.
    /// </summary>
    public enum CommandLineRequestType
    {
        /// <summary>
        /// Run package
        /// </summary>
        Run = 0,
        /// <summary>
        /// Terminate package run
        /// </summary>
        Terminate = 1,
        /// <summary>
        /// Retrieve package information
        /// </summary>
        Info = 2,
        /// <summary>
        /// Retrieve package run status
        /// </summary>
        Status = 3,
        /// <summary>
        /// Login
        /// </summary>
        Login = 4,
        RegressionRun = 5,
        RegressionStatus = 6,
        RegressionMaxTraceEntryIndex = 7,
        DeployFromDeploymentDirectory = 8,
        DeployDataModel = 9,
        Deploy = 10,
        Schedule = 11
    }
}
