namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// One record of the partner SOAP API: its object type, the fields to set to null, its id and
    /// its field values as XML elements.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:sobject.partner.soap.sforce.com")]
    public class sObject
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("fieldsToNull", IsNullable=true, Order=1)]
        public string[] fieldsToNull { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string Id { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute(Order=3)]
        public System.Xml.XmlElement[] Any { get; set; }
    }
}
