/*
 * Serves as the base class for toolbar commands that insert an ATL command into the selected
 * dataprep script. Subclasses supply Command, and Perform or TriggerPerform hands it to the
 * document's decorator, which deposits it into the script. Column arguments come from the selected
 * result-grid cells, each name taken once, and are padded with placeholder names when a subclass
 * turns on default columns. The command is enabled only for documents in the project whose script
 * already has a read command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.QueryEditor;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
	public abstract class AtlCommandControlBase : AtlToolbarCommandBase
	{
		private DocumentWindowDataprepWPF DocumentWindowDataprepWPF =>
			IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

		private AtlCommandControlBaseDecorator ControlBaseDecorator =>
			DocumentWindowDataprepWPF?.ControlBaseDecorator;

		protected abstract AtlCommand Command { get; }
		protected AtlResultsControlWPF ResultsControl => DocumentWindowDataprepWPF?.AtlResult;
		private AtlDataGridWPF Grid => CurrentDocumentWindow?.AtlResult?.Grid;
		protected static AtlColumn DefaultColumnName => new(Localizable.Strings.ColumnName);

		/// <summary>
		/// Lazy iterator that yields each header name once, in the order the selected cells are
		/// visited, and yields nothing when there is no grid. Each enumeration re-reads the
		/// selection, and the cast throws if a header is not a GridUICreationFilter.
		/// </summary>
		private IEnumerable<string> SelectedGridColumns
		{
			get
			{
				List<string> uniqueColumns = [];

				if (Grid is null)
				{
					yield break;
				}

				foreach (var selectedCell in Grid.SelectedCells)
				{
					string columnName = ((GridUICreationFilter)selectedCell.Column.Header).NamesAndDataType.Name;

					if (uniqueColumns.Contains(columnName))
					{
						continue;
					}

					uniqueColumns.Add(columnName);
					yield return columnName;
				}
			}
		}

		protected virtual bool SupportsPreview => false;

		public override bool Enabled
		{
			get
			{
				// Documents outside the project, or with no script, are always disabled.
				if (CurrentDocumentWindow is {IsDocumentPartOfProject: true })
				{
					return DocumentWindowDataprepWPF?.AtlEditorManager.Script?.HasAnyReadCommand() ?? false;
				}

				return false;
			}
		}

		private int SelectedColumnsCount => SelectedGridColumns.Count();
		protected AtlSelectedColumns AtlSelectedColumns
		{
			get
			{
				AtlSelectedColumns selectedColumns = new();

				SelectedGridColumns.ForEach(columnName => selectedColumns.Nodes.Add(new AtlColumn(columnName)));

				AddDefaultColumnsIfRequired(selectedColumns);

				return selectedColumns;
			}
		}

		/// <summary>
		/// Pads the list up to DefaultColumnCount. For example, DefaultColumnCount 2 with no cells
		/// selected adds placeholders for index 0 and 1; with two or more columns selected, nothing
		/// is added.
		/// </summary>
		private void AddDefaultColumnsIfRequired(AtlSelectedColumns selectedColumns)
		{
			if (!SupportsDefaultColumn)
			{
				return;
			}

			var defaultColumnCountRequired = DefaultColumnCount - SelectedColumnsCount;

			if (defaultColumnCountRequired <= 0)
			{
				return;
			}

			for (int i = 0; i < defaultColumnCountRequired; i++)
			{
				selectedColumns.Nodes.Add(new AtlColumn(GetUniqueDefaultColumnName(i)));
			}
		}

		protected bool IsAnyGridColumnSelected => SelectedColumnsCount > 0;
		protected IEnumerable<AtlColumn> Nodes => AtlSelectedColumns.Nodes;
		protected virtual bool SupportsDefaultColumn => false;
		protected virtual int DefaultColumnCount => 1;

		protected override void Perform()
		{
			DepositTransaction();
		}

		private void DepositTransaction()
		{
			// With no selected dataprep document the decorator is null and nothing is deposited;
			// TriggerPerform takes the same path.
			ControlBaseDecorator
				?.SetCommand(Command)
				.DepositTransaction();
		}

		/// <summary>
		/// Index 0 gives "&lt;" + ColumnName + "&gt;", and index 1 puts "1" before the "&gt;", so
		/// placeholder names stay distinct.
		/// </summary>
		private string GetUniqueDefaultColumnName(int index)
		{
			var defaultNamePrefix = $"<{Localizable.Strings.ColumnName}";

			if (index > 0)
			{
				defaultNamePrefix += index;
			}

			var defaultNameSuffix = ">";
			return defaultNamePrefix + defaultNameSuffix;
		}

		protected static AeConstant GetDefaultFilePathConstant()
		{
			// Cloud deployments get an empty constant. Otherwise the Documents folder path is
			// written in the form @"path", and removeQuotes: false keeps the quotes.
			if (JaldaLinContext.IsCloudDeployment)
			{
				return new(string.Empty, string.Empty, removeQuotes: false);
			}
			var myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

			var pathString = $"@\"{myDocumentsPath}\"";
			return new(pathString, pathString, removeQuotes: false);
		}

		public void TriggerPerform()
		{
			DepositTransaction();
		}
	}
}
