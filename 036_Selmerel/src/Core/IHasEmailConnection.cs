namespace Selmerel.Core;

public interface IHasEmailConnection
{
    /// <summary>
    /// Returns a copied dictionary for use by predeployed actions
    /// </summary>
    IDictionary<string, EmailConnectInfo> DeployedEmailConnections { get; }
}
