/*
 * Outcome codes of a bridge update: None is 0, Success is 1, and each failure reason follows.
 */
namespace JaldaLin
{
    public enum BridgeUpdateResult
    {
        None = 0,
        Success,
        Resource,
        FileName,
        FlashTest,
        Size,
        Write,
        IncorrectSize,
        Crc,
        Timeout,
        UserBreak,
        Disconnected,
        PowerCycleTimeout
    }
}
