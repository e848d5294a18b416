/*
 * Collects and validates the name collisions that a relationship causes in a child table. Create
 * selects the child's fields that a relationship element names and that are not yet tied to any
 * relationship, pairs each with its element, and returns null when none qualify. Validate then
 * checks the resolution chosen for each field and throws TransferException at the first problem.
 * ForeignKeyCollisionInfoList finds and removes infos by comparing relationship UniqueId values,
 * not object references.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    public class ForeignKeyCollisionInfo
    {
        public ForeignKeyCollisionInfo(FlowDocumentItemRelationship relationship,
            DataModelItemDataEntityTable child)
        {
            Relationship = relationship;
            Child = child;
        }

        public FlowDocumentItemRelationship Relationship { get; set; }

        public DataModelItemDataEntityTable Child { get; set; }

        public List<ForeignKeyCollisionField> CollisionFields { get; set; } =
            new List<ForeignKeyCollisionField>();

        /// <summary>
        /// Stops at the first failing field. The ownership check runs for every field, while name
        /// checks run only for the two rename options; ReplaceChildField and other values need no
        /// new name.
        /// </summary>
        public void Validate()
        {
            foreach (var field in CollisionFields)
            {
                CheckThatFieldDoesntBelongToAnotherRelationship(field);

                switch (field.ResolutionType)
                {
                    case ForeignKeyCollisionResolutionType.RenameChildField:
                        ValidateProvidedName(field);
                        break;
                    case ForeignKeyCollisionResolutionType.RenameMigratingField:
                        ValidateProvidedName(field);
                        break;
                    case ForeignKeyCollisionResolutionType.ReplaceChildField:
                        break;
                    default:
                        break;
                }
            }
        }

        void CheckThatFieldDoesntBelongToAnotherRelationship(ForeignKeyCollisionField collisionField)
        {
            // A field fails only when it is already a foreign key with a different relationship
            // id. Non-key fields, and keys belonging to this relationship, pass.
            var isUsedAsForeignKey = collisionField.EntityField.IsForeignKey
                                     && collisionField.EntityField.RelationshipId.Id != Relationship.UniqueId;

            if (isUsedAsForeignKey)
            {
                throw new TransferException(string.Format(Messages.ChildFieldP0IsUsedInAnotherRelationshipAsAForeign_ItCannotBeUsedAsAForeignKey.Text,
                        collisionField.EntityField.Name));
            }
        }

        /// <summary>
        /// Checks run in a fixed order: blank, same as the current name, invalid, already taken.
        /// The first failure decides which message is shown.
        /// </summary>
        void ValidateProvidedName(ForeignKeyCollisionField collisionField)
        {
            if (string.IsNullOrWhiteSpace(collisionField.NewName))
            {
                throw new TransferException(Messages.WhenSelectingRenameChildOrMigratingFieldOptionsYouMustProvideANewName.Text);
            }

            if (collisionField.NewName == collisionField.EntityField.Name)
            {
                throw new TransferException(Messages.PleaseProvideANameThatIsDifferentFromCurrentName.Text);
            }

            if (!collisionField.NewName.IsValidName())
            {
                throw new TransferException(Messages.TheNameProvidedIsNotValid.Text);
            }

            // A field found under the new name counts as taken only if it has a different
            // UniqueId, so a match on the field being renamed is ignored.
            if (Child.DbLayout.Fields.TryGet(collisionField.NewName, out var anotherFieldWithIdenticalName)
                && anotherFieldWithIdenticalName.UniqueId != collisionField.EntityField.UniqueId)
            {
                throw new TransferException(string.Format(Messages.CannotRenameChildFieldToP0BecauseAnotherFieldWithThatNameAlreadyExists.Text,
                        collisionField.NewName));
            }
        }

        /// <summary>
        /// Matches the exact field name and returns null when no collision field has it.
        /// </summary>
        public ForeignKeyCollisionField GetField(string name)
        {
            return CollisionFields.FirstOrDefault(item => item.EntityField.Name == name);
        }

        /// <summary>
        /// An element's name is its ChildElement, or its ParentElement when ChildElement is null.
        /// Only fields whose RelationshipId is Guid.Empty qualify, so fields already linked to a
        /// relationship are never reported. For example, an element with only ParentElement
        /// "OrderId" matches an unlinked child field named OrderId.
        /// </summary>
        public static ForeignKeyCollisionInfo Create(FlowDocumentItemRelationship relationship,
            DataModelItemDataEntityTable child)
        {
        
            var info = new ForeignKeyCollisionInfo(relationship, child)
            {
                Relationship = relationship,
                CollisionFields = child.DbLayout.DbFields
                    .Where(field => relationship.Elements.Any(
                        rk => (rk.ChildElement ?? rk.ParentElement) == field.Name
                              && field.RelationshipId.Id == Guid.Empty)) // ALWAYS get new fields
                    .Select(item =>
                    {
                        var newField = new ForeignKeyCollisionField(item);
                        return newField;
                    })
                    .ToList()
            };

            // Uses the same name rule as the filter above, so each selected field finds an element
            // here and RelationshipField is set.
            foreach (var fieldInfo in info.CollisionFields)
            {
                fieldInfo.RelationshipField = relationship.Elements
                    .FirstOrDefault(rk => (rk.ChildElement ?? rk.ParentElement) == fieldInfo.EntityField.Name);
            }

            // An empty result gives null rather than an info with no fields, so callers must check
            // for null.
            if (info.CollisionFields.Count == 0)
            {
                return null;
            }

            return info;
        }
    }

    public class ForeignKeyCollisionInfoList : List<ForeignKeyCollisionInfo>
    {
        public ForeignKeyCollisionInfo Find(FlowDocumentItemRelationship relationship)
        {
            var index = IndexOf(relationship);
            if (index == -1)
            {
                return null;
            }

            return this[index];
        }

        public ForeignKeyCollisionInfo Find(ForeignKeyCollisionInfo fkCollisionInfo)
        {
            return Find(fkCollisionInfo.Relationship);
        }

        /// <summary>
        /// Does nothing when no info has a relationship with the same UniqueId.
        /// </summary>
        public void Remove(FlowDocumentItemRelationship relationship)
        {
            var index = IndexOf(relationship);
            if (index != -1)
            {
                RemoveAt(index);
            }
        }

        public void Remove(ForeignKeyCollisionInfo fkCollisionInfo)
        {
            Remove(fkCollisionInfo.Relationship);
        }

        public int IndexOf(ForeignKeyCollisionInfo fkCollisionInfo)
        {
            return IndexOf(fkCollisionInfo.Relationship);
        }

        /// <summary>
        /// Matches on UniqueId, so an info is found even through a different relationship object
        /// that has the same id. Callers treat -1 as not found.
        /// </summary>
        public int IndexOf(FlowDocumentItemRelationship relationship)
        {
            return this.IndexOf(info => info.Relationship.UniqueId == relationship.UniqueId);
        }
    }
}
