/*
 * A crawl request for the Python server, with the depth serialized as depth_limit and defaulting
 * to one level.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

public class CrawlWebsiteRequest
{
    [JsonProperty("url")]
    public string Url { get; set; } = string.Empty;

    [JsonProperty("depth_limit")]
    public int Depth { get; set; } = 1;

    [JsonProperty("crawler_type")]
    public CrawlerType CrawlerType { get; set; } = CrawlerType.BeautifulSoup;
}
