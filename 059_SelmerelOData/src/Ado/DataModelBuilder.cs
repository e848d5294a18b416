/*
 * Converts an OData EDM model into Selmerel Table descriptions. BuildTables first creates one
 * table per entity set and indexes it by table full name and by entity type name. It then creates
 * tables for entity types that have no set, so navigation targets can still be resolved, but it
 * returns only the tables that come from sets. A third pass turns each set's navigation properties
 * into foreign keys, so it relies on both indexes already being filled. Structural properties
 * become columns, and complex-typed properties become nested members, built recursively with a
 * guard against cycles.
 */
using Selmerel.Core;
using Microsoft.OData.Edm;

namespace Selmerel.OData.Ado;

public class DataModelBuilder
{
    private readonly DatabaseInfo DbInfo;

    private readonly IEdmModel EdmModel;
    /// <summary>
    /// Holds only the tables that come from an entity set, keyed by FullName; these are what
    /// BuildTables returns.
    /// </summary>
    private readonly Dictionary<string, Table> Tables = new();
    /// <summary>
    /// Holds every built table, including those for types without a set, keyed by entity type name;
    /// navigation targets are resolved here.
    /// </summary>
    private readonly Dictionary<string, Table> TablesByEntityTypeName = new();

    public DataModelBuilder(IEdmModel model, DatabaseInfo dbInfo)
    {
        EdmModel = model;
        DbInfo = dbInfo;
    }

    private IEnumerable<IEdmEntitySet> EntitySets => EdmModel.EntityContainer.EntitySets().OfType<IEdmEntitySet>();
    private IEnumerable<IEdmComplexType> ComplexTypes => EdmModel.SchemaElements.OfType<IEdmComplexType>();

    public Table[] BuildTables()
    {
        foreach (var set in EntitySets)
        {
            var table = BuildTable(set);
            // Add throws on a duplicate FullName, while the type index uses the indexer, so a
            // later set with the same entity type replaces the earlier entry there.
            Tables.Add(table.FullName, table);
            TablesByEntityTypeName[set.EntityType().Name] = table;
        }

        foreach (var entity in EdmModel.SchemaElements.OfType<IEdmEntityType>())
        {
            // Types already covered by a set are skipped; each remaining type gets a table that is
            // registered only in the type index and is never returned.
            if (TablesByEntityTypeName.ContainsKey(entity.Name)) continue;

            var table = BuildTable(entity);

            TablesByEntityTypeName[entity.Name] = table;
        }

        // Runs after both loops because a navigation may point to a type whose table was built in
        // either loop.
        foreach (var set in EntitySets) AddRelationships(set);

        return Tables.Values.ToArray();
    }

    /// <summary>
    /// Each navigation property on the set's type yields one foreign key. A single-valued target
    /// makes this table the parent, and the key goes into ForeignKeys. A collection target makes
    /// the target's table the parent and this table the child, and the key goes into
    /// ReferencingForeignKeys.
    /// </summary>
    private void AddRelationships(IEdmEntitySet entitySet)
    {
        foreach (var property in entitySet.EntityType().Properties().OfType<IEdmNavigationProperty>())
        {
            var multiplicity = property.TargetMultiplicity();

            var parentTable = Tables[entitySet.Name];

            if (multiplicity is EdmMultiplicity.One or EdmMultiplicity.ZeroOrOne)
            {
                var childEntity = property.ToEntityType().Name;
                var childTable = TablesByEntityTypeName[childEntity];

                // ChildAlias falls back to the property's own name when the navigation has no
                // partner.
                var foreignKey = new ForeignKey(parentTable, new TableInfo(childTable))
                {
                    Name = property.Name,
                    Tag = property,
                    ParentAlias = property.Name,
                    ChildAlias = property.Partner?.Name ?? property.Name
                };

                AddColumns(property, foreignKey);

                parentTable.ForeignKeys.Add(foreignKey);
            }
            else
            {
                var parentEntity = property.ToEntityType().Name;
                var parentTableNavigation = TablesByEntityTypeName[parentEntity];
                var childTable = new TableInfo(parentTable);

                var foreignKey = new ForeignKey(new TableInfo(parentTableNavigation), childTable)
                {
                    Name = property.Name,
                    Tag = property,
                    ParentAlias = property.Name,
                    ChildAlias = property.Partner?.Name ?? property.Name
                };

                AddColumns(property, foreignKey);

                parentTable.ReferencingForeignKeys.Add(foreignKey);
            }
        }
    }

    /// <summary>
    /// Copies the referential constraint's pairs in order, with the principal name going to
    /// PrimaryColumn and the dependent name to ForeignColumn; a navigation without a constraint
    /// leaves the key with no columns.
    /// </summary>
    private static void AddColumns(IEdmNavigationProperty property, ForeignKey fk)
    {
        if (property?.ReferentialConstraint is null) return;

        foreach (var pair in property.ReferentialConstraint.PropertyPairs)
        {
            var fkColumn = new ForeignKeyColumn
            {
                PrimaryColumn = pair.PrincipalProperty.Name,
                ForeignColumn = pair.DependentProperty.Name
            };

            fk.Columns.Add(fkColumn);
        }
    }

    /// <summary>
    /// The table is named after the set when one is given, and otherwise after the entity type.
    /// Primitive and enum properties become columns; any other structural property is expanded as a
    /// complex member.
    /// </summary>
    private Table BuildTable(IEdmEntityType entity, IEdmEntitySet? set = null)
    {
        var table = new Table
        {
            Name = set?.Name ?? entity.Name,
            Tag = new ODataEntityInfo(set, entity),
            EntityName = entity.Name
        };

        // Holds the complex types being expanded on the current recursion path. A type is added on
        // entry and removed on exit, so only real cycles are cut, and the same type is still
        // expanded under sibling properties.
        var complexPath = new HashSet<IEdmComplexType>();

        foreach (var property in entity.Properties().OfType<IEdmStructuralProperty>())
        {
            if (IsPrimitiveType(property))
                AddPrimitive(property);
            else
                table.ComplexMembers.Add(AddComplex(property));
        }

        return table;

        void AddPrimitive(IEdmStructuralProperty property)
        {
            var isKey = entity.DeclaredKey?.Contains(property) ?? false;
            var column = CreateColumn(property, isKey);

            if (column is null) return;

            column.Tag = property;

            table.Columns.Add(column);
        }

        TableComplexMember AddComplex(IEdmStructuralProperty property)
        {
            var isCollection = property.Type.Definition.TypeKind == EdmTypeKind.Collection;

            var type = isCollection ? property.Type.AsCollection().ElementType() : property.Type;

            var member = new TableComplexMember
            {
                Name = property.Name,
                TypeName = type.ShortQualifiedName(),
                IsCollection = isCollection
            };

            // Complex types are matched by full name against the member's qualified type name; an
            // unknown type yields a member with no columns.
            var complex = ComplexTypes.FirstOrDefault(o => o.FullName() == member.TypeName);

            if (complex is null || !complexPath.Add(complex)) return member;

            foreach (var pro in complex.DeclaredProperties)
            {
                if (pro.PropertyKind != EdmPropertyKind.Structural) continue;

                var structuralProperty = (IEdmStructuralProperty)pro;

                if (IsPrimitiveType(structuralProperty))
                {
                    var isKey = entity.DeclaredKey?.Contains(structuralProperty) ?? false;
                    var column = CreateColumn(structuralProperty, isKey);

                    if (column is null) continue;

                    // The tag keeps the nested property's declaring type and type but takes the
                    // enclosing member's name.
                    column.Tag = new EdmStructuralProperty(structuralProperty.DeclaringType, member.Name,
                        structuralProperty.Type);

                    member.Columns.Add(column);
                }
                else
                {
                    // Recurses into nested complex types; a type already being expanded on the
                    // current path yields a member with no columns.
                    member.ComplexMembers.Add(AddComplex(structuralProperty));
                }
            }

            complexPath.Remove(complex);

            return member;
        }
    }

    private Table BuildTable(IEdmEntitySet entitySet)
    {
        return BuildTable(entitySet.EntityType(), entitySet);
    }

    /// <summary>
    /// A collection is judged by its element type, so a collection of ints or of an enum counts as
    /// primitive.
    /// </summary>
    private static bool IsPrimitiveType(IEdmStructuralProperty property)
    {
        var type = property.Type.Definition.TypeKind == EdmTypeKind.Collection
            ? property.Type.AsCollection().ElementType()
            : property.Type;

        return type.TypeKind() is EdmTypeKind.Primitive or EdmTypeKind.Enum;
    }

    /// <summary>
    /// Returns null for non-primitive properties. Enums get the String kind and the "String"
    /// database type name. Nullability is read from the property's own type, so for a collection it
    /// is the collection's nullability rather than the element's.
    /// </summary>
    private static TableColumn? CreateColumn(IEdmStructuralProperty property, bool isKey)
    {
        var isCollection = property.Type.Definition.TypeKind == EdmTypeKind.Collection;

        var typeReference = isCollection ? property.Type.AsCollection().ElementType() : property.Type;
        var isNullable = property.Type.IsNullable;

        if (!IsPrimitiveType(property)) return null;

        var primitiveTypeKind = typeReference.IsEnum()
            ? EdmPrimitiveTypeKind.String
            : typeReference.PrimitiveKind();

        var dbTypeName = typeReference.IsEnum()
            ? nameof(EdmPrimitiveTypeKind.String)
            : typeReference.PrimitiveKind().ToString();

        var column = new TableColumn
        {
            Name = property.Name,
            DataType = primitiveTypeKind.GetDataType(),
            AllowsNull = isNullable,
            DbDataTypeName = dbTypeName,
            IsPrimaryKey = isKey,
            HasCollections = isCollection
        };

        switch (primitiveTypeKind)
        {
            case EdmPrimitiveTypeKind.String:
                // A missing MaxLength becomes 0.
                column.Length = (long?)typeReference.AsString().MaxLength ?? 0;
                if (column.Length == 0) column.CoreDbType = CoreDbType.Text;
                break;
            case EdmPrimitiveTypeKind.Binary:
                column.Length = (long?)typeReference.AsBinary().MaxLength ?? 0;
                break;
            case EdmPrimitiveTypeKind.Decimal:
                // Precision goes to Length and scale to DecimalLength, so Decimal(18,4) gives 18
                // and 4; a missing facet becomes 0.
                column.Length = (long?)typeReference.AsDecimal().Precision ?? 0;
                column.DecimalLength = typeReference.AsDecimal().Scale ?? 0;
                break;
            default:
                break;
        }

        // Assigned after the switch, so this is the CoreDbType the column ends up with.
        column.CoreDbType = typeReference.IsEnum()
            ? CoreDbType.VarChar
            : typeReference.GetCoreDbType();

        return column;
    }
}

/// <summary>
/// Tag stored on each built table; it pairs the entity type with its set, and the set is null for
/// tables built from types that have no set.
/// </summary>
public class ODataEntityInfo
{
    public ODataEntityInfo(IEdmEntitySet? set, IEdmEntityType type)
    {
        EntitySet = set;
        EntityType = type;
    }

    public IEdmEntitySet? EntitySet { get; }
    public IEdmEntityType EntityType { get; }
}
