namespace Selmerel.Transfer.Server.Grpc.Services
{
    /// <summary>
    /// What the receiver of a GrpcClientConnectionMessage does with the tenant's response stream:
    /// keep it for the client, or drop it.
    /// </summary>
    public enum ConnectionAction
    {
        Add,
        Remove
    }
}
