/*
 * Declares data-holding types for metadata. An object-level record carries descriptions plus table
 * and database info, and a field-level record adds a lineage. The lineage is a list of items, each
 * giving a source path and the transformation applied to it.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
    public class CwmMetadata
    {
    }

    public class CwmMetadataObject : MetaBase<CwmMetaElement>
    {
        public string ShortDescription { get; set; }
        public string Comment { get; set; }

        public TableInfo TableInfo { get; set; }

        public DatabaseInfo DbInfo { get; set; }
    }

    public class CwmMetaElement : TableColumn, IMetaElement
    {
    }

    public class CwmMetadataField : DbMetaElement
    {
        public string ShortDescription { get; set; }
        public string Comment { get; set; }
        public CwmLineage Lineage { get; set; }
    }

    public class CwmLineage
    {
        /// <summary>
        /// Created with the instance and get-only, so Items is never null and lineage entries are
        /// added to this list rather than replacing it.
        /// </summary>
        public CwmLineageItemList Items { get; } = new CwmLineageItemList();
    }

    public class CwmLineageItemList : List<CwmLineageItem>
    {
    }

    public class CwmLineageItem
    {
        public string SourcePath { get; set; }
        public string Transformation { get; set; }
        public string DocumentName { get; set; }
        public string TransformationName { get; set; }
        public string TransformationDetail { get; set; }
        public string TransformationComment { get; set; }
    }
}
