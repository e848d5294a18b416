/*
 * Lets a multipart field carry its kind: Text, File, Image or None.
 */
namespace Selmerel.Core
{
    public interface IHasMultipartContentType
    {
        MultipartFieldType MultipartFieldType { get; set; }
    }

    public enum MultipartFieldType
    {
        Text,
        File,
        Image,
        None,
    }
}
