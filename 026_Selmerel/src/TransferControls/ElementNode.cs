/*
 * Tree node for one field of an entity, with an image key chosen from its key flags or data type,
 * and handlers that rename or remove the field.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
	public class ElementNode : BaseNode
	{
		public ElementNode(DataModelDocumentBase document, FlowDocumentItemAction action, IMetaElementWithKey field) : base(field.Name)
		{
			Document = document;
			Action = action;
			Table = action.ItemData as DataflowItemDataWithLayout;
			Field = field;
			Renamable = true;
			AssignImages();
		}

		/// <summary>
		/// Only Field is set here, so the rename and remove handlers need the first constructor.
		/// </summary>
		public ElementNode(IDbDataModel document, IDbMetaObject action, IMetaElementWithKey field) : base(field.Name)
		{
			Field = field;
			Renamable = true;
			AssignImages();
		}

		public DataModelDocumentBase Document { get; set; }
		public FlowDocumentItemAction Action { get; set; }
		public DataflowItemDataWithLayout Table { get; set; }
		public IMetaElementWithKey Field { get; set; }

		/// <summary>
		/// Checks run in priority order: primary plus foreign key on a layout field, then primary
		/// key, then foreign key, then string, and finally the data type's name.
		/// </summary>
		public override void AssignImages()
		{
			if (Field is DbLayoutField field && field.IsPrimaryKey && field.IsForeignKey)
			{
				ImageKey = SelectedImageKey = "PrimaryAndForeignKey";
				return;
			}

			if (Field.IsPrimaryKey)
			{
				ImageKey = SelectedImageKey = "PrimaryKey";
				return;
			}

			if (Field is DbLayoutField dbLayoutField && dbLayoutField.IsForeignKey)
			{
				ImageKey = SelectedImageKey = "ForeignKey";
				return;
			}

			if (Field.DataType == DataType.String)
			{
				ImageKey = SelectedImageKey = "String";
				return;
			}

			ImageKey = SelectedImageKey = Field.DataType.ToString();
		}

		public override void HandleAfterEdit(NodeLabelEditEventArgs e)
		{
			if (e.CancelEdit || e.Label == null)
			{
				Text = Name;
				return;
			}

			// The finally block always cancels the edit, so the tree never applies the label
			// itself. Text still holds the old name for RenameElement, and only Name takes the new
			// one. Renaming a key field also redraws the diagram.
			try
			{
				Document.RenameElement(Action.Name, e.Label, Text);
				
				if (e.Node.ImageKey == "PrimaryKey" || e.Node.ImageKey == "PrimaryAndForeignKey")
				{
					var document = IdeManager.Instance.SelectedDocument;
					if (document is DocumentWindowDataModelGeneral dm)
					{
						dm.DiagramDocument.RefreshDiagram();
					}
				}

				Name = e.Label;
			}
			catch (Exception i)
			{
				InfoBox.ShowError(i);
			}
			finally
			{
				e.CancelEdit = true;
			}
		}

		public void HandleRemove()
		{
			try
			{
				 // The path joins action and field names, so Customer and Id give "Customer.Id".
				 Document.RemoveElement(Action.Name + "." + Text);
			}
			catch (TransferException e)
			{
				InfoBox.ShowError(e);
			}
		}
	}
}
