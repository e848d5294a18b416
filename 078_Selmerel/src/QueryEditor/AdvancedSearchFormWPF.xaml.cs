/*
 * Runs a full-text search over the open project and shows the hits in a grid, narrowed by one of
 * four tabs. The tab buttons and the window's Loaded handler record the chosen tab in _selectedTab
 * and call RefreshView, which maps the tab to a type filter string and calls FillResultsGrid.
 * Typing in the search box does the same mapping directly. FillResultsGrid queries the search
 * component, turns each hit into a SearchItem through BuildRow and refills the bound SearchItems
 * collection. Double-clicking a result cell opens that item's file through the project controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.Common;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;

namespace Selmerel.QueryEditor
{
	public partial class AdvancedSearchFormWPF : BaseWindowWpf
	{
		/// <summary>
		/// Tabs that narrow the search by result type; FocusOnTab and searchTextBox1_TextChanged
		/// turn each one into the type filter string passed to the search.
		/// </summary>
		public enum SelectedTab
		{
			AllTab,
			FlowsTab,
			ActionsTab,
			FieldsTab
		}

		/// <summary>
		/// Current tab, set by the four tab button handlers and by the Loaded handler, which always
		/// starts at AllTab.
		/// </summary>
		private SelectedTab _selectedTab;

		private ProjectController Controller => (ProjectController)JaldaLinContext.ProjectController;

		public Brush BackgroundColorBrush { get; } = Brushes.White;

		public Brush HoverColorBrush { get; } =
			new SolidColorBrush(Color.FromArgb(255, 229, 243, 255));

		public readonly Brush _accentColorBrush =
			new SolidColorBrush(Color.FromArgb(255, 244, 247, 249));

		public ObservableCollection<SearchItem> SearchItems { get; } =
			new ObservableCollection<SearchItem>();

		public AdvancedSearchFormWPF()
		{
			InitializeComponent();
			this.Loaded += AdvancedSearchForm_Load;
			this.Deactivated += AdvancedSearchForm_Deactivate;

			// Setting the window as its own DataContext lets the XAML bindings resolve against its
			// properties, such as SearchItems and the brushes.
			DataContext = this;
		}

		public string SearchText { 
			get { return searchTextBox1.Text; }
			set { searchTextBox1.Text = value; }
		}

		/// <summary>
		/// Factory method to get the form for showing to the user.
		/// </summary>
		/// <returns></returns>
		public static AdvancedSearchFormWPF GetNewForm()
		{
			// The form opens centred on its owner and stays above other windows; it is returned
			// unshown, so the caller decides how to show it.
			AdvancedSearchFormWPF form = new AdvancedSearchFormWPF
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Topmost = true
			};
			return form;
		}

		private void allTabButton_Click(object sender, EventArgs e)
		{
			this._selectedTab = SelectedTab.AllTab;

			RefreshView();
		}

		private void flowsTabButton_Click(object sender, EventArgs e)
		{
			this._selectedTab = SelectedTab.FlowsTab;

			RefreshView();
		}

		private void actionTabButton_Click(object sender, EventArgs e)
		{
			this._selectedTab = SelectedTab.ActionsTab;

			RefreshView();
		}

		private void fieldsTabButton_Click(object sender, EventArgs e)
		{
			this._selectedTab = SelectedTab.FieldsTab;

			RefreshView();
		}

		/// <summary>
		/// Refreshes the view.
		/// </summary>
		private void RefreshView()
		{
			// Reruns the search for the current tab, then puts the cursor back in the search box
			// so typing can go on after a tab button was clicked.
			FocusOnTab(_selectedTab);
			searchTextBox1.Focus();
		}

		private void FocusOnTab(SelectedTab tab)
		{
			// AllTab maps to the literal "None"; a value outside the enum throws rather than
			// searching with some default filter.
			string typeFilter = tab switch
			{
				SelectedTab.AllTab => "None",
				SelectedTab.FlowsTab => "FlowDocument",
				SelectedTab.ActionsTab => "Action",
				SelectedTab.FieldsTab => "Field",
				_ => throw new ArgumentOutOfRangeException(nameof(tab))
			};

			FillResultsGrid(typeFilter);
		}

		private void searchTextBox1_TextChanged(object sender, EventArgs e)
		{
			// Same tab-to-filter mapping as FocusOnTab, but AllTab and any unlisted value fall
			// back to "None" instead of throwing.
			string typeFilter = "None";
			switch (_selectedTab)
			{
				case SelectedTab.FlowsTab:
					typeFilter = "FlowDocument";
					break;
				case SelectedTab.ActionsTab:
					typeFilter = "Action";
					break;
				case SelectedTab.FieldsTab:
					typeFilter = "Field";
					break;
			}
			FillResultsGrid(typeFilter);
		}

		/// <summary>
		/// Runs when the search reports that its database file was deleted: if a project is loaded,
		/// the advanced search setup is rerun for the project file, and the grid stays empty until
		/// the next search.
		/// </summary>
		private void HandleDatabaseFileDeleted()
		{
			if (Controller.Project != null)
			{
				Controller.AdvancedSearchSetup(Controller.ProjectFilePath);
			}
		}

		/// <summary>
		/// Fills the results data grid with results from the search
		/// </summary>
		/// <param name="typeFilter"></param>
		private void FillResultsGrid(string typeFilter)
		{
			// Clearing first means every outcome below, including a deleted database or no hits,
			// leaves no rows from the previous search.
			SearchItems.Clear();

			searchResultsGrid.AutoGenerateColumns = false;
			searchResultsGrid.CanUserAddRows = false;
			searchResultsGrid.CanUserDeleteRows = false;

			Dictionary<int, List<string>> results = new Dictionary<int, List<string>>();

			try
			{
				// Both calls pass 10 and the type filter; only the last argument differs, 6 when
				// the box is null or empty and -1 otherwise.
				if (string.IsNullOrEmpty(searchTextBox1.Text))
				{
					results = JaldaLinContext.FullTextSearchComponent.PhraseSearch(searchTextBox1.Text, 10, typeFilter, 6);
				}
				else
				{
					results = JaldaLinContext.FullTextSearchComponent.PhraseSearch(searchTextBox1.Text, 10, typeFilter, -1);
				}
			}
			catch (AdvancedSearchDatabaseDeletedException)
			{
				HandleDatabaseFileDeleted();
				return;
			}

			// With no hits the grid stays empty and the localized no-results message is written to
			// EmptyTextBlock.
			if (results.Count == 0)
			{
				EmptyTextBlock.Text = Localizable.Messages.AdvancedSearchNoResultsFound.Text;
				return;
			}

			// Each dictionary value is one hit's string list in the order BuildRow expects; the
			// integer keys are not used.
			foreach (var item in results)
			{
				SearchItems.Add(BuildRow(item.Value));
			}
			searchResultsGrid.ItemsSource = SearchItems;
		}

		/// <summary>
		/// Trims a string to a maximum length to fit within a specified number of characters.
		/// </summary>
		/// <param name="value">The string value to be trimmed.</param>
		/// <param name="maxLength">The maximum length of the string.</param>
		/// <param name="truncationSuffix">Optional suffix to indicate truncation.</param>
		/// <returns>The trimmed string value.</returns>
		public static string TrimStringToFitCell(string value, int maxLength, string truncationSuffix = "...")
		{
			// Worked example: a 90-character value with maxLength 83 returns its first 83
			// characters plus "...", 86 characters in all, while a value of 83 characters or fewer
			// comes back unchanged.
			if (value.Length <= maxLength)
			{
				return value;
			}

			return string.Concat(value.AsSpan(0, maxLength), truncationSuffix.AsSpan());
		}

		private static ImageSource GetFileIcon(string filePath)
		{
			try
			{
				// Any exception while resolving the file type or its image falls back to the
				// unknown-file-type icon; the image map is looked up by the lower-cased file type
				// name.
				var fileType = FilePath.GetFileType(filePath);
				return FileTypeImageMap.GetImage(fileType.ToString().ToLower());
			}
			catch
			{
				return IconManager.GetImage(Localizable.Images.UnknownFileType16);
			}
		}

		private static string GetRelativePath(string filePath)
		{
			return JaldaLinContext.ProjectController.GetRelativePath(filePath);
		}

		private static ImageSource GetActionIcon(string actionTemplateName)
		{
			// Template names the loader does not know get the missing icon without calling Get; a
			// TransferException from Get gets the same icon, and an image that is not an
			// ImageSource yields null.
			if (!FlowTemplateLoader.Instance.Contains(actionTemplateName))
			{
				return IconManager.MissingIconImage;
			}

			try
			{
				return FlowTemplateLoader.Instance.Get(actionTemplateName).Image as ImageSource;
			}
			catch (TransferException)
			{
				return IconManager.MissingIconImage;
			}
		}

		/// <summary>
		/// Builds a row based on a list of strings
		/// The list holds the result at the first place, followed by the type, the field type and then the filepath
		/// </summary>
		/// <param name="rowData"></param>
		/// <returns></returns>
		private SearchItem BuildRow(List<string> rowData)
		{
			// rowData needs at least four entries: [0] the matched text, [1] the result type or an
			// action template name, [2] the field type, [3] the file path; a shorter list throws
			// ArgumentOutOfRangeException. The shown text is the match trimmed to 83 characters
			// plus a second line naming where it was found.
			SearchItem result = new SearchItem();

			string resultItem = rowData[0];

			// proper cell width calculation
			resultItem = TrimStringToFitCell(resultItem, 83);

			var relativeFilePath = GetRelativePath(rowData[3]);
			var filename = FilePath.GetFileName(rowData[3]);

			// Flow documents show a file-type icon and their project-relative path. Fields append
			// the field type in parentheses and show only the file name. Any other type string is
			// used as an action template name to find the icon. Each location is trimmed to 80
			// characters.
			switch (rowData[1])
			{
				case "FlowDocument":
					result.Icon = GetFileIcon(rowData[3]);
					resultItem += $"\nin {TrimStringToFitCell(relativeFilePath, 80)}";
					break;
				case "Field":
					result.Icon = IconManager.GetImage(Localizable.Images.RuleElement16);
					resultItem += $" ({rowData[2]})";
					resultItem += $"\nin {TrimStringToFitCell(filename, 80)}";
					break;
				default:
					result.Icon = GetActionIcon(rowData[1]);
					resultItem += $"\nin {TrimStringToFitCell(filename, 80)}";
					break;
			}

			result.Result = resultItem;
			result.Type = rowData[0];
			result.FilePath = rowData[3];

			return result;
		}

		public class SearchItem
		{
			public ImageSource Icon { get; set; }
			public string Result { get; set; }
			public string Type { get; set; }
			public string FilePath { get; set; }
		}

		private void searchResultsGrid_CellDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Ignores double-clicks that do not come from a cell bound to a SearchItem.
			if (sender is not DataGridCell cell)
			{
				return;
			}

			if (cell.DataContext is not SearchItem searchItem)
			{
				return;
			}

			OpenFileFromGrid(searchItem);
		}

		private void OpenFileFromGrid(SearchItem searchItem)
		{
			if (searchItem == null)
			{
				return;
			}

			JaldaLinContext.ProjectController.OpenFile(searchItem.FilePath);
		}

		private void searchResultsGrid_SelectionChanged(object sender, EventArgs e)
		{
			// Any selection is removed as soon as it is made, so rows never stay highlighted and
			// double-clicking is the only way to act on a result.
			searchResultsGrid.UnselectAll();
		}
		
		private void AdvancedSearchForm_Load(object sender, EventArgs e)
		{
			// Every load starts on the All tab, so the first search runs with the "None" filter
			// and whatever text the box already holds.
			this._selectedTab = SelectedTab.AllTab;

			searchTextBox1.Focus();

			RefreshView();
		}

		private void AdvancedSearchForm_Deactivate(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Closes the window when the escape key is pressed.
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected void ProcessDialogKey(Key keyData)
		{
			// Only Escape closes the window; any other key leaves it open.
			if (keyData == Key.Escape)
			{
				this.Close();
				return;
			}
		}
	}
}
