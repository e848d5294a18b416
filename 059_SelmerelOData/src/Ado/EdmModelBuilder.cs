/*
 * Builds an OData EDM model from a Selmerel data model, working in the opposite direction to
 * DataModelBuilder. Build creates an entity type and an entity set of the same name for each meta
 * object's table, all in one container, and indexes the types by table name. Only after that does
 * it add navigation pairs, and only for relationships whose two ends were both built. Columns
 * become structural properties, primary-key columns become keys, and relationship fields become
 * the referential constraint on the child-side navigation.
 */
using Selmerel.Core;
using Humanizer;
using Microsoft.OData.Edm;

namespace Selmerel.OData.Ado;

public class EdmModelBuilder
{
    private readonly EdmEntityContainer Container;
    private readonly Selmerel.Core.IDataModel DataModel;
    private readonly EdmModel EdmModel;
    private readonly Dictionary<string, EdmEntityType> Entities = new();
    private readonly string Namespace;
    private readonly Dictionary<string, IDbRelationship[]> RelationshipsByChild = new();
    private readonly Dictionary<string, IDbRelationship[]> RelationshipsByParents = new();

    public EdmModelBuilder(Selmerel.Core.IDataModel model, string @namespace)
    {
        DataModel = model;
        Namespace = @namespace;

        EdmModel = new EdmModel();
        Container = new EdmEntityContainer(Namespace, "Container");

        EdmModel.AddElement(Container);
    }

    public EdmModel Build()
    {
        foreach (IMetaObject entity in DataModel.MetaObjects)
        {
            var table = DataModel.GetTable(entity.Name);
            var edmEntityType = CreateEntity(table);
            // Add throws if two meta objects resolve to the same table name.
            Entities.Add(table.Name, edmEntityType);
            EdmModel.AddElement(edmEntityType);
            Container.AddEntitySet(table.Name, edmEntityType);
        }

        BuildRelationships();

        return EdmModel;
    }

    /// <summary>
    /// Uses the table's EntityName when it has one, and otherwise singularizes the table name, so a
    /// table named Orders yields Order.
    /// </summary>
    private static string GetEntityName(Table table)
    {
        var name = table.EntityName;

        if (String.IsNullOrEmpty(name))
            name = table.Name.Singularize(false);

        return name;
    }

    private void BuildRelationships()
    {
        foreach (var relationship in DataModel.Relationships.Cast<IRelationship>())
        {
            // A relationship is skipped without error if either object it names produced no
            // entity.
            if (!Entities.TryGetValue(relationship.ParentObjectName, out var parent)) continue;
            if (!Entities.TryGetValue(relationship.ChildObjectName, out var child)) continue;

            AddRelationship(parent, child, relationship);
        }
    }
    public EdmEntityType CreateEntity(Table table)
    {
        // The namespace is the table's schema, or, when that is empty, the data model's name
        // passed through FilePath.GetFileNameWithoutExtension.
        var schemaName =
            String.IsNullOrEmpty(table.Schema) ? FilePath.GetFileNameWithoutExtension(DataModel.Name) : table.Schema;
        var name = GetEntityName(table);
        var entity = new EdmEntityType(schemaName, name);

        foreach (TableColumn column in table.Columns)
            AddElement(entity, column);

        return entity;
    }

    /// <summary>
    /// Adds a navigation on the parent, named by ChildAlias, that is collection-valued for
    /// OneToMany and single otherwise. Its partner on the child, named by ParentAlias, points back
    /// to one parent. The constraint goes on the partner, because the child holds the dependent
    /// keys.
    /// </summary>
    private void AddRelationship(EdmEntityType parent, EdmEntityType child, IRelationship relationship)
    {
        var oneToN = new EdmNavigationPropertyInfo
        {
            Name = relationship.ChildAlias,
            TargetMultiplicity = relationship.Cardinality == RelationshipCardinality.OneToMany
                ? EdmMultiplicity.Many
                : EdmMultiplicity.ZeroOrOne,
            Target = child
        };

        var manyToOne = new EdmNavigationPropertyInfo
        {
            Name = relationship.ParentAlias,
            TargetMultiplicity = EdmMultiplicity.ZeroOrOne,
            Target = parent
        };

        AddRelationshipFields(manyToOne, parent, child, relationship);

        parent.AddBidirectionalNavigation(oneToN, manyToOne);
    }

    private void AddRelationshipFields(
        EdmNavigationPropertyInfo partnerInfo,
        EdmEntityType parent,
        EdmEntityType child,
        IRelationship relationship)
    {
        var dependent = new List<IEdmStructuralProperty>();
        var principal = new List<IEdmStructuralProperty>();

        foreach (IRelationshipField field in relationship.Fields)
        {
            var parentProperty = parent.Properties().OfType<IEdmStructuralProperty>()
                .FirstOrDefault(o => o.Name == field.ParentElementName);

            var childProperty = child.Properties().OfType<IEdmStructuralProperty>()
                .FirstOrDefault(o => o.Name == field.ChildElementName);

            // Fields unmatched on either side are dropped as a pair, which keeps the principal and
            // dependent lists aligned by position.
            if (parentProperty is null || childProperty is null) continue;

            principal.Add(parentProperty);
            dependent.Add(childProperty);
        }

        partnerInfo.PrincipalProperties = principal;
        partnerInfo.DependentProperties = dependent;
    }

    private void AddElement(EdmEntityType entity, TableColumn column)
    {
        var property = entity.AddStructuralProperty(column.Name, column.DataType.GetTypeReference(column),
            column.DBDefaultValue);

        // Each primary-key column is appended to the key, so several key columns form a composite
        // key in column order.
        if (column.IsPrimaryKey) entity.AddKeys(property);
    }
}
