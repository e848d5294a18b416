/*
 * Plain data holders for metadata with no logic, since every constructor shown is empty and all
 * values come from property setters. A metadata object carries descriptions plus table and
 * database info over a set of column-based elements. A field carries descriptions and a lineage,
 * and the lineage owns a list of items, each recording a source path and transformation details.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.DataTransfer
{
    public class CwmMetadata
    {
        public CwmMetadata()
        {
        }
    }

    /// <summary>
    /// Its elements are typed as CwmMetaElement, which is a TableColumn that also implements
    /// IMetaElement.
    /// </summary>
    public class CwmMetadataObject : MetaBase<CwmMetaElement>
    {
        public string ShortDescription { get; set; }
        public string Comment { get; set; }

        public TableInfo TableInfo { get; set; }

        public DatabaseInfo DbInfo { get; set; }

        public CwmMetadataObject()
        {
        }
    }

    public class CwmMetaElement : TableColumn, IMetaElement
    {
        public CwmMetaElement()
        {
        }
    }

    public class CwmMetadataField : DbMetaElement
    {
        public string ShortDescription { get; set; }
        public string Comment { get; set; }
        public CwmLineage Lineage { get; set; }

        public CwmMetadataField()
        {
        }
    }

    public class CwmLineage
    {
        public CwmLineageItemList Items
        {
            get { return _Items; }
        }

        /// <summary>
        /// This list is created with the lineage and is readonly with a getter-only property, so
        /// Items is never null and callers add to this same list rather than replacing it.
        /// </summary>
        private readonly CwmLineageItemList _Items = new CwmLineageItemList();


        public CwmLineage()
        {
        }
    }

    public class CwmLineageItemList : List<CwmLineageItem>
    {
        public CwmLineageItemList()
        {
        }
    }

    public class CwmLineageItem
    {
        public string SourcePath { get; set; }
        public string Transformation { get; set; }
        public string DocumentName { get; set; }
        public string TransformationName { get; set; }
        public string TransformationDetail { get; set; }
        public string TransformationComment { get; set; }

        public CwmLineageItem()
        {
        }
    }
}
