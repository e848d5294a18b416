using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Code of an API fault, one for each kind of fault detail this client reads. A fault whose
    /// code is not listed comes back as a plain FaultException.
    /// </summary>
    [XmlType(Namespace = "urn:fault.partner.soap.sforce.com")]
    public enum ExceptionCode
    {
        UNKNOWN_EXCEPTION,
        INVALID_LOGIN,
        INVALID_SESSION_ID,
        INVALID_ID_FIELD,
        INVALID_NEW_PASSWORD,
        INVALID_QUERY_LOCATOR,
        INVALID_TYPE,
        INVALID_FIELD,
        MALFORMED_QUERY,
        MALFORMED_SEARCH,
    }
}
