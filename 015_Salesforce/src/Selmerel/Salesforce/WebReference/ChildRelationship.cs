using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// A relationship from another object (childSObject) to the described one through its field.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class ChildRelationship
    {
        public string childSObject { get; set; }

        public string field { get; set; }
    }
}
