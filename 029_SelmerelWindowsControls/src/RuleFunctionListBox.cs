/*
 * Lists the interpreter's displayable functions in a list box, filtered by the category combo box,
 * the search text and the scalar, aggregate and variable-length flags, with an optional details
 * panel showing the name, description and a help link. Setting Interpreter fills the categories
 * and restores the saved one. A category change, or the search box after a pause in typing, runs
 * PopulateListBox, which refreshes the provider and recent-function sets before filtering.
 * Double-clicking a function records it in the recent list under MruTag and then raises
 * ListBoxDoubleClicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class RuleFunctionListBox : BaseUserControl, ICleanable
    {
        /// <summary>
        /// Pseudo-categories added to the combo box. Filtering compares them with the selected item
        /// by string, so a real category with the same text would be treated as one of them.
        /// </summary>
        public string _ALL = Strings.AllWithLtGt;
        public string _Recent = Strings.Recent;
        public string _ProviderNone = Strings.ShowAll;

        /// <summary>
        /// Holds the names from the recent list as keys, used only as a set for the Recent
        /// category. It is filled by RefreshRecentList.
        /// </summary>
        private readonly Dictionary<string, string> _RecentFunctions = new Dictionary<string, string>();

        /// <summary>
        /// Replaced with every provider from the provider registry each time GetProviders runs with
        /// an interpreter set.
        /// </summary>
        private List<DataProviderType> _DataProviderTypeFilter = Selmerel.Core.Common.GetFilterForSupportedProviders();

        private readonly ToolTip toolTip;

        private const int LB_ITEMFROMPOINT = 0x1A9;
        public bool IncludeVariableLengthArgs = true;
        /// <summary>
        /// Key under which the selected category is saved in the user context, so the next
        /// PopulateCategories can restore it.
        /// </summary>
        private const string _CurrentCategoryTag = "_CurrentFunctionCategory";

        /// <summary>
        /// Key of the recent-functions list. If it is empty, double-clicks are not recorded and the
        /// Recent set is not reloaded.
        /// </summary>
        public string MruTag { get; set; } = Strings.RecentFunctions;
        private bool _showDetails = false;
        /// <summary>
        /// Licensed providers that have pushdown info. They are set by GetProviders and matched
        /// against the search text.
        /// </summary>
        private List<DataProviderType> DataProviderTypes;
        private NetInterpreter _Interpreter;

        public RuleFunctionListBox()
        {
            InitializeComponent();
            searchTextBox1.IncreaseHeight = false;
            if (DesignMode)
            {
                return;
            }
            toolTip = new ToolTip();
            listBoxFunctions.DoubleClick += listBoxFunctions_DoubleClick;
            listBoxFunctions.SelectedIndexChanged += listBoxFunctions_SelectedIndexChanged;
            comboBoxCategory.SelectedIndexChanged += comboBoxCategory_SelectedIndexChanged;

            // Replaces the designer's 500 ms, so the list refreshes only after a full second
            // without keystrokes.
            searchTextBox1.MinimumWaitAfterLastKeystroke = 1000;
            searchTextBox1.DelayedTextChanged += searchTextBox_DelayedTextChanged;

            // Interpreter is still null here, so this returns at once; the categories are filled
            // when Interpreter is set.
            PopulateCategories();
            ToggleProviderPanel();
        }

        /// <summary>
        /// Shows or hides the search panel and the bottom details panel together.
        /// </summary>
        public bool ShowDetails
        {
            get { return _showDetails; }
            set
            {
                _showDetails = value;
                ToggleProviderPanel();
            }
        }

        private void ToggleProviderPanel()
        {
            panelSearch.Visible = _showDetails;
            panelBottom.Visible = _showDetails;
        }

        /// <summary>
        /// Hidden from the designer. Assigning it rebuilds the categories, which in turn rebuilds
        /// the list.
        /// </summary>
        [Browsable(false)]
        public NetInterpreter Interpreter
        {
            get => _Interpreter;
            set
            {
                _Interpreter = value;
                PopulateCategories();
            }
        }

        /// <summary>
        /// Null when nothing is selected; otherwise it holds the selected list item.
        /// </summary>
        public IMetaFunction SelectedFunction => (IMetaFunction)listBoxFunctions.SelectedItem;

        public bool ShowAggregateFunctions { get; set; }

        public bool ScalarFunctionsOnly { get; set; }

        /// <summary>
        /// Hides and disposes the tooltip only while it is active.
        /// </summary>
        public void Clean()
        {
            if (toolTip != null && toolTip.Active)
            {
                toolTip.Hide(this);
                toolTip.Dispose();
            }
        }

        /// <summary>
        /// IndexFromPoint returns a negative index off the items, so the tooltip text is set to
        /// empty there and no tip is left from the previous item.
        /// </summary>
        private void listBoxFunctions_MouseMove(object sender, MouseEventArgs e)
        {
            string tooltip = "";
            int index = listBoxFunctions.IndexFromPoint(e.Location);
            if (index >= 0 && index < listBoxFunctions.Items.Count)
            {
                if (listBoxFunctions.Items[index] is IMetaFunction function)
                    tooltip = $"{function.Name}: {function.Description}";
            }

            toolTip.SetToolTip(listBoxFunctions, tooltip);
        }
        /// <summary>
        /// Draws the name in black, then the parameter list in gray, starting at the measured width
        /// of the name.
        /// </summary>
        private void listBoxFunctions_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            IMetaFunction info = (IMetaFunction)listBoxFunctions.Items[e.Index];
            string name = string.Empty;

            // First draw the function name
            SizeF size = e.Graphics.MeasureString(string.Empty, Font);
            PointF padding = new PointF(e.Bounds.X, e.Bounds.Y);
            e.Graphics.DrawString(info.Name, Font, Brushes.Black, padding.X + size.Width, padding.Y);

            // Then draw the params gray
            size = e.Graphics.MeasureString(name + info.Name, Font);
            // Builds "(type name, ...)". For example, parameters int a and string b give "(int a,
            // string b)", and no parameters give "()".
            name = "(";
            for (int count = 0; count < info.Parameters.Count; ++count)
            {
                if (count != 0)
                    name += ", ";
                Parameter param = info.Parameters[count];
                name += String.Format("{0} {1}", param.TypeName, param.Name);
            }
            name += ")";

            padding = new PointF(e.Bounds.Location.X + size.Width, e.Bounds.Y);
            e.Graphics.DrawString(name, Font, Brushes.Gray, padding);
        }

        public event EventHandler<EventArgs> ListBoxDoubleClicked;
        public event EventHandler<EventArgs> ListBoxSelectedIndexChanged;

        private void listBoxFunctions_DoubleClick(object sender, EventArgs e)
        {
            // The recent list is updated before handlers run, so they see this use already
            // recorded.
            UpdateMruList();
            ListBoxDoubleClicked?.Invoke(this, e);
        }

        /// <summary>
        /// Stores the function name as both the key and the display text of the recent entry.
        /// </summary>
        private void UpdateMruList()
        {
            if (listBoxFunctions.SelectedItem != null && !string.IsNullOrEmpty(MruTag))
            {
                IMetaFunction function = (IMetaFunction)listBoxFunctions.SelectedItem;
                JaldaLinContext.UserContext.AddMruInstance(MruTag, function.Name, function.Name, null, null);
            }
        }

        /// <summary>
        /// Sets the category first so the list is rebuilt to include the function's category, then
        /// selects the function. An unknown display string changes nothing.
        /// </summary>
        public void SetSelectedFunction(string functionDisplay)
        {
            IMetaFunction function = Interpreter.Functions.GetFunctionByDisplay(functionDisplay);
            if (function == null)
            {
                return;
            }
            comboBoxCategory.SelectedItem = function.Category;
            listBoxFunctions.SelectedItem = function;
        }

        /// <summary>
        /// Stops early without an interpreter, which leaves the previous provider sets in place.
        /// </summary>
        private void GetProviders()
        {
            if (Interpreter == null)
            {
                return;
            }

            var dbProviders = JaldaLinContext.DbProviders;

            _DataProviderTypeFilter = dbProviders.GetProviders(true).ToList();

            List<DataProviderType> pushdownSupportedTypes = new List<DataProviderType>();
            foreach (var dataProvider in _DataProviderTypeFilter)
            {
                if (dbProviders.IsProviderLicensed(dataProvider.ToString()))
                    if (dbProviders[dataProvider].PushdownInfo != null)
                        pushdownSupportedTypes.Add(dataProvider);
            }

            DataProviderTypes = pushdownSupportedTypes;
        }

        /// <summary>
        /// Puts Recent and All first, then each non-empty category the interpreter reports. It
        /// reselects the saved category if it is still listed, or All otherwise.
        /// </summary>
        private void PopulateCategories()
        {
            if (Interpreter == null)
                return;
            // clear the toc
            comboBoxCategory.Items.Clear();

            // add the default values...
            comboBoxCategory.Items.Add(_Recent);
            comboBoxCategory.Items.Add(_ALL);

            // add the categories for each function to make up the toc
            foreach (string category in Interpreter.Functions.GetCategoryList())
            {
                // avoid empty-string category
                if (!string.IsNullOrEmpty(category))
                    comboBoxCategory.Items.Add(category);
            }

            // The tag is a non-empty constant, so this branch is the one taken.
            if (!String.IsNullOrEmpty(_CurrentCategoryTag))
            {
                string category = JaldaLinContext.UserContext.Retrieve(_CurrentCategoryTag);
                if (!string.IsNullOrEmpty(category) && comboBoxCategory.Items.Contains(category))
                    comboBoxCategory.SelectedItem = category;
                else
                    comboBoxCategory.SelectedItem = _ALL;
            }
            else
                comboBoxCategory.SelectedItem = _ALL;
        }

        private object ConvertDataProviderTypeToObject(DataProviderType dataProviderType)
        {
            return dataProviderType;
        }

        private void comboBoxCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the choice before rebuilding, so it is restored the next time categories are
            // populated.
            if (!String.IsNullOrEmpty(_CurrentCategoryTag) && comboBoxCategory.SelectedItem != null)
                JaldaLinContext.UserContext.DepositDefault(_CurrentCategoryTag, comboBoxCategory.SelectedItem.ToString());
            PopulateListBox();
        }
        private void ComboBoxDataProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            PopulateListBox();
        }

        /// <summary>
        /// Fills or clears the details labels, then raises ListBoxSelectedIndexChanged in either
        /// case.
        /// </summary>
        private void listBoxFunctions_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            IMetaFunction info = listBoxFunctions.SelectedItem as IMetaFunction;
            if (info != null)
            {
                labelFuncName.Text = info.Name;
                label1.Text = info.Description;
                toolTip.SetToolTip(label1, info.Description);
                linkHelp.Tag = info.Name;
                linkHelp.Enabled = true;
            }
            else
                ClearFunctionDetails();
            ListBoxSelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ClearFunctionDetails()
        {
            labelFuncName.Text = string.Empty;
            label1.Text = string.Empty;
            linkHelp.Tag = null;
            linkHelp.Enabled = false;
        }

        /// <summary>
        /// Order matters here. The details are cleared, the providers are reloaded for the search
        /// match, and the recent set is refreshed before MeetsCategory reads it.
        /// </summary>
        private void PopulateListBox()
        {
            ClearFunctionDetails();
            GetProviders();

            if (comboBoxCategory.SelectedItem != null && comboBoxCategory.SelectedItem.ToString() == _Recent)
            {
                RefreshRecentList();
            }

            listBoxFunctions.Items.Clear();

            // ScalarFunctionsOnly narrows the source to the interpreter's scalar functions.
            IEnumerable<IMetaFunction> collection = ScalarFunctionsOnly
                ? Interpreter.Functions.ScalarFunctions
                : Interpreter.Functions;

            // A function is kept only if it passes the variable-length check, is marked for
            // display, meets the category and search filters, and is not a collection function
            // while aggregates are hidden.
            foreach (IMetaFunction function in collection)
            {
                if (!IncludeVariableLengthArgs && function.IsVariableLengthArgs)
                    continue;
                if (!function.IsDisplay || !MeetsCurrentFilter(function))
                    continue;
                if (!ShowAggregateFunctions && function is CollectionFunctionMeta)
                    continue;
                listBoxFunctions.Items.Add(function);
            }

            // Setting Sorted orders the items alphabetically by their text.
            listBoxFunctions.Sorted = true;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the recent list repeats a name.
        /// </summary>
        private void RefreshRecentList()
        {
            if (String.IsNullOrEmpty(MruTag))
                return;
            // get recently used functions
            _RecentFunctions.Clear();
            IEnumerable<MruItem> mruItems = JaldaLinContext.UserContext.GetListForDisplay(MruTag);
            // populate hash set
            foreach (MruItem mru in mruItems)
            {
                _RecentFunctions.Add(mru.Name, mru.Name);
            }
        }

        private bool MeetsCurrentFilter(IMetaFunction function)
        {
            if (!MeetsCategory(function))
                return false;
            if (!MeetsSearchCriteria(function))
                return false;

            return true;
        }

        /// <summary>
        /// All, or no selection, passes everything. Under Recent, a function passes if its name is
        /// in the recent set. Otherwise its category must equal the selected text exactly. For
        /// example, under Recent a function missing from the set is then compared with the Recent
        /// text and fails.
        /// </summary>
        private bool MeetsCategory(IMetaFunction function)
        {
            if ((comboBoxCategory.SelectedItem != null && comboBoxCategory.SelectedItem.ToString() != _ALL))
            {
                if (!(comboBoxCategory.SelectedItem.ToString() == _Recent && _RecentFunctions.ContainsKey(function.Name)))
                {
                    if (function.Category != comboBoxCategory.SelectedItem.ToString())
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An empty search passes everything. Otherwise the text passes a function if it appears
        /// anywhere in the name or category, ignoring case. For example, "date" matches a function
        /// named ToDate.
        /// </summary>
        private bool MeetsSearchCriteria(IMetaFunction function)
        {
            string filterString = searchTextBox1.Text;
            if (string.IsNullOrEmpty(filterString))
                return true;
            if (function.Name.IndexOf(filterString, JaldaLinContext.CaseInsensitiveStringComparison) >= 0)
                return true;
            if (function.Category.IndexOf(filterString, JaldaLinContext.CaseInsensitiveStringComparison) >= 0)
                return true;

            // As a last resort, text equal to a provider name, ignoring case, passes the functions
            // that provider's pushdown info supports.
            foreach (DataProviderType dataProviderType in DataProviderTypes)
            {
                if (string.Equals(dataProviderType.ToString(), filterString, JaldaLinContext.CaseInsensitiveStringComparison))
                {
                    var dbTypeInfo = JaldaLinContext.DbProviders[dataProviderType];
                    if (dbTypeInfo.PushdownInfo.IsSupported(function))
                        return true;
                }
            }

            return false;
        }

        private void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
        {
            // Raised by the search box after its delay, so the list is not rebuilt on every
            // keystroke.
            PopulateListBox();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelCategories.Text = Selmerel.Localization.Localizable.Controls.RuleFunctionListBox_labelCategories_Text;
        }

        /// <summary>
        /// Opens a help search for the function name kept in the link's Tag, escaped for use in a
        /// URL. Any failure is shown in an error dialog instead of propagating.
        /// </summary>
        private void linkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (linkHelp.Tag == null)
                    return;
                Process.Start("https://help.example/hc/en-us/search?query=" + Uri.EscapeDataString(linkHelp.Tag?.ToString() ?? string.Empty));
            }
            catch (Exception ex)
            {
                FormShowErrorWPF.ShowError(ex);
            }

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Win32 SendMessage, imported from user32.dll.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, // handle to destination window 
            int Msg, // message 
            int wParam, // first message parameter 
            int lParam // second message parameter 
        );

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer component container, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the control. The category panel sits at the top, the search panel below it, and
        /// the function panel fills the rest. That panel holds the list and a 55-pixel bottom area
        /// with the name, the help link and the description.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCategories = new System.Windows.Forms.Panel();
            this.labelCategories = new System.Windows.Forms.Label();
            this.comboBoxCategory = new System.Windows.Forms.ComboBox();
            this.panelSearch = new System.Windows.Forms.Panel();
            this.searchTextBox1 = new Selmerel.WindowsControls.SearchTextBox();
            this.panelFuntions = new System.Windows.Forms.Panel();
            this.panelFuncList = new System.Windows.Forms.Panel();
            this.listBoxFunctions = new System.Windows.Forms.ListBox();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelFuncDetails = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panelFuncName = new System.Windows.Forms.Panel();
            this.linkHelp = new System.Windows.Forms.LinkLabel();
            this.labelFuncName = new System.Windows.Forms.Label();
            this.panelCategories.SuspendLayout();
            this.panelSearch.SuspendLayout();
            this.panelFuntions.SuspendLayout();
            this.panelFuncList.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelFuncDetails.SuspendLayout();
            this.panelFuncName.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCategories
            // 
            this.panelCategories.BackColor = System.Drawing.SystemColors.Window;
            this.panelCategories.Controls.Add(this.labelCategories);
            this.panelCategories.Controls.Add(this.comboBoxCategory);
            this.panelCategories.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCategories.Location = new System.Drawing.Point(0, 0);
            this.panelCategories.Margin = new System.Windows.Forms.Padding(4);
            this.panelCategories.Name = "panelCategories";
            this.panelCategories.Size = new System.Drawing.Size(365, 32);
            this.panelCategories.TabIndex = 1;
            // 
            // labelCategories
            // 
            this.labelCategories.BackColor = System.Drawing.SystemColors.Window;
            this.labelCategories.Location = new System.Drawing.Point(1, 9);
            this.labelCategories.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCategories.Name = "labelCategories";
            this.labelCategories.Size = new System.Drawing.Size(129, 21);
            this.labelCategories.TabIndex = 4;
            this.labelCategories.Text = "Categories";
            // 
            // comboBoxCategory
            // 
            this.comboBoxCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxCategory.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCategory.FormattingEnabled = true;
            this.comboBoxCategory.Location = new System.Drawing.Point(135, 4);
            this.comboBoxCategory.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxCategory.Name = "comboBoxCategory";
            this.comboBoxCategory.Size = new System.Drawing.Size(227, 24);
            this.comboBoxCategory.TabIndex = 3;
            // 
            // panelSearch
            // 
            this.panelSearch.BackColor = System.Drawing.SystemColors.Window;
            this.panelSearch.Controls.Add(this.searchTextBox1);
            this.panelSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSearch.Location = new System.Drawing.Point(0, 32);
            this.panelSearch.Margin = new System.Windows.Forms.Padding(4);
            this.panelSearch.Name = "panelSearch";
            this.panelSearch.Size = new System.Drawing.Size(365, 42);
            this.panelSearch.TabIndex = 2;
            // 
            // searchTextBox1
            // 
            this.searchTextBox1.ActiveFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.searchTextBox1.BackColor = System.Drawing.SystemColors.Window;
            this.searchTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.searchTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.searchTextBox1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.searchTextBox1.InactiveFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.searchTextBox1.IncreaseHeight = true;
            this.searchTextBox1.Location = new System.Drawing.Point(0, 0);
            this.searchTextBox1.Margin = new System.Windows.Forms.Padding(4);
            this.searchTextBox1.MinimumSize = new System.Drawing.Size(133, 35);
            this.searchTextBox1.MinimumWaitAfterLastKeystroke = 500;
            this.searchTextBox1.Name = "searchTextBox1";
            this.searchTextBox1.Size = new System.Drawing.Size(365, 16);
            this.searchTextBox1.TabIndex = 0;
            this.searchTextBox1.TimerInterval = 200;
            // 
            // panelFuntions
            // 
            this.panelFuntions.BackColor = System.Drawing.SystemColors.Window;
            this.panelFuntions.Controls.Add(this.panelFuncList);
            this.panelFuntions.Controls.Add(this.panelBottom);
            this.panelFuntions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFuntions.Location = new System.Drawing.Point(0, 74);
            this.panelFuntions.Margin = new System.Windows.Forms.Padding(0);
            this.panelFuntions.Name = "panelFuntions";
            this.panelFuntions.Size = new System.Drawing.Size(365, 406);
            this.panelFuntions.TabIndex = 8;
            // 
            // panelFuncList
            // 
            this.panelFuncList.BackColor = System.Drawing.SystemColors.Window;
            this.panelFuncList.Controls.Add(this.listBoxFunctions);
            this.panelFuncList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFuncList.Location = new System.Drawing.Point(0, 0);
            this.panelFuncList.Margin = new System.Windows.Forms.Padding(0);
            this.panelFuncList.Name = "panelFuncList";
            this.panelFuncList.Size = new System.Drawing.Size(365, 351);
            this.panelFuncList.TabIndex = 9;
            // 
            // listBoxFunctions
            // 
            this.listBoxFunctions.BackColor = System.Drawing.SystemColors.Window;
            this.listBoxFunctions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxFunctions.FormattingEnabled = true;
            this.listBoxFunctions.HorizontalScrollbar = true;
            this.listBoxFunctions.ItemHeight = 16;
            this.listBoxFunctions.Location = new System.Drawing.Point(0, 0);
            this.listBoxFunctions.Margin = new System.Windows.Forms.Padding(0);
            this.listBoxFunctions.Name = "listBoxFunctions";
            this.listBoxFunctions.Size = new System.Drawing.Size(365, 351);
            this.listBoxFunctions.TabIndex = 9;
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.SystemColors.Window;
            this.panelBottom.Controls.Add(this.panelFuncDetails);
            this.panelBottom.Controls.Add(this.panelFuncName);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 351);
            this.panelBottom.Margin = new System.Windows.Forms.Padding(0);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(365, 55);
            this.panelBottom.TabIndex = 10;
            // 
            // panelFuncDetails
            // 
            this.panelFuncDetails.BackColor = System.Drawing.SystemColors.Window;
            this.panelFuncDetails.Controls.Add(this.label1);
            this.panelFuncDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFuncDetails.Location = new System.Drawing.Point(0, 17);
            this.panelFuncDetails.Margin = new System.Windows.Forms.Padding(0);
            this.panelFuncDetails.Name = "panelFuncDetails";
            this.panelFuncDetails.Size = new System.Drawing.Size(365, 38);
            this.panelFuncDetails.TabIndex = 13;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(365, 38);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // panelFuncName
            // 
            this.panelFuncName.BackColor = System.Drawing.SystemColors.Window;
            this.panelFuncName.Controls.Add(this.linkHelp);
            this.panelFuncName.Controls.Add(this.labelFuncName);
            this.panelFuncName.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFuncName.Location = new System.Drawing.Point(0, 0);
            this.panelFuncName.Margin = new System.Windows.Forms.Padding(0);
            this.panelFuncName.Name = "panelFuncName";
            this.panelFuncName.Size = new System.Drawing.Size(365, 17);
            this.panelFuncName.TabIndex = 11;
            // 
            // linkHelp
            // 
            this.linkHelp.AutoEllipsis = true;
            this.linkHelp.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkHelp.Location = new System.Drawing.Point(226, 0);
            this.linkHelp.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkHelp.Name = "linkHelp";
            this.linkHelp.Size = new System.Drawing.Size(139, 17);
            this.linkHelp.TabIndex = 15;
            this.linkHelp.TabStop = true;
            this.linkHelp.Text = "Help on this function";
            this.linkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHelp_LinkClicked);
            // 
            // labelFuncName
            // 
            this.labelFuncName.AutoEllipsis = true;
            this.labelFuncName.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelFuncName.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelFuncName.Location = new System.Drawing.Point(0, 0);
            this.labelFuncName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFuncName.Name = "labelFuncName";
            this.labelFuncName.Size = new System.Drawing.Size(215, 17);
            this.labelFuncName.TabIndex = 14;
            this.labelFuncName.Text = "asdfasdfasdf";
            // 
            // RuleFunctionListBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelFuntions);
            this.Controls.Add(this.panelSearch);
            this.Controls.Add(this.panelCategories);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "RuleFunctionListBox";
            this.Size = new System.Drawing.Size(365, 480);
            this.panelCategories.ResumeLayout(false);
            this.panelSearch.ResumeLayout(false);
            this.panelSearch.PerformLayout();
            this.panelFuntions.ResumeLayout(false);
            this.panelFuncList.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelFuncDetails.ResumeLayout(false);
            this.panelFuncName.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel panelCategories;
        private System.Windows.Forms.ComboBox comboBoxCategory;
        private System.Windows.Forms.Panel panelSearch;
        private SearchTextBox searchTextBox1;
        private System.Windows.Forms.Panel panelFuntions;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel panelFuncDetails;
        private System.Windows.Forms.Panel panelFuncName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelFuncList;
        private System.Windows.Forms.ListBox listBoxFunctions;
        private System.Windows.Forms.LinkLabel linkHelp;
        private System.Windows.Forms.Label labelFuncName;
        private System.Windows.Forms.Label labelCategories;

        /// <summary>
        /// Sequential layout of two ints, matching the Win32 POINT structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }
    }
}
