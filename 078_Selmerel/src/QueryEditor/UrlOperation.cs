/*
 * Chooses between URL encoding and decoding.
 */
namespace Selmerel.QueryEditor
{
    public enum UrlOperation
    {
        Encode,
        Decode
    }
}
