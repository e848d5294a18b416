/*
 * Line endings by character code; CRLF is 0xD | 0xA, which is 0xF, or 15.
 */
namespace Selmerel.Edi
{
    public enum SegmentSuffix
    {
        None = 0x0,
        CR = 0xD,
        LF = 0x0A, 
        CRLF = CR | LF
    }
}
