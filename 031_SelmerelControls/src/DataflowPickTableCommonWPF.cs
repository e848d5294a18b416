/*
 * Wraps the base table picker, baseTable, and copies each completed table choice onto
 * CurrentInstance. When the picker reports a change, the chosen TableInfo is stored and a fresh
 * layout is built from it. CurrentInstance must be set before a named table is picked, because the
 * handler uses it without a null check.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
	public partial class DataflowPickTableCommonWPF : BaseDataFlowItemEditorControlWPF
	{
		public DataflowPickTableCommonWPF()
		{
			InitializeComponent();
			// Subscribing here means every change in the picker flows into CurrentInstance through
			// the handler below.
			baseTable.pickTableControl.tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
		}
		public IHasDbLayout CurrentInstance { get; set; }

		public bool CanMoveNext
		{
			get
			{
				// The base check runs first and may already have shown its own message, so a
				// failure there returns at once without a second prompt.
				if (!baseTable.CanMoveNext) return false;

				if (string.IsNullOrEmpty(baseTable.pickTableControl.tableInfoControl.CurrentInstance.DatabaseInfo.TableInfo.Name))
				{
					InfoBoxWPF.Show(Localization.Localizable.Messages.YouMustSelectATable.Text);
					return false;
				}
				return true;
			}
		}
		
		protected override void RefreshView()
		{
			base.RefreshView();
		}
		
		protected void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
		{
			// If the user has not completed choosing a table, then
			// just ignore this event.
			TableInfo ti = baseTable.pickTableControl.tableInfoControl.TableInfo;
			if (String.IsNullOrEmpty(ti.Name))
				return;

			CurrentInstance.TableInfo = ti;
			// BuildTableLayout returns null after showing an error; in that case the previous
			// Layout is kept, while TableInfo has already been replaced.
			DbLayout layout = baseTable.BuildTableLayout(CurrentInstance.DbInfo, CurrentInstance.TableInfo);
			if (layout != null)
			{
				CurrentInstance.Layout = layout;
			}
		}
	}
}
