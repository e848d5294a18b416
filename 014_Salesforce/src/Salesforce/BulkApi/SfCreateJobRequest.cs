/*
 * Holds the settings for creating a bulk job (operation, object name, content type, external id
 * field), with the operations given lowercase names for XmlSerializer.
 */
using System.Xml.Serialization;

namespace Salesforce.BulkApi
{
    public class SfCreateJobRequest
    {
        public SfJobOperation Operation { get; set; }
        public string Object { get; set; }
        public SfJobContentType ContentType { get; set; }
        public string ExternalIdFieldName { get; set; }
    }
    
    public enum SfJobOperation
    {
        /// <summary>
        /// XmlEnum makes XmlSerializer write Query as query and HardDelete as hardDelete.
        /// </summary>
        [XmlEnum("query")]
        Query,
        [XmlEnum("insert")]
        Insert,
        [XmlEnum("update")]
        Update,
        [XmlEnum("delete")]
        Delete,
        [XmlEnum("hardDelete")]
        HardDelete,
        [XmlEnum("upsert")]
        Upsert
    }   

    /// <summary>
    /// Without XmlEnum attributes, XmlSerializer writes these members by their C# names, such as
    /// ZIP_CSV.
    /// </summary>
    public enum SfJobContentType
    {
        CSV = 0,
        XML = 1,
        ZIP_CSV = 2
    }
}
