/*
 * Resume choices for a transfer; None is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum ResumeTransferAction
    {
        None,
        Resume,
        Restart
    }
}
