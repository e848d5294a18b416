/*
 * Shows a document's actions in a grid with a checkbox, entity type and name column, and reports
 * the names of checked rows. Assigning Document triggers population: columns and a backing
 * DataTable are built, then rows are added for every action when the view is "Main", or only for
 * the named view's actions otherwise. CurrentViewName and ActionViewInfoList are read during
 * population, so they must be set before Document. A row starts checked when its name appears in
 * ActionViewInfoList, compared case-insensitively. The grid's sort and filter strings are applied
 * to a DataView over the table.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public partial class ActionListControlWPF: BaseUserControlWPF
	{
		#region Global Vars
		private DataModelDocumentBase _Document;

		Dictionary<int, string> filters = new Dictionary<int, string>();
		Dictionary<int, string> sort = new Dictionary<int, string>();
		DataSet dataSet = new DataSet();
		private DataTable dt;
		private DataView bindingSource = new DataView();

		#endregion

		#region Constructor
		public ActionListControlWPF()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Each assignment repopulates the grid immediately.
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

		/// <summary>
		/// Recomputed from the grid rows on every read.
		/// </summary>
		public List<string> SelectedActions { get => GetCheckedNodes(); }


		public ActionViewInfoList ActionViewInfoList { get; set; }
		#endregion

		#region Methods
		/// <summary>
		/// Index 0 is the checkbox and index 2 the name, matching the column order built in
		/// AddColumns; rows removed by the DataView filter are not in Items and are not returned.
		/// </summary>
		private List<string> GetCheckedNodes()
		{
			return adgvEntities.Items.Cast<DataRowView>().Where(r => Convert.ToBoolean(r[0])).Select(r => r[2].ToString()).ToList();
		}


		private void RefreshControl()
		{
			PopulateEntities();
		}

		private void PopulateEntities()
		{
			AddColumns();
			// A null view makes the action filter in BindEntities accept every action.
			if (CurrentViewName == "Main")
			{
				BindEntities(null);
				return;
			}
			// If no view has this name, no rows are added.
			foreach (FlowDiagramView item in Document.Views)
			{
				if (item.Name == CurrentViewName)
				{
					BindEntities(item);
				}
			}
		}

		private void BindEntities(FlowDiagramView view)
		{
			// Virtual documents list every action, resolving a type for non-table data; other
			// documents skip actions whose data is not an entity table.
			if (Document is DataModelDocumentVirtual)
			{
				foreach (var act in Document.Actions.Where(s => (view == null || view.Contains(s.Name))).OrderBy(o => o.Name))
				{
					bool flag = ActionViewInfoList.Any(o => string.Equals(o.Name, act.Name, JaldaLinContext.Comparers.CaseInsensitiveStringComparison));
					if (act.ItemData is DataModelItemDataEntityTable entity)
						dt.Rows.Add(flag, entity.EntityType, act.Name);
					else
						dt.Rows.Add(flag, DataModelVirtualEntityTypeResolver
							.GetEntityType(act.ItemData), act.Name);
				}
				
			}
			else
			{
				// The as-cast yields null for other item data, which the next check drops.
				foreach (var action in Document.Actions.Where(s => (view == null || view.Contains(s.Name))).OrderBy(o => o.Name).Select(action => action.ItemData as Transfer.DataModelItemDataEntityTable))
				{
					if (action != null)
					{
						bool flag = ActionViewInfoList.Any(o => string.Equals(o.Name, action.Name, JaldaLinContext.Comparers.CaseInsensitiveStringComparison));
						dt.Rows.Add(flag, action.EntityType, action.Name);
					}
				}
			}
			// Binding through the DataView lets the sort and filter handlers below act on the
			// displayed rows.
			bindingSource.Table = dt;
			adgvEntities.ItemsSource = bindingSource;
		}

		private void AddColumns()
		{
			adgvEntities.AutoGenerateColumns = false;

			var act_CheckBox = new System.Windows.Controls.DataGridCheckBoxColumn();
			var act_Type = new System.Windows.Controls.DataGridTextColumn();
			var act_Name = new System.Windows.Controls.DataGridTextColumn();

			act_CheckBox.Header = "";
			act_CheckBox.Binding = new System.Windows.Data.Binding("SelectAll");
			act_CheckBox.Width = 40;

			act_Type.Header = Strings.EntityType;
			act_Type.Binding = new System.Windows.Data.Binding("EntityType");
			act_Type.Width = 100;
			act_Type.IsReadOnly = true;

			act_Name.Header = Strings.EntityName;
			act_Name.Binding = new System.Windows.Data.Binding("EntityName");
			act_Name.Width = 320;
			act_Name.IsReadOnly = true;

			adgvEntities.Columns.Add(act_CheckBox);
			adgvEntities.Columns.Add(act_Type);
			adgvEntities.Columns.Add(act_Name);

			// Columns are added in checkbox, type, name order, the order GetCheckedNodes relies
			// on.
			dt = dataSet.Tables.Add(Strings.Table11);
			dt.Columns.Add(Strings.SelectAll, typeof(bool));
			dt.Columns.Add(Strings.EntityType1, typeof(string));
			dt.Columns.Add(Strings.EntityName1, typeof(string));
		}

		private void adgvEntities_SortStringChanged(object sender, System.EventArgs e)
		{
			// The grid's sort string is passed unchanged to DataView.Sort, as the filter string is
			// to RowFilter below.
			bindingSource.Sort = adgvEntities.SortString;
		}

		private void adgvEntities_FilterStringChanged(object sender, System.EventArgs e)
		{
			bindingSource.RowFilter = adgvEntities.FilterString;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			groupBoxActionList.Header = Strings.SelectedEntities;
		}
		#endregion
	}
}
