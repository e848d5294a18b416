/*
 * Keeps the text prefixes for SOAP service destination, lookup and transformation names in one
 * place.
 */
namespace Selmerel.Core
{
    public class PrefixNames
    {
        public const string SoapServiceDestination = "SOAPDest";
        public const string SoapServiceLookup = "SOAPLookup";
        public const string SoapServiceTransformation = "SOAPTransformation";
    }
}
