/*
 * Opens a file through CPFileStream.CreateRead and deserializes it with System.Text.Json into a
 * PostmanCollection. Any failure, from opening the file to parsing it, becomes a
 * PostmanReaderException with the original exception as its inner exception.
 */
using System.Text.Json;

namespace Selmerel.Core
{
    public class PostmanCollectionReader
    {
        public PostmanCollection Read(string path)
        {
            try
            {
                using Stream stream = CPFileStream.CreateRead(path);
                return (PostmanCollection)JsonSerializer.Deserialize(stream, typeof(PostmanCollection));
            }
            catch (Exception ex)
            {
                throw new PostmanReaderException(Selmerel.Localization.Localizable.Strings.PostmanInvalidCollection, ex);
            }
        }
    }
}
