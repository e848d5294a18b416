using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A document window that edits a transfer setting.
    /// </summary>
    public interface ITransferWindow
    {
        TransferSetting Setting { get; }
    }
}
