/*
 * Form fields keyed by name, each with its StringValues, plus a list of uploaded files that starts
 * empty. The copying constructor adds every source entry but no files.
 */
using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace Selmerel.DataTransfer.REST.HttpContext
{
    public class RequestFormContext : Dictionary<string, StringValues>
    {
        public List<IFormFile> Files { get; set; } = new();

        public RequestFormContext()
        {
        }

        public RequestFormContext(Dictionary<string, StringValues> source)
        {
            source.ForEach(i => Add(i.Key, i.Value));
        }
    }
}
