/*
 * Checks a virtual data model document and records errors and warnings through AddMessage rather
 * than throwing. Verify runs the base checks and the action checks first. It then compares each
 * action's cached virtual layout with the layout built from its item data, validates
 * relationships, and checks cache settings and referenced schedule files. The subflow override
 * requires each subflow to produce output without input and to point at a file in the project.
 * Document is cast to DataModelDocumentVirtual wherever cache information is needed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class DataModelVirtualVerifier : FlowDocumentVerifier
{
    public DataModelVirtualVerifier(FlowDocumentContext context) : base(context)
    {
        // DataModel is the same document as Document, typed for relationship and element lookups.
        DataModel = (DataModelDocumentBase) context.Document;
    }

    /// <summary>
    /// Unlike the public constructor, this one does not assign DataModel.
    /// </summary>
    protected DataModelVirtualVerifier(FlowDocumentContext context, CancellationTokenSource cancellationTokenSource = null)
        : base(context, cancellationTokenSource: cancellationTokenSource)
    {
    }

    public DataModelDocumentBase DataModel { get; }

    public override void Verify(string actionName = null)
    {
        base.Verify(actionName);
        VerifyActions();
        VerifySourceLayoutMaps();
        VerifyRelationships();
        VerifyCacheInfos();
    }

    /// <summary>
    /// For each action with dual metas, reports either an empty outbound layout or the cached
    /// virtual layout fields that are absent from the layout built from the item data. A null
    /// actions argument means every action in the document.
    /// </summary>
    private void VerifySourceLayoutMaps(IEnumerable<FlowDocumentItemAction> actions = null)
    {
        var document = (DataModelDocumentVirtual) Document;

        foreach (var action in actions ?? Document.Actions)
        {
            var cacheInfo = document.GetCacheInfo(action.Name);

            if (!(action.ItemData is IFlowItemDataWithDualMetas dataWithDualMetas)) continue;

            // To avoid flooding the messages tab, we only show first 3 missing fields.
            var count = 0;
            var admLayout = LayoutConverter.BuildVdmLayout(dataWithDualMetas);
            // A null outbound meta does not count as empty, so such actions go on to the field
            // comparison.
            if (dataWithDualMetas.OutboundMeta != null && dataWithDualMetas.OutboundMeta.IsEmpty())
            {
                AddMessage
                (
                    dataWithDualMetas.Name,
                    string.Format(Localizable.Messages.OutboundLayoutDoesNotHaveAnyMembers.Text),
                    MessageType.Error
                );
            }
            else
            {
                // The cached virtual layout is the reference: a field there with no same-named
                // field in the built layout is reported, while extra fields in the built layout
                // are not.
                foreach (var field in cacheInfo.VirtualModelLayout.Fields)
                {
                    if (!admLayout.Fields.Contains(field.Name))
                    {
                        // With five missing fields, the first three are reported by name. The
                        // fourth adds one summary message asking for a layout refresh and the loop
                        // stops, so the fifth is never reported.
                        if (count >= 3)
                        {
                            AddMessage
                            (
                                Localizable.Messages.VirtualADMLayout.Text + " :: " + FilePath.GetFileNameWithoutExtension(Document.Name),
                                string.Format(Localizable.Messages.ManyFieldsMissingFromADMLayoutPleaseRefreshLayout.Text),
                                MessageType.Error
                            );
                            break;
                        }

                        AddMessage
                        (
                            Localizable.Messages.VirtualADMLayout.Text + " :: " + FilePath.GetFileNameWithoutExtension(Document.Name),
                            string.Format(Localizable.Messages.VirtualADMLayoutFieldDoesNotHaveACorrespondingFieldInSourceLayout.Text, field.Name),
                            MessageType.Error
                        );
                        ++count;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only Subflow template actions whose item data is a dataflow subflow are checked. The two
    /// checks are independent, so one subflow can add two errors.
    /// </summary>
    protected  override void VerifySubflows()
    {
        foreach (var subflowItem in Document.Actions.Where(item => item.TemplateType == FlowActionTemplateType.Subflow))
        {
            if (subflowItem.ItemData is not DataflowItemDataSubflow subflow) continue;

            // A subflow is reported if it has inbound meta or lacks outbound meta, that is, unless
            // it is output-only.
            if (subflow.HasInboundMeta() || !subflow.HasOutboundMeta())
            {
                AddMessage
                (
                    Localizable.Strings.ReferencedFiles + " :: " + FilePath.GetFileNameWithoutExtension(Document.Name),
                    string.Format(Localizable.Messages.SubflowContainsInputOrHasNoOutput.Text, subflowItem.ItemData.Name),
                    MessageType.Error
                );
            }

            if (!JaldaLinContext.Client.ProjectController.FileExists(subflow.FilePath))
            {
                AddMessage
                (
                    Localizable.Strings.ReferencedFiles + " :: " + FilePath.GetFileNameWithoutExtension(Document.Name),
                    string.Format(Localizable.Strings.FileP0isnotaPartOfTheProject_AllReferencedFilesMustBeAPartOfTheProject, subflow.FilePath, subflowItem.ItemData.Name),
                    MessageType.Error
                );
            }
        }
    }

    /// <summary>
    /// Checks every action that has cache info, or only the given actions. It then runs the
    /// document-level cache table check once, whatever the actions argument.
    /// </summary>
    public void VerifyCacheInfos(IEnumerable<FlowDocumentItemAction> actions = null)
    {
        var document = (DataModelDocumentVirtual) Document;

        foreach (var action in actions ?? Document.Actions)
        {
            var cacheInfo = document.GetCacheInfo(action.Name);
            if (cacheInfo is null) continue;

            // The cache info runs its own checks first and reports through this verifier.
            cacheInfo.Verify(action.Name, this);

            if (cacheInfo.IsActive)
            {
                // The schedule file is checked only for active caches with a non-blank UNC path; a
                // blank path is not an error here.
                if (!string.IsNullOrWhiteSpace(((FilePath) cacheInfo.TransferScheduleFilePath)?.UncPath) && !JaldaLinContext.Client.ProjectController.FileExists(cacheInfo.TransferScheduleFilePath.UncPath))
                {
                    AddMessage
                    (
                        Localizable.Strings.ReferencedFiles + " :: " + FilePath.GetFileNameWithoutExtension(Document.Name),
                        string.Format(Localizable.Strings.FileP0isnotaPartOfTheProject_AllReferencedFilesMustBeAPartOfTheProject, cacheInfo.TransferScheduleFilePath.UncPath, action.Name),
                        MessageType.Error
                    );
                }
            }
        }

        document.VerifyCacheTableInfos(this);
    }

    /// <summary>
    /// Validates each relationship's field pairs and aliases. It then looks across all
    /// non-one-to-one relationships for duplicate constraint names and for duplicate parent or
    /// child names between the same two entities.
    /// </summary>
    protected void VerifyRelationships()
    {
        foreach (var relationship in DataModel.Relationships)
        {
            var location = relationship.ParentActionName + " - " + relationship.ChildActionName;

            foreach (var element in relationship.Elements)
            {
                // A lookup that finds nothing and one that is not a database layout field both
                // count as missing; such a pair gets one error and no type checks.
                var parentField = DataModel.GetElement(relationship.ParentActionName, element.ParentElement) as DbLayoutField;
                var childField = DataModel.GetElement(relationship.ChildActionName, element.ChildElement) as DbLayoutField;
                if (parentField == null || childField == null)
                {
                    AddMessage
                    (
                        location + " :: " + relationship.ParentAlias,
                        string.Format(Localizable.Messages.InvalidRelationshipMissingFields.Text, relationship.ParentAlias),
                        MessageType.Error
                    );

                    continue;
                }

                // Data type is compared first, and the provider-level type is checked only when
                // the data types match, so each pair gets at most one mismatch error.
                if (parentField.DataType != childField.DataType)
                {
                    AddMessage
                    (
                        location + " :: " + relationship.ParentAlias,
                        string.Format(Localizable.Messages.ErrorInRelationship_DatatypeMismatchModifiedRelationship.Text, parentField.Name),
                        MessageType.Error
                    );
                }

                else if (parentField.CoreDbType != childField.CoreDbType)
                {
                    AddMessage
                    (
                        location + " :: " + relationship.ParentAlias,
                        string.Format(Localizable.Messages.ErrorInRelationship_DBTypeMismatchModifiedRelationship.Text, parentField.Name),
                        MessageType.Error
                    );
                }
            }

            // Elements mapping parent fields A and B both to child field X give one duplicate
            // error for X; the next loop does the same for parent fields used twice.
            foreach (var child in relationship.Elements.GroupBy(e => e.ChildElement).Select(elm => new { elm.Key, Count = elm.Count() }).Where(x => x.Count > 1))
            {
                AddMessage
                (
                    location ?? "",
                    string.Format(Localizable.Messages.EntityDuplicateReferenceFields.Text, child.Key, relationship.ParentAlias),
                    MessageType.Error
                );
            }

            foreach (var parent in relationship.Elements.GroupBy(e => e.ParentElement).Select(elm => new { elm.Key, Count = elm.Count() }).Where(x => x.Count > 1))
            {
                AddMessage
                (
                    location ?? "",
                    string.Format(Localizable.Messages.EntityDuplicateReferenceFields.Text, parent.Key, relationship.ParentAlias),
                    MessageType.Error
                );
            }

            // Only non-one-to-one relationships require different parent and child aliases.
            if (relationship.RelationshipType != RelationshipType.OneToOne &&
                relationship.ParentAlias == relationship.ChildAlias)
            {
                AddMessage
                (
                    location,
                    string.Format(Localizable.Messages.ParentAndChildAliasCannotBeSame.Text, relationship.ParentAlias, relationship.ParentActionName, relationship.ChildActionName),
                    MessageType.Error
                );
            }

            // The parent alias may not equal the parent entity's action name, whatever the
            // relationship type.
            if (relationship.ParentAlias == relationship.ParentActionName)
            {
                AddMessage
                (
                    location ?? "",
                    string.Format(Localizable.Messages.AliasCannotBeSameAsNameOfEntity.Text, relationship.ParentAlias),
                    MessageType.Error
                );
            }

            // Aliases longer than 63 characters, for example 64, only produce a warning.
            if (relationship.ParentAlias.Length > 63)
            {
                AddMessage
                (
                    location,
                    string.Format(Localizable.Messages.ValueTooLongForFK.Text, relationship.ParentAlias),
                    MessageType.Warning
                );
            }
        }

        // Model-wide checks ignore one-to-one relationships. Relationships sharing a constraint
        // name give one error naming that constraint, however many share it.
        var crossRelationships = DataModel.Relationships
           .Where(rel => rel.RelationshipType != RelationshipType.OneToOne)
           .GroupBy(field => new { field.ConstraintName })
           .Select(group => new { Alias = group.Key.ConstraintName, Count = group.Count() })
           .Where(x => x.Count > 1);

        foreach (var sameConstraint in crossRelationships)
        {
            AddMessage
            (
                FilePath.GetFileNameWithoutExtension(Document.Name) ?? "",
                string.Format(Localizable.Messages.AnotherRelationshipWithConstraintP0AlreadyExistsInTheModel.Text, sameConstraint.Alias),
                MessageType.Error
            );
        }

        // Relationships count as the same when parent alias, parent entity and child entity all
        // match; each such group yields one error.
        var sameRelationship = DataModel.Relationships
           .Where(rel => rel.RelationshipType != RelationshipType.OneToOne)
           .GroupBy(field => new { field.ParentAlias, field.ParentActionName, field.ChildActionName })
           .Select(group => new
            {
                group.Key.ParentActionName,
                group.Key.ChildActionName,
                Alias = group.Key.ParentAlias,
                Count = group.Count()
            })
           .Where(x => x.Count > 1);

        foreach (var sameParentRelationship in sameRelationship)
        {
            var location = sameParentRelationship.ParentActionName + " - " + sameParentRelationship.ChildActionName;
            AddMessage
            (
                FilePath.GetFileNameWithoutExtension(Document.Name) + " :: " + location,
                string.Format(Localizable.Messages.AnotherParentRelationshipBetweenP0andP1WithParentNameP2AlreadyExistsInTheModel.Text, sameParentRelationship.ParentActionName, sameParentRelationship.ChildActionName, sameParentRelationship.Alias),
                MessageType.Error
            );
        }

        // The same check, keyed on child alias instead of parent alias.
        var sameChild = DataModel.Relationships
           .Where(rel => rel.RelationshipType != RelationshipType.OneToOne)
           .GroupBy(field => new { field.ChildAlias, field.ParentActionName, field.ChildActionName })
           .Select(group => new
            {
                group.Key.ParentActionName,
                group.Key.ChildActionName,
                Alias = group.Key.ChildAlias,
                Count = group.Count()
            })
           .Where(x => x.Count > 1);

        foreach (var sameChildRelationship in sameChild)
        {
            var location = sameChildRelationship.ParentActionName + " - " + sameChildRelationship.ChildActionName;
            AddMessage
            (
                FilePath.GetFileNameWithoutExtension(Document.Name) + " :: " + location,
                string.Format(Localizable.Messages.AnotherChildRelationshipBetweenP0andP1WithChildNameP2AlreadyExistsInTheModel.Text, sameChildRelationship.ParentActionName, sameChildRelationship.ChildActionName, sameChildRelationship.Alias),
                MessageType.Error
            );
        }
    }
}
