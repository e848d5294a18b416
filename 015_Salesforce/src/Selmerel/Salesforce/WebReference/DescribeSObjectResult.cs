using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Answer of describeSObjects for one object: its flags, fields and child relationships.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class DescribeSObjectResult
    {
        [XmlElement("childRelationships")]
        public ChildRelationship[] childRelationships { get; set; }

        public bool createable { get; set; }

        [XmlElement("fields")]
        public Field[] fields { get; set; }

        public string name { get; set; }

        public bool queryable { get; set; }

        public bool updateable { get; set; }
    }
}
