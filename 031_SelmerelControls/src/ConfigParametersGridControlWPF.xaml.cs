/*
 * Shows an item's input parameters as a two-column grid of names and editable expressions, and
 * writes every committed edit back to the item as XML. SetItemData stores the item and context,
 * then RefreshView builds the parameter object and interpreters, rebuilds the columns and fills
 * the grid by walking the parameter metadata and its referenced objects. A cell edit is committed
 * once for the whole row; the commit stores the expression in the parameter object and in
 * ParametersDict, then asks the item to save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
	public partial class ConfigParametersGridControlWPF : BaseDataFlowItemEditorControlWPF
	{
		private NetInterpreter _InterpreterObjects;
		private NetInterpreter _InterpreterParam;
		/// <summary>
		/// Parameter object built by RefreshView; row edits are written into it and it is what
		/// SaveParameterValuesToXml receives.
		/// </summary>
		private CDataObject _Parameters;
		private bool _Refresh;
		/// <summary>
		/// Set only while the row commit started by CellEditEnding runs, so the re-raised event
		/// saves instead of committing again.
		/// </summary>
		private bool isManualEditCommit;
		private ISupportsParameters2 itemData;

		public ConfigParametersGridControlWPF()
		{
			InitializeComponent();

			dataGridView.CellEditEnding += SelmerelDataGridWpf_CellEditEnding;
			dataGridView.CurrentCellChanged += DataGridView_CurrentCellChanged;
			dataGridView.ColumnSizingType = ColumnInitialSizing.LastColumnFill;

			labelNoParameters.Content = Localizable.Controls.NoConfigParametersareavailableforthisaction;
			labelNoParameters.Visibility = Visibility.Collapsed;

			AddHandler(RequestBringIntoViewEvent, new RequestBringIntoViewEventHandler(GridView_OnRequestBringIntoView));
		}

		private void DataGridView_CurrentCellChanged(object sender, EventArgs e)
		{
			// Starts editing as soon as an expression cell becomes current, so one click opens the
			// expression editor.
			if (dataGridView?.CurrentCell is not null && IsExpressionBox())
			{
				dataGridView.BeginEdit();
			}
		}

		private bool IsExpressionBox()
		{
			if (dataGridView.CurrentCell.Column is not DataGridTemplateColumn) return false;

			// A cell counts as an expression box only when its column header is titled Value1 and
			// its editing template builds an ExpressionBoxEditingControlWPF.
			if (dataGridView.CurrentCell.Column is DataGridTemplateColumn { Header: ColumnHeaderWithTag columnHeader } dataGridTemplateColumn
				&& columnHeader.Title == Localizable.Strings.Value1)
			{
				var template = dataGridTemplateColumn.CellEditingTemplate;

				return template?.VisualTree?.Type == typeof(ExpressionBoxEditingControlWPF);
			}

			return false;
		}

		private void GridView_OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			// Requests with a zero-width target are left alone; for the rest the automatic scroll
			// is cancelled and the viewer keeps its current horizontal offset.
			if (e.TargetRect.Width > 0)
			{
				e.Handled = true;

				// don't bring combobox into view because it makes combo box too wide
				if (e.OriginalSource is ScrollViewer viewer)
				{
					viewer.ScrollToHorizontalOffset(viewer.HorizontalOffset);
				}
			}
		}


		private void SelmerelDataGridWpf_CellEditEnding(object sender,
			DataGridCellEditEndingEventArgs e)
		{
			// The first pass commits the whole row and returns; that commit raises this event
			// again with the flag set, and that nested pass does the save.
			if (!isManualEditCommit)
			{
				isManualEditCommit = true;
				((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);
				isManualEditCommit = false;
				return;
			}

			var setting = e.Row.Item as BaseField;
			// Blank or whitespace expressions are stored as null in the parameter object, while
			// ParametersDict keeps the text as typed.
			_Parameters.SetValue(setting.objectPath,
				string.IsNullOrWhiteSpace(setting.Expression) ? null : setting.Expression);
			ParametersDict[setting.objectPath] = setting.Expression;
			itemData.SaveParameterValuesToXml(_Parameters);
		}

		public ObservableCollection<BaseField> ConfigParameters { get; set; }
		public Dictionary<ObjectPath, string> ParametersDict = new Dictionary<ObjectPath, string>();

		public void SetItemData(ISupportsParameters2 item, DesignerContext context)
		{
			itemData = item;
			DesignerContext = context;
			RefreshView();
		}

		private void BuildGrid()
		{
			dataGridView.AutoGenerateColumns = false;
			dataGridView.Columns.Clear();
			dataGridView.AddTextColumn(Localizable.Strings.Name1, "Name", isReadOnly: true);
			// _InterpreterParam must already be created, which is why RefreshView builds it before
			// calling BuildGrid.
			var valueCol = dataGridView.AddExpressionColumn(Localizable.Strings.Value1, "Expression", _InterpreterParam);
			valueCol.Width = 560;
		}

		public void ShowNoParameters()
		{
			labelNoParameters.Visibility = Visibility.Visible;
			dataGridView.Visibility = Visibility.Collapsed;
		}

		public void ShowParametersNotAvailableInSharedConnection()
		{
			labelNoParameters.Content = Localizable.Messages.ConfigParametersNotAvailableWhenUSingSharedConnection.Text;
			// Only the label text and visibility change here; the grid's visibility is left as it
			// was.
			labelNoParameters.Visibility = Visibility.Visible;
		}

		private void RefreshView()
		{
			_Refresh = true;
			_Parameters = itemData.BuildParameterObject();
			_InterpreterParam = itemData.CreateParameterInterpreter(DesignerContext.DocumentContext);
			_InterpreterObjects = itemData.CreateTreeInterpreter();
			ConfigParameters = new ObservableCollection<BaseField>();
			BuildGrid();
			// The collection is bound before PopulateGrid adds rows, so Items.Count is already up
			// to date when the empty-grid check runs.
			dataGridView.ItemsSource = ConfigParameters;
			PopulateGrid();
			_Refresh = false;
		}

		private void PopulateGrid()
		{
			if (_Parameters?.Meta != null)
			{
				// Paths start with the top metadata name, for example "Params." and, one reference
				// down, "Params.Conn.".
				PopulateElements(_Parameters.Meta, _Parameters.Meta.Name + ".");
			}

			if (dataGridView.Items == null || dataGridView.Items.Count == 0)
			{
				dataGridView.Visibility = Visibility.Collapsed;
				labelNoParameters.Visibility = Visibility.Visible;
			}
			else
			{
				dataGridView.Visibility = Visibility.Visible;
				labelNoParameters.Visibility = Visibility.Collapsed;
			}
		}

		private void PopulateElements(IMetaObject obj, string path)
		{
			try
			{
				// A CPException shows an error and skips the rest of this object and its
				// references, but parent calls carry on with their own remaining elements.
				var parameterLocalElements = obj.Elements.Cast<MetaElement>().Where(IsParameterAllowedInGrid);
				foreach (var element in parameterLocalElements)
				{
					var param = new ObjectPath(path + element.Name);
					param.Validate(itemData.ParameterMeta);
					BaseField setting = new BaseField();

					// The top metadata prefix is removed for display, so if TopMetaName is Params,
					// "Params.Conn.Host" appears as "Conn.Host".
					setting.Name = param.ToString().Replace(param.TopMetaName + ".", "");
					setting.Expression = _Parameters.GetValue(param)?.ToString();
					setting.objectPath = param;
					ConfigParameters.Add(setting);
					// TryAdd keeps the first value for a path, and the dictionary is not cleared
					// on refresh, so existing entries are not overwritten by reloads.
					ParametersDict.TryAdd(param, _Parameters.GetValue(param)?.ToString());
				}

				foreach (MetaObject reference in obj.Referenced)
				{
					PopulateElements(reference, path + reference.Name + ".");
				}
			}
			catch (CPException ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		private static bool IsParameterAllowedInGrid(MetaElement element)
		{
			// Non-parameter elements always pass; parameter elements pass only with Input
			// direction.
			return !(element is ParameterMetaElement parameter) || 
			       parameter.Direction == ParameterDirection.Input;
		}

		private void PopulateReferenced(IMetaElementList list, IMetaObject obj)
		{
			foreach (MetaElement element in list)
			{
				dataGridView.Items.Add(obj.Name + "." + element.Name);
			}
		}
	}
}
