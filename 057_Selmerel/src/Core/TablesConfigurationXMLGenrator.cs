/*
 * Holds one default-configured instance of each table panel and writes their column flags to an
 * XML file in the temporary folder. GenerateXML first applies the technical or business tweaks to
 * all five panels and then serializes the whole object, so the saved flags reflect the chosen
 * document kind. The tweaks change state, so if GenerateXML is called twice on one instance,
 * changes from the first call remain in the second file.
 */
using System.IO;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// As in the File Name this class creates the XML file which is useful for showing and hiding the items
    /// </summary>
    [XmlRoot("Configuration", Namespace = "http://www.cpandl.com", IsNullable = false)]
    public class TablesConfigurationXMLGenrator
    {
        public ColumnAndPropertiesTable DBLayout { get; set; }
        public SelfRelationshipTable SelfRelationTableLayout { get; set; }
        public ParentRelationshipTable ParentRelationTableLayout { get; set; }
        public ChildRelationshipTable ChildRelationTableLayout { get; set; }
        public IndexTable IndexTableLayout { get; set; }

        public TablesConfigurationXMLGenrator()
        {
            // Each panel starts with every flag true, because these constructors set no table or
            // list.
            DBLayout = new ColumnAndPropertiesTable();
            SelfRelationTableLayout = new SelfRelationshipTable();
            ParentRelationTableLayout = new ParentRelationshipTable();
            ChildRelationTableLayout = new ChildRelationshipTable();
            IndexTableLayout = new IndexTable();
        }
        public void GenerateXML(bool isTechnical)
        {
            // Example: isTechnical false applies the business tweaks and writes
            // Business_DocumentConfiguration.xml.
            string documentPrefix = "Technical";
            if (isTechnical)
            {
                TweakTablesForTechnicalDocumentation();
            }
            else
            {
                documentPrefix = "Business";
                TweakTablesForBusinessDocumentation();
            }
            GenerateXML(documentPrefix);
        }

        private void GenerateXML(string DocumentPrefix)
        {
            string path = TempFileManager.GetTempPath();
            string filepath = Path.Combine(path, DocumentPrefix + "_DocumentConfiguration" + ".xml");
            // XmlSerializer writes the public read/write properties of this object and of the five
            // panels, including each panel's boolean flags.
            XmlSerializer writer = new XmlSerializer(typeof(TablesConfigurationXMLGenrator));
            // StreamWriter replaces any existing file at this path rather than appending to it.
            TextWriter file = new StreamWriter(filepath);
            writer.Serialize(file, this);
            file.Close();
        }

        private void TweakTablesForTechnicalDocumentation()
        {
            DBLayout.TweakForTechnicalDocument();
            SelfRelationTableLayout.TweakForTechnicalDocument();
            ParentRelationTableLayout.TweakForTechnicalDocument();
            ChildRelationTableLayout.TweakForTechnicalDocument();
            IndexTableLayout.TweakForTechnicalDocument();
        }

        private void TweakTablesForBusinessDocumentation()
        {
            DBLayout.TweakForBusinessDocument();
            SelfRelationTableLayout.TweakForBusinessDocument();
            ParentRelationTableLayout.TweakForBusinessDocument();
            ChildRelationTableLayout.TweakForBusinessDocument();
            IndexTableLayout.TweakForBusinessDocument();
        }
    }
}
