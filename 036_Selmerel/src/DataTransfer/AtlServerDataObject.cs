/*
 * Wraps a single byte array of data in a public field.
 */
namespace Selmerel.DataTransfer
{
    public class AtlServerDataObject
    {
        public byte[] Data;
    }
}
