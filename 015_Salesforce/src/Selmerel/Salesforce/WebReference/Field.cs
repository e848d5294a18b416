using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// One field of a described object.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class Field
    {
        public bool autoNumber { get; set; }

        public bool calculated { get; set; }

        public bool createable { get; set; }

        public bool custom { get; set; }

        public string defaultValueFormula { get; set; }

        public bool externalId { get; set; }

        public bool filterable { get; set; }

        public string label { get; set; }

        public int length { get; set; }

        public string name { get; set; }

        public bool nillable { get; set; }

        public int precision { get; set; }

        [XmlElement("referenceTo")]
        public string[] referenceTo { get; set; }

        public string relationshipName { get; set; }

        public int scale { get; set; }

        public fieldType type { get; set; }

        public bool updateable { get; set; }
    }
}
