/*
 * Declares the Art-Net opcode values used here and the poll-reply status bit flags.
 */
using JaldaLin.ArtNet.IO;

namespace JaldaLin.ArtNet
{
    public enum ArtNetOpCodes : ushort
    {
        None = 0,
        Poll = 0x20,
        PollReply = 0x21,
    }

    [Flags]
    public enum PollReplyStatus
    {
        None = 0,
        UBEA = 1,
        RdmCapable = 1 << 1,
        ROMBoot = 1 << 2,
    }
}
