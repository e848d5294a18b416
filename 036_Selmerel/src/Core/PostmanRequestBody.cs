/*
 * Request body as given in the collection; GetBody reads raw as JSON text.
 */
namespace Selmerel.Core
{
    public class PostmanRequestBody
    {
        public string mode { get; set; }
        public string raw { get; set; }
    }
}
