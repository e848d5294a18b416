using Selmerel.Core;
using Newtonsoft.Json;
using RestSharp;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Base for request execution strategies; it is disposable and holds the context whose client
    /// and response it fills.
    /// </summary>
    public abstract class RestRequestExecuterBase : DisposableBase
    {
        protected RestApiContext _ApiContext;

        protected RestRequestExecuterBase(RestApiContext apiContext)
        {
            _ApiContext = apiContext;
        }

        /// <summary>
        /// Executes the http request passed and optionally fills http client request /response properties
        /// </summary>
        public abstract void ExecuteRequest(RestRequest request);
    }
}
