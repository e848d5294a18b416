/*
 * Reads records from an OData JSON response one page at a time. The first ReadBatch requests the
 * base URI, and later calls follow the @odata.nextLink saved from the previous response. Each
 * response is positioned at its "value" array, its records are parsed against the metadata, and
 * the tokens after them are scanned for the next link. A missing link sets IsEof, and a 404
 * response yields an empty batch.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Sdk;
using Newtonsoft.Json;

namespace Selmerel.OData.Ado;

internal class ODataJsonReader : Processor
{
    private readonly RestClientBase Client;
    private readonly IMetaObject Meta;
    private readonly Uri Uri;

    private string NextLinkUri;
    private string ODataContext;

    public bool IsEof { get; private set; }

    /// <summary>
    /// Makes only the first ReadBatch call use the constructor's URI; every later call follows the
    /// next link.
    /// </summary>
    private bool IsFirstBatch = true;

    public ODataJsonReader(IMetaObject meta, Uri uri, RestClientBase client)
    {
        Meta = meta;
        Uri = uri;
        Client = client;
    }

    public IEnumerable<IDataObject> ReadBatch()
    {
        if (!IsFirstBatch)
            return ReadNextBatch();

        IsFirstBatch = false;
        return ReadRecords(Uri);
    }

    private IReadOnlyList<IDataObject> ReadNextBatch()
    {
        // Once the end has been reached or no next link was found, further calls return an empty
        // batch without a request.
        if (IsEof || string.IsNullOrWhiteSpace(NextLinkUri))
            return [];

        var uri = BuildNextLinkUri();
        return ReadRecords(uri);
    }

    private Uri BuildNextLinkUri()
    {
        // NextLinkUri may be an absolute URL or a path relative to the service
        if (Uri.TryCreate(NextLinkUri, UriKind.Absolute, out var absoluteUri) &&
            (absoluteUri.Scheme == Uri.UriSchemeHttp || absoluteUri.Scheme == Uri.UriSchemeHttps))
            return absoluteUri;

        // For server S, service V and link L this gives S/V/L.
        var nextLinkValue = $"{Client.ServerUri}/{Client.ServiceUri}/{NextLinkUri}";
        return new Uri(nextLinkValue);
    }

    private IReadOnlyList<IDataObject> ReadRecords(Uri uri)
    {
        try
        {
            using var stream = Client.GetStream(uri, true);

            using var streamReader = CPStreamReader.Create(stream);
            using var jsonReader = new JsonTextReader(streamReader);
            PositionReaderAtStartOfValue(jsonReader);

            var reader = new ObjectJsonReader(Meta, jsonReader);
            var records = reader.ReadObjects().ToArray();

            // Scanning continues from where the records ended; a null result marks this page as
            // the last one.
            NextLinkUri = ReadNextLink(jsonReader);
            if (string.IsNullOrWhiteSpace(NextLinkUri))
                IsEof = true;

            return records;
        }
        catch (Exception e)
        {
            // Check if this is a 404 error
            if (e.RemoveWrappers() is ServiceException { ResponseCode: 404 })
            {
                // If it's a 404, return an empty list instead of throwing
                return [];
            }

            // Re-throw any other exceptions
            throw;
        }
    }

    private void PositionReaderAtStartOfValue(JsonReader reader)
    {
        while (true)
        {
            IsEof = !reader.Read();
            if (IsEof)
                return;

            if (reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value?.ToString())
                {
                    case "value":
                        if (reader.Read())
                        {
                            IsEof = reader.TokenType != JsonToken.StartArray;
                            return;
                        }

                        break;

                    case "@odata.context":
                        reader.Read();
                        ODataContext = reader.Value?.ToString();
                        continue;

                    default:
                        continue;
                }

                IsEof = true;
                return;
            }
        }
    }

    private static string ReadNextLink(JsonReader reader)
    {
        do
        {
            if (reader.TokenType == JsonToken.PropertyName)
            {
                var propName = reader.Value?.ToString();
                if (propName == "@odata.nextLink")
                {
                    if (!reader.Read())
                        return null;

                    if (reader.TokenType == JsonToken.String)
                        return reader.Value?.ToString();
                }
            }
        } while (reader.Read());

        return null;
    }
}
