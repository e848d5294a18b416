/*
 * Lists, in a WPF grid, the documents impacted by a lineage item. Setting Entities starts a
 * rebuild: the graph is fetched from LineageManager, and seed document names are gathered from the
 * entity nodes and from documents whose data sources contain the root name in ItemPath. Each seed
 * is then walked forward through Dependents to at most Level depth, and every document reached
 * goes into ImpactedDocuments. Those documents become rows of a DataTable bound to the grid. The
 * search box only filters the collected documents, while ExpandAll and ExpandToLevel change the
 * depth and rebuild. SetImpactSourceInfo has to run before Entities is set, because no seeds are
 * found while ItemPath is null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;


namespace Selmerel.TransferFlowUI
{
    public partial class ImpactListControlWpf : BaseControl_WPF
    {
        #region Constructors 

        /// <summary>
        /// AddColumns runs after SetEmptyGridLayout(0), so the control first shows the no-records
        /// label and only then gets its DataTable columns and grid binding.
        /// </summary>
        public ImpactListControlWpf()
        {
            InitializeComponent();
            SearchBoxSettings();
            SetEmptyGridLayout(0);
            AddColumns();
        }

        #endregion

        /// <summary>
        /// Keyed by document Name; a name already present keeps its first entry, and a key already
        /// present is also what stops the forward walk from looping on cycles.
        /// </summary>
        private Dictionary<string, LineageDocument> ImpactedDocuments = new Dictionary<string, LineageDocument>();
        /// <summary>
        /// Maximum walk depth, counting the seed as one; the default of 1 lists only seed
        /// documents, and -1 is never reached, so the walk has no limit.
        /// </summary>
        private int Level = 1;
        /// <summary>
        /// Depth of the branch being walked; it is reset to 0 for each seed before its walk.
        /// </summary>
        private int CurrentLevel = 1;

        internal List<LineageNodeData> Entities
        {
            get { return _Entities; }
            // A null value is ignored and keeps the previous list; any other value rebuilds the
            // impact list right away.
            set
            {
                if (value == null)
                    return;

                _Entities = value;

                SetImpactList();
            }
        }

        public ISelmerelToolBar SelmerelToolBar => ToolBarDiagram;

        public LineageGraph Graph { get; set; } = new LineageGraph();

        public LineageGraph FilteredGraph { get; set; } = new LineageGraph();

        /// <summary>
        /// Parts are separated by "||"; the second part is the root name matched against document
        /// data sources, so at least two non-empty parts are needed.
        /// </summary>
        public string ItemPath { get; set; }

        #region Methods 

        internal void SetImpactSourceInfo(string itemPath)
        {
            ItemPath = itemPath;
            groupBox.Header = GetDotNotationOfConnectioString(itemPath);
        }
        /// <summary>
        /// Example: for "A||X" the header becomes ImpactedDocumentsOf followed by "X", and a third
        /// part is appended directly with no separator. When the second part holds ';', the last
        /// entry of GetDBIbfoDotNotation is used: the table match if found, else the DB1 match,
        /// else the first token.
        /// </summary>
        private string GetDotNotationOfConnectioString(string nodeName)
        {
            var connectionstring = nodeName.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries);
            var dotNotation = "";

            if (connectionstring.Length > 1)
            {
                var tokens = connectionstring[1].Split(';');
                if (tokens.Length > 1)
                {
                    dotNotation += GetDBIbfoDotNotation(tokens).Last();
                }
                else
                {
                    dotNotation += tokens[0];
                }
            }

            if (connectionstring.Length == 3)
            {
                dotNotation += connectionstring[2];
            }

            return Strings.ImpactedDocumentsOf + dotNotation;

            string[] GetDBIbfoDotNotation(string[] connectionStringTokens)
            {
                List<string> dbInfoDotNotation = new List<string>();
                dbInfoDotNotation.Add(connectionStringTokens[0]);
                var dbMaching = connectionStringTokens[1];
                // Takes the text after the first ':' in the DB1 match; no match adds nothing.
                string[] db = Regex.Match(dbMaching, Strings.DB1).Groups[0].Value.Split(':');
                if (db.Length > 1)
                {
                    dbInfoDotNotation.Add(db[1]);
                }
                string[] table = (Regex.Match(dbMaching, Strings.Table).Groups?[0].Value).Split(':');
                if (table.Length > 1)
                {
                    dbInfoDotNotation.Add(table[1]);
                }
                return dbInfoDotNotation.ToArray();
            }
        }

        private void SetImpactList()
        {
            try
            {
                // The graph is fetched again on each Entities assignment, so the list reflects the
                // graph at that moment; any failure here is shown in an error box instead of being
                // thrown.
                Graph = LineageManager.Instance.GetGraph();

                UpdateImpactData();
                UpdateList(ImpactedDocuments.Values.ToList());
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void UpdateImpactData()
        {
            // The clear is needed because the walk only adds, and a change of Level would
            // otherwise keep documents from the earlier, deeper walk.
            ImpactedDocuments.Clear();

            var impactedDocumentNames = GetDependantDocumentNames().Distinct().ToList();

            UpdateImpactedDocuments(impactedDocumentNames);
        }

        /// <summary>
        /// Looks up a document by path in Graph, and is used for each Dependents entry during the
        /// walk.
        /// </summary>
        private LineageDocument GetAction(string path)
        {
            return Graph.Documents[path];
        }


        private void UpdateImpactedDocuments(List<string> documents)
        {
            foreach (var doc in documents)
            {
                // Every seed name is looked up directly in Graph.Documents, so seeds come from the
                // graph that was just fetched.
                var document = Graph.Documents[doc];
                if (!ImpactedDocuments.ContainsKey(document.Name))
                {
                    ImpactedDocuments.Add(document.Name, document);
                }

                // Resetting per seed makes each seed's walk start at depth 0; the root call then
                // raises it to 1.
                CurrentLevel = 0;
                GetDocumentGraphItems(document, true, true);
            }
        }

        /// <summary>
        /// Depth-limited forward walk over Dependents, adding each reached document to
        /// ImpactedDocuments. With Level 2 a root and its direct dependents are added, and their
        /// dependents are not reached. walkBack is not read.
        /// </summary>
        private LineageDocument GetDocumentGraphItems(LineageDocument item, bool walkBack, bool walkForward)
        {
            // Example with Level 2: the seed goes 0 to 1 and is added, a direct dependent goes 1
            // to 2 and is added, and the dependent's own dependents hit 2 == 2 and return null.
            if (CurrentLevel == Level)
                return null;

            // CurrentLevel is shared and decremented on return, so siblings visited later see
            // only the depth of their own branch.
            CurrentLevel += 1;

            if (!ImpactedDocuments.ContainsKey(item.Name))
            {
                ImpactedDocuments.Add(item.Name, item);
            }

            if (walkForward == true)
            {
                foreach (string d in item.Dependents)
                {
                    var document = GetAction(d);

                    LineageDocument mydoc;

                    // We check first the list because "this" Action may show up under Dependants
                    if (ImpactedDocuments.ContainsKey(d))
                    {
                        mydoc = Graph.Documents[d];
                    }
                    else
                    {
                        mydoc = GetDocumentGraphItems(document, false, true);
                    }

                    // A null result means the depth limit was hit, so that dependent is left out.
                    if (mydoc != null)
                    {
                        if (!ImpactedDocuments.ContainsKey(mydoc?.Name))
                        {
                            ImpactedDocuments.Add(mydoc.Name, mydoc);
                        }
                    }
                }
            }

            // The decrement undoes this call's increment, so CurrentLevel is back at the caller's
            // depth for its next sibling.
            CurrentLevel -= 1;
            return item;
        }

        /// <summary>
        /// May return duplicates, and the caller removes them with Distinct.
        /// </summary>
        private List<string> GetDependantDocumentNames()
        {
            if (ItemPath == null)
            {
                return new List<string>();
            }

            List<string> usedByDocumentNames = new List<string>();
            foreach (var node in Entities)
            {
                // Nodes whose item name contains "Consolidated" (case-sensitive) add no seed
                // document.
                if (!node.Item.Name.Contains("Consolidated"))
                {
                    if (node.LineageItem is LineageElement element)
                    {
                        usedByDocumentNames.Add(element.Document);
                    }
                    else if (node.LineageItem is LineageAction action)
                    {
                        usedByDocumentNames.Add(action.DocumentName);
                    }
                }
            }

            // Throws when ItemPath has fewer than two non-empty "||" parts.
            var rootName = ItemPath.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries)[1];

            // Adds every document that lists the root name among its data sources, in addition to
            // the entity-derived names.
            foreach (LineageDocument document in Graph?.Documents)
            {
                if (document.DataSources.Contains(rootName))
                    usedByDocumentNames.Add(document.Name);
            }

            return usedByDocumentNames;
        }


        /// <summary>
        /// Rebuilds every row from the given list, then shows either the grid or the empty label
        /// according to the row count.
        /// </summary>
        private void UpdateList(List<LineageDocument> documents)
        {
            _dtSource.Clear();

            foreach (var document in documents)
            {
                var row = _dtSource.NewRow();
                // The Parent Item column shows the file names of the document's Dependents.
                var parentNames = document.Dependents.Cast<string>().Select(x => FilePath.GetFileName(x)).ToList();

                row = MakeDocumentLineageRow(row, document, parentNames);
                _dtSource.Rows.Add(row);
            }

            SetEmptyGridLayout(_dtSource.Rows.Count);
        }

        private const string ColItemName = "Impacted Item";
        private const string ColParent = "Parent Item";
        private const string ColPath = "Path";
        private const string ColDeploymentName = "Deployment Name";
        private const string ColScheduleName = "Schedule Name";

        private string[] _Splitter = new[] { "||" };
        private List<LineageNodeData> _Entities;
        private DataTable _dtSource = new DataTable();

        /// <summary>
        /// Cells are set by index, so their order has to match the column order added in
        /// AddColumns.
        /// </summary>
        DataRow MakeDocumentLineageRow(DataRow row, LineageDocument actionItem, List<string> parentItemsName)
        {
            row[0] = FilePath.GetFileName(actionItem.Name);
            // Lists are joined with a comma and two spaces.
            row[1] = String.Join(",  ", parentItemsName);
            row[2] = actionItem.Name;
            row[3] = String.Join(",  ", actionItem.DependsOnDeployments);
            row[4] = string.Join(",  ", actionItem.DependsOnJobs);

            return row;
        }

        private void AddColumns()
        {
            var nameColumn = new DataGridTextColumn();
            var parentItemColumn = new DataGridTextColumn();
            var pathColumn = new DataGridTextColumn();
            var deploymentColumn = new DataGridTextColumn();
            var scheduleColumn = new DataGridTextColumn();

            nameColumn.Header = ColItemName;
            nameColumn.Binding = new System.Windows.Data.Binding(ColItemName);
            nameColumn.Width = 250;

            parentItemColumn.Header = ColParent;
            parentItemColumn.Binding = new System.Windows.Data.Binding(ColParent);
            parentItemColumn.Width = 300;

            pathColumn.Header = ColPath;
            pathColumn.Binding = new System.Windows.Data.Binding(ColPath);
            pathColumn.Width = 200;

            deploymentColumn.Header = ColDeploymentName;
            deploymentColumn.Binding = new System.Windows.Data.Binding(ColDeploymentName);
            deploymentColumn.Width = 200;

            scheduleColumn.Header = ColScheduleName;
            scheduleColumn.Binding = new System.Windows.Data.Binding(ColScheduleName);
            scheduleColumn.Width = 200;

            if (_dtSource == null) return;

            // These column names are also the binding paths of the text columns built above.
            _dtSource.Columns.Add(ColItemName, typeof(string));
            _dtSource.Columns.Add(ColParent, typeof(string));
            _dtSource.Columns.Add(ColPath, typeof(string));
            _dtSource.Columns.Add(ColDeploymentName, typeof(string));
            _dtSource.Columns.Add(ColScheduleName, typeof(string));

            // The grid reads the DataTable through its default view, so rows added or cleared
            // later show up without setting ItemsSource again.
            this.gridEntities.ItemsSource = _dtSource.DefaultView;
        }

        private void SetEmptyGridLayout(int rowCount)
        {
            // Zero rows hides the grid and shows the localized no-records text instead.
            if (_dtSource == null || rowCount == 0)
            {
                lblEmptyGrid.Visibility = Visibility.Visible;
                gridEntities.Visibility = Visibility.Collapsed;

                lblEmptyGrid.Text = Messages.NoRecordsFound.Text;
            }
            else
            {
                lblEmptyGrid.Visibility = Visibility.Collapsed;
                gridEntities.Visibility = Visibility.Visible;

                lblEmptyGrid.Text = string.Empty;
            }
        }

        #endregion

        #region Event Handlers

        #region Search 

        private void SearchBoxSettings()
        {
            searchTextBox.IncreaseHeight = false;
            searchTextBox.MinimumWaitAfterLastKeystroke = 1000;
            // The handler fires only after typing has paused for the configured wait, not on every
            // keystroke.
            searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
        }

        /// <summary>
        /// Filters the documents already collected, case-insensitively by substring of the full
        /// Name, without walking the graph again; an empty box restores all of them.
        /// </summary>
        private void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(searchTextBox.Text))
            {
                var actions = ImpactedDocuments.Values.ToList();
                _dtSource.Rows.Clear();
                UpdateList(actions);
                return;
            }

            var filteredActions = ImpactedDocuments.Values
                .Where(r => r.Name.ToLower().Contains(searchTextBox.Text.ToLower())).ToList();
            _dtSource.Rows.Clear();

            UpdateList(filteredActions);
        }

        #endregion

        #region Export to Excel

        internal void ExportToExcel()
        {
        }

        #endregion

        #region Expand All

        /// <summary>
        /// With Level at -1 the depth check never matches, so the walk follows Dependents to their
        /// ends, and cycles are stopped by the ImpactedDocuments check.
        /// </summary>
        internal void ExpandAll()
        {
            Level = -1;
            CurrentLevel = 1;
            UpdateImpactData();
            UpdateList(ImpactedDocuments.Values.ToList());
        }
        #endregion
        #region Expand

        /// <summary>
        /// expandLevel counts the seed as one, so 2 lists seeds and their direct dependents.
        /// </summary>
        internal void ExpandToLevel(int expandLevel)
        {
            Level = expandLevel;
            UpdateImpactData();
            UpdateList(ImpactedDocuments.Values.ToList());
        }

        #endregion

        #endregion

    }
}
