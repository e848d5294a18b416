/*
 * Runs each curl sub-parser in turn over one command, building a fresh CurlRequest that starts
 * from BaseUrl.
 */
using Selmerel.Core;


namespace Selmerel.QueryEditor.Api_Browser
{
    internal class CurlParser
    {
        public CurlRequest CurlRequest { get; set; } = new CurlRequest();
        public string BaseUrl { get; set; } = string.Empty;

        private readonly ICurlParser[] _curlParsers = new CurlParserBuilders().Builders();

        public CurlParser()
        {

        }

        public CurlParser(string BaseUrl)
        {
            this.BaseUrl = BaseUrl;
        }

        /// <summary>
        /// The return value is true on every path. Exceptions from sub-parsers, such as a missing
        /// or mismatched URL in CurlResourceParser, reach the caller.
        /// </summary>
        public bool TryParse(string curlCommand)
        {
            CurlRequest = new CurlRequest() { BaseUrl = BaseUrl };

            _curlParsers.ForEach(parser => parser.Extract(CurlRequest, curlCommand));

            return true;
        }
    }
}
