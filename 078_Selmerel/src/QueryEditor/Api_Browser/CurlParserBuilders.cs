/*
 * Creates the ordered sub-parser array once per instance and caches it.
 */
namespace Selmerel.QueryEditor.Api_Browser
{
    internal class CurlParserBuilders
    {
        private ICurlParser[] _Parsers;
        public ICurlParser[] Builders()
        {
            // The order matters: CurlHeaderParser replaces the parameter list before
            // CurlQueryParser appends to it, and the method parser runs before the others.
            return _Parsers ??= new ICurlParser[]
            {
                new CurlMethodParser(),
                new CurlResourceParser(),
                new CurlHeaderParser(),
                new CurlQueryParser(),
                new CurlContentTypeParser(),
                new CurlBodyParser()
            };

        }
    }
}
