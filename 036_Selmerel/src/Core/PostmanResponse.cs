/*
 * Example response from a collection; GetBodyMeta describes its body for the REST operation.
 */
namespace Selmerel.Core
{
    public class PostmanResponse
    {
        public string id { get; set; }
        public PostmanHeaderParams[] header { get; set; }
        public string body { get; set; }
        public string status { get; set; }
        public int code { get; set; }

        internal MetaObject GetBodyMeta()
        {
            // The key and value must match exactly, so "application/json; charset=utf-8" gives the
            // placeholder. Unlike requests, a missing header gives no JSON default.
            string contentType = header?
                .FirstOrDefault(x => x.key == "Content-Type")?.value;

            if (contentType == "application/json" && JsonValidator.ValidateJson(body).IsValid)
            {
                JsonTextMetaBuilder builder = new(body, "Body", false, false);
                return builder.Build();
            }

            return RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
        }
    }
}
