using System;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Properties used for filtering and evaluating relationship layers
    /// </summary>
    public class RelationshipFilterProperties
    {
        /// <summary>
        /// Name of the parent entity in the relationship
        /// </summary>
        public string ParentEntityName { get; set; }

        /// <summary>
        /// Name of the child entity in the relationship
        /// </summary>
        public string ChildEntityName { get; set; }

        /// <summary>
        /// Type of relationship
        /// </summary>
        public string RelationshipType { get; set; }

        /// <summary>
        /// Indicates if the relationship is identifying
        /// </summary>
        public bool IsIdentifying { get; set; }

        /// <summary>
        /// Indicates if the relationship is not identifying
        /// </summary>
        public bool IsNonIdentifying { get; set; }

        /// <summary>
        /// Indicates if this is a self-relationship
        /// </summary>
        public bool IsSelfRelationship { get; set; }

        /// <summary>
        /// Cardinality from parent to child
        /// </summary>
        public string Cardinality { get; set; }

        /// <summary>
        /// Indicates if the relationship is mandatory
        /// </summary>
        public bool IsMandatory { get; set; }

        /// <summary>
        /// Indicates if the relationship is optional
        /// </summary>
        public bool IsOptional { get; set; }

        /// <summary>
        /// Indicates if it's a one-to-many relationship
        /// </summary>
        public bool IsOneToMany { get; set; }

        /// <summary>
        /// Indicates if it's a one-to-one relationship
        /// </summary>
        public bool IsOneToOne { get; set; }

        /// <summary>
        /// Number of fields involved in the relationship
        /// </summary>
        public int FieldCount { get; set; }

        /// <summary>
        /// Indicates if the relationship has multiple fields
        /// </summary>
        public bool HasMultipleFields { get; set; }

        /// <summary>
        /// Indicates if the relationship has a single field
        /// </summary>
        public bool HasSingleField { get; set; }

        /// <summary>
        /// Constraint name of the relationship
        /// </summary>
        public string ConstraintName { get; set; }

        /// <summary>
        /// Parent alias if exists
        /// </summary>
        public string ParentAlias { get; set; }

        /// <summary>
        /// Child alias if exists
        /// </summary>
        public string ChildAlias { get; set; }

        /// <summary>
        /// Description of the relationship
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Verb phrase from parent to child
        /// </summary>
        public string VerbPhrase { get; set; }

        /// <summary>
        /// Inverse verb phrase from child to parent
        /// </summary>
        public string InverseVerbPhrase { get; set; }

        /// <summary>
        /// Indicates if the relationship has a custom constraint name
        /// </summary>
        public bool HasCustomName { get; set; }

        /// <summary>
        /// Indicates if the relationship has a description
        /// </summary>
        public bool HasDescription { get; set; }

        /// <summary>
        /// relationship and its Elements must not be null. Text values are copied as they are and
        /// may be null.
        /// </summary>
        public RelationshipFilterProperties(FlowDocumentItemRelationship relationship)
        {
            ParentEntityName = relationship.ParentActionName;
            ChildEntityName = relationship.ChildActionName;
            RelationshipType = relationship.RelationshipType.ToString();
            IsIdentifying = relationship.IsIdentifying;
            // Stored as the complement so an expression can use either form without negation. The
            // same applies to IsOptional.
            IsNonIdentifying = !relationship.IsIdentifying;
            // Decided by equal parent and child names; the comparison is case-sensitive.
            IsSelfRelationship = relationship.ParentActionName == relationship.ChildActionName;
            Cardinality = relationship.Cardinality.ToString();
            IsMandatory = relationship.IsMandatory;
            IsOptional = !relationship.IsMandatory;
            // Other cardinalities leave both IsOneToMany and IsOneToOne false.
            IsOneToMany = relationship.Cardinality == RelationshipCardinality.OneToMany;
            IsOneToOne = relationship.Cardinality == RelationshipCardinality.OneToOne;
            FieldCount = relationship.Elements.Count;
            // With no elements, both HasMultipleFields and HasSingleField are false and FieldCount
            // is 0.
            HasMultipleFields = relationship.Elements.Count > 1;
            HasSingleField = relationship.Elements.Count == 1;
            ConstraintName = relationship.ConstraintName;
            ParentAlias = relationship.ParentAlias;
            ChildAlias = relationship.ChildAlias;
            Description = relationship.Description;
            VerbPhrase = relationship.ParentToChildVerbPhrase;
            InverseVerbPhrase = relationship.ChildToParentVerbPhrase;
            // A name counts as custom only when it is present and does not start with "FK_". For
            // example, "FK_Order_Customer" gives false and "OrderCustomerLink" gives true. The
            // prefix check is case-sensitive, so "fk_Order" counts as custom.
            HasCustomName = !string.IsNullOrEmpty(relationship.ConstraintName) && !relationship.ConstraintName.StartsWith("FK_");
            // Whitespace-only text still counts as a description here.
            HasDescription = !string.IsNullOrEmpty(relationship.Description);
        }

        /// <summary>
        /// Each call yields a new interpreter holding the values as they stand. Keys must match
        /// BuildRelationshipFilterPropertiesMeta exactly.
        /// </summary>
        public RuntimeInterpreter BuildRuntimeInterpreter()
        {
            var filterProperties = new CDataObject(BuildRelationshipFilterPropertiesMeta());
            filterProperties.SetValue(nameof(ParentEntityName), ParentEntityName);
            filterProperties.SetValue(nameof(ChildEntityName), ChildEntityName);
            filterProperties.SetValue(nameof(RelationshipType), RelationshipType);
            filterProperties.SetValue(nameof(IsIdentifying), IsIdentifying);
            filterProperties.SetValue(nameof(IsNonIdentifying), IsNonIdentifying);
            filterProperties.SetValue(nameof(IsSelfRelationship), IsSelfRelationship);
            filterProperties.SetValue(nameof(Cardinality), Cardinality);
            filterProperties.SetValue(nameof(IsMandatory), IsMandatory);
            filterProperties.SetValue(nameof(IsOptional), IsOptional);
            filterProperties.SetValue(nameof(IsOneToMany), IsOneToMany);
            filterProperties.SetValue(nameof(IsOneToOne), IsOneToOne);
            filterProperties.SetValue(nameof(FieldCount), FieldCount);
            filterProperties.SetValue(nameof(HasMultipleFields), HasMultipleFields);
            filterProperties.SetValue(nameof(HasSingleField), HasSingleField);
            filterProperties.SetValue(nameof(ConstraintName), ConstraintName);
            filterProperties.SetValue(nameof(ParentAlias), ParentAlias);
            filterProperties.SetValue(nameof(ChildAlias), ChildAlias);
            filterProperties.SetValue(nameof(Description), Description);
            filterProperties.SetValue(nameof(VerbPhrase), VerbPhrase);
            filterProperties.SetValue(nameof(InverseVerbPhrase), InverseVerbPhrase);
            filterProperties.SetValue(nameof(HasCustomName), HasCustomName);
            filterProperties.SetValue(nameof(HasDescription), HasDescription);
            var runtimeInterpreter = new RuntimeInterpreter(filterProperties);
            return runtimeInterpreter;
        }

        /// <summary>
        /// Element names and types that relationship filter expressions can use. nameof keeps keys
        /// aligned with property renames, but new properties must be added here and in
        /// BuildRuntimeInterpreter.
        /// </summary>
        public static MetaObject BuildRelationshipFilterPropertiesMeta()
        {
            var metaObject = new MetaObject(nameof(RelationshipFilterProperties));
            metaObject.AddElement(nameof(ParentEntityName), DataType.String);
            metaObject.AddElement(nameof(ChildEntityName), DataType.String);
            metaObject.AddElement(nameof(RelationshipType), DataType.String);
            metaObject.AddElement(nameof(IsIdentifying), DataType.Boolean);
            metaObject.AddElement(nameof(IsNonIdentifying), DataType.Boolean);
            metaObject.AddElement(nameof(IsSelfRelationship), DataType.Boolean);
            metaObject.AddElement(nameof(Cardinality), DataType.String);
            metaObject.AddElement(nameof(IsMandatory), DataType.Boolean);
            metaObject.AddElement(nameof(IsOptional), DataType.Boolean);
            metaObject.AddElement(nameof(IsOneToMany), DataType.Boolean);
            metaObject.AddElement(nameof(IsOneToOne), DataType.Boolean);
            metaObject.AddElement(nameof(FieldCount), DataType.Integer);
            metaObject.AddElement(nameof(HasMultipleFields), DataType.Boolean);
            metaObject.AddElement(nameof(HasSingleField), DataType.Boolean);
            metaObject.AddElement(nameof(ConstraintName), DataType.String);
            metaObject.AddElement(nameof(ParentAlias), DataType.String);
            metaObject.AddElement(nameof(ChildAlias), DataType.String);
            metaObject.AddElement(nameof(Description), DataType.String);
            metaObject.AddElement(nameof(VerbPhrase), DataType.String);
            metaObject.AddElement(nameof(InverseVerbPhrase), DataType.String);
            metaObject.AddElement(nameof(HasCustomName), DataType.Boolean);
            metaObject.AddElement(nameof(HasDescription), DataType.Boolean);
            return metaObject;
        }
    }
}
