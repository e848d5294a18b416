namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Marks a deployment handler whose artifacts are already API flows, so they are deployed without
    /// being wrapped in a generated API flow.
    /// </summary>
    public interface IBuiltInApiFlow
    {
    }
}
