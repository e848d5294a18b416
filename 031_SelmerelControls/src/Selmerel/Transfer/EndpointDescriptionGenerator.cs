/*
 * Builds a one-line English description of a REST endpoint from a request's method, resource and
 * query parameters. The constructor captures these once. Generate then chains a method phrase, the
 * resource and, for every method but Post, a "by" clause naming the query parameters. For example,
 * a Get on resource Orders with no query parameters yields "Find All Orders".
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer
{
    internal class EndpointDescriptionGenerator
    {
        private readonly RestMethod Method;
        /// <summary>
        /// Only record fields located in the query string are kept; fields of another type or
        /// location are dropped here.
        /// </summary>
        private readonly List<RecordField> Parameters;
        private readonly string Resource;

        public EndpointDescriptionGenerator(DataflowItemDataRestRequest request)
        {
            Method = request.RestMethod;
            Resource = request.Resource;
            Parameters = request
                .Parameters
                .Fields
                .OfType<RecordField>()
                .Where(x => x.ParameterType == RestParameterLocationType.Query)
                .ToList();
        }

        public string Generate()
        {
            var text = GetMethodWord();
            text = AddResource(text);
            return AddParams(text);
        }

        private string AddParams(string withResource)
        {
            if (Parameters.Count == 0)
            {
                return withResource;
            }

            var paramText = Parameters.Select(x => x.Name).ToDelimitedString(",");

            // Post descriptions never name parameters, even when query parameters exist.
            var withParams = Method == RestMethod.Post
                ? withResource
                : $"{withResource} {"by"} {paramText}";
            return withParams;
        }

        private string AddResource(string start)
        {
            return start + Resource;
        }

        private string GetMethodWord()
        {
            // Methods other than the five listed use the enum's GetDescription extension text,
            // followed directly by the resource.
            return Method switch
            {
                RestMethod.Get => GetDescription(),
                RestMethod.Post => "Create a new ",
                RestMethod.Put => "Replace an existing ",
                RestMethod.Patch => "Update an existing ",
                RestMethod.Delete => "Delete an existing ",
                _ => Method.GetDescription()
            };
        }

        private string GetDescription()
        {
            return Parameters.Count > 0
                ? "Find "
                : "Find All ";
        }
    }
}
