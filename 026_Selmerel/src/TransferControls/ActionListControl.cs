/*
 * Shows a data model document's actions in a sortable, filterable grid with a check box on each
 * row, so the user can pick actions for a view. Setting Document rebuilds the grid. AddColumns
 * creates the three grid columns and a new table in the DataSet. PopulateEntities then picks the
 * actions of the view named by CurrentViewName, and BindEntities adds one row per action, checked
 * when its name is in ActionViewInfoList. SelectedActions reads the checked rows back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public partial class ActionListControl : BaseUserControl
	{
		private DataTable dt;
		private DataModelDocumentBase _Document;

		/// <summary>
		/// Setting this rebuilds the grid at once, so CurrentViewName and ActionViewInfoList must
		/// be set first; BindEntities calls Any on the list, which throws when the list is null.
		/// </summary>
		public DataModelDocumentBase Document
		{
			get => _Document;
			set
			{
				_Document = value;
				RefreshControl();
			}
		}
		
		public string CurrentViewName { get; set; }

		public List<string> SelectedActions =>  GetCheckedNodes();

		private ActionViewInfoList _actionViewInfoList;

		public ActionViewInfoList ActionViewInfoList
		{
			get => _actionViewInfoList;
			set => _actionViewInfoList = value;
		}

		Dictionary<int, string> filters = new Dictionary<int, string>();
		private Dictionary<int, string> sort = new Dictionary<int, string>();

		public ActionListControl()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Returns the third cell of each row whose first cell converts to true, and a null cell
		/// counts as false. For rows (true, Fact, Sales) and (false, Dimension, Date) the result is
		/// [Sales].
		/// </summary>
		private List<string> GetCheckedNodes()
		{
			return adgvEntities.Rows.Cast<DataGridViewRow>()
				.Where(r => Convert.ToBoolean(r.Cells[0].Value))
				.Select(r => r.Cells[2].Value.ToString())
				.ToList();

		}


		private void RefreshControl()
		{
			PopulateEntities();
		}

		private void PopulateEntities()
		{

			AddColumns();
			// "Default" binds every action. Any other name binds the actions of each view with
			// exactly that name, so two views with the same name add their rows twice.
			if (CurrentViewName == "Default")
			{
				BindEntities(null);
				return;
			}
			foreach (DataModelFlowDiagramInfo view in _Document.Views)
			{
				if (view.Name == CurrentViewName)
				{
					BindEntities(view);
				}
			}
		}

		private void BindEntities(DataModelFlowDiagramInfo view)
		{
			// Virtual documents keep every action and resolve its entity type, while other
			// documents keep only entity-table actions. Both sort by name.
			if (_Document is DataModelDocumentVirtual)
			{
				foreach (var act in _Document.Actions
					.Where(s => view == null || view.Actions.Contains(s.Name))
					.OrderBy(o => o.Name)
				) 
				{
					if (act != null)
					{
						bool isChecked = _actionViewInfoList.Any(o =>
							string.Equals(o.Name, act.Name, JaldaLinContext.CaseInsensitiveStringComparison));

						if (act.ItemData is DataModelItemDataEntityTable dataModelItemDataEntityTable)
						{

							dt.Rows.Add(isChecked, dataModelItemDataEntityTable.EntityType, act.Name);
						}
						else
						{
							dt.Rows.Add(isChecked, DataModelVirtualEntityTypeResolver.GetEntityType(act.ItemData), act.Name);
						}
					}
				}
			}
			else
			{
				var actions = (_Document.Actions
					.Where(s => view == null || view.Actions.Contains(s.Name))
					.OrderBy(o => o.Name))

					.Select(action => action.ItemData as DataModelItemDataEntityTable);

				foreach (DataModelItemDataEntityTable action in actions)
				{
					
					// Item data that is not an entity table becomes null in the Select above and
					// is skipped here.
					if (action != null)
					{
						bool isChecked = _actionViewInfoList.Any(o =>
							string.Equals(o.Name, action.Name, JaldaLinContext.CaseInsensitiveStringComparison));

						dt.Rows.Add(isChecked, action.EntityType, action.Name);
					}
				}
			}

			bindingSource.DataMember = dt.TableName;
		}

		private void AddColumns()
		{
			adgvEntities.AutoGenerateColumns = false;
			var checkBoxColumn = new DataGridViewCheckBoxColumn();
			var col2 = new DataGridViewTextBoxColumn();
			var col3 = new DataGridViewTextBoxColumn();

			
			checkBoxColumn.HeaderText = "";
			checkBoxColumn.Name = "SelectAll";
			checkBoxColumn.DataPropertyName = checkBoxColumn.Name;
			checkBoxColumn.Width = 40;
			
			col2.HeaderText = Strings.EntityType;
			col2.Name = "EntityType";
			col2.DataPropertyName = col2.Name;
			col2.Width = 100;
			col2.ReadOnly = true;
			
			col3.HeaderText = Strings.EntityName;
			col3.Name = "EntityName";
			col3.DataPropertyName = col3.Name;
			col3.Width = 320;
			col3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			col3.ReadOnly = true;
			
			// The columns go in the order check box, type, name, and GetCheckedNodes reads cells 0
			// and 2 by that order.
			adgvEntities.Columns.AddRange(checkBoxColumn, col2, col3);

			dt = dataSet.Tables.Add(Strings.Table11);
			
			dt.Columns.Add(Strings.SelectAll, typeof(bool));
			dt.Columns.Add(Strings.EntityType1, typeof(string));
			dt.Columns.Add(Strings.EntityName1, typeof(string));
		}

		private void adgvEntities_Paint(object sender, PaintEventArgs e)
		{
		}

		private void adgvEntities_SortStringChanged(object sender, EventArgs e)
		{
			bindingSource.Sort = adgvEntities.SortString;
		}

		private void adgvEntities_FilterStringChanged(object sender, EventArgs e)
		{
			bindingSource.Filter = adgvEntities.FilterString;
		}

		private void adgvEntities_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Ending the edit on a check-box click commits the value at once, so SelectedActions
			// sees it; row index -1 is the header.
			if (e.ColumnIndex == 0 && e.RowIndex != -1)
			{
				adgvEntities.EndEdit();
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			groupBoxActionList.Text = Strings.SelectedEntities;
		}
	}
}
