namespace Selmerel.DataTransfer;

public static class AIServiceConstants
{
    public const string AppSettings = "appsettings.json";
    public const string FlaskServerHost = "FlaskServer:Host";
    public const string FlaskServerPort = "FlaskServer:Port";
    public const string Http = "http://";
    public const string ScrapyCrawlWebsite = "/scrapy_crawl_website";
    public const string StopProcess = "/stop";
    public const string SplitText = "/split_text";
    public const string CheckPdfType = "/check_pdf_type";
    /// <summary>
    /// Prefix put before OCR output; the trailing space separates it from the text.
    /// </summary>
    public const string OCRText= "OCR Text: ";
    public const string ConvertFile = "/convert_file";
    public const string BeautifulSoupCrawlWebsite = "/beautiful_soup_crawl_website";
    public const string FeaturesApi = "FeaturesApi";
    public const string PythonServer = "PythonServer";
    public const string DefaultPythonServerPort = "5001";
    public const string HealthEndpoint = "/health";
}
