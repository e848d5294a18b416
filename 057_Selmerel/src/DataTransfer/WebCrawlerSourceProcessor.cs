/*
 * Reads a single record from a web crawl. The first read sends the item's URL, depth and crawler
 * type to the current server's CrawlWebsite call and waits for the JSON reply. The reply is mapped
 * into a three-level object: URL at the root, then page data, then page metadata. Later reads
 * return null. Terminating the reader cancels the token passed to the crawl call.
 */
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer;
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataTransfer;

public class WebCrawlerSourceProcessor : BaseReader
{
    private readonly DataflowItemDataWebCrawler _itemData;
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    /// <summary>
    /// Cleared only after a record has been built, so a read that throws leaves it set.
    /// </summary>
    private bool _canRead;

    public WebCrawlerSourceProcessor(DataflowItemDataWebCrawler webCrawler, IFlowRuntimeContext context) : base(
        webCrawler.Layout, context)
    {
        Context = context;
        _itemData = webCrawler;
        _canRead = true;
    }

    /// <summary>
    /// Nothing is prepared up front; the crawl runs on the first read.
    /// </summary>
    public override void Open() { }

    protected override RecordObject ReadNextRecord()
    {
        if (!_canRead)
        {
            return null;
        }

        var recordObject = GetObject();

        return recordObject;
    }

    private RecordObject GetObject()
    {
        var cObject = new CDataObject(_itemData.OutboundMeta);

        var crawlRequest = BuildCrawlRequest();

        // Blocks until the server replies. OnTerminate cancels the call through the shared token.
        var crawlResponse = GetCrawlResponse(crawlRequest);

        // The reply must be a JSON object containing a metadata object. A missing data member is
        // stored as null, and any metadata member that is absent becomes a null value.
        var responseObj = JObject.Parse(crawlResponse);

        var metadata = responseObj["metadata"];
        var responseData = responseObj["data"];

        // Each child object takes its schema from referenced entry 0 of its parent's Meta: root to
        // web page, then web page to metadata.
        var webPageObject = new CDataObject(cObject.GetReferenced(0).Meta);

        webPageObject.SetValue("Data", responseData?.ToString());

        var metaDataObject = new CDataObject(webPageObject.GetReferenced(0).Meta);

        SetMetaDataValues(metaDataObject, metadata);

        webPageObject.SetReferenced(metaDataObject);

        // Url comes from the reply's metadata, not from the URL that was requested.
        cObject.SetValue("Url", metadata[key: "url"]?.ToString());
        cObject.SetReferenced(webPageObject);

        _canRead = false;
        return new RecordObject(cObject);
    }

    private void SetMetaDataValues(CDataObject metaDataObject, JToken metadata)
    {
        metaDataObject.SetValue("status", metadata[key: "status"]?.ToString());
        metaDataObject.SetValue("content_type", metadata[key: "content_type"]?.ToString());
        metaDataObject.SetValue("last_modified", metadata[key: "last_modified"]?.ToString());
        metaDataObject.SetValue("content_length", metadata[key: "content_length"]?.ToString());
        metaDataObject.SetValue("size", metadata[key: "size"]?.ToString());
        metaDataObject.SetValue("server", metadata[key: "server"]?.ToString());
        metaDataObject.SetValue("date", metadata[key: "date"]?.ToString());
    }

    private void FileReader_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e.ErrorInfo);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    protected override void OnTerminate()
    {
        _cancellationTokenSource.Cancel();
        base.OnTerminate();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    private string GetCrawlResponse(CrawlWebsiteRequest request)
    {
        return JaldaLinContext.Client.Servers.CurrentAsync.CrawlWebsite(request, _cancellationTokenSource.Token)
            .Result;
    }

    private CrawlWebsiteRequest BuildCrawlRequest()
    {
        return new CrawlWebsiteRequest()
        {
            Url = _itemData.Url.ToString(),
            Depth = _itemData.Depth,
            CrawlerType = _itemData.CrawlerType
        };
    }
}
