/*
 * Defines the Fields table row, which holds a named, typed field keyed by Guid and tied to a
 * resource catalog id, together with its equality filter. It also defines two transfer shapes: one
 * with a single glossary entry and one with a list of glossary entries. The DTO constructor maps
 * ArtifactId to ResourceCatalogId and drops the glossary values, because the table row has no
 * columns for them.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "Fields")]
    public class Fields
    {
        public Fields()
        {
        }

        /// <summary>
        /// When fieldId is null a new Guid is generated, so each call creates a distinct key. The
        /// id argument becomes ResourceCatalogId.
        /// </summary>
        public Fields(string name, string dataType, long id, Guid? fieldId)
        {
            Id = fieldId ?? Guid.NewGuid();
            Name = name;
            DataType = dataType;
            ResourceCatalogId = id;
        }

        /// <summary>
        /// Copies the DTO's ArtifactId into ResourceCatalogId. The glossary id, term, description
        /// and domain are not carried over.
        /// </summary>
        public Fields(FieldsDTO fieldsDTO)
        {
            Id = fieldsDTO.Id;
            Name = fieldsDTO.Name;
            DataType = fieldsDTO.DataType;
            Description = fieldsDTO.Description;
            ResourceCatalogId = fieldsDTO.ArtifactId;
        }

        /// <summary>
        /// Id is a Guid primary key and is not flagged as system generated, so the caller supplies
        /// it.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.Guid)]
        public Guid Id { get; set; }

        [PersistableColumn]
        public string Name { get; set; }

        [PersistableColumn]
        public string Description { get; set; }

        [PersistableColumn]
        public string DataType { get; set; }

        [PersistableColumn]
        public long ResourceCatalogId { get; set; }
    }

    /// <summary>
    /// Each set property matches by equality against the Fields table.
    /// </summary>
    [PersistableTable(TableName = "Fields")]
    public class FieldsFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public Guid Id { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]

        public string Name { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]

        public string DataType { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]

        public long ResourceCatalogId { get; set; }
    }

    /// <summary>
    /// Carries at most one glossary entry per field. GlossaryId is nullable, so null means no
    /// glossary is linked.
    /// </summary>
    public class FieldsDTO
    {
        public FieldsDTO()
        {
        }

        public FieldsDTO(Guid id, string name, string datatype, string description, long artifactId)
        {
            Id = id;
            Name = name;
            DataType = datatype;
            Description = description;
            ArtifactId = artifactId;
        }

        public long ArtifactId { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string DataType { get; set; }

        public string Description { get; set; }

        public long? GlossaryId { get; set; }

        public string GlossaryTerm { get; set; }

        public string GlossaryDescription { get; set; }

        public string GlossaryDomain { get; set; }
    }

    /// <summary>
    /// Same field data as FieldsDTO, with any number of glossary entries held in GlossaryList.
    /// </summary>
    public class FieldsWithGlossaryDTO
    {   
        public long ArtifactId { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string DataType { get; set; }

        public string Description { get; set; }

        public List<FieldsGlossary> GlossaryList { get; set; }
    }

    public class FieldsGlossary
    {

        public long GlossaryId { get; set; }

        public string GlossaryTerm { get; set; }

        public string GlossaryDescription { get; set; }

        public string GlossaryDomain { get; set; }
    }

}
