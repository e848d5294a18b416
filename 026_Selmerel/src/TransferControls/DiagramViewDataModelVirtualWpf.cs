/*
 * Hosts the WPF diagram for a virtual data model, where entities come from dropped files, tables,
 * subflows and API artifacts. After each such drop, or when an entity's cached layout has no
 * fields, it asks the flow document to build the entity's virtual layout. Relationships drawn or
 * opened in the diagram go through a modal field editor. Accepted ones are added to the document
 * and announced to observers as a transaction. Cache editing temporarily swaps the edited action's
 * template name for "VmdlEntityCache" and puts the saved name back afterwards. Most public members
 * forward straight to the document, looking entities up by name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
	/// Data Model View Diagram Wpf control
	/// </summary>
    public class DiagramViewDataModelVirtualWpf : DiagramViewDataModelBaseWpf
    {
        /// <summary>
        /// Template name saved while the edited action carries the cache template; it stays empty
        /// until the first cache edit. RevertTemplateForCurrentlyEditingObject and
        /// CleanUpEditorHeldObjects restore from it.
        /// </summary>
        private string _currentlyEditingTemplateName = string.Empty;
        
        public DiagramViewDataModelVirtualWpf()
		{ 
			CustomInitialization();
		}

		private void CustomInitialization()
        {
        }
		public override void ShowEditorWPF(FlowDocumentItemAction flowDocumentItem, bool useFixedTemplate = false)
		{
			// Virtual data mode is set on the template before either editor opens, so shared and
			// regular editors both see it.
			flowDocumentItem.ActionTemplate.VirtualDataMode = true;
			var isSharedItem = flowDocumentItem.IsSharedItem;
            // Checks the template of _CurrentlyEditingObject, not of the argument. During
            // ShowCacheEditor that template is "VmdlEntityCache", so shared items get the regular
            // editor. With no object in edit, the comparison is true and shared items get the
            // shared editor.
            var isNotCacheEntity = _CurrentlyEditingObject?.ActionTemplateName != "VmdlEntityCache";
            if (isSharedItem && isNotCacheEntity)
            {
                base.ShowSharedEditor(flowDocumentItem);
                return;
            }

            base.ShowEditorWPF(flowDocumentItem, useFixedTemplate);
        }

		protected override void AssignDocument()
        {
            // The entity kinds assigned after the document decide which items this diagram
            // accepts.
            DiagramDocument = new DiagramDocumentDataModelVirtual(DiagramViewComponent);
            EntityTypesAllowed = new[]
            {
                DataModelEntityType.Entity, DataModelEntityType.Aggregate, DataModelEntityType.View,DataModelEntityType.Emdl
            };
        }

		/// <summary>
		/// The `as` cast yields null if DiagramDocument is some other type; every member that uses
		/// DataModel relies on AssignDocument having created the virtual document.
		/// </summary>
		internal DiagramDocumentDataModelVirtual DataModel => DiagramDocument as DiagramDocumentDataModelVirtual;

		public override void ReplaceItem(FlowDocumentItemAction action)
        {
            DiagramDocument.RaiseActionChanged(action);

			// A null result here means the action has no cache info.
			var admLayout = DataModel.FlowDocument.GetCacheInfo(action.Name)?.VirtualModelLayout;
                
			// The layout is rebuilt only when it exists with zero fields. A null layout makes the
			// left side null, which is not 0, so the method returns; a layout with 5 fields also
			// returns.
			if (admLayout?.Fields.Count != 0) return;
            BuildAdmLayout(action);
			RefreshDiagram();
        }

		protected override void OnRelationshipLinkCreated(IDiagramLink goLink)
        {
            // Link creation is ignored while the view is suspended, for example during
            // programmatic diagram changes.
            if (_Suspend) return;

			var fromNode = (IFlowNode)goLink.FromNode.TopLevelObject;
			var toNode = (IFlowNode)goLink.ToNode.TopLevelObject;

			// Only the link mode sets the relationship type; cardinality is fixed at OneToOne for
			// both modes.
			var relationshipType = LinkModeDefault == LinkMode.Containment
				? RelationshipType.OneToMany : RelationshipType.OneToOne;

            var relationship = new FlowDocumentItemRelationship
            {
				ParentActionName = fromNode.Item.Name,
				ParentAlias = fromNode.Item.Name,
				ChildActionName = toNode.Item.Name,
				ChildAlias = DataModelHelper.GetChildAlias(fromNode.Item.Name, toNode.Item.Name),
				RelationshipType = relationshipType,
                Cardinality = RelationshipCardinality.OneToOne
            };

            var childAdmLayout = DataModel.FlowDocument.GetCacheInfo(toNode.Item.Name)?.VirtualModelLayout;
            var parentAdmLayout = DataModel.FlowDocument.GetCacheInfo(fromNode.Item.Name)?.VirtualModelLayout;

            if (parentAdmLayout != null && childAdmLayout != null)
            {
                // OrderByDescending on a bool puts primary-key fields first, so keys are tried
                // before other fields.
                var primaryKeys = parentAdmLayout.Fields.ToArray().ToList().OrderByDescending(o => o.IsPrimaryKey);

                // Prefills at most one element: the first parent field, keys first, whose name
                // also exists in the child. Example: parent fields Id (key) and Name, child fields
                // Id and Name gives the single pair Id→Id. If the child lacks Id, it gives
                // Name→Name. If either layout is missing, no element is prefilled.
                foreach (var childField in primaryKeys)
                {
                    if (childAdmLayout.Fields.Contains(childField.Name))
                    {
                        var fieldName = childField.Name;
                        var childFieldName = childAdmLayout.Fields[fieldName, false]?.Name;

                        relationship.Elements.Add(new FlowDocumentRelationshipElement
                        {
                            ChildElement = childFieldName, ParentElement = fieldName
                        });
                        break;
			}
                }
            }

            var formWithRelations = new FormRelationshipFieldEditorVirtualWPF(DataModel.FlowDocument, relationship)
            {
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
            var result =  formWithRelations.ShowDialog();

			// A cancelled or closed dialog adds nothing, but the diagram is still refreshed from
			// the document.
			if (result != true)
            {
                DiagramDocument.RefreshDiagram(false);
				return;
            }

            // The document gets the relationship returned by the form, which may differ from the
            // one passed in.
            var newRelationship = formWithRelations.Relationship;
            DataModel.FlowDocument.Relationships.Add(newRelationship);

            var transaction = new FlowDocumentTransaction
            {
                Description = $"Created {relationship.ParentAlias}",
            };

            transaction.Items.Add(relationship, TransactionActionType.Add);
            FlowDocument.NotifyObservers(transaction);

            DiagramDocument.RefreshDiagram(false);
        }

        protected override void ProcessTableInfoDragDrop(DragEventArgs dragEventArgs)
        {
            var data = dragEventArgs.Data;

            if (data == null) return;

            try
            {
                // Only drags carrying the table-info list format are handled; other data formats
                // leave the method at once.
                if (!data.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false)) return;

                var infoList = (DatabaseTableInfoList)data.GetData("Selmerel.Core.DatabaseTableInfoList");
                var database = infoList.DbInfo;

                if (database == null) return;
                // Tables from a MinimumDataModel database cannot go into a virtual model, so the
                // drop is refused with a message.
                if (database.DataProvider == DataProviderType.MinimumDataModel)
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.CannotAddAVirtualDatabaseTableToAVirtualModel.Text);
                    return;
                }

                ProcessTableInfoDragDropBase(dragEventArgs); 

                // After the base drop, each table is also placed in the view named after this
                // control, at the drop position.
                foreach (TableInfo table in infoList)
				{
                    var views = DataModel.FlowDocument.Views;

                    if (views != null)
                    {
						var exists = views[this.Name].Contains(table.Name);

						// The non-short-circuit `|` evaluates both tests. Either a missing view or
						// a table already in it returns from the whole method, so later tables in
						// the list are not placed.
						if (!views.Contains(Name) | exists) return;

						var pt = dragEventArgs.GetPosition(this);

						var viewInfo = new ActionViewInfo
						{
							Name = table.Name,
							BoundsInfo = new NodeBoundsInfo
							{
								NormalBounds = new NodeBounds
								{
									X = (float) pt.X,
									Y = (float) pt.Y
								}
							},
							IsVisible = true
						};

						DataModel.FlowDocument.AddToView(viewInfo, Name);
					}
				}
            }

            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }

		/// <summary>
		/// We do not need to validate this for Flow Document / Virtual Data Model
		/// </summary>
		/// <param name="pt"></param>
		/// <param name="tableList"></param>
		protected override void DropSource(Point pt, DatabaseTableInfoList tableList)
		{
			return;
		}

		protected override FlowDocumentItemAction DropCsv(Point pt, string file, ActionType fileDropType)
		{
			var action = base.DropCsv(pt, file, fileDropType);

			// Each drop override lets the base create the action and then builds its virtual
			// layout, so a new entity has fields to show.
			BuildAdmLayout(action);

			return action;
		}

        protected override FlowDocumentItemAction DropExcel(Point pt, string file, IFlowContext context, ActionType fileDropType)
		{
			// The base receives null rather than the context argument.
			var action = base.DropExcel(pt, file, null, fileDropType);

			BuildAdmLayout(action);

			return action;
		}

        protected override FlowDocumentItemAction DropReportModel(Point pt, string path)
		{
			var action = base.DropReportModel(pt, path);

			BuildAdmLayout(action);

			return action;
		}

        protected override FlowDocumentItemAction DropSubflow(Point pt, string path)
		{
			var action = base.DropSubflow(pt, path);

			BuildAdmLayout(action);

			return action;
		}

        protected override FlowDocumentItemAction DropApiClient(Point pt, ResourceCatalogArtifact artifact)
		{
			var action = base.DropApiClient(pt, artifact);

			BuildAdmLayout(action);

			return action;
		}

        private void BuildAdmLayout(FlowDocumentItemAction action)
		{
			// The layout is built from the document's own cache info for the named action.
			DataModel.FlowDocument.BuildADMLayout(DataModel.FlowDocument.CacheInfo,
				action.Name);
		}

		protected override FlowDocumentItemAction DropFileSharedAction(Point pt, string path)
		{
			var action = base.DropFileSharedAction(pt, path);

			BuildAdmLayout(action);

			return action;
		}

		protected override bool ItemDataValid(IFlowItemData itemData)
		{
			// Null item data and every template type other than VirtualModel are rejected.
			return itemData != null && itemData.TemplateType == FlowActionTemplateType.VirtualModel;
		}

		protected override void EditRelationship(FlowDocumentItemRelationship relationship)
		{
			var frm = new FormRelationshipFieldEditorVirtualWPF(DataModel.FlowDocument, relationship)
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			var result = frm.ShowDialog();

			// On cancel nothing is notified or refreshed.
			if (result != true) return;

			var transaction = new FlowDocumentTransaction {Description = $"Edited {relationship.ParentAlias}"};
			transaction.Items.Add(relationship, TransactionActionType.Update);
			FlowDocument.NotifyObservers(transaction);

			// The edited relationship is located by alias. When none matches, index is -1 and the
			// list is left as is, although observers were already notified of the update.
			var index = DataModel.FlowDocument.Relationships.IndexByAlias(relationship);

			if (index >= 0)
			{
				DataModel.FlowDocument.Relationships.RemoveAt(index);
				// Remove-then-insert at the same index keeps the relationship's position in the
				// list.
				DataModel.FlowDocument.Relationships.Insert(index, frm.Relationship);
			}
			DiagramDocument.RefreshDiagram(false);
        }

        protected override void OpenRelationshipEditor(FlowDocumentItemRelationship relationship)
        {
            // Follows the same accept and cancel path as a newly drawn link, but without
            // prefilling a key pair.
            var frm = new FormRelationshipFieldEditorVirtualWPF(DataModel.FlowDocument, relationship);

            frm.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var result = frm.ShowDialog();

            if (result != true)
            {
                DiagramDocument.RefreshDiagram(false);
                return;
            }

            var newRelationship = frm.Relationship;
            DataModel.FlowDocument.Relationships.Add(newRelationship);

            var transaction = new FlowDocumentTransaction();
            transaction.Description = $"Created {relationship.ParentAlias}";

            transaction.Items.Add(relationship, TransactionActionType.Add);
            FlowDocument.NotifyObservers(transaction);

            DiagramDocument.RefreshDiagram(false);
        }

		protected override void OnDrop(DragEventArgs dragEventArgs)
        {
            base.OnDrop(dragEventArgs);
            // Refreshes after every drop so nodes added by the base appear in the diagram.
            DiagramDocument.RefreshDiagram(false);
        }

        public void ShowCacheEditor(FlowDocumentItemAction flowDocumentItemAction)
        {
            try
            {
                // Order matters: the object must be set before its template is swapped, and
                // ShowEditorWPF then reads the swapped name. The revert runs only if the editor
                // returns without throwing. CleanUpEditorHeldObjects restores the same saved name
                // when the object still carries the cache template.
                SetCurrentlyEditingObject(flowDocumentItemAction);
                StoreOriginalTemplateNameAndAssignForCacheEditing();

				ShowEditorWPF(_CurrentlyEditingObject, true);

                RevertTemplateForCurrentlyEditingObject();
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            catch (DbProviderException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

		internal void StoreOriginalTemplateNameAndAssignForCacheEditing()
        {
            // Requires a current object, since it is dereferenced. Calling this twice without a
            // revert would save "VmdlEntityCache" itself as the original name.
            _currentlyEditingTemplateName = _CurrentlyEditingObject.ActionTemplateName;
			_CurrentlyEditingObject.ActionTemplateName = "VmdlEntityCache";
        }

		internal void SetCurrentlyEditingObject(FlowDocumentItemAction flowDocumentItemAction)
		{
			_CurrentlyEditingObject = flowDocumentItemAction;
		}

		internal void RevertTemplateForCurrentlyEditingObject()
		{
			// With no object in edit, nothing is restored and the saved name is kept.
			if (_CurrentlyEditingObject != null)
			{
				_CurrentlyEditingObject.ActionTemplateName = _currentlyEditingTemplateName;
			}
		}

		public bool IsCacheEnabled(FlowDocumentItemAction flowDocumentItem)
		{
			return DataModel.FlowDocument.IsCacheEnabled(flowDocumentItem);
		}

		public bool IsUsingSchedule(FlowDocumentItemAction flowDocumentItem, string schedule)
		{
			return DataModel.FlowDocument.IsUsingSchedule(flowDocumentItem, schedule);
		}

		public bool IsUsingCdc(FlowDocumentItemAction flowDocumentItem)
		{
			return DataModel.FlowDocument.IsUsingCDC(flowDocumentItem);
		}

		public bool IsCdcEligible(FlowDocumentItemAction flowDocumentItem)
		{
			// CDC eligibility depends only on the item data implementing IHasDbLayout, not on any
			// cache state.
			return flowDocumentItem.ItemData is IHasDbLayout;
		}

		public bool IsCacheEnabledForAny()
		{
			// Both this and IsCacheDisabledForAny are true for a mix of states, and both are false
			// when the document has no actions.
			return DataModel.FlowDocument.Actions.Any(action => DataModel.FlowDocument.IsCacheEnabled(action));
		}

		public bool IsCacheDisabledForAny()
		{
			return DataModel.FlowDocument.Actions.Any(action => !DataModel.FlowDocument.IsCacheEnabled(action));
		}

		public void SetCacheStatus(FlowDocumentItemAction flowDocumentItem, bool status,
			FlowDocumentTransaction transaction, bool preventRefresh = false)
		{
			// These wrappers pass only the item's Name, so the document resolves the entity by
			// name.
			DataModel.FlowDocument.SetCacheStatus(flowDocumentItem.Name, status, transaction, preventRefresh);
		}

		public void AddTransaction(FlowDocumentTransaction transaction)
		{
			DataModel.FlowDocument.AddTransaction(transaction);
		}

		public void EnableCacheWithDefaultValues(FlowDocumentItemAction flowDocumentItem, FlowDocumentTransaction transaction, bool preventRefresh = false)
		{
			DataModel.FlowDocument.EnableCacheWithDefaultValues(flowDocumentItem.Name, transaction, preventRefresh);
        }

        public void EnableCdcWithDefaultValues(FlowDocumentItemAction flowDocumentItem, FlowDocumentTransaction transaction, bool preventRefresh = false)
        {
            DataModel.FlowDocument.EnableCDCWithDefaultValues(flowDocumentItem.Name, transaction, preventRefresh);
        }

		public void RefreshAdmAndCacheLayouts(FlowDocumentItemAction flowDocumentItem, FlowDocumentTransaction transaction, bool preventRefresh = false)
		{
			DataModel.FlowDocument.RefreshADMAndCacheLayouts(flowDocumentItem.Name, transaction, preventRefresh);
        }

		public void SetCacheSchedule(FlowDocumentItemAction flowDocumentItem, string scheduleName, FlowDocumentTransaction transaction)
		{
			DataModel.FlowDocument.SetCacheSchedule(flowDocumentItem.Name, scheduleName, transaction);
        }

		public void NotifyObservers(FlowDocumentTransaction transaction)
        {
            DataModel.FlowDocument.NotifyObservers(transaction);
        }

		public override void RefreshDiagram(bool needsLayoutRefresh = false)
		{
            // The needsLayoutRefresh argument is ignored; the diagram is always refreshed with
            // false.
            DiagramDocument.RefreshDiagram(false);
        }

		public void EnableCacheForAllEntities()
		{
			// Changes the cache for every entity in one call without a transaction argument, then
			// redraws.
			DataModel.FlowDocument.EnableCacheForAllEntities();

			RefreshDiagram();
		}

		public void DisableCacheForAllEntities()
		{
			DataModel.FlowDocument.DisableCacheForAllEntities();
			RefreshDiagram();
		}

		protected override void CloseEditor()
		{
			// Cleanup runs before the base closes the editor, while the edited object is still
			// held.
			CleanUpEditorHeldObjects();
			base.CloseEditor();
		}

        protected override void CleanUpEditorHeldObjects()
        {
            // The cache info being edited is cleared on every close. The template name is restored
            // only if it is still the cache one, so ordinary edits keep their template.
            DataModel.FlowDocument.CurrentlyEditingCacheInfo = null;

			if (_CurrentlyEditingObject?.ActionTemplateName == "VmdlEntityCache")
            {
				_CurrentlyEditingObject.ActionTemplateName = _currentlyEditingTemplateName;
            }
        }

		protected override void FlowDiagramViewBase_SelectionDeleting(object sender, EventArgs evt)
		{
			// The cast throws InvalidCastException if the event is raised with arguments that are
			// not CancelEventArgs.
			var ce = (CancelEventArgs)evt;

            // Selected items are collected as removals into one transaction described by the
            // DeleteWithCache text. ProcessDelete receives the cancel arguments with them.
            var transaction = GetSelectedItems(TransactionActionType.Remove,
                Localizable.Strings.DeleteWithCache);

            ProcessDelete(ce, transaction);
        }
    }
}
