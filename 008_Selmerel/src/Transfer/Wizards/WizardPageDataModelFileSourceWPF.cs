/*
 * Wizard page that edits the table layout of a data model entity built from a file source. On
 * action change, item data that has a layout gets an entity created from the source layout and
 * database info if it has none; the editor then receives the action and the current data model
 * document. Moving forward only needs the editor's OkToProceed to finish without throwing. Errors
 * from either step are shown in an error box, except in safe mode, where they are dropped without
 * a message.
 */
using System;
using System.IO;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModelPage", Title = "Table Layout Properties",
		Tooltip = "")]
	public class WizardPageDataModelFileSourceWPF : WizardPageFlowBaseWPF
	{
		private const string _FILESOURCELAYOUTGRIDMENU = "FileSourceLayoutGridMenu";
		protected override Type EditorControlType => typeof(LayoutEditorImportSourceWPF);
		/// <summary>
		/// Reads and writes the entity stored on the item data; the cast throws if the item data
		/// does not implement IContainsDataModelItemData.
		/// </summary>
		private DataModelItemDataEntityTable _DataModelItemData
		{
			get => ((IContainsDataModelItemData)ItemData).DataModelItemData;
			set => ((IContainsDataModelItemData)ItemData).DataModelItemData = value;
		}
		private string _FilePath => Path.GetFileNameWithoutExtension(((DataflowItemDataSourceFileBase)ItemData).FilePath) ?? string.Empty;
		private DatabaseInfo _DbInfo => ((IContainsDataModelItemData)ItemData).DbInfo;

		public override bool CanMoveNext
		{
			get
			{
				// A null editor skips the check, and the move is allowed.
				try
				{
					((LayoutEditorImportSourceWPF)editorControl)?.OkToProceed();
				}
				catch (Exception ex)
				{
					// In safe mode a failed check blocks the move without showing any message.
					if (DesignerContext is { IsSafeMode: true })
					{
						return false;
					}

					InfoBoxWPF.ShowError(ex.Message);

					return false;
				}

				return true;
			}
		}

		protected override void OnActionChanged()
		{
			try
			{
				if (ItemData is not IHasLayout)
				{
					return;
				}

				// An entity that already exists is kept, so edits survive revisiting the page.
				if (_DataModelItemData == null)
				{
					_DataModelItemData ??= CreateItemDataWithLayout();
				}

				((LayoutEditorImportSourceWPF)editorControl).Action = ItemData;
				((LayoutEditorImportSourceWPF)editorControl).Document = (DataModelDocument)DesignerContext.Document;
			}
			catch (Exception ex)
			{
				if (DesignerContext is { IsSafeMode: true })
				{
					return;
				}

				InfoBoxWPF.ShowError(ex);
			}
		}

		private DataModelItemDataEntityTable CreateItemDataWithLayout()
		{
			var itemData = new DataModelItemDataEntityTable { DbInfo = _DbInfo };
			var layoutConverter = new LayoutConverter();
			// The source layout is converted to a database layout for the same database info that
			// the new entity uses.
			itemData.Layout = layoutConverter
				.CreateDbLayout(((DataflowItemDataSource)ItemData).Layout, _DbInfo);
			return itemData;
		}
	}
}
