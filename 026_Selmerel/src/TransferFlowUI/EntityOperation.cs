/*
 * Exposes data-model editing and query operations as MCP tool methods, each of which resolves a
 * document, checks its inputs and returns an McpToolResponse instead of throwing. The document is
 * either the active one from DataModelOperationHelper or, for the methods taking dataModelPath,
 * one loaded from disk. Query methods filter entity actions with
 * DataModelOperationHelper.MatchesFilter and convert the item data into response shapes. Most
 * mutating methods change the document's actions or views, notify observers through a transaction,
 * a modifier or a merger, refresh and auto-layout the diagram when one exists, and save the
 * document under its own name. Private recursive helpers walk child-to-parent relationships to
 * build the ancestry results, and the two nested classes carry that output for JSON serialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using System.ComponentModel.DataAnnotations;
using DataModelDesigner.Interfaces;
using RequiredAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;

namespace Selmerel.TransferFlowUI
{
	/// <summary>
	/// Holds no instance fields, so each call works only on the document it resolves at that
	/// moment; two calls share nothing except the document state they change and save.
	/// </summary>
	public class EntityOperation : AiClientContext, IEntityOperations, IMcpClientService, IMcpService
	{
		/// <summary>
		/// Fixed display name and category strings returned through the base-class overrides.
		/// </summary>
		public override string ServiceName => "Data Model Service";

		public override string Category => "Data Models";

		/// <summary>
		/// Turns each Entity into one "DmTable" action with entity-table item data and a field
		/// layout, adds all of them to the document, then notifies observers, refreshes and lays
		/// out the diagram and saves.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> AddEntities([Required] Entity[] entities)
		{
			try
			{
				// The document is checked before the input, so a call with no open document
				// reports that even when the entities array is empty.
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				if (entities == null || entities.Length == 0)
				{
					return BuildErrorResponse("No entities provided to add");
				}
				// The transaction only supplies the change description to the modifier; the
				// actions themselves are added straight to the document.
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Add Entities"
				};
				// The modifier is created before any action is added, and the only later use is
				// its NotifyObservers call after the loop.
				Selmerel.Transfer.DataModelModifier modifier = new Selmerel.Transfer.DataModelModifier(document, transaction);
				// num counts the actions added and feeds both the zero check and the success
				// message.
				int num = 0;
				Entity[] array = entities;
				foreach (Entity entity in array)
				{
					// Every new action starts at position (0, 0); the AutoLayout call after the
					// loop is what spreads the diagram out.
					FlowDocumentItemAction action = DynamicActionBuilder.CreateAction(0.0, 0.0, "DmTable", entity.Name);
					// The entity name is used for Name, EntityName and TableInfo.Name alike,
					// Description is stored as Definition, and the Type string is mapped through
					// GetEntityType; DimensionType is fixed at None.
					DataModelItemDataEntityTable dataModelItemData = new DataModelItemDataEntityTable
					{
						Name = entity.Name,
						EntityName = entity.Name,
						Definition = entity.Description,
						EntityType = DataModelOperationHelper.GetEntityType(entity.Type),
						DimensionType = DimensionType.None,
						TableInfo = new TableInfo
						{
							Schema = entity.Schema,
							Name = entity.Name
						}
					};
					// The layout's TableName matches the entity name, so the layout, TableInfo and
					// action all share one name.
					DbLayout dbLayout = new DbLayout
					{
						TableName = entity.Name
					};
					// A null Attributes list is treated as empty, so an entity with no attributes
					// still gets an empty layout.
					IEnumerable<DataModelDesigner.Interfaces.Attribute> enumerable = entity.Attributes ?? Enumerable.Empty<DataModelDesigner.Interfaces.Attribute>();
					foreach (DataModelDesigner.Interfaces.Attribute attribute in enumerable)
					{
						// Each attribute is converted with the document's database provider, so
						// the field's data type follows the provider of this document.
						Selmerel.Transfer.DbLayoutField field = DataModelOperationHelper.ConvertAttributeToField(attribute, document.DbInfo.GetProvider());
						dbLayout.Fields.Add(field);
					}
					dataModelItemData.Layout = dbLayout;
					action.ItemData = dataModelItemData;
					// Adding happens one action at a time; observers are only told once, after the
					// whole batch is in.
					document.AddAction(action, true);
					num++;
				}
				if (num == 0)
				{
					return BuildErrorResponse("No entities found. Failed to add any entities");
				}
				// One notification covers all added entities, so observers see the batch as a
				// single change.
				modifier.NotifyObservers();
				// With no diagram view, the null-conditional calls skip refresh and layout, but
				// the document is still saved.
				DiagramViewDataModelBaseWpf diagramView = DataModelOperationHelper.GetDiagramView();
				diagramView?.RefreshDiagram(needsLayoutRefresh: true);
				diagramView?.AutoLayout();
				// Saving uses the document's own Name as the target.
				document.Save(document.Name);
				return BuildSuccessResponse($"Added {num} entities to the data model");
			}
			catch (Exception ex)
			{
				// Any exception becomes an error response, so the tool caller gets a result rather
				// than an exception.
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Adds a view entry for every entity action matching the filter that the named view does
		/// not hold yet, creating the view when no view of that name exists.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> AddEntitiesToViewByFilter([Required] string viewName, string entityFilterExpression)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				// Views are matched by exact name and must be DataModelFlowDiagramInfo to be
				// reused.
				Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo currentView = document.Views.FirstOrDefault((FlowDiagramView v) => v.Name == viewName) as Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo;
				if (currentView == null)
				{
					currentView = new Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo(viewName);
					document.AddView(currentView);
				}
				// This transaction is used only for the NotifyObservers call after the view
				// entries are added.
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Add entities to view " + viewName
				};
				int num = 0;
				// With a null or empty filter no entity is considered, num stays 0 and the method
				// returns the "No new entities" error below.
				if (!string.IsNullOrEmpty(entityFilterExpression))
				{
					// Each entity action is paired with its item data cast to an entity table;
					// actions whose item data is not a table drop out before MatchesFilter runs,
					// and ToList fixes the matches before the view is changed.
					List<(FlowDocumentItemAction, DataModelItemDataEntityTable)> list = (from item in (from action in document.Actions
						where action.IsEntity
						select action).Select(delegate(FlowDocumentItemAction action)
						{
							ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> result2 = new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(item1: action, item2: action.ItemData as DataModelItemDataEntityTable);
							return result2;
						})
						where item.Item2 != null && DataModelOperationHelper.MatchesFilter(item.Item2, entityFilterExpression)
						select item).ToList();
					if (list.Count == 0)
					{
						return BuildErrorResponse("No entities found matching the specified criteria");
					}
					// Entities already in the view are skipped by name; for example a filter
					// matching A, B and C against a view holding B adds two entries and num
					// becomes 2.
					foreach (var (action2, _) in list)
					{
						if (!currentView.Actions.Contains(action2.Name))
						{
							// The entry points to the action by both Name and UniqueId and uses
							// fixed bounds (0, 0, 50, 100); the layout call below moves it.
							ActionViewInfo viewAction = new ActionViewInfo
							{
								Name = action2.Name,
								ActionId = action2.UniqueId,
								IsVisible = true,
								BoundsInfo = new NodeBoundsInfo(new NodeBounds(0f, 0f, 50f, 100f))
							};
							currentView.Actions.Add(viewAction);
							num++;
						}
					}
				}
				// A zero count covers both an empty filter and a case where every match was
				// already in the view; nothing is notified or saved then.
				if (num == 0)
				{
					return BuildErrorResponse("No new entities were added to the view");
				}
				// Order is notify, refresh, lay out, then save.
				document.NotifyObservers(transaction);
				DiagramViewDataModelBaseWpf diagramView = DataModelOperationHelper.GetDiagramView();
				if (diagramView != null)
				{
					// Unlike AddEntities, RefreshDiagram is called here without asking for a
					// layout refresh.
					diagramView.RefreshDiagram();
					diagramView.AutoLayout();
				}
				document.Save(document.Name);
				return BuildSuccessResponse($"Added {num} entities to view {viewName}");
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Adds the named actions to a view, creating the view when needed; any unknown name
		/// rejects the whole call before the view is looked up or created.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> AddEntitiesToViewByEntityNames([Required] string viewName, [Required] string[] entityNames)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				List<string> missingEntities = new List<string>();
				string[] array = entityNames;
				foreach (string name in array)
				{
					// Existence uses the actions collection's own name lookup, so the name must
					// match as that collection compares names.
					if (!document.Actions.Contains(name))
					{
						missingEntities.Add(name);
					}
				}
				// All missing names are listed together in one error, separated by commas.
				if (missingEntities.Any())
				{
					return BuildErrorResponse("The following entities do not exist in the data model: " + string.Join(", ", missingEntities));
				}
				// The description labels the change passed to observers after the entries are
				// added.
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Select Entities for View " + viewName
				};
				// The view is found by exact name and reused only if it is a
				// DataModelFlowDiagramInfo; otherwise a new one is created and added.
				Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo currentView = document.Views.FirstOrDefault((FlowDiagramView v) => v.Name == viewName) as Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo;
				if (currentView == null)
				{
					currentView = new Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo(viewName);
					document.AddView(currentView);
				}
				int num = 0;
				string[] array2 = entityNames;
				// As in the filter variant, names already in the view, or listed twice, are skipped.
				foreach (string name2 in array2)
				{
					// No IsEntity check is made here, so any action with the given name receives a
					// view entry.
					if (document.Actions.TryGet(name2, out FlowDocumentItemAction action) && !currentView.Actions.Contains(action.Name))
					{
						// Each entry gets the same fixed bounds as in the filter variant, leaving
						// placement to AutoLayout.
						ActionViewInfo viewAction = new ActionViewInfo
						{
							Name = action.Name,
							ActionId = action.UniqueId,
							IsVisible = true,
							BoundsInfo = new NodeBoundsInfo(new NodeBounds(0f, 0f, 50f, 100f))
						};
						currentView.Actions.Add(viewAction);
						num++;
					}
				}
				// A zero count is not an error here: observers are notified, the document saved
				// and success reports "Added 0 entities".
				document.NotifyObservers(transaction);
				DiagramViewDataModelBaseWpf diagramView = DataModelOperationHelper.GetDiagramView();
				if (diagramView != null)
				{
					// SelectedView is switched only inside this block, so with no diagram view the
					// document's selected view is left as it was.
					document.SelectedView = viewName;
					diagramView.RefreshDiagram();
					diagramView.AutoLayout();
				}
				document.Save(document.Name);
				return BuildSuccessResponse($"Added {num} entities to view '{viewName}'");
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Removes the view entries of entity actions matching the filter; unlike the add methods,
		/// a missing view is an error and no view is created.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> RemoveEntitiesFromView([Required] string viewName, [Required] string entityFilterExpression)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				// The transaction is only passed to NotifyObservers once something has been
				// removed.
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Remove Entities from View " + viewName
				};
				Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo currentView = document.Views.FirstOrDefault((FlowDiagramView v) => v.Name == viewName) as Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo;
				if (currentView == null)
				{
					// The lookup requires both a matching name and the DataModelFlowDiagramInfo
					// type.
					return BuildErrorResponse("View '" + viewName + "' not found");
				}
				int removedCount = 0;
				// An empty filter leaves removedCount at 0, which returns the error below without
				// touching the view.
				if (!string.IsNullOrEmpty(entityFilterExpression))
				{
					// Matching runs over all entity actions in the document, not just those in the
					// view; matches absent from the view are simply not counted.
					List<(FlowDocumentItemAction, DataModelItemDataEntityTable)> list = (from item in (from action in document.Actions
						where action.IsEntity
						select action).Select(delegate(FlowDocumentItemAction action)
						{
							ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> result2 = new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(item1: action, item2: action.ItemData as DataModelItemDataEntityTable);
							return result2;
						})
						where item.Item2 != null && DataModelOperationHelper.MatchesFilter(item.Item2, entityFilterExpression)
						select item).ToList();
					if (list.Count == 0)
					{
						return BuildErrorResponse("No entities found matching the specified criteria");
					}
					foreach (var (action2, _) in list)
					{
						// Only the first view entry with the action's name is removed.
						ActionViewInfo actionInView = currentView.Actions.FirstOrDefault((ActionViewInfo a) => a.Name == action2.Name);
						if (actionInView != null)
						{
							currentView.Actions.Remove(actionInView);
							removedCount++;
						}
					}
				}
				// Zero removals means nothing is notified, refreshed or saved.
				if (removedCount == 0)
				{
					return BuildErrorResponse("No entities found. No entities were removed from the view");
				}
				document.NotifyObservers(transaction);
				DiagramViewDataModelBaseWpf diagramView = DataModelOperationHelper.GetDiagramView();
				if (diagramView != null)
				{
					// The view just edited becomes the selected view before the diagram is
					// redrawn.
					document.SelectedView = viewName;
					diagramView.RefreshDiagram();
					diagramView.AutoLayout();
				}
				document.Save(document.Name);
				return BuildSuccessResponse($"Removed {removedCount} entities from view '{viewName}'");
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Removes every entity action matching the filter from the document through a transaction,
		/// and returns the list of removed names.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> DeleteEntities([Required] string entityFilterExpression)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				List<string> deletedEntities = new List<string>();
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Delete entities"
				};
				// A null filter and an empty filter are both rejected, with different messages;
				// the empty case falls to the else branch below.
				if (entityFilterExpression == null)
				{
					return BuildErrorResponse("Filter is required to delete entities");
				}
				if (!string.IsNullOrEmpty(entityFilterExpression))
				{
					// Matches are collected into a list before removal so the loop does not remove
					// from document.Actions while the query is still reading it.
					List<(FlowDocumentItemAction, DataModelItemDataEntityTable)> list = (from item in (from action in document.Actions
						where action.IsEntity
						select action).Select(delegate(FlowDocumentItemAction action)
						{
							ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> result = new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(item1: action, item2: action.ItemData as DataModelItemDataEntityTable);
							return result;
						})
						where item.Item2 != null && DataModelOperationHelper.MatchesFilter(item.Item2, entityFilterExpression)
						select item).ToList();
					if (list.Count == 0)
					{
						return BuildErrorResponse("No entities found matching the specified criteria");
					}
					// Each removal is recorded in the transaction, and the removed name is kept
					// for the response.
					foreach (var (action2, _) in list)
					{
						document.RemoveAction(transaction, action2);
						deletedEntities.Add(action2.Name);
					}
				}
				else
				{
					return BuildErrorResponse("Either Items or Expression must be provided in the filter");
				}
				// The success result is the list of deleted names, not a message string.
				if (deletedEntities.Count > 0)
				{
					document.NotifyObservers(transaction);
					DiagramViewDataModelBaseWpf diagramView = DataModelOperationHelper.GetDiagramView();
					diagramView?.RefreshDiagram(needsLayoutRefresh: true);
					diagramView?.AutoLayout();
					document.Save(document.Name);
					// Observers, diagram refresh and save all happen before the list is returned.
					return BuildSuccessResponse(deletedEntities);
				}
				return BuildSuccessResponse("No entities found matching the filter criteria");
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Sets one entity type on every entity action matching the filter, by updating a clone of
		/// each action.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> ChangeEntityTypes([Required] string entityFilterExpression, [Required] string newType)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				// Both the filter and the new type must be non-empty before any lookup runs.
				if (string.IsNullOrEmpty(entityFilterExpression))
				{
					return BuildErrorResponse("Filter expression is required to change entity types");
				}
				if (string.IsNullOrEmpty(newType))
				{
					return BuildErrorResponse("New entity type is required");
				}
				// Any non-empty string is passed to GetEntityType here; ChangeEntityType below
				// additionally rejects strings that map to Table unless they are "General".
				DataModelEntityType entityType = DataModelOperationHelper.GetEntityType(newType);
				List<string> changedEntities = new List<string>();
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Change entity types to " + newType
				};
				// Matches are built as in the view methods: entity actions whose item data is an
				// entity table and passes MatchesFilter.
				List<(FlowDocumentItemAction, DataModelItemDataEntityTable)> list = (from item in (from action in document.Actions
					where action.IsEntity
					select action).Select(delegate(FlowDocumentItemAction action)
					{
						ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> result = new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(item1: action, item2: action.ItemData as DataModelItemDataEntityTable);
						return result;
					})
					where item.Item2 != null && DataModelOperationHelper.MatchesFilter(item.Item2, entityFilterExpression)
					select item).ToList();
				if (list.Count == 0)
				{
					return BuildErrorResponse("No entities found matching the specified criteria");
				}
				foreach (var (action, _) in list)
				{
					// The type is set on the clone's item data and the clone is handed to
					// document.Update, rather than editing the stored action in place.
					FlowDocumentItemAction updatedAction = action.Clone();
					((DataModelItemDataEntityTable)updatedAction.ItemData).EntityType = entityType;
					document.Update(updatedAction);
					changedEntities.Add(action.Name);
				}
				// Here the document is saved before observers are notified, the reverse of the
				// view methods; no diagram refresh is made.
				if (changedEntities.Count > 0)
				{
					document.Save(document.Name);
					document.NotifyObservers(transaction);
					return BuildSuccessResponse(changedEntities);
				}
				return BuildSuccessResponse("No entities found matching the filter criteria");
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Returns full Entity objects for entities in the view the diagram is showing, optionally
		/// narrowed by the filter.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> GetDetailedEntities(string? entityFilterExpression = null)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				// A diagram view is required here because its name decides which entities are in
				// scope.
				DiagramViewDataModelBaseWpf diagramView = DataModelOperationHelper.GetDiagramView();
				if (diagramView == null)
				{
					return BuildErrorResponse("Could not access the diagram view");
				}
				// The diagram control's FrameworkElement.Name is used as the view name; "Main" or
				// an empty name means the whole model.
				string currentView = ((FrameworkElement)(object)diagramView).Name;
				IEnumerable<FlowDocumentItemAction> source2;
				if (currentView == "Main" || string.IsNullOrEmpty(currentView))
				{
					source2 = document.Actions.Where((FlowDocumentItemAction action) => action.IsEntity);
				}
				else
				{
					// For any other name the document must hold a view of that name, and it must
					// be a DataModelFlowDiagramInfo.
					if (!document.Views.Contains(currentView))
					{
						return BuildErrorResponse("View '" + currentView + "' not found in the document");
					}
					if (!(document.Views[currentView] is Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo currentFlowDiagramInfo))
					{
						return BuildErrorResponse("Current view '" + currentView + "' is not a valid DataModelFlowDiagramInfo");
					}
					// Only entity actions with an entry of the same name in that view are kept;
					// each action scans the view's entries, so cost grows with actions times
					// entries.
					source2 = document.Actions.Where((FlowDocumentItemAction action) => action.IsEntity && currentFlowDiagramInfo.Actions.Any((ActionViewInfo viewAction) => viewAction.Name == action.Name));
				}
				List<Entity> entities;
				if (string.IsNullOrEmpty(entityFilterExpression))
				{
					// Without a filter, every in-scope action whose item data is an entity table
					// is converted; others drop out through OfType.
					entities = (from action in source2
						select action.ItemData).OfType<DataModelItemDataEntityTable>().Select((DataModelItemDataEntityTable entityData) => DataModelOperationHelper.ConvertToInterfaceEntity(entityData)).ToList();
				}
				else
				{
					// With a filter, the item data is cast, nulls are dropped and MatchesFilter
					// decides before conversion.
					entities = (from item in (from action in source2
						select new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(action, action.ItemData as DataModelItemDataEntityTable)).Where<(FlowDocumentItemAction, DataModelItemDataEntityTable)>(delegate(ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> item)
						{
							ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> tuple = item;
							DataModelItemDataEntityTable item2 = tuple.Item2;
							return item2 != null && DataModelOperationHelper.MatchesFilter(item2, entityFilterExpression);
						})
						select item.Item2).Select((DataModelItemDataEntityTable entityData) => DataModelOperationHelper.ConvertToInterfaceEntity(entityData)).ToList();
				}
				if (entities.Count == 0)
				{
					// An empty result is reported as an error that names the current view.
					return BuildErrorResponse((entityFilterExpression == null) ? ("No entities found in the '" + currentView + "' view") : ("No entities found in the '" + currentView + "' view matching the specified criteria"));
				}
				return BuildSuccessResponse(entities);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Returns EntityInfo summaries with attribute and relationship counts for the entities in
		/// the diagram's current view, optionally filtered.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> GetEntitySummaries(string? entityFilterExpression = null)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				DiagramViewDataModelBaseWpf diagramView = DataModelOperationHelper.GetDiagramView();
				if (diagramView == null)
				{
					return BuildErrorResponse("Could not access the diagram view");
				}
				// View scoping works the same way as in GetDetailedEntities: "Main" or empty means
				// all entities.
				string currentView = ((FrameworkElement)(object)diagramView).Name;
				IEnumerable<FlowDocumentItemAction> source2;
				if (currentView == "Main" || string.IsNullOrEmpty(currentView))
				{
					source2 = document.Actions.Where((FlowDocumentItemAction action) => action.IsEntity);
				}
				else
				{
					if (!document.Views.Contains(currentView))
					{
						return BuildErrorResponse("View '" + currentView + "' not found in the document");
					}
					if (!(document.Views[currentView] is Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo currentFlowDiagramInfo))
					{
						return BuildErrorResponse("Current view '" + currentView + "' is not a valid DataModelFlowDiagramInfo");
					}
					source2 = document.Actions.Where((FlowDocumentItemAction action) => action.IsEntity && currentFlowDiagramInfo.Actions.Any((ActionViewInfo viewAction) => viewAction.Name == action.Name));
				}
				List<string> entityNames;
				if (string.IsNullOrEmpty(entityFilterExpression))
				{
					// Only names are collected here; each one is looked up again below to build
					// its summary.
					entityNames = source2.Select((FlowDocumentItemAction action) => action.Name).ToList();
				}
				else
				{
					entityNames = (from item in source2.Select((FlowDocumentItemAction action) => new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(action, action.ItemData as DataModelItemDataEntityTable)).Where<(FlowDocumentItemAction, DataModelItemDataEntityTable)>(delegate(ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> item)
					{
						ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> tuple = item;
						DataModelItemDataEntityTable item2 = tuple.Item2;
						return item2 != null && DataModelOperationHelper.MatchesFilter(item2, entityFilterExpression);
					})
						select item.Item1.Name).ToList();
				}
				// The empty check applies to names, before summaries are built.
				if (entityNames.Count == 0)
				{
					return BuildErrorResponse((entityFilterExpression == null) ? ("No entities found in the '" + currentView + "' view") : ("No entities found in the '" + currentView + "' view matching the specified criteria"));
				}
				List<EntityInfo> summaries = entityNames.Select(delegate(string name)
				{
					// A name whose action cannot be fetched or whose item data is not an entity
					// table yields null, and those nulls are dropped after the Select.
					if (document.Actions.TryGet(name, out FlowDocumentItemAction action) && action.ItemData is DataModelItemDataEntityTable entityData)
					{
						// AttributeCount is the number of layout fields; RelationshipCount counts
						// relationships where the entity is parent or child by exact name, so with
						// Order→Customer and OrderLine→Order, Order counts 2, and a
						// self-relationship counts once.
						return new EntityInfo
						{
							Name = entityData.Name,
							Type = entityData.EntityType.ToString(),
							Description = entityData.Definition,
							AttributeCount = entityData.DbLayout.Fields.Count,
							RelationshipCount = document.Relationships.Count((FlowDocumentItemRelationship r) => r.ParentActionName == entityData.Name || r.ChildActionName == entityData.Name)
						};
					}
					return null;
				}).Where((EntityInfo e) => e != null).ToList();
				return BuildSuccessResponse(summaries);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Returns full Entity objects for all entities of the active model or of a model file,
		/// ignoring views, with logical or physical names as chosen.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> GetModelDetailedEntities(string? dataModelPath = null, string? entityFilterExpression = null, bool useLogicalNames = true)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document;
				// A null, empty or whitespace-only path selects the active document instead of
				// loading a file.
				if (!string.IsNullOrWhiteSpace(dataModelPath))
				{
					// The file's existence is checked before loading, and load exceptions are
					// caught locally so the error names the path.
					if (!File.Exists(dataModelPath))
					{
						return BuildErrorResponse("Data model file not found at path: " + dataModelPath);
					}
					try
					{
						document = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
						if (document == null)
						{
							return BuildErrorResponse("Failed to load data model from path: " + dataModelPath);
						}
					}
					catch (Exception ex)
					{
						return BuildErrorResponse("Failed to load data model from path '" + dataModelPath + "': " + ex.Message);
					}
				}
				else
				{
					document = DataModelOperationHelper.GetCurrentDataModelDocument();
					if (document == null)
					{
						return BuildErrorResponse("No active data model document found");
					}
				}
				// All entity actions are in scope; no view narrows this method.
				IEnumerable<FlowDocumentItemAction> actionsQuery = document.Actions.Where((FlowDocumentItemAction action) => action.IsEntity);
				List<Entity> entities;
				if (string.IsNullOrEmpty(entityFilterExpression))
				{
					// The document and useLogicalNames are passed to the conversion so names are
					// produced in the chosen form.
					entities = (from action in actionsQuery
						select action.ItemData).OfType<DataModelItemDataEntityTable>().Select((DataModelItemDataEntityTable entityData) => DataModelOperationHelper.ConvertToInterfaceEntity(entityData, useLogicalNames, document)).ToList();
				}
				else
				{
					entities = (from item in (from action in actionsQuery
						select new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(action, action.ItemData as DataModelItemDataEntityTable)).Where<(FlowDocumentItemAction, DataModelItemDataEntityTable)>(delegate(ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> item)
						{
							ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> tuple = item;
							DataModelItemDataEntityTable item2 = tuple.Item2;
							// The filter overload taking the document is used here, unlike the
							// view-scoped methods.
							return item2 != null && DataModelOperationHelper.MatchesFilter(item2, entityFilterExpression, document);
						})
						select item.Item2).Select((DataModelItemDataEntityTable entityData) => DataModelOperationHelper.ConvertToInterfaceEntity(entityData, useLogicalNames, document)).ToList();
				}
				if (entities.Count == 0)
				{
					// When no path was given, dataModelPath is null and the message ends with an
					// empty path.
					return BuildErrorResponse((entityFilterExpression == null) ? ("No entities found in the source model: " + dataModelPath) : "No entities found in the source model matching the specified criteria");
				}
				return BuildSuccessResponse(entities);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Builds a JSON-shaped schema of tables keyed "schema.name", with columns, primary key and
		/// foreign keys, from the active model or a model file.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> GetModelSchemaFormat(string? dataModelPath = null, string? entityFilterExpression = null, bool useLogicalNames = true)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document;
				if (!string.IsNullOrWhiteSpace(dataModelPath))
				{
					if (!File.Exists(dataModelPath))
					{
						return BuildErrorResponse("Data model file not found at path: " + dataModelPath);
					}
					try
					{
						document = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
						if (document == null)
						{
							return BuildErrorResponse("Failed to load data model from path: " + dataModelPath);
						}
					}
					catch (Exception ex)
					{
						return BuildErrorResponse("Failed to load data model from path '" + dataModelPath + "': " + ex.Message);
					}
				}
				else
				{
					document = DataModelOperationHelper.GetCurrentDataModelDocument();
					if (document == null)
					{
						return BuildErrorResponse("No active data model document found");
					}
				}
				// All entity actions are in scope, as in GetModelDetailedEntities.
				IEnumerable<FlowDocumentItemAction> actionsQuery = document.Actions.Where((FlowDocumentItemAction action) => action.IsEntity);
				List<DataModelItemDataEntityTable> list;
				if (string.IsNullOrEmpty(entityFilterExpression))
				{
					list = (from action in actionsQuery
						select action.ItemData).OfType<DataModelItemDataEntityTable>().ToList();
				}
				else
				{
					list = (from item in (from action in actionsQuery
						select new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(action, action.ItemData as DataModelItemDataEntityTable)).Where<(FlowDocumentItemAction, DataModelItemDataEntityTable)>(delegate(ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> item)
						{
							ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> tuple = item;
							DataModelItemDataEntityTable item2 = tuple.Item2;
							return item2 != null && DataModelOperationHelper.MatchesFilter(item2, entityFilterExpression, document);
						})
						select item.Item2).ToList();
				}
				if (list.Count == 0)
				{
					return BuildErrorResponse((entityFilterExpression == null) ? ("No entities found in the source model: " + dataModelPath) : "No entities found in the source model matching the specified criteria");
				}
				// dictionary holds only the "tables" key, whose value dictionary2 maps each entity
				// key to its schema entry.
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				foreach (DataModelItemDataEntityTable entityData in list)
				{
					// The table name is the entity's logical Name, or TableInfo.Name when physical
					// names are asked for.
					string name = (useLogicalNames ? entityData.Name : entityData.TableInfo.Name);
					// A missing TableInfo or Schema falls back to "dbo".
					string schema = entityData.TableInfo?.Schema ?? "dbo";
					// Two entities giving the same schema and name write the same key, and the
					// later one replaces the earlier entry.
					string entityKey = schema + "." + name;
					// Columns map each field's chosen name to DataType.ToString(); a repeated
					// column name makes ToDictionary throw, which the outer catch returns as an
					// error.
					Dictionary<string, string> columns = (from field in entityData.DbLayout.Fields.OfType<DbLayoutField>()
						select field).ToDictionary((DbLayoutField field) => (!useLogicalNames) ? field.ColumnName : field.Name, (DbLayoutField field) => field.DataType.ToString());
					// Primary key names keep the order of the layout fields.
					List<string> primaryKeys = (from field in entityData.DbLayout.Fields.OfType<DbLayoutField>()
						where field.IsPrimaryKey
						select field).Select((DbLayoutField field) => useLogicalNames ? field.Name : field.ColumnName).ToList();
					List<Dictionary<string, string>> foreignKeys = new List<Dictionary<string, string>>();
					// Only relationships where this entity is the child, compared ignoring case,
					// yield foreign keys.
					foreach (FlowDocumentItemRelationship relationship in (from r in document.Relationships
						where string.Equals(r.ChildActionName, entityData.Name, StringComparison.OrdinalIgnoreCase)
						select r).ToList())
					{
						// A relationship whose parent is not an entity with entity-table item data
						// is skipped.
						if (!(document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, relationship.ParentActionName, StringComparison.OrdinalIgnoreCase))?.ItemData is DataModelItemDataEntityTable parentData))
						{
							continue;
						}
						string parentName = (useLogicalNames ? parentData.Name : parentData.TableInfo.Name);
						string parentSchema = parentData.TableInfo?.Schema ?? "dbo";
						// Element field names are matched to layout fields by logical Name with
						// exact case, whatever naming is chosen for output; unmatched pairs add no
						// entry.
						foreach (FlowDocumentRelationshipElement element in relationship.Elements)
						{
							DbLayoutField childField = entityData.DbLayout.Fields.OfType<DbLayoutField>().FirstOrDefault((DbLayoutField f) => f.Name == element.ChildElement);
							DbLayoutField parentField = parentData.DbLayout.Fields.OfType<DbLayoutField>().FirstOrDefault((DbLayoutField f) => f.Name == element.ParentElement);
							if (childField != null && parentField != null)
							{
								string childColumn = (useLogicalNames ? childField.Name : childField.ColumnName);
								string parentColumn = (useLogicalNames ? parentField.Name : parentField.ColumnName);
								// For example child column CustomerId referencing field Id of
								// dbo.Customer yields {"column": "CustomerId", "references":
								// "dbo.Customer.Id"}.
								Dictionary<string, string> fk = new Dictionary<string, string>
								{
									["column"] = childColumn,
									["references"] = $"{parentSchema}.{parentName}.{parentColumn}"
								};
								foreignKeys.Add(fk);
							}
						}
					}
					Dictionary<string, object> schemaEntry = new Dictionary<string, object>
					{
						["schema"] = schema,
						["table_name"] = name,
						["columns"] = columns,
						["primary_key"] = primaryKeys
					};
					// The foreign_keys key is present only when at least one pair was resolved.
					if (foreignKeys.Count > 0)
					{
						schemaEntry["foreign_keys"] = foreignKeys;
					}
					dictionary2[entityKey] = schemaEntry;
				}
				dictionary["tables"] = dictionary2;
				// Output is indented and null values are written rather than skipped.
				JsonSerializerOptions options = new JsonSerializerOptions
				{
					WriteIndented = true,
					ReferenceHandler = null,
					DefaultIgnoreCondition = JsonIgnoreCondition.Never
				};
				// Serializing and deserializing to object turns the dictionaries into a
				// JsonElement, so the response carries plain JSON data.
				object result = JsonSerializer.Deserialize<object>(JsonSerializer.Serialize(dictionary, options), options);
				return BuildSuccessResponse(result);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Returns name, type and description for each entity of the active model or a model file,
		/// ignoring views.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> GetModelEntityList(string? dataModelPath = null, string? entityFilterExpression = null, bool useLogicalNames = true)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document;
				if (!string.IsNullOrWhiteSpace(dataModelPath))
				{
					if (!File.Exists(dataModelPath))
					{
						return BuildErrorResponse("Data model file not found at path: " + dataModelPath);
					}
					try
					{
						document = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
						if (document == null)
						{
							return BuildErrorResponse("Failed to load data model from path: " + dataModelPath);
						}
					}
					catch (Exception ex)
					{
						return BuildErrorResponse("Failed to load data model from path '" + dataModelPath + "': " + ex.Message);
					}
				}
				else
				{
					document = DataModelOperationHelper.GetCurrentDataModelDocument();
					if (document == null)
					{
						return BuildErrorResponse("No active data model document found");
					}
				}
				IEnumerable<FlowDocumentItemAction> actionsQuery = document.Actions.Where((FlowDocumentItemAction action) => action.IsEntity);
				List<string> entityNames;
				if (string.IsNullOrEmpty(entityFilterExpression))
				{
					// Without a filter, all entity action names are taken directly.
					entityNames = actionsQuery.Select((FlowDocumentItemAction action) => action.Name).ToList();
				}
				else
				{
					// With a filter, names come from actions whose entity-table data passes the
					// document-aware MatchesFilter.
					entityNames = (from item in (from action in actionsQuery
						select new ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable>(action, action.ItemData as DataModelItemDataEntityTable)).Where<(FlowDocumentItemAction, DataModelItemDataEntityTable)>(delegate(ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> item)
					{
						ValueTuple<FlowDocumentItemAction, DataModelItemDataEntityTable> tuple = item;
						DataModelItemDataEntityTable item2 = tuple.Item2;
						return item2 != null && DataModelOperationHelper.MatchesFilter(item2, entityFilterExpression, document);
					})
						select item.Item1.Name).ToList();
				}
				if (entityNames.Count == 0)
				{
					return BuildErrorResponse((entityFilterExpression == null) ? ("No entities found in the source model: " + dataModelPath) : "No entities found in the source model matching the specified criteria");
				}
				List<EntityInfo> entityInfos = entityNames.Select(delegate(string name)
				{
					// Each name is looked up again; names that no longer resolve to entity-table
					// data are dropped as nulls.
					if (document.Actions.TryGet(name, out FlowDocumentItemAction action) && action.ItemData is DataModelItemDataEntityTable entityData)
					{
						// The name is logical or physical as chosen; no attribute or relationship
						// counts are computed here.
						return new EntityInfo
						{
							Name = (useLogicalNames ? entityData.Name : entityData.TableInfo.Name),
							Type = entityData.EntityType.ToString(),
							Description = entityData.Definition
						};
					}
					return null;
				}).Where((EntityInfo e) => e != null).ToList();
				return BuildSuccessResponse(entityInfos);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Returns, as an indented JSON string, the chain of first parents for one entity, each
		/// level with its attribute names.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> GetEntityAncestryWithAttributes([Required] string entityName, string? dataModelPath = null)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document;
				if (!string.IsNullOrWhiteSpace(dataModelPath))
				{
					if (!File.Exists(dataModelPath))
					{
						return BuildErrorResponse("Data model file not found at path: " + dataModelPath);
					}
					try
					{
						document = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
						if (document == null)
						{
							return BuildErrorResponse("Failed to load data model from path: " + dataModelPath);
						}
					}
					catch (Exception ex)
					{
						return BuildErrorResponse("Failed to load data model from path '" + dataModelPath + "': " + ex.Message);
					}
				}
				else
				{
					document = DataModelOperationHelper.GetCurrentDataModelDocument();
					if (document == null)
					{
						return BuildErrorResponse("No active data model document found");
					}
				}
				// The entity is found ignoring case among entity actions, first match winning.
				FlowDocumentItemAction entityAction = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, entityName, StringComparison.OrdinalIgnoreCase));
				if (entityAction == null)
				{
					return BuildErrorResponse("Entity '" + entityName + "' not found in the model");
				}
				// A fresh visited set per call lets the recursion stop on cycles without carrying
				// state between calls.
				EntityAncestryData result = BuildEntityAncestryData(document, entityAction, new HashSet<string>());
				// The result is serialized here, so the response carries a JSON string rather than
				// an object.
				string analysisResults = JsonSerializer.Serialize(result, new JsonSerializerOptions
				{
					WriteIndented = true
				});
				return BuildSuccessResponse(analysisResults);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Returns, as an indented JSON string, the entity's field names plus those of its parents
		/// up to maxParentLevel levels, each prefixed with the parent alias path.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> GetFlattenedEntityAncestry([Required] string entityName, int maxParentLevel = 1, string? dataModelPath = null)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document;
				if (!string.IsNullOrWhiteSpace(dataModelPath))
				{
					if (!File.Exists(dataModelPath))
					{
						return BuildErrorResponse("Data model file not found at path: " + dataModelPath);
					}
					try
					{
						document = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
						if (document == null)
						{
							return BuildErrorResponse("Failed to load data model from path: " + dataModelPath);
						}
					}
					catch (Exception ex)
					{
						return BuildErrorResponse("Failed to load data model from path '" + dataModelPath + "': " + ex.Message);
					}
				}
				else
				{
					document = DataModelOperationHelper.GetCurrentDataModelDocument();
					if (document == null)
					{
						return BuildErrorResponse("No active data model document found");
					}
				}
				// Lookup is case-insensitive and limited to entity actions.
				FlowDocumentItemAction entityAction = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, entityName, StringComparison.OrdinalIgnoreCase));
				if (entityAction == null)
				{
					return BuildErrorResponse("Entity '" + entityName + "' not found in the model");
				}
				// A negative maxParentLevel removes the depth limit; 0 returns only the entity's
				// own fields.
				FlattenedEntityAncestryData result = BuildFlattenedEntityAncestryData(document, entityAction, maxParentLevel);
				string analysisResults = JsonSerializer.Serialize(result, new JsonSerializerOptions
				{
					WriteIndented = true
				});
				return BuildSuccessResponse(analysisResults);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Merges one entity into another, trying the given direction first and the reverse when
		/// the first is not allowed.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> MergeEntities([Required] string sourceEntity, [Required] string targetEntity)
		{
			try
			{
				// Comma-separated names are rejected before the document is even checked.
				if ((sourceEntity != null && sourceEntity.Contains(",")) || (targetEntity != null && targetEntity.Contains(",")))
				{
					return new McpToolResponse
					{
						Success = false,
						ErrorMessage = "Invalid input: 'sourceEntity' and 'targetEntity' must each be a single entity name. 'sourceEntity' should be the name of the parent entity, and 'targetEntity' should be the name of the child entity. Comma-separated values are not allowed."
					};
				}
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return new McpToolResponse
					{
						Success = false,
						ErrorMessage = "No active data model document found"
					};
				}
				if (string.IsNullOrEmpty(sourceEntity) || string.IsNullOrEmpty(targetEntity))
				{
					return new McpToolResponse
					{
						Success = false,
						ErrorMessage = "Both sourceEntity and targetEntity must be specified"
					};
				}
				// Merging needs the concrete DataModelDocument, which supplies CanMerge and Merge.
				if (!(document is Selmerel.Transfer.DataModelDocument dataDoc))
				{
					return new McpToolResponse
					{
						Success = false,
						ErrorMessage = "Document is not a valid DataModelDocument"
					};
				}
				// The reverse check runs only if the forward one fails; for example with A and B,
				// CanMerge(A, B) false and CanMerge(B, A) true makes B the merge source.
				bool sourceToTargetAllowed = dataDoc.CanMerge(sourceEntity, targetEntity);
				bool targetToSourceAllowed = false;
				if (!sourceToTargetAllowed)
				{
					targetToSourceAllowed = dataDoc.CanMerge(targetEntity, sourceEntity);
				}
				bool mergeAllowed = sourceToTargetAllowed || targetToSourceAllowed;
				if (!mergeAllowed)
				{
					return new McpToolResponse
					{
						Success = false,
						ErrorMessage = "Cannot merge entities. The entities do not meet merge criteria in either direction."
					};
				}
				try
				{
					FlowDocumentTransaction transaction = new FlowDocumentTransaction
					{
						Description = "Merge Entities"
					};
					// The merger is used only to notify observers after the merge.
					Selmerel.Transfer.DataModelEntityMerger merger = new Selmerel.Transfer.DataModelEntityMerger(document, transaction);
					string actualSource;
					string actualTarget;
					if (sourceToTargetAllowed)
					{
						actualSource = sourceEntity;
						actualTarget = targetEntity;
					}
					else
					{
						actualSource = targetEntity;
						actualTarget = sourceEntity;
					}
					// Item data comes from the source actually chosen, which may be targetEntity
					// when the direction was reversed.
					Selmerel.Transfer.DataModelItemDataEntityTable entityData = document.GetItemData(actualSource);
					// The prefix is the source name plus an underscore, for example "Customer_".
					string aliasPrefix = actualSource + "_";
					// All non-primary-key field names of the source are passed to Merge; Cast
					// throws if a layout field is not a DbLayoutField.
					List<string> fieldNames = (from field in entityData.DbLayout.Fields.Cast<DbLayoutField>()
						where !field.IsPrimaryKey
						select field.Name).ToList();
					// Order is merge, save, then notify.
					dataDoc.Merge(actualSource, actualTarget, aliasPrefix, fieldNames);
					document.Save(document.Name);
					merger.NotifyObservers();
					// The message reports the direction actually used.
					if (sourceToTargetAllowed)
					{
						return new McpToolResponse
						{
							Success = true,
							Result = $"Merged {sourceEntity} into {targetEntity}"
						};
					}
					return new McpToolResponse
					{
						Success = true,
						Result = $"Merged {targetEntity} into {sourceEntity}"
					};
				}
				catch (Exception ex)
				{
					return new McpToolResponse
					{
						Success = false,
						ErrorMessage = "Failed to merge entities: " + ex.Message
					};
				}
			}
			catch (Exception ex2)
			{
				return new McpToolResponse
				{
					Success = false,
					ErrorMessage = "Failed to merge entities: " + ex2.Message
				};
			}
		}

		/// <summary>
		/// Renames an entity in the active document, in an already open document matching the path,
		/// or in one loaded from that path, then saves and notifies.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> RenameEntity([Required] string currentName, [Required] string newName, string? dataModelPath = null)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document;
				if (!string.IsNullOrWhiteSpace(dataModelPath))
				{
					// An open document whose Name equals the path, ignoring case, is used in place
					// before any file is loaded.
					Selmerel.Transfer.DataModelDocumentBase openDocument = (from doc in DataModelOperationHelper.GetAllOpenDataModelDocuments()
						where string.Equals(doc.Name, dataModelPath, StringComparison.OrdinalIgnoreCase)
						select doc).FirstOrDefault();
					if (openDocument != null)
					{
						document = openDocument;
					}
					else
					{
						if (!File.Exists(dataModelPath))
						{
							return BuildErrorResponse("Data model file not found at path: " + dataModelPath);
						}
						try
						{
							document = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
							if (document == null)
							{
								return BuildErrorResponse("Failed to load data model from path: " + dataModelPath);
							}
						}
						catch (Exception ex)
						{
							return BuildErrorResponse("Failed to load data model from path '" + dataModelPath + "': " + ex.Message);
						}
					}
				}
				else
				{
					document = DataModelOperationHelper.GetCurrentDataModelDocument();
					if (document == null)
					{
						return BuildErrorResponse("No active data model document found");
					}
				}
				// The description is used only for the notification after the rename.
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Rename entity " + currentName + " to " + newName
				};
				// The new name comes first and the current name second, with the view fixed to
				// "Main"; no existence check on currentName is made here.
				document.ObjectRenamed(newName, currentName, "Main");
				// Save happens before observers are notified.
				document.Save(document.Name);
				document.NotifyObservers(transaction);
				return BuildSuccessResponse("Renamed entity " + currentName + " to " + newName);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Returns full Entity objects for the entities selected in the diagram.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> GetSelectedEntityDetails()
		{
			try
			{
				// The active document is only checked to exist; the selection comes from the
				// helper.
				if (DataModelOperationHelper.GetCurrentDataModelDocument() == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				FlowDocumentItemAction[] selectedEntities = DataModelOperationHelper.GetSelectedEntities();
				if (selectedEntities.Length == 0)
				{
					return BuildErrorResponse("No entities are currently selected in the diagram view");
				}
				// Selected actions whose item data is not an entity table are dropped.
				Entity[] result = (from action in selectedEntities
					select action.ItemData).OfType<DataModelItemDataEntityTable>().Select((DataModelItemDataEntityTable entityData) => DataModelOperationHelper.ConvertToInterfaceEntity(entityData)).ToArray();
				return BuildSuccessResponse(result);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Changes the type of named entities; all names are validated first, and no change is made
		/// if any is missing.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> ChangeEntityType([Required] string[] entityNames, [Required] string newEntityType)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				if (entityNames == null || entityNames.Length == 0)
				{
					return BuildErrorResponse("No entity names provided");
				}
				if (string.IsNullOrWhiteSpace(newEntityType))
				{
					return BuildErrorResponse("New entity type cannot be empty");
				}
				// A string that maps to Table is accepted only when it is "General" in any case;
				// any other string producing Table is rejected.
				DataModelEntityType targetEntityType = DataModelOperationHelper.GetEntityType(newEntityType);
				if (targetEntityType == DataModelEntityType.Table && !string.Equals(newEntityType, "General", StringComparison.OrdinalIgnoreCase))
				{
					return BuildErrorResponse("Invalid entity type '" + newEntityType + "'. Valid types include: Dimension, Fact, General, etc.");
				}
				// The concrete DataModelDocument supplies ChangeEntityType.
				if (!(document is Selmerel.Transfer.DataModelDocument dataDoc))
				{
					return BuildErrorResponse("Invalid document type - ChangeEntityType operation requires DataModelDocument");
				}
				List<string> missingEntities = new List<string>();
				List<string> unchangedEntities = new List<string>();
				List<(string, DataModelEntityType)> oldTypes = new List<(string, DataModelEntityType)>();
				string[] array = entityNames;
				foreach (string entityName in array)
				{
					// Each name is looked up ignoring case, first matching entity action winning.
					FlowDocumentItemAction entityAction = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, entityName, StringComparison.OrdinalIgnoreCase));
					if (entityAction == null)
					{
						missingEntities.Add(entityName);
						continue;
					}
					DataModelItemDataEntityTable entityData = entityAction.ItemData as DataModelItemDataEntityTable;
					// Item data that is not an entity table counts as type Table.
					DataModelEntityType currentType = entityData?.EntityType ?? DataModelEntityType.Table;
					// Entities already of the target type are set aside and reported, not changed.
					if (currentType == targetEntityType)
					{
						unchangedEntities.Add(entityName);
						continue;
					}
					// The previous type is recorded with the name, but only the names are used
					// below.
					oldTypes.Add((entityName, currentType));
				}
				// Any missing name aborts the call before any type is changed.
				if (missingEntities.Count > 0)
				{
					return BuildErrorResponse("The following entities were not found: " + string.Join(", ", missingEntities));
				}
				// If every entity already has the target type, the call returns an error listing
				// them.
				if (oldTypes.Count == 0)
				{
					return BuildErrorResponse($"All specified entities are already of type '{newEntityType}': " + string.Join(", ", unchangedEntities));
				}
				// Names are passed in the casing the caller used.
				foreach (var (name, _) in oldTypes)
				{
					dataDoc.ChangeEntityType(name, targetEntityType);
				}
				// The change is saved directly; no transaction or observer notification is made
				// here.
				document.Save(document.Name);
				// For example A and B changed with C unchanged gives "Successfully changed 2
				// entities to type 'Fact': A, B. Note: 1 entities were already of type 'Fact': C".
				string result = $"Successfully changed {oldTypes.Count} entities to type '{newEntityType}': {string.Join(", ", oldTypes.Select(e => e.Item1))}";
				if (unchangedEntities.Count > 0)
				{
					result += $". Note: {unchangedEntities.Count} entities were already of type '{newEntityType}': {string.Join(", ", unchangedEntities)}";
				}
				return BuildSuccessResponse(result);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Adds a CDC audit field to a fact entity through the dimensional modifier, after checking
		/// the entity is a fact with a transaction date and no audit field yet.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> CreateFactCDCAuditField(string entityName)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				// This lookup ignores case but does not require IsEntity; the type check below
				// rejects non-table item data.
				FlowDocumentItemAction targetAction = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => string.Equals(a.Name, entityName, StringComparison.OrdinalIgnoreCase));
				if (targetAction == null)
				{
					return BuildErrorResponse("Entity '" + entityName + "' not found in target model");
				}
				if (!(targetAction.ItemData is DataModelItemDataEntityTable targetData) || targetData.EntityType != DataModelEntityType.Fact)
				{
					return BuildErrorResponse("Entity '" + entityName + "' is not a fact table");
				}
				// The check reads DbLayout.DbFields and rejects the call when any field already
				// has the CdcAudit role.
				if (targetData.DbLayout.DbFields.Cast<DbLayoutField>().FirstOrDefault((DbLayoutField field) => field.DataModelRole == DataModelFieldRole.CdcAudit) != null)
				{
					return BuildErrorResponse("CDC audit field already exists in entity '" + entityName + "'");
				}
				// A field marked as the transaction date must exist before the audit field can be
				// added.
				if (targetData.DbLayout.DbFields.Cast<DbLayoutField>().FirstOrDefault((DbLayoutField f) => f.FactFieldType == FactFieldType.TransactionDate) == null)
				{
					return BuildErrorResponse("Transaction date field not found in entity '" + entityName + "'");
				}
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Add CDC Field"
				};
				// The modifier both adds the field and notifies observers; no Save call is made in
				// this method.
				Selmerel.Transfer.DataModelModifierDimensional modifier = new Selmerel.Transfer.DataModelModifierDimensional(document, transaction);
				modifier.AddCDCAuditField(entityName);
				modifier.NotifyObservers();
				return BuildSuccessResponse("Successfully added CDC audit field to entity '" + entityName + "'");
			}
			catch (Exception ex)
			{
				// Exceptions here produce a plain message with a prefix, not the exception-based
				// response used elsewhere.
				return BuildErrorResponse("Error creating CDC audit field: " + ex.Message);
			}
		}

		/// <summary>
		/// Gives existing fields the CDC audit role; every pair is validated first and fields are
		/// changed only if no entity or field is missing.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> MarkCDCAuditField([Required] EntityFieldPair[] entityFieldPairs)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				if (entityFieldPairs == null || entityFieldPairs.Length == 0)
				{
					return BuildErrorResponse("No entity-field pairs provided");
				}
				List<string> missingEntities = new List<string>();
				List<string> missingFields = new List<string>();
				List<string> alreadyCdcAuditEntities = new List<string>();
				List<(string, string)> entitiesToModify = new List<(string, string)>();
				EntityFieldPair[] array = entityFieldPairs;
				foreach (EntityFieldPair pair in array)
				{
					// An empty entity or field name aborts the whole call at once, even after
					// earlier pairs were checked.
					if (string.IsNullOrWhiteSpace(pair.EntityName))
					{
						return BuildErrorResponse("Entity name cannot be empty in entity-field pair");
					}
					if (string.IsNullOrWhiteSpace(pair.FieldName))
					{
						return BuildErrorResponse("Field name cannot be empty for entity '" + pair.EntityName + "'");
					}
					FlowDocumentItemAction entityAction = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, pair.EntityName, StringComparison.OrdinalIgnoreCase));
					if (entityAction == null)
					{
						missingEntities.Add(pair.EntityName);
						continue;
					}
					// Pairs whose entity has non-table item data are skipped silently: neither
					// reported missing nor changed.
					if (!(entityAction.ItemData is DataModelItemDataEntityTable entityData))
					{
						continue;
					}
					// Fields are found by logical name, ignoring case.
					DbLayoutField targetField = entityData.DbLayout.Fields.Cast<DbLayoutField>().FirstOrDefault((DbLayoutField f) => string.Equals(f.Name, pair.FieldName, StringComparison.OrdinalIgnoreCase));
					if (targetField == null)
					{
						missingFields.Add(pair.EntityName + " (field: " + pair.FieldName + ")");
					}
					else if (targetField.DataModelRole == DataModelFieldRole.CdcAudit)
					{
						alreadyCdcAuditEntities.Add(pair.EntityName + " (field: " + pair.FieldName + ")");
					}
					else
					{
						entitiesToModify.Add((pair.EntityName, pair.FieldName));
					}
				}
				// Missing entities and missing fields are joined into one error message separated
				// by "; ".
				List<string> errors = new List<string>();
				if (missingEntities.Count > 0)
				{
					errors.Add("The following entities were not found: " + string.Join(", ", missingEntities));
				}
				if (missingFields.Count > 0)
				{
					errors.Add("The following entity-field combinations were not found: " + string.Join(", ", missingFields));
				}
				if (errors.Count > 0)
				{
					return BuildErrorResponse(string.Join("; ", errors));
				}
				// With nothing to change, the error says whether the pairs were already audit
				// fields or simply yielded nothing.
				if (entitiesToModify.Count == 0)
				{
					if (alreadyCdcAuditEntities.Count > 0)
					{
						return BuildErrorResponse("All specified entity-field pairs are already marked as CDC audit: " + string.Join(", ", alreadyCdcAuditEntities));
					}
					return BuildErrorResponse("No entities found that need modification");
				}
				FlowDocumentTransaction transaction = new FlowDocumentTransaction
				{
					Description = "Mark fields as CDC audit"
				};
				// The modifier is used only to notify observers after the roles are set.
				Selmerel.Transfer.DataModelModifier modifier = new Selmerel.Transfer.DataModelModifier(document, transaction);
				// Entity and field are looked up again; a pair listed twice appears twice here and
				// in the count.
				foreach (var (entityName, fieldName) in entitiesToModify)
				{
					FlowDocumentItemAction entityAction2 = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, entityName, StringComparison.OrdinalIgnoreCase));
					if (entityAction2 != null && entityAction2.ItemData is DataModelItemDataEntityTable entityData2)
					{
						DbLayoutField targetField2 = entityData2.DbLayout.Fields.Cast<DbLayoutField>().FirstOrDefault((DbLayoutField f) => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));
						if (targetField2 != null)
						{
							// The role is set directly on the stored field object.
							targetField2.DataModelRole = DataModelFieldRole.CdcAudit;
						}
					}
				}
				// Order is save, then notify.
				document.Save(document.Name);
				modifier.NotifyObservers();
				string resultMessage = $"Successfully marked {entitiesToModify.Count} entity-field pairs as CDC audit: " + string.Join(", ", entitiesToModify.Select(p => p.Item1 + "." + p.Item2));
				if (alreadyCdcAuditEntities.Count > 0)
				{
					resultMessage += $". Note: {alreadyCdcAuditEntities.Count} entity-field pairs were already marked as CDC audit: " + string.Join(", ", alreadyCdcAuditEntities);
				}
				return BuildSuccessResponse(resultMessage);
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Adds surrogate keys to the named entities in one call, after checking every name exists
		/// as an entity.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> AddSurrogateKey([Required] string[] entityNames)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				if (entityNames == null || entityNames.Length == 0)
				{
					return BuildErrorResponse("No entity names provided");
				}
				List<string> missingEntities = new List<string>();
				string[] array = entityNames;
				foreach (string entityName in array)
				{
					// The type pattern is false for null, so a name with no matching entity action
					// is recorded as missing.
					if (!(document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, entityName, StringComparison.OrdinalIgnoreCase)) is FlowDocumentItemAction))
					{
						missingEntities.Add(entityName);
					}
				}
				if (missingEntities.Count > 0)
				{
					return BuildErrorResponse("The following entities were not found: " + string.Join(", ", missingEntities));
				}
				if (!(document is Selmerel.Transfer.DataModelDocument dataDoc))
				{
					return BuildErrorResponse("Invalid document type - AddSurrogateKey operation requires DataModelDocument");
				}
				// The whole input array is passed in one call; the success count is the input
				// length, duplicates included.
				dataDoc.AddSurrogateKey(entityNames);
				document.Save(document.Name);
				return BuildSuccessResponse($"Successfully added surrogate keys to {entityNames.Length} entities: {string.Join(", ", entityNames)}");
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Adds row identifier fields to dimension entities, pairing fieldNames with scdFieldTypes
		/// by index.
		/// </summary>
		[McpTool(true, false)]
		public async Task<McpToolResponse> AddRowIdentifier([Required] string[] dimensionEntityNames, [Required] string[] fieldNames, [Required] ScdFieldType[] scdFieldTypes)
		{
			try
			{
				Selmerel.Transfer.DataModelDocumentBase document = DataModelOperationHelper.GetCurrentDataModelDocument();
				if (document == null)
				{
					return BuildErrorResponse("No active data model document found");
				}
				if (dimensionEntityNames == null || dimensionEntityNames.Length == 0)
				{
					return BuildErrorResponse("No dimension entity names provided");
				}
				if (fieldNames == null || fieldNames.Length == 0)
				{
					return BuildErrorResponse("No field names provided");
				}
				if (scdFieldTypes == null || scdFieldTypes.Length == 0)
				{
					return BuildErrorResponse("No SCD field types provided");
				}
				// Equal lengths let each field name pair with the SCD type at the same index.
				if (fieldNames.Length != scdFieldTypes.Length)
				{
					return BuildErrorResponse("The number of field names must match the number of SCD field types");
				}
				List<string> missingEntities = new List<string>();
				List<string> invalidEntityTypes = new List<string>();
				string[] array = dimensionEntityNames;
				foreach (string entityName in array)
				{
					FlowDocumentItemAction entityAction = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, entityName, StringComparison.OrdinalIgnoreCase));
					if (entityAction == null)
					{
						missingEntities.Add(entityName);
						continue;
					}
					// Entities whose item data is not an entity table pass this check.
					if (entityAction.ItemData is DataModelItemDataEntityTable entityData && entityData.EntityType != DataModelEntityType.Dimension)
					{
						invalidEntityTypes.Add($"{entityName} ({entityData.EntityType})");
					}
				}
				if (missingEntities.Count > 0)
				{
					return BuildErrorResponse("The following entities were not found: " + string.Join(", ", missingEntities));
				}
				if (invalidEntityTypes.Count > 0)
				{
					return BuildErrorResponse("The following entities are not dimension type: " + string.Join(", ", invalidEntityTypes) + ". Only dimension entities can have row identifiers added.");
				}
				List<string> fieldNamesList = fieldNames.ToList();
				List<ScdFieldType> scdFieldTypesList = scdFieldTypes.ToList();
				if (!(document is Selmerel.Transfer.DataModelDocument dataDoc))
				{
					return BuildErrorResponse("Invalid document type - AddRowIdentifier operation requires DataModelDocument");
				}
				// The same field list and types are applied to every named entity in one call,
				// followed by a save with no observer notification.
				dataDoc.AddRowIdentifier(dimensionEntityNames, fieldNamesList, scdFieldTypesList);
				document.Save(document.Name);
				// Zip pairs names with types for the message, giving entries like "name (type)".
				string[] addedFields = fieldNames.Zip(scdFieldTypes, (string name, ScdFieldType type) => $"{name} ({type})").ToArray();
				return BuildSuccessResponse($"Successfully added row identifiers to {dimensionEntityNames.Length} dimension entities. Fields added: {string.Join(", ", addedFields)}");
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		/// <summary>
		/// Follows each entity's first parent relationship up the chain, returning nested nodes
		/// with attribute names; null ends the chain for a missing, non-entity or already visited
		/// action.
		/// </summary>
		private EntityAncestryData BuildEntityAncestryData(Selmerel.Transfer.DataModelDocumentBase document, FlowDocumentItemAction entityAction, HashSet<string> visitedEntities)
		{
			if (entityAction == null || !entityAction.IsEntity || visitedEntities.Contains(entityAction.Name))
			{
				return null;
			}
			// Marking before recursion stops cycles; with A→B→A, B's parent comes back null.
			// Entries are never removed, unlike the flattened walk.
			visitedEntities.Add(entityAction.Name);
			EntityAncestryData entityData = new EntityAncestryData
			{
				EntityName = entityAction.Name,
				Attributes = new List<string>()
			};
			if (entityAction.ItemData is DataModelItemDataEntityTable dataModelItemData)
			{
				// Attribute names come from Layout.Fields; Cast throws if a field is not a
				// DbLayoutField.
				entityData.Attributes = (from f in dataModelItemData.Layout.Fields.Cast<DbLayoutField>()
					select f.Name).ToList();
			}
			// Only the first relationship where this entity is child, ignoring case, is followed;
			// other parents are ignored.
			FlowDocumentItemRelationship parentRelationship = document.Relationships.FirstOrDefault((FlowDocumentItemRelationship r) => string.Equals(r.ChildActionName, entityAction.Name, StringComparison.OrdinalIgnoreCase));
			if (parentRelationship != null)
			{
				FlowDocumentItemAction parentAction = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, parentRelationship.ParentActionName, StringComparison.OrdinalIgnoreCase));
				if (parentAction != null)
				{
					entityData.Parent = BuildEntityAncestryData(document, parentAction, visitedEntities);
					if (entityData.Parent != null)
					{
						// The alias is set on the parent node, taken from the relationship that
						// links the child to it.
						entityData.Parent.ParentAlias = parentRelationship.ParentAlias;
					}
				}
			}
			return entityData;
		}

		/// <summary>
		/// Builds a flattened field list that includes entity columns plus parent fields up to the specified level.
		/// Level 0: Only the entity's own columns
		/// Level 1: Entity columns + direct parent columns
		/// Level 2: Entity columns + direct parent columns + grandparent columns
		/// etc.
		/// </summary>
		private FlattenedEntityAncestryData BuildFlattenedEntityAncestryData(Selmerel.Transfer.DataModelDocumentBase document, FlowDocumentItemAction entityAction, int maxParentLevel)
		{
			// MaxLevel echoes the requested depth, and Fields is filled in place by the recursive
			// walk.
			FlattenedEntityAncestryData result = new FlattenedEntityAncestryData
			{
				RootEntity = entityAction.Name,
				MaxLevel = maxParentLevel,
				Fields = new List<string>()
			};
			HashSet<string> usedFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			// Visited names are compared ignoring case, matching the case-insensitive relationship
			// lookups.
			HashSet<string> visitedEntities = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			// The walk starts at level 0 with an empty path, so the root's fields carry no prefix.
			BuildFlattenedFieldsRecursive(document, entityAction, "", usedFieldNames, result.Fields, 0, maxParentLevel, visitedEntities);
			return result;
		}

		/// <summary>
		/// Depth-first walk that appends the entity's field names with the current alias path, then
		/// recurses into every parent relationship one level deeper.
		/// </summary>
		private void BuildFlattenedFieldsRecursive(Selmerel.Transfer.DataModelDocumentBase document, FlowDocumentItemAction entityAction, string currentPath, HashSet<string> usedFieldNames, List<string> resultFields, int currentLevel, int maxParentLevel, HashSet<string> visitedEntities)
		{
			if (entityAction == null || !entityAction.IsEntity || visitedEntities.Contains(entityAction.Name))
			{
				return;
			}
			// A negative maxParentLevel disables both depth checks; otherwise levels past the
			// maximum add nothing.
			if (maxParentLevel >= 0 && currentLevel > maxParentLevel)
			{
				return;
			}
			// Only the current path is marked, and the mark is removed on the way out, so a parent
			// reached through two relationships is listed under each alias while cycles are cut.
			visitedEntities.Add(entityAction.Name);
			if (entityAction.ItemData is DataModelItemDataEntityTable dataModelItemData)
			{
				foreach (string fieldName in (from f in dataModelItemData.Layout.Fields.Cast<DbLayoutField>()
					select f.Name).ToList())
				{
					// For example root fields Id and CustomerId stay bare, parent alias "Cust"
					// gives "Cust.Id", and its parent with alias "Reg" gives "Cust.Reg.Code".
					string fullPath = (string.IsNullOrEmpty(currentPath) ? fieldName : (currentPath + "." + fieldName));
					resultFields.Add(fullPath);
				}
			}
			// At the maximum level the entity's own fields are kept but its parents are not
			// walked, and the visited mark is cleared before returning.
			if (maxParentLevel >= 0 && currentLevel >= maxParentLevel)
			{
				visitedEntities.Remove(entityAction.Name);
				return;
			}
			// Every parent relationship is followed here, unlike BuildEntityAncestryData, which
			// takes only the first.
			foreach (FlowDocumentItemRelationship parentRelationship in (from r in document.Relationships
				where string.Equals(r.ChildActionName, entityAction.Name, StringComparison.OrdinalIgnoreCase)
				select r).ToList())
			{
				FlowDocumentItemAction parentAction = document.Actions.FirstOrDefault((FlowDocumentItemAction a) => a.IsEntity && string.Equals(a.Name, parentRelationship.ParentActionName, StringComparison.OrdinalIgnoreCase));
				if (parentAction != null)
				{
					// The parent's path adds its relationship alias to the current path with a dot
					// separator.
					string parentPath = (string.IsNullOrEmpty(currentPath) ? parentRelationship.ParentAlias : (currentPath + "." + parentRelationship.ParentAlias));
					BuildFlattenedFieldsRecursive(document, parentAction, parentPath, usedFieldNames, resultFields, currentLevel + 1, maxParentLevel, visitedEntities);
				}
			}
			visitedEntities.Remove(entityAction.Name);
		}

		/// <summary>
		/// One node of the ancestry chain returned by GetEntityAncestryWithAttributes, serialized
		/// with default property names.
		/// </summary>
		internal class EntityAncestryData
		{
			public string EntityName { get; set; }

			/// <summary>
			/// Alias of the relationship linking this node to its child; the root keeps it null.
			/// </summary>
			public string ParentAlias { get; set; }

			public List<string> Attributes { get; set; }

			/// <summary>
			/// Null when the entity has no resolvable parent or the parent was already visited.
			/// </summary>
			public EntityAncestryData Parent { get; set; }
		}

		/// <summary>
		/// Result of GetFlattenedEntityAncestry, listing dotted field paths for the root entity and
		/// its parents.
		/// </summary>
		internal class FlattenedEntityAncestryData
		{
			public string RootEntity { get; set; }

			/// <summary>
			/// Requested depth as passed in, so a negative value means no limit was applied.
			/// </summary>
			public int MaxLevel { get; set; }

			public List<string> Fields { get; set; }
		}
	}
}
