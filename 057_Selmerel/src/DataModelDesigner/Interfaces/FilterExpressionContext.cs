namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents the metadata context available for filter expressions
/// </summary>
public class FilterExpressionContext
{
    /// <summary>
    /// Gets or sets entity-level metadata and aggregated attribute information of a given backend object
/// </summary>
    public EntityMetadataFilter? Entity { get; set; }
    
    /// <summary>
    /// Gets or sets attribute-level metadata
/// </summary>
    public AttributeMetadataFilter? Attribute { get; set; }
    
    /// <summary>
    /// Gets or sets relationship-level metadata
/// </summary>
    public RelationshipMetadataFilter? Relationship { get; set; }
}

/// <summary>
/// Represents entity-level metadata available for filtering
/// </summary>
public class EntityMetadataFilter
{
    /// <summary>
    /// Gets or sets the entity name
/// </summary>
    public string? EntityName { get; set; }
    
    /// <summary>
    /// Gets or sets the entity schema name
/// </summary>
    public string? EntitySchema { get; set; }
    
    /// <summary>
    /// Gets or sets the entity type
/// </summary>
    public string? EntityType { get; set; }
    
    /// <summary>
    /// Gets or sets the count of attribute/fields
/// </summary>
    public int AttributeCount { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one primary key field
/// </summary>
    public bool ContainsPrimaryKey { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one foreign key field
/// </summary>
    public bool ContainsForeignKey { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one surrogate key field
/// </summary>
    public bool ContainsSurrogateKey { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one business key field
/// </summary>
    public bool ContainsBusinessKey { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one slowly changing field
/// </summary>
    public bool ContainsSCD { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether entity has an active row indicator field
/// </summary>
    public bool ContainsActiveRowIdentifier { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one system-generated field
/// </summary>
    public bool ContainsSystemGeneratedField { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one transaction date key field
/// </summary>
    public bool ContainsTransactionDateKey { get; set; }
    
    /// <summary>
    /// Gets or sets the count of fields containing SCD information (Type 1, 2, 3 or 6)
/// </summary>
    public int SCDFieldCount { get; set; }
	
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one parent in a one to many relationship
/// </summary>
    public bool ContainsOneToManyRelationship { get; set; }
	
    /// <summary>
    /// Gets or sets a value indicating whether entity has at least one child in a many to one relationship
/// </summary>
    public bool ContainsManyToOneRelationship { get; set; }
    
}

/// <summary>
/// Represents attribute/field-level metadata available for filtering
/// </summary>
public class AttributeMetadataFilter
{
    /// <summary>
    /// Gets or sets the attribute/field name
/// </summary>
    public string? FieldName { get; set; }
    
    /// <summary>
    /// Gets or sets the attribute/field data type
/// </summary>
    public string? FieldDataType { get; set; }
    
    /// <summary>
    /// Gets or sets the attribute/field length
/// </summary>
    public int FieldLength { get; set; }
    
    /// <summary>
    /// Gets or sets the attribute/field scale
/// </summary>
    public int FieldScale { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field has a default value
/// </summary>
    public bool FieldContainsDefaultValue { get; set; }

    /// <summary>
    /// Gets or sets the attribute/field default value
/// </summary>
    public string? FieldDefaultValue { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field allows null
/// </summary>
    public bool FieldAllowsNull { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field is a primary key
/// </summary>
    public bool FieldIsPrimaryKey { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field is a foreign key
/// </summary>
    public bool FieldIsForeignKey { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field is a business key
/// </summary>
    public bool FieldIsBusinessKey { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field is a surrogate key
/// </summary>
    public bool FieldIsSurrogateKey { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field is a transaction date key
/// </summary>
    public bool FieldIsTransactionDateKey { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field is an active row indicator
/// </summary>
    public bool FieldIsActiveRowIdentifier { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the attribute/field is a slowly changing field
/// </summary>
    public bool FieldContainsSCD { get; set; }

   
}

/// <summary>
/// Represents relationship-level metadata available for filtering
/// </summary>
public class RelationshipMetadataFilter
{
    /// <summary>
    /// Gets or sets the parent entity name
/// </summary>
    public string? ParentEntityName { get; set; }
    
    /// <summary>
    /// Gets or sets the child entity name
/// </summary>
    public string? ChildEntityName { get; set; }
    
    /// <summary>
    /// Gets or sets the relationship type
/// </summary>
    public string? RelationshipType { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether is the relationship identifying
/// </summary>
    public bool IsIdentifying { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether is the relationship non-identifying
/// </summary>
    public bool IsNonIdentifying { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether is it a self-relationship where parent and child are the same entity
/// </summary>
    public bool IsSelfRelationship { get; set; }
    
    /// <summary>
    /// Gets or sets the relationship cardinality
/// </summary>
    public string? Cardinality { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether is the relationship mandatory
/// </summary>
    public bool IsMandatory { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether is the relationship optional
/// </summary>
    public bool IsOptional { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether is the relationship one to many
/// </summary>
    public bool IsOneToMany { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether is the relationship one to one
/// </summary>
    public bool IsOneToOne { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether is the relationship many to many
/// </summary>
    public bool IsManyToMany { get; set; }
    
    /// <summary>
    /// Gets or sets the count of field mappings relationship
/// </summary>
    public int FieldCount { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether is there more than one field mapping in the relationship
/// </summary>
    public bool HasMultipleFields { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether is there just one field mapping in the relationship
/// </summary>
    public bool HasSingleField { get; set; }
    
    /// <summary>
    /// Gets or sets the relationship constraint name
/// </summary>
    public string? ConstraintName { get; set; }
    
    /// <summary>
    /// Gets or sets the parent alias
/// </summary>
    public string? ParentAlias { get; set; }

    /// <summary>
    /// Gets or sets the child alias
/// </summary>
    public string? ChildAlias { get; set; }

    /// <summary>
    /// Gets or sets the description of the relationship
/// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Gets or sets the verb phrase of the relationship
/// </summary>
    public string? VerbPhrase { get; set; }

    /// <summary>
    /// Gets or sets the inverse verb phrase of the relationship
/// </summary>
    public string? InverseVerbPhrase { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the relationship has a custom name
/// </summary>
    public bool HasCustomName { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the relationship has a description
/// </summary>
    public bool HasDescription { get; set; }
}
