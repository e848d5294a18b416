/*
 * Wraps one HTTP request and reads catalog file-system inputs from it: a JSON ListOptions body,
 * the first uploaded form file, and required query values.
 */
using Microsoft.AspNetCore.Http;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Microsoft.Net.Http.Headers;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class CPFileSystemRequestProcessor
{
    private HttpRequest _Request;

    public CPFileSystemRequestProcessor(HttpRequest request)
    {
        _Request = request;
    }

    public ListOptions GetListOptions()
    {
        // The body is read to the end and waited on synchronously, so the call blocks until the
        // whole body has arrived.
        var contentAsString = new StreamReader(_Request.Body).ReadToEndAsync(); 
        contentAsString.Wait();
        var result = contentAsString.Result;

        return Newtonsoft.Json.JsonConvert.DeserializeObject<ListOptions>(result);
    }

    public bool InvalidRequest()
    {
        // Returns false only when the content type parses, is form content and has a non-empty
        // boundary; every other case counts as invalid.
        var returned = MediaTypeHeaderValue.TryParse(_Request.ContentType, out MediaTypeHeaderValue type);

        if (_Request.HasFormContentType && returned)
        {

            var boundary = type.Boundary.Value;

            return string.IsNullOrEmpty(boundary);
        }

        return true;
    }

    public Stream GetRequestStream()
    {
        var file = _Request.Form.Files[0];
        return file.OpenReadStream();
    }

    public string GetValue(string queryConstant)
    {
        var valueExists = _Request.Query.TryGetValue(queryConstant, out var path);

        // A missing query key throws FSException; a key that is present returns its value.
        if (!valueExists)
            throw new FSException(Selmerel.Localization.Localizable.Strings.QueryParameterDoesNotExist);

        return path;
    }

    public bool RequestHasFiles => _Request.Form.Files.Count != 0;
}
