namespace Selmerel.Core.AI;

/// <summary>
/// Contains information about the Data Model window for the AI interface
/// </summary>
public class AiDataModelWindowInfo : AiDocumentWindowInfo
{
    /// <summary>
    /// Collection of entities in the Data Model
    /// </summary>
    public List<AiDataModelEntity> Entities { get; set; } = new List<AiDataModelEntity>();
    
    /// <summary>
    /// Collection of relationships between entities
    /// </summary>
    public List<AiDataModelRelationship> Relationships { get; set; } = new List<AiDataModelRelationship>();
}

/// <summary>
/// Represents an entity in the data model
/// </summary>
public class AiDataModelEntity
{
    /// <summary>
    /// The name of the entity
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// The type of entity (Dimension or Fact)
    /// </summary>
    public string Type { get; set; }
    
    /// <summary>
    /// The table name in the database
    /// </summary>
    public string TableName { get; set; }
    
    /// <summary>
    /// The schema name in the database
    /// </summary>
    public string SchemaName { get; set; }
    
    /// <summary>
    /// The description of the entity
    /// </summary>
    public string Description { get; set; }
    
    /// <summary>
    /// Collection of attributes in the entity
    /// </summary>
    public List<AiDataModelAttribute> Attributes { get; set; } = new List<AiDataModelAttribute>();
}

/// <summary>
/// Represents an attribute (column) in a data model entity
/// </summary>
public class AiDataModelAttribute
{
    /// <summary>
    /// The name of the attribute
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The column name of the attribute
    /// </summary>
    public string ColumnName { get; set; }
    
    /// <summary>
    /// The description of the attribute
    /// </summary>
    public string Description { get; set; }
    
    /// <summary>
    /// The data type of the attribute
    /// </summary>
    public string Type { get; set; }
    
    /// <summary>
    /// Whether this attribute is a primary key
    /// </summary>
    public bool IsPrimaryKey { get; set; }
    
    /// <summary>
    /// Whether this attribute is a foreign key
    /// </summary>
    public bool IsForeignKey { get; set; }
    
    /// <summary>
    /// Whether this attribute can have null values
    /// </summary>
    public bool IsNullable { get; set; }
    
    /// <summary>
    /// The foreign key entity (if this is a foreign key)
    /// </summary>
    public string ForeignKeyEntityName { get; set; }

    /// <summary>
    /// The specified database type of the attribtue
    /// </summary>
    public string DatabaseType { get; set; }
    
    /// <summary>
    /// Length of the attribute
    /// </summary>
    public int Length { get; set; }
    
    /// <summary>
    /// The precision of the attribute
    /// </summary>
    public int Precision { get; set; }
}

/// <summary>
/// Represents a relationship between two entities in the data model
/// </summary>
public class AiDataModelRelationship
{
    /// <summary>
    /// The name of the relationship
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// The description of the relationship
    /// </summary>
    public string Description { get; set; }
    
    /// <summary>
    /// The parent entity in the relationship
    /// </summary>
    public string ParentEntityName { get; set; }
    
    /// <summary>
    /// The child entity in the relationship
    /// </summary>
    public string ChildEntityName { get; set; }
    
    /// <summary>
    /// Collection of attribute names in the parent entity that are part of the relationship
    /// </summary>
    public List<string> ParentAttributes { get; set; } = new List<string>();
    
    /// <summary>
    /// Collection of attribute names in the child entity that are part of the relationship
    /// </summary>
    public List<string> ChildAttributes { get; set; } = new List<string>();
} 
