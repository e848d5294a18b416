/*
 * Exposes view management for the currently open data model as MCP tools, each marked for
 * automatic approval. The tools list, add, delete, inspect and auto-lay-out views, and can build a
 * view from a named set of entities. Every tool first asks DataModelOperationHelper for the
 * current document and returns an error response when there is none, so the document is the only
 * shared state and nothing is kept between calls. Mutations are announced afterwards by passing a
 * FlowDocumentTransaction to NotifyObservers. Every tool catches all exceptions and returns them
 * as error responses instead of throwing.
 */
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using System.ComponentModel.DataAnnotations;
using Selmerel.Core.AI.MCP;
using Selmerel.Transfer.DataModel;
using DataModelDesigner.Interfaces;
using RequiredAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;

namespace Selmerel.TransferFlowUI;

public class ViewOperation : AiClientContext, IViewOperations
{
    /// <summary>
    /// Reported to the AI client context as the service name and grouping under which these tools
    /// appear.
    /// </summary>
    public override string ServiceName => "Data Model Service";
    public override string Category { get; } = "Data Models";

    [McpTool(autoApprove: true)]
    public async Task<McpToolResponse> GetViewList()
    {
        try
        {
            var dataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (dataModelDocument == null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // Only the view names are returned. An empty list is reported as an error, not as a
            // successful empty result.
            var viewNames = dataModelDocument.Views.Select(v => v.Name).ToList();
                
            if (viewNames.Count == 0)
            {
                return BuildErrorResponse("No views found in the data model");
            }
                
            return BuildSuccessResponse(viewNames);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool(autoApprove: true)]
    public async Task<McpToolResponse> AddView([Required]string viewName, string description = null)
    {
        try
        {
            var dataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (dataModelDocument == null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // Check if view already exists
            var existingView = dataModelDocument.Views.FirstOrDefault(v => v.Name == viewName) as DataModelFlowDiagramInfo;
            // Names are compared exactly, so "Sales" and "sales" count as different views. The
            // cast also gives null for a matching view that is not a DataModelFlowDiagramInfo.
            if (existingView == null)
            {
                var newView = new DataModelFlowDiagramInfo(viewName);
                dataModelDocument.AddView(newView);
            }

            // Observers are notified and success is returned whether or not a view was added.
            // Calling this twice with the same name leaves one view and reports success both
            // times.
            var transaction = new FlowDocumentTransaction { Description = $"Add View {viewName}" };
            dataModelDocument.NotifyObservers(transaction);

            return BuildSuccessResponse($"View '{viewName}' added successfully");
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool(autoApprove: true)]
    public async Task<McpToolResponse> DeleteView([Required]string viewName)
    {
        try
        {
            var dataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (dataModelDocument == null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // The Main view is refused with an exact, case-sensitive comparison, before any lookup
            // is made.
            if (viewName == "Main")
            {
                return BuildErrorResponse("Cannot delete the Main view");
            }

            // The transaction is built up front but is only sent to observers when a view is
            // actually removed.
            var transaction = new FlowDocumentTransaction { Description = $"Delete View {viewName}" };

            var viewToRemove = dataModelDocument.Views.FirstOrDefault(v => v.Name == viewName);
            if (viewToRemove != null)
            {
                // Removal is keyed by the found view's name, which equals viewName because the
                // lookup above compares names exactly.
                dataModelDocument.Views.Remove(viewToRemove.Name);
                dataModelDocument.NotifyObservers(transaction);
                return BuildSuccessResponse($"View '{viewName}' deleted successfully");
            }

            return BuildErrorResponse($"View '{viewName}' not found");
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool(autoApprove: true)]
    public async Task<McpToolResponse> AutoLayoutView(string viewName = null)
    {
        try
        {
            var dataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (dataModelDocument == null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // Default to Main view if no view name specified
            if (string.IsNullOrWhiteSpace(viewName))
            {
                // A null, empty or whitespace-only name falls back to Main, so a call with no
                // argument lays out the Main view.
                viewName = "Main";
            }

            var transaction = new FlowDocumentTransaction { Description = $"Auto Layout View {viewName}" };

            // Switch to the specified view
            if (string.Equals(viewName, "Main", StringComparison.OrdinalIgnoreCase))
            {
                // Main is matched case-insensitively here, so "main" selects it. Only SelectedView
                // is set, and VisualInfo is left unchanged.
                dataModelDocument.SelectedView = "Main";
            }
            else
            {
                // The lookup of other views is case-insensitive, unlike AddView, DeleteView and
                // GetViewInfo, which compare names exactly.
                var targetView = dataModelDocument.Views.FirstOrDefault(v =>
                    string.Equals(v.Name, viewName, StringComparison.OrdinalIgnoreCase)) as DataModelFlowDiagramInfo;

                if (targetView == null)
                {
                    // Main is listed first, followed by every name in Views, so the caller can
                    // retry with a valid name.
                    var availableViews = new List<string> { "Main" };
                    availableViews.AddRange(dataModelDocument.Views.Select(v => v.Name));
                    return BuildErrorResponse($"View '{viewName}' not found. Available views: {string.Join(", ", availableViews)}");
                }

                // SelectedView takes the name as the caller typed it, for example "sales", while
                // VisualInfo takes the found view object itself.
                dataModelDocument.SelectedView = viewName;
                dataModelDocument.VisualInfo = targetView;
            }

            // Notification comes before the layout steps, so observers have seen the new selection
            // when the diagram view is fetched and laid out.
            dataModelDocument.NotifyObservers(transaction);

            // Apply auto-layout to the diagram view
            var diagramView = DataModelOperationHelper.GetDiagramView();
            // With no diagram view, refresh and layout are skipped, but the document is still
            // saved under its own name and success is reported.
            if (diagramView != null)
            {
                // Refresh the diagram to ensure all entities are visible
                diagramView.RefreshDiagram(needsLayoutRefresh: true);
                
                // Apply auto-layout arrangement
                diagramView.AutoLayout();
            }

            // Save the layout changes to the data model document
            dataModelDocument.Save(dataModelDocument.Name, null);

            return BuildSuccessResponse($"View '{viewName}' auto-layout applied successfully");
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool(autoApprove: true)]
    public async Task<McpToolResponse> GetViewInfo([Required]string viewName)
    {
        try
        {
            var dataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (dataModelDocument == null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // An exact name match is required. A view whose type is not DataModelFlowDiagramInfo
            // is reported as not found.
            var view = dataModelDocument.Views.FirstOrDefault(v => v.Name == viewName) as DataModelFlowDiagramInfo;
            if (view == null)
            {
                return BuildErrorResponse($"View '{viewName}' not found");
            }

            // A view's entities are its ActionNames, and both the name list and the count come
            // from that collection.
            var viewInfo = new ViewInfo
            {
                Name = view.Name,
                EntityNames = view.ActionNames.ToList(),
                EntityCount = view.ActionNames.Count()
            };

            // Find relationships within this view
            var entityNames = view.ActionNames.ToList();
            // A relationship is counted only when both of its ends are in the view. For a view
            // holding A and B, relationships A→B and B→C give a count of 1.
            var relationshipsInView = dataModelDocument.Relationships
                .Where(r => entityNames.Contains(r.ParentActionName) && entityNames.Contains(r.ChildActionName))
                .Count();
            viewInfo.RelationshipCount = relationshipsInView;

            return BuildSuccessResponse(viewInfo);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool(autoApprove: true)]
    public async Task<McpToolResponse> CreateViewFromLogicalGroup([Required]string groupName, [Required]string[] entityNames)
    {
        try
        {
            var dataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (dataModelDocument == null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // A null or empty array is rejected before any view is created.
            if (entityNames == null || entityNames.Length == 0)
            {
                return BuildErrorResponse("No entities specified for the logical group");
            }

            var transaction = new FlowDocumentTransaction { Description = $"Create View from Logical Group {groupName}" };

            // Create a new view for this logical group
            var newView = new DataModelFlowDiagramInfo(groupName);
            
            // Add entities to the view that exist in the data model
            var actualEntitiesAdded = 0;
            var missingEntities = new List<string>();
            
            // Each requested name is looked up in the document's Actions. For ["A","B","X"] with X
            // absent, two entries are added and X is recorded as missing.
            foreach (var entityName in entityNames)
            {
                if (dataModelDocument.Actions.TryGet(entityName, out var entity))
                {
                    // The entry takes the found entity's own name and unique id. It is visible,
                    // and every entity added here gets the same bounds.
                    var actionViewInfo = new ActionViewInfo
                    {
                        Name = entity.Name,
                        ActionId = entity.UniqueId,
                        IsVisible = true,
                        BoundsInfo = new Selmerel.Core.NodeBoundsInfo(new Selmerel.Core.NodeBounds(0, 0, 50, 100))
                    };
                    
                    newView.Actions.Add(actionViewInfo);
                    actualEntitiesAdded++;
                }
                else
                {
                    missingEntities.Add(entityName);
                }
            }

            // When nothing matched, the new view is discarded without being added to the document,
            // and no notification is sent.
            if (actualEntitiesAdded == 0)
            {
                return BuildErrorResponse($"No entities found in the data model matching the specified names");
            }

            // Add the view to the data model
            dataModelDocument.AddView(newView);
            // The view is added to the document before observers are notified, so they see it in
            // place.
            dataModelDocument.NotifyObservers(transaction);

            // Missing names do not fail the call. They are appended as a warning to the success
            // message, for example "Created view 'G' with 2 entities. Warning: Could not find the
            // following entities: X".
            if (missingEntities.Count > 0)
            {
                return BuildSuccessResponse($"Created view '{groupName}' with {actualEntitiesAdded} entities. " +
                    $"Warning: Could not find the following entities: {string.Join(", ", missingEntities)}");
            }

            return BuildSuccessResponse($"Created view '{groupName}' with {actualEntitiesAdded} entities");
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

}
