/*
 * Tree node for one entity, built either from a document action, which can be renamed, or from a
 * database meta object, which cannot.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
	public class EntityNode : BaseNode
	{
		public EntityNode(DataModelDocumentBase document, FlowDocumentItemAction action) : base(FilePath.GetFileName(action.ItemData.DisplayName))
		{
			Document = document;
			Action = action;
			Renamable = true;
			AssignImages();
		}

		public EntityNode(IDbDataModel document, IDbMetaObject metaObject) : base(FilePath.GetFileName(metaObject.Name))
		{
			Table = metaObject;
			Renamable = false;
			AssignImages();
		}

		public override int GetHashCode()
		{
			// Hashes by the action's item data when an action is set, otherwise by the meta
			// object.
			return Action == null ? Table.GetHashCode() : Action.ItemData.GetHashCode(); 
		}

		public DataModelDocumentBase Document { get; set; }
		public FlowDocumentItemAction Action { get; set; }
		public IDbMetaObject Table { get; set; }

		/// <summary>
		/// Entity tables get a key from their entity and dimension types. Integration tasks and
		/// transformation workflows use the template name, and other actions keep their current
		/// key.
		/// </summary>
		public override void AssignImages()
		{
			if (Action != null)
			{
				if (Action.ItemData is DataModelItemDataEntityTable action)
				{
					ImageKey = SelectedImageKey = GetImageKeyFromEntityType(action.EntityType, action.DimensionType);
					return;
				}

				if (Action.ItemData.TemplateType == FlowActionTemplateType.IntegrationTask || Action.ItemData.TemplateType == FlowActionTemplateType.TransformationWorkflow)
				{
					ImageKey = SelectedImageKey = Action.ActionTemplate.Name;
					return;
				}
			}
			else
			{
				ImageKey = SelectedImageKey = GetImageKeyFromEntityType(Table.EntityType);
			}
			


		}

		public override void HandleAfterEdit(NodeLabelEditEventArgs e)
		{
			if (e.CancelEdit || e.Label == null)
			{
				Text = Name;
				return;
			}

			// On success the edit stays uncancelled, so the tree applies the label and Name is set
			// to match. The view name is null when the selected document is not a data model
			// window. On failure the edit is cancelled.
			try
			{
				Document.ObjectRenamed(e.Label, Text, (IdeManager.Instance.SelectedDocument as DocumentWindowDataModelBase)?.DiagramView.Name);
				Name = e.Label;
			}
			catch (Exception i)
			{
				e.CancelEdit = true;
				InfoBox.ShowError(i);
			}
		}

		public void HandleRemove()
		{
			try
			{
				Document.RemoveEntityNode(Text);
			}
			catch (TransferException e)
			{
				InfoBox.ShowError(e);
			}
		}

		/// <summary>
		/// Removes several entities by action name in one call, and like the single form it catches
		/// only TransferException.
		/// </summary>
		public void HandleRemove(System.Collections.Generic.List<string> actionNames)
		{
			try
			{
				Document.RemoveEntityNode(actionNames.ToArray());
			}
			catch (TransferException e)
			{
				InfoBox.ShowError(e);
			}
		}
	}
}
