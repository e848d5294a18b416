/*
 * Shows one row per namespace of a project in a grid and lets the user pick or type a deployment
 * version for each. PopulateNamespaceRow(projectFolderPath) loads the namespaces from
 * DeploymentVersionBuilder into NamespaceVersionDict. Its setter rebuilds the single Namespace
 * table, filling each row with the first known version. Every row's Version cell gets an editable
 * combo box of that namespace's versions. SetNamespaceVersion later writes the chosen versions
 * back through the builder, which also reports namespaces in error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using static Selmerel.Localization.Localizable;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using static Selmerel.Localization.Localizable;
using ThemeManager = QuaneniaSoftware.Windows.Themes.ThemeManager;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Interaction logic for BulkDeploymentVersionListTreeViewControl.xaml
	/// </summary>
	public partial class BulkDeploymentVersionListTreeViewControl
	{
		/// <summary>
		/// Holds one table, "Namespace", with a read-only Namespace column and an editable Version
		/// column.
		/// </summary>
		private readonly DataSet _Dataset;

		private KeyedListDictionary _NamespaceVersionDict;

		private KeyedListDictionary NamespaceVersionDict
		{
			get { return _NamespaceVersionDict; }
			// Assigning refreshes the grid, so every new dictionary replaces the displayed rows.
			set
			{
				_NamespaceVersionDict = value;
				RefreshView();
			}
		}

		private readonly DeploymentVersionBuilder _DeploymentVersionBuilder;

		public BulkDeploymentVersionListTreeViewControl()
		{
			InitializeComponent();

			// In the designer the constructor stops here, leaving the dataset and builder unset.
			if (DesignMode) return;
			
			_Dataset = CreateDataset();

			InitializeEventHandlers();
			_DeploymentVersionBuilder = new DeploymentVersionBuilder();

			ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
			ApplyThemeOnGrid();
		}

		private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
		{
			   ApplyThemeOnGrid();
		}
		private void ApplyThemeOnGrid()
		{
			// Re-applied on each theme change so the grid follows the IDE's dark or light scheme.
			if (IdeForm.VisualColorSchemaType == VisualThemes.DarkMode)
				selmerelDataGridView1.Theme = "RoyalDark";
			else
				selmerelDataGridView1.Theme = "RoyalLight";
		}

		private void InitializeEventHandlers()
		{
			selmerelDataGridView1.InitializeRecord += SelmerelDataGridView1_InitializeRow;
			selmerelDataGridView1.CellUpdated += SelmerelDataGridView1_CellUpdated;
		}

		private void SelmerelDataGridView1_CellUpdated(object sender, CellUpdatedEventArgs e)
		{
			// Clearing a cell skips version handling, so an empty Version can remain until
			// SetNamespaceVersion rejects it.
			if (e.Cell?.Value == null) return;

			HandleVersion(e);
		}

		private void HandleVersion(CellUpdatedEventArgs e)
		{
			var dataRecord = e.Cell.Record;
			var enteredValue = e.Cell.Value;
			var namespaceName = dataRecord.Cells["Namespace"].Value?.ToString();

			var versionValueList = GetVersionValueList(namespaceName);
			var matchValue = ValueExistsInValueList(versionValueList, enteredValue);

			// For example, with known versions 1.0 and 1.1, typing 1.1 matches and the cell keeps
			// the listed string; typing 2.0 finds no match, so 2.0 is appended as the last item
			// and written back to the cell.
			if (matchValue == null) versionValueList.Add(enteredValue.ToString());

			e.Cell.Value = matchValue ?? versionValueList[versionValueList.Count - 1];
		}

		private void SelmerelDataGridView1_InitializeRow(object sender, InitializeRecordEventArgs e)
		{
			var dataRecord = e.Record as DataRecord;
			if (dataRecord == null) return;

			var namespaceName = dataRecord.Cells["Namespace"].Value?.ToString();
			var versionValueList = GetVersionValueList(namespaceName);

			var versionCell = dataRecord.Cells["Version"];
			var editorStyle = new System.Windows.Style(typeof(XamComboEditor));

			editorStyle.Setters.Add(new System.Windows.Setter(
				XamComboEditor.ItemsSourceProperty, versionValueList));

			editorStyle.Setters.Add(new System.Windows.Setter(
				XamComboEditor.IsEditableProperty, true));


			versionCell.SetEditorSettings(typeof(XamComboEditor), editorStyle, typeof(string));
		}

		private string ValueExistsInValueList(List<string> valueList, object value)
		{
			foreach (var item in valueList)
				if (Equals(item, value)) return item;

			return null;
		}

		private List<string> GetVersionValueList(string namespaceName)
		{
			var stringList = new List<string>();

			// Drops duplicates while keeping the builder's order, so the first entry stays the
			// default version.
			foreach (var version in _DeploymentVersionBuilder.GetDeploymentVersions(namespaceName))
				if (ValueExistsInValueList(stringList, version) == null) stringList.Add(version);

			return stringList;
		}

		private void PopulateNamespaceRow(string namespaceName, string version)
		{
			object[] namespaceRowValues = {namespaceName, version};
			_Dataset.Tables["Namespace"].Rows.Add(namespaceRowValues);
		}

		protected override void RefreshView()
		{
			// A null or empty dictionary leaves the existing rows and binding untouched.
			if (NamespaceVersionDict == null || NamespaceVersionDict.Any() == false) return;
			CleanDataset();

			// Rows are cleared, the grid rebound, then rows added, so the grid shows only the
			// current dictionary's namespaces.
			var dataViewManager = new DataViewManager(_Dataset);
			selmerelDataGridView1.DataSource = dataViewManager;
			PopulateRows();
		}

		public void PopulateRows()
		{
			foreach (var namespaceVersionDict in NamespaceVersionDict)
				AddRow(namespaceVersionDict);
		}

		private void CleanDataset()
		{
			foreach (DataTable table in _Dataset.Tables) 
				table.Rows.Clear();
		}

		private void AddRow(KeyValuePair<string, List<string>> namespaceFilesDictionary)
		{
			var versions = _DeploymentVersionBuilder.GetDeploymentVersions(namespaceFilesDictionary.Key);
			// A namespace whose version list is null gets no row; an empty list gives a row with a
			// null Version.
			if (versions == null) return;

			PopulateNamespaceRow(namespaceFilesDictionary.Key, versions.FirstOrDefault());
		}

		private DataSet CreateDataset()
		{
			var curDataset = new DataSet();

			var namespaceTable = new DataTable("Namespace");
			AddNamespaceColumns(namespaceTable);
			curDataset.Tables.Add(namespaceTable);

			return curDataset;
		}

		private void AddNamespaceColumns(DataTable namespaceTable)
		{
			namespaceTable.Columns.Add("Namespace", typeof(string));
			namespaceTable.Columns.Add("Version", typeof(string));

			namespaceTable.Columns["Namespace"].ReadOnly = true;
		}

		public void SetNamespaceVersion()
		{
			foreach (var record in selmerelDataGridView1.Records)
			{
				// Records that are not data records are skipped.
				if (record is not DataRecord dataRecord) continue;

				SetVersionToCatalog(dataRecord);
			}
		}

		private void SetVersionToCatalog(DataRecord dataRecord)
		{
			var namespaceName = dataRecord.Cells["Namespace"].Value?.ToString();
			var version = dataRecord.Cells["Version"].Value?.ToString();

			// Throws on the first row with a blank version; rows before it have already been
			// written to the dictionary.
			if (string.IsNullOrWhiteSpace(version))
			{
				throw new Core.CPException(string.Format(Strings.ApiVersionNotProvided, namespaceName));
			}

			_DeploymentVersionBuilder.AddVersionToNamespace(NamespaceVersionDict, namespaceName, version);
		}

		public List<string> GetNamespacesInError() => _DeploymentVersionBuilder.GetErroneousNamespaces();

		public void PopulateNamespaceRow(string projectFolderPath)
		{
			NamespaceVersionDict = _DeploymentVersionBuilder.GetProjectNamespaces(projectFolderPath);
		}
	}

	public class NamespaceVersionsMap : Dictionary<string, List<string>>
	{

	}
}
