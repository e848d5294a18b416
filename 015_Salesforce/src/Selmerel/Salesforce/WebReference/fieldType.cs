using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Type of a field as the service names it; ToString gives the native type name.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public enum fieldType
    {
        @string,
        picklist,
        multipicklist,
        combobox,
        reference,
        base64,
        boolean,
        currency,
        textarea,
        @int,
        @double,
        percent,
        phone,
        id,
        date,
        datetime,
        time,
        url,
        email,
        encryptedstring,
        address,
        anyType,
    }
}
