namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a Transfer Event Handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public delegate void TransferEventHandler(object sender, TransferEventArgs args);
}
