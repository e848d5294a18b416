/*
 * Transfer command codes numbered 100 through 104.
 */
namespace JaldaLin
{
    public enum BleCommandParam
    {
        TransferOffer = 100,
        TransferAccept,
        TransferDataChunk,
        TransferStatus,
        TransferStop
    }
}
