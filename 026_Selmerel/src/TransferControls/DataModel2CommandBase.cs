/*
 * Provides the shared base for data-model diagram commands. It binds a command to
 * DataModelDocument, finds the active data-model diagram view, and works out which actions a
 * command targets: the assigned Actions first, then Action, and, when neither is set, the selected
 * diagram nodes. Its check helpers inspect those actions and the selected relationship links.
 * CanConnectToNextPossibleFact searches depth-first from each selected link's child for a
 * reachable fact entity, over a freshly built parent-to-children map with visited flags.
 * CheckAndSave makes sure the model file exists and is saved, asking the user and opening the
 * document when needed.
 */
using Selmerel.IDE.WPF;
using System.Linq;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using System;
using System.Collections.Generic;
using System.Windows;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public abstract class DataModel2CommandBase : DocumentSpecificCommandBase
{
    protected DataModel2CommandBase()
    {
        // Files every derived command under the "Datamodel" category.
        Category = "Datamodel";
    }

    protected override Type FlowDocumentType => typeof(DataModelDocument);
    public            FlowDocumentItemAction Action { get; set; }
    public FlowDocumentItemAction[] Actions { get; init; }

    /// <summary>
    /// Yields null when there is no data-model view or it has no model.
    /// </summary>
    protected DataModelDocumentBase DataModelDocumentBase => DataModelView?.DataModel?.FlowDocument;

    /// <summary>
    /// The null-conditional chain gives null without a view, and the explicit cast requires the
    /// default view to be a DiagramViewDataModelBaseWpf.
    /// </summary>
    internal DiagramViewDataModelBaseWpf DiagramViewDataModel => (DiagramViewDataModelBaseWpf)DataModelView?.DiagramDocument?.DefaultView;

    protected string[] SelectedActionNames
    {
        get
        {
            // The selection is used only when neither Action nor Actions is assigned. If no
            // BaseNodeControl is selected, control falls through and the result is null. An
            // assigned but empty Actions yields an empty array, not the selection.
            if (Action is null && Actions is null)
            {
                var actionNames = new List<string>();

                foreach (var item in DataModelView.Selection)
                    if (item is BaseNodeControl node)
                        actionNames.Add(node.Item.Name);

                if (actionNames.Count > 0)
                    return actionNames.ToArray();
            }

            // Actions wins over Action, and OleDb-template actions are dropped. For example, three
            // actions with one OleDb give two names.
            return Actions?.Where(action => action.TemplateType != FlowActionTemplateType.OleDb).Select(o => o.Name).ToArray()
                   ?? (Action is null
                           ? null
                           : new[] {Action.Name});
        }
    }

    /// <summary>
    /// Yields null for any other view type, which in turn makes Enabled false.
    /// </summary>
    protected DiagramViewDataModelGeneralWpf DataModelView => DiagramView as
                                                        DiagramViewDataModelGeneralWpf;

    public override bool PopupEnabled => Actions is null;

    /// <summary>
    /// A null Entities makes the lifted comparison false, so the command is disabled rather than
    /// failing.
    /// </summary>
    public override bool Enabled =>
        base.Enabled && DataModelView is not null && Document?.Entities?.Count() > 0;

    protected DataModelIndexGenerator GetIndexGenerator()
    {
        if (DataModelDocumentBase is DataModelDocument d)
            return new DataModelIndexGenerator(d, d.DimensionalModelSettings.IndexOptions);

        return new DataModelIndexGenerator(null, null);
    }

    protected DataModelFlowDiagramInfo GetSubjectAreaCopy()
    {
        return DataModelView.DataModelDiagramDocument.GetSubjectAreaCopy();
    }

    protected bool CheckIfDateOrTimeDimensionInActions()
    {
        return Actions.Any(action => action.ItemData is IDateTimeDimension);
    }

    protected bool CheckIfActionsContainLayoutFields()
    {
        if (Actions is null) return true;
        // Only dimension tables are tested, and each must have at least one layout field. If there
        // are no dimensions at all, All returns true.
        return Actions.Where(o => (o.ItemData as DataModelItemDataEntityTable).EntityType == DataModelEntityType.Dimension)
                      .All(action => (action.ItemData as DataModelItemDataEntityTable).Layout.Fields.Count != 0);
    }

    protected bool CheckIfEntityTypeInActions()
    {
        return Actions.Any(action => (action.ItemData as DataModelItemDataEntityTable).EntityType == DataModelEntityType.Level);
    }

    protected bool CheckIfAllRelationshipSelectedOfSelectedEntity()
    {
        // Takes each distinct parent entity among the selected links once. It then compares how
        // many document relationships leave that parent with how many of them are selected. For
        // example, 3 relationships with 2 selected returns false. With no selected links the
        // result is true.
        foreach (var entityName in DataModelView.SelectedLinks
                                                .Select(rel => rel.RelationshipConnector.ParentActionName).Distinct())
        {
            var parentActionIds = Document.Relationships.Where(rel => rel.ParentActionName == entityName)
                                          .Select(rel => rel.UniqueId).ToList();

            var selectedLinksUniqueIds = DataModelView.SelectedLinks
                                                      .Where(rel => rel.RelationshipConnector.ParentActionName == entityName)
                                                      .Select(rel => rel.RelationshipConnector.UniqueId)
                                                      .ToList();

            if (parentActionIds.Count != selectedLinksUniqueIds.Count) return false;
        }

        return true;
    }

    /// <summary>
    /// Passes only when every selected link's child is not itself a fact but reaches a fact by
    /// following relationships downward. With no selected links it returns false.
    /// </summary>
    protected bool CanConnectToNextPossibleFact()
    {
        var result = false;

        foreach (var link in DataModelView.SelectedLinks)
        {
            var childName     = link.RelationshipConnector.ChildActionName;

            // if we encounter any fact entity subsequently then it means that we can't connect the selected child entity
            if (Document.Actions[childName].IsFactEntity()) 
                return false;

            // The map is rebuilt for each link, so visited flags left by the previous link's
            // search do not block this one.
            var allrelationships = RebuildRelationshipsByActionWithStatus();
            result = false;

            // The stack holds the path back toward the starting child, so the walk can backtrack
            // when a node has no unvisited relationships left.
            var stack = new Stack<string>();

            do
            {
                if (Document.Actions[childName].IsFactEntity())
                {
                    result = true;
                    break;
                }

                FlowDocumentItemRelationshipWithVisitedCheck notVisitedRelationship = null;

                if (allrelationships.TryGetValue(childName, out var relationshipsWithStatus))
                {
                    // Marking each followed edge as visited ensures it is taken only once, so
                    // cycles cannot loop forever.
                    notVisitedRelationship = relationshipsWithStatus.FirstOrDefault(st => !st.Visited);
                }

                if (notVisitedRelationship is null)
                {
                    // Once the whole reachable graph is exhausted without finding a fact, result
                    // stays false.
                    if (stack.Count == 0) break;
                    childName = stack.Pop();
                }
                else
                {
                    stack.Push(childName);
                    notVisitedRelationship.Visited = true;
                    childName                      = notVisitedRelationship.Relationship.ChildActionName;
                }
            } while (true);

            // A single link that cannot reach a fact fails the whole check immediately.
            if (!result) return false;
        }

        return result;
    }

    /// <summary>
    /// Groups relationships by parent name and skips those whose parent is a fact, so the search
    /// never walks past a fact. Every wrapper starts out unvisited.
    /// </summary>
    private Dictionary<string, List<FlowDocumentItemRelationshipWithVisitedCheck>> RebuildRelationshipsByActionWithStatus()
    {
        var relationshipsByAction = new Dictionary<string, List<FlowDocumentItemRelationshipWithVisitedCheck>>();

        foreach (var relationship in Document.Relationships)
        {
            if (Document.Actions[relationship.ParentActionName].IsFactEntity()) continue;

            var relationshipWithStatus = new FlowDocumentItemRelationshipWithVisitedCheck
            {
                Relationship = relationship
            };

            if (!relationshipsByAction.ContainsKey(relationship.ParentActionName))
            {
                relationshipsByAction[relationship.ParentActionName] =
                    new List<FlowDocumentItemRelationshipWithVisitedCheck>();
            }

            relationshipsByAction[relationship.ParentActionName].Add(relationshipWithStatus);
        }

        return relationshipsByAction;
    }

    /// <summary>
    /// Method ensures the diagram has either been saved once or it's filePath isn't null or string.Empty
    /// </summary>
    protected bool CheckAndSave(string filePath, string message)
    {
        // The window list is captured before any document is opened further down.
        var documents = IdeManager.Instance.GetDocuments();

        if (string.IsNullOrEmpty(filePath))
        {
            // With no path, the user may save the selected data-model window and take its path.
            // Declining, or ending up with no path, shows a message and returns false.
            if (IdeManager.Instance.SelectedDocument is DocumentWindowDataModelBaseWpf selectedDocument &&
                InfoBoxWPF.ShowYesNo(message) == MessageBoxResult.Yes)
            {
                selectedDocument.Save();
                // A null FilePath is turned into an empty string, so the emptiness check below
                // treats it as unsaved.
                filePath = selectedDocument.FilePath ?? string.Empty;
            }

            if (string.IsNullOrEmpty(filePath))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseSaveVirtualModelBeforeDeploying.Text);
                return false;
            }
        }
        
        DocumentWindowDataModelBaseWpf diagramDocument = null;

        var docOpened = false;
        foreach (var doc in documents)
        {
            // Matches by exact FileName equality and only among data-model windows.
            if (doc.FileName == filePath && doc is DocumentWindowDataModelBaseWpf diagramDoc)
            {
                docOpened = true;
                diagramDocument = diagramDoc;
                break;
            }
        }

        // get document hook
        if (!docOpened)
            diagramDocument = (DocumentWindowDataModelBaseWpf) IdeManager.Instance.CreateFileDocumentAndOpen(filePath);

        // Returns false when no document could be obtained for the path.
        if (diagramDocument is null)
            return false;

        // A dirty document must be saved before continuing, and declining the prompt returns
        // false.
        if (diagramDocument.IsDirty)
        {
            if (InfoBoxWPF.ShowYesNo(message) == MessageBoxResult.Yes)
                diagramDocument.Save();
            else
                return false;
        }

        return true;
    }
}
