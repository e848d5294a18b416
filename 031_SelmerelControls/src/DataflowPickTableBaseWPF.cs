/*
 * Lets a data-flow editor pick a database table. The constructor sets the embedded picker to list
 * tables of all object types. CanMoveNext checks that a table name is chosen. The two helpers
 * build a DbLayout for a table and turn a layout into a list of field names, which callers feed
 * into later steps.
 */
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using DbLayoutBuilder = Selmerel.Transfer.UiSupport.DbLayoutBuilder;
using TableControlUsage = Selmerel.UserInterface.TableControlUsage;

namespace Selmerel.Controls
{
	public partial class DataflowPickTableBaseWPF : BaseDataFlowItemEditorControlWPF
	{
		public DataflowPickTableBaseWPF()
		{
			InitializeComponent();
			pickTableControl.tableInfoControl.TableControlUsage = TableControlUsage.ListTables;
			pickTableControl.tableInfoControl.TableObjectTypes = Selmerel.Core.TableObjectTypes.All;
		}
		
		public bool CanMoveNext
		{
			get
			{
				// For a table that is still to be created, the name is finalized before the check
				// below, so reading CanMoveNext has side effects and may also show a message box.
				if (pickTableControl.tableInfoControl.CurrentInstance.DatabaseInfo.CreateNewTable)
				{
					pickTableControl.tableInfoControl.FinalizeTableName();
				}
				if (string.IsNullOrEmpty(pickTableControl.tableInfoControl.CurrentInstance.DatabaseInfo.TableInfo.Name))
				{
					InfoBoxWPF.Show(Localization.Localizable.Messages.YouMustSelectATable.Text);
					return false;
				}
				return true;
			}
		}

		public DbLayout BuildTableLayout(Core.DatabaseInfo dbInfo, Core.TableInfo tableInfo)
		{
			try
			{
				return (DbLayout)new DbLayoutBuilder(dbInfo, tableInfo).BuildRecordLayout();
			}
			catch (Core.CPException e)
			{
				InfoBoxWPF.ShowError(e);
				return null;
			}
		}

		public List<string> MakeSettingFieldCollection(ILayout layout)
		{
			// A null layout gives null rather than an empty list; a layout with no fields gives an
			// empty list.
			if (layout != null)
			{
				List<string> items = new List<string>();
				foreach (DbLayoutField field in layout.Fields)
				{
					items.Add(field.Name);
				}
				return items;
			}
			return null;
		}		
	}
}
