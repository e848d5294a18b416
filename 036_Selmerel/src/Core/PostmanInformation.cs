/*
 * Collection metadata; name becomes the converted set's title and description its description.
 */
namespace Selmerel.Core
{
    public class PostmanInformation
    {
        public string name { get; set; }
        public string _postman_id { get; set; }
        public string description { get; set; }
        public string schema { get; set; }
    }
}
