/*
 * Turns a deserialized Postman collection into a RestApiSet. Fill sets the title, description and
 * base URL first, then walks the item tree to collect operations grouped by resource path, and
 * finally adds security schemes. Apiset is shared state: it is created first so that the base-URL
 * check and every variable resolver can read its BaseUrl. Any exception during conversion is
 * rethrown as a PostmanException that carries only the original message.
 */
using Selmerel.Core.RestApi;

namespace Selmerel.Core
{
    public class PostmanCollectionConverter
    {
        private readonly PostmanCollection PostmanCollection;
        /// <summary>
        /// Replaced on every Fill call, so each ConvertToRestApi call builds a new set.
        /// </summary>
        private RestApiSet Apiset;

        public PostmanCollectionConverter(PostmanCollection postmanCollection)
        {
            PostmanCollection = postmanCollection;
        }

        public RestApiSet ConvertToRestApi()
        {
            Fill();
            return Apiset;
        }

        private void Fill()
        {
            try
            {
                Apiset = new RestApiSet
                {
                    Title = Common.MakeValidName(PostmanCollection.info?.name),
                    Description = PostmanCollection.info?.description,
                    BaseUrl = PostmanCollection.variable?.GetBaseUrl()
                };

                // Must run before GetPaths, because each resolver strips this base URL from
                // request URLs; a collection without a baseUrl variable stops here.
                ThrowBaseUrlNull();

                Apiset.Paths = GetPaths();

                Apiset.SecuritySchemes = GetSecuritySchemes();
            }
            catch (Exception ex)
            {
                // Only the message survives; the inner exception and its stack trace are not
                // attached.
                throw new PostmanException(ex.Message);
            }
        }

        private List<RestApiSecurity> GetSecuritySchemes()
        {
            if (PostmanCollection.auth == null)
                return new List<RestApiSecurity>();

            // At most one scheme results, and it comes from the collection-level auth.
            var schemes = new List<RestApiSecurity>(1)
            {
                PostmanCollection.auth.ToApiSetSecurity()
            };
            return schemes;
        }

        private void ThrowBaseUrlNull()
        {
            if (string.IsNullOrEmpty(Apiset.BaseUrl))
                throw new PostmanException(Selmerel.Localization.Localizable.Strings.PostmanBaseUrlIsNull);
        }

        /// <summary>
        /// convert postman collection to SelmerelRestApi
        /// </summary>
        /// <returns></returns>
        private NamedObjectList<RestPath> GetPaths()
        {
            var paths = new NamedObjectList<RestPath>();
            // The item types alternate: top-level items hold PostmanPath children, whose children
            // are PostmanFolder items, whose children are PostmanPath again, so AddPath and
            // AddFolder recurse into each other to any depth. At every level the children are
            // visited before the node's own request.
            PostmanCollection.item?.ForEach(collectionPath =>
            {
                collectionPath.item?.ForEach(AddPath);

                GetOperationsForPath(collectionPath.request, collectionPath.response, collectionPath.name, paths);
            });

            return paths;

            void AddPath(PostmanPath path)
            {
                path.item?.ForEach(AddFolder);

                GetOperationsForPath(path.request, path.response, path.name, paths);
            }

            void AddFolder(PostmanFolder folder)
            {
                folder.item?.ForEach(AddPath);

                GetOperationsForPath(folder.request, folder.response, folder.name, paths);
            }
        }

        /// <summary>
        /// An item that lacks either a request or a response array is skipped, so such a node
        /// contributes only through its children. Requests are grouped by their resolved Resource,
        /// so two requests to the same resource become two operations on one RestPath.
        /// </summary>
        private void GetOperationsForPath(PostmanRequest request, PostmanResponse[] responses, string description, NamedObjectList<RestPath> paths)
        {
            if (request == null || responses == null)
                return;

            // A new resolver for each request keeps its cache of resolved segments from carrying
            // over between requests.
            var variableResolver = new PostmanVariablesResolver(PostmanCollection.variable, Apiset.BaseUrl);
            variableResolver.Resolve(request);

            var apipath = paths.AddOrGet(request.Resource);

            // The item's name overwrites the request's Name before RestOperation reads it.
            request.Name = description;
            var operation = new RestOperation(request, responses);
            apipath.Operations.Add(operation);
        }
    }
}
