/*
 * Byte order choice: Little is 0 and Big is 1.
 */
namespace WebSocketSharp
{
    public enum ByteOrder
    {
        Little,
        Big
    }
}
