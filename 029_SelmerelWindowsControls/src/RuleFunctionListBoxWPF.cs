/*
 * A user control that lists interpreter functions and shows the name, description and help link of
 * the one selected. The list is narrowed by a category combo box, a delayed search box, and flags
 * for aggregates, scalar-only functions and variable-length arguments. Assigning Interpreter fills
 * the categories and restores the last category saved in the user context. Changing the category
 * saves it and rebuilds the list. The "recent" category draws on MRU entries recorded under MruTag
 * whenever a function is double-clicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.Design;
using System.Data;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.BaseControls;
using System.Windows.Controls;
using System.Diagnostics;
using System.Runtime.InteropServices;
using sysWin = System.Windows;
using sis = System.Windows.Input;
using varWin = System.Windows.Controls;

namespace Selmerel.WindowsControls  
{
	public partial class RuleFunctionListBoxWPF : BaseUserControlWPF
	{
		public event EventHandler<EventArgs> ListBoxDoubleClicked;

		public event EventHandler<EventArgs> ListBoxSelectedIndexChanged;

		[DllImport("user32.dll")]
		public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

		public struct POINT
		{
			public int X;
			public int Y;
		}

		private const int LB_ITEMFROMPOINT = 425;

		/// <summary>
		/// This is the user-context key under which the chosen category is saved on every change
		/// and read back when the categories are filled.
		/// </summary>
		private const string _CurrentCategoryTag = "_CurrentFunctionCategory";

		private readonly varWin.ToolTip toolTip;

		public RuleFunctionListBoxWPF() : base()
		{
            InitializeComponent();
			
			// In design mode the constructor stops here, before the tooltip is created and any
			// handler is wired.
			if (DesignMode)
			{
				return;
			}

			toolTip = new varWin.ToolTip();

            listBoxFunctions.MouseDoubleClick += listBoxFunctions_DoubleClick;
            listBoxFunctions.SelectionChanged += listBoxFunctions_SelectedIndexChanged;
            comboBoxCategory.SelectionChanged += comboBoxCategory_SelectedIndexChanged;
            
            // The search box rebuilds the list only through DelayedTextChanged, after this wait
            // since the last keystroke, not on every key.
            searchTextBox1.MinimumWaitAfterLastKeystroke = 1000;
            searchTextBox1.DelayedTextChanged           += searchTextBox_DelayedTextChanged;

            // Interpreter is still null at this point, so this returns at once; the categories are
            // filled when Interpreter is assigned.
            PopulateCategories();

            ToggleProviderPanel();
		}

		/// <summary>
		/// Holds the names of recently used functions, refilled by RefreshRecentList; MeetsCategory
		/// only tests whether a name is a key.
		/// </summary>
		private readonly Dictionary<string,string> _RecentFunctions = new Dictionary<string,string>();


		private bool _showDetails;
		public bool ShowDetails
		{
			get { return _showDetails; }
			set
			{
				_showDetails = value;
				ToggleProviderPanel();
			}
		}


        private NetInterpreter _Interpreter;
        [Browsable(false)]
        public NetInterpreter Interpreter
        {
            get
            {
                return _Interpreter;
            }

            set
            {
                _Interpreter = value;
                PopulateCategories();
            }
        }

		private List<DataProviderType> DataProviderTypes;


		public IMetaFunction SelectedFunction
		{
			get
			{
                return (IMetaFunction)listBoxFunctions.SelectedItem;
			}
 
		}
		public bool ShowAggregateFunctions { get; set; }
		public bool ScalarFunctionsOnly { get; set; }

		private void ToggleProviderPanel()
		{
			panelSearch.Visibility = _showDetails ? sysWin.Visibility.Visible : sysWin.Visibility.Collapsed;
			panelBottom.Visibility = _showDetails ? sysWin.Visibility.Visible : sysWin.Visibility.Collapsed;
		}

		private void listBoxFunctions_DoubleClick(object sender, EventArgs e)
		{
			UpdateMruList();

            ListBoxDoubleClicked?.Invoke(this, e);
		}

		/// <summary>
		/// A null or empty tag turns off both recording MRU entries and reading the recent list.
		/// </summary>
		public string MruTag { get; set; } = Strings.RecentFunctions;

		private void UpdateMruList()
		{
            if (listBoxFunctions.SelectedItem != null && !string.IsNullOrEmpty(this.MruTag))
            {
                var function = (IMetaFunction)listBoxFunctions.SelectedItem;

                JaldaLinContext.Client.UserContext.AddMruInstance(this.MruTag, function.Name, function.Name, null, null);
            }
		}

		public void SetSelectedFunction(string functionDisplay)
		{
			var function = Interpreter.Functions.GetFunctionByDisplay(functionDisplay);
			if (function == null)
			{
				return;
			}

			// The category is set first, so its change handler rebuilds the list for that category
			// before the function is selected in it. An unknown display text leaves everything
			// unchanged.
			comboBoxCategory.SelectedItem = function.Category;

			listBoxFunctions.SelectedItem = function;
		}

        public bool IncludeVariableLengthArgs = true;

		private void GetProviders()
		{
			if (Interpreter == null)
			{
				return;
			}

			IDbProviderManager dbProviders = JaldaLinContext.Client.DbProviders;

			// Replaces the initial provider filter on every call. Only providers that are licensed
			// and have PushdownInfo go into DataProviderTypes, which the search uses.
			this._DataProviderTypeFilter = dbProviders.GetProviders(true).ToList();

			var liDataProviderTypes = new List<DataProviderType>();
			foreach (DataProviderType dataProviderType in _DataProviderTypeFilter)
			{
				bool bIsProviderLicensed = dbProviders.IsProviderLicensed(dataProviderType.ToString());
				bool hasPushdownSome = (dbProviders.GetDbProvider(dataProviderType).PushdownInfo != null);
				if (bIsProviderLicensed && hasPushdownSome)
				{
					liDataProviderTypes.Add(dataProviderType);
				}
			}

			DataProviderTypes = liDataProviderTypes;
		}


        public string _ALL = Strings.AllWithLtGt;
		private List<DataProviderType>	_DataProviderTypeFilter = Selmerel.Core.Common.GetFilterForSupportedProviders();
		public	string					_ProviderNone = Strings.ShowAll;
		public  string					_Recent = Strings.Recent;

		private void PopulateCategories()
		{
			if (Interpreter == null)
			{
				return;
			}

            // The combo box is filled in this order: Recent, All, then every non-empty category
            // from the interpreter.
            comboBoxCategory.Items.Clear();

			comboBoxCategory.Items.Add(_Recent);

            comboBoxCategory.Items.Add(_ALL);
            
            foreach (string cat in Interpreter.Functions.GetCategoryList())
            {
                if (!string.IsNullOrEmpty(cat))
				{
					comboBoxCategory.Items.Add(cat);
				}
			}

            if (!string.IsNullOrEmpty(_CurrentCategoryTag))
            {
                string categoryString = JaldaLinContext.Client.UserContext.Retrieve(_CurrentCategoryTag);

                // The saved category is restored only if it still exists; otherwise All is chosen.
                // Setting SelectedItem fires the change handler, which fills the list.
                if (!string.IsNullOrEmpty(categoryString) && comboBoxCategory.Items.Contains(categoryString))
                {
                    comboBoxCategory.SelectedItem = categoryString;
                }
                else
                {
                    comboBoxCategory.SelectedItem = _ALL;
                }
            }
            else
            {
                comboBoxCategory.SelectedItem = _ALL;
            }
		}


		private object ConvertDataProviderTypeToObject(DataProviderType dataProviderType)
		{
			return dataProviderType;
		}

		private void comboBoxCategory_SelectedIndexChanged(object sender, EventArgs e)
		{
            if (!string.IsNullOrEmpty(_CurrentCategoryTag) && comboBoxCategory.SelectedItem != null)
            {
                // The selection is saved as the default before the list is rebuilt, so the next
                // PopulateCategories can restore it.
                JaldaLinContext.Client.UserContext.DepositDefault(_CurrentCategoryTag, comboBoxCategory.SelectedItem.ToString());
            }
			PopulateListBox();
		}

		private void ComboBoxDataProvider_SelectedIndexChanged(object sender, EventArgs e)
		{
			PopulateListBox();
		}

		private void listBoxFunctions_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Anything other than a function, including no selection, clears the details; the
			// outward event is raised in both cases.
			if (listBoxFunctions.SelectedItem is IMetaFunction)
			{
				IMetaFunction function = (IMetaFunction) listBoxFunctions.SelectedItem;
				labelFuncName.Text = function.Name;
				label1.Text = function.Description;
				label1.ToolTip = ToolTip;
				linkHelp.Tag = function.Name;
				linkHelp.IsEnabled = true;
			}
			else
			{
				ClearFunctionDetails();
			}

            ListBoxSelectedIndexChanged?.Invoke(this, EventArgs.Empty);
		}

		private void ClearFunctionDetails()
		{
			labelFuncName.Text = string.Empty;
			label1.Text = string.Empty;
			linkHelp.Tag = null;
			linkHelp.IsEnabled = false;
		}

		private void PopulateListBox()
		{
			ClearFunctionDetails();

			// Providers are refreshed on every rebuild so that a provider-name search sees the
			// current licensed set.
			GetProviders();

			if (comboBoxCategory.SelectedItem != null && comboBoxCategory.SelectedItem.ToString() == _Recent)
			{
				RefreshRecentList();
			}

			if (Interpreter == null)
			{
				return;
			}

            var list = new ObservableCollection<IMetaFunction>();

			IEnumerable<IMetaFunction> functions = ScalarFunctionsOnly ? Interpreter?.Functions.ScalarFunctions : Interpreter?.Functions;

			foreach(IMetaFunction function in functions)
			{
				// A function is kept only if all four tests pass: variable-length functions need
				// IncludeVariableLengthArgs, it must be displayable, it must pass the category and
				// search filter, and CollectionFunctionMeta entries need ShowAggregateFunctions.
				if ((IncludeVariableLengthArgs || !function.IsVariableLengthArgs) && 
					function.IsDisplay && 
					MeetsCurrentFilter(function) &&
					(ShowAggregateFunctions || !(function is CollectionFunctionMeta)))
				{
					list.Add(function);
				}
			}

            // The filtered functions are sorted by Name, and a new collection replaces ItemsSource
            // on each rebuild.
            list = new ObservableCollection<IMetaFunction>(list.OrderBy(function => function.Name));

			listBoxFunctions.ItemsSource = list;
		}

		private void RefreshRecentList()
		{
			if (string.IsNullOrEmpty(this.MruTag))
			{
				return;
			}

			this._RecentFunctions.Clear();

            foreach (var instance in JaldaLinContext.Client.UserContext.GetListForDisplay(this.MruTag))
            {
                this._RecentFunctions.Add(instance.Name, instance.Name);
            }
		}

		private bool MeetsCurrentFilter(IMetaFunction function)
		{
			if (!MeetsCategory(function))
			{
				return false;
            }

			if (!MeetsSearchCriteria(function))
			{
				return false;
            }
            
            return true;
		}

		private bool MeetsCategory(IMetaFunction function)
		{
			if (comboBoxCategory.SelectedItem != null)
			{
				// No selection or All lets every function through. Under Recent, a function passes
				// if its name is in the recent set, for example one double-clicked earlier.
				if (comboBoxCategory.SelectedItem.ToString() != _ALL)
				{
					bool isRecentFunction = comboBoxCategory.SelectedItem.ToString() == _Recent && _RecentFunctions.ContainsKey(function.Name);

					if (!isRecentFunction && function.Category != comboBoxCategory.SelectedItem.ToString())
					{
						return false;
					}
				}
			}

			return true;
		}

		private bool MeetsSearchCriteria(IMetaFunction function)
		{
			string search = searchTextBox1.Text;

			if (string.IsNullOrEmpty(search))
			{
				return true;
			}

			// Matching ignores case; a search of "date" keeps a function whose name or category
			// contains "Date".
			if (function.Name.Contains(search, JaldaLinContext.Comparers.CaseInsensitiveStringComparison)	||
		        (function.Category?.IndexOf(search, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) >= 0))
			{
				return true;
			}

			// If the search text equals a licensed provider's name, ignoring case, the functions
			// that provider's pushdown supports are kept even when neither their name nor their
			// category matches.
			foreach (DataProviderType dataProviderType in DataProviderTypes)
			{
				if (string.Equals(dataProviderType.ToString(), search, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) &&
					JaldaLinContext.Client.DbProviders.GetDbProvider(dataProviderType).PushdownInfo.IsSupported(function))
                {
					return true;
                }
			}

			return false;
		}

		private void searchTextBox_DelayedTextChanged(object sender, System.EventArgs e)
		{
			PopulateListBox();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			labelCategories.Text = Selmerel.Localization.Localizable.Controls.RuleFunctionListBox_labelCategories_Text;
		}

		private void linkHelp_RequestNavigate(object sender, sysWin.Navigation.RequestNavigateEventArgs e)
		{
			try
			{
				if (this.linkHelp.Tag == null)
				{
					return;
				}

                // Opens a support search for the function name stored in the link's Tag through
                // the shell; any failure is shown in an error box.
                Process.Start(new ProcessStartInfo("https://support.example/hc/en-us/search?query=" + this.linkHelp.Tag?.ToString()) { UseShellExecute = true });

			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
