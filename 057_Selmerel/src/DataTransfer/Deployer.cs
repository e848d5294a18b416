namespace Selmerel.DataTransfer;

/// <summary>
/// Provides information about the deployer type.
/// </summary>
public enum Deployer
{
    /// <summary>
    /// Represents the default deployer.
    /// </summary>
    Default,
    Sagemaker
}
