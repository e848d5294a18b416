/*
 * Links a resource catalog id to an optional field Guid in the ResourceCatalogWithGlossary table.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "ResourceCatalogWithGlossary")]
    public class ResourceCatalogWithGlossary
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public long ResourceCatalogId { get; set; }

        public Guid? FieldId { get; set; }

    }
}
