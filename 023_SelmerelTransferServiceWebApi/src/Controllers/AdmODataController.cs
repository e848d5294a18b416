/*
 * Serves OData reads under api/OData. One catch-all GET handler strips the prefix from the request
 * path. A path ending in $metadata returns that model's metadata as XML. Any other path, with its
 * query string, is run as an ODataRequestProcessor query and returned as JSON. Each handler builds
 * its own ODataRequestProcessor and reads the resulting stream fully into a text ContentResult.
 */
using Selmerel.Core;
using Selmerel.OData.Ado;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Selmerel.Sdk;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    [ApiController]
    [Route("api/OData")]
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "VdmRequirement")]
    public class AdmODataController : ApiControllerBase
    {
        private static readonly string Prefix = "/api/OData";

        /// <summary>
        /// The leading slash in the route template overrides the class route, so this action
        /// receives GET paths outside api/OData too, and GetContent checks the prefix itself.
        /// Task.Run moves the synchronous work onto a thread-pool thread.
        /// </summary>
        [HttpGet]
        [Route("/{**catchAll}")]
        public async Task<ActionResult> RunRequest()
        {
            var result = await Task.Run(GetContent);

            return result;
        }

        private ActionResult GetContent()
        {
            var path = Request.Path.Value;
            // A request whose leading segments, as GetLeftOf returns them, are not a
            // case-insensitive start of Prefix gets 404.
            if (!Prefix.StartsWith(path.GetLeftOf('/', 3), StringComparison.InvariantCultureIgnoreCase))
                return NotFound();

            path = path.GetRightOf(Prefix, false);

            if (string.IsNullOrWhiteSpace(path))
                return NotFound();

            if (path.GetLastNode('/') == "$metadata")
            {
                // The $metadata node is dropped, and the last node of what remains is used as the
                // model name.
                path = path.RemoveLastNode('/');
                var database = path.GetLastNode('/');
                return GetMetadata(database);
            }

            var entity = path.GetFirstNode('/');
            if (string.IsNullOrWhiteSpace(entity))
                return NotFound();

            return GetQueryResult(path, Request.QueryString.Value);
        }

        private ActionResult GetQueryResult(string path, string filter)
        {
            try
            {
                // Request.QueryString.Value keeps its leading '?', so a remainder 'Orders' with
                // '?$top=5' becomes 'Orders?$top=5'.
                var fullPath = path;
                if (!string.IsNullOrWhiteSpace(filter))
                    fullPath += filter;
                var client = new ODataRequestProcessor();
                var queryProcessor = client.CreateQueryProcessor(fullPath);
                queryProcessor.Initialize();
                var stream = queryProcessor.ExecuteQuery();

                var result = CreateResult(stream);
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the processor, is rethrown as the exception that
                // WrapException returns.
                throw RestClientHelpers.WrapException(ex);
            }
        }

        private ActionResult GetMetadata(string dbName)
        {
            var requestProcessor = new ODataRequestProcessor();

            // An unknown model name gives 404 before any metadata is read.
            if (!requestProcessor.ModelExists(dbName))
                return NotFound();

            var stream = requestProcessor.GetMetadata(dbName);
            return CreateResult(stream, "application/xml");
        }

        private static ActionResult CreateResult(System.IO.Stream stream, string contentType = "application/json")
        {
            // The stream is owned here and disposed once it is read, so callers must not use it
            // afterwards.
            using (stream)
            {
                using (var reader = new System.IO.StreamReader(stream))
                {
                    return new ContentResult
                    {
                        Content = reader.ReadToEnd(),
                        ContentType = contentType
                    };
                }
            }
        }
    }
}
