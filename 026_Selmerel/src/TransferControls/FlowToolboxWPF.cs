/*
 * Builds and filters the workflow toolbox for whichever IDE document is selected, and toggles the
 * toolbox and server-browser dock windows as the selection changes. A selection change rebuilds
 * the toolbox only when the document's type differs from the previous one. A rebuild clears all
 * groups, declares the fixed category groups, fills them with task templates, functions and LLM
 * templates, then prunes groups left empty. Search text replaces this with a fuzzy match that
 * scores descriptions, tags and function names. Expanded state per group caption is persisted in
 * user defaults and restored whenever a group is created.
 */
using Selmerel.Localization;
using Selmerel.IDE;
using Newtonsoft.Json.Linq;
using Selmerel.ServerManager;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Docking;
using QuaneniaSoftware.Windows.Controls.Docking.Events;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Linq;
using Selmerel.BaseControls.Search_TextBox;
using System.Collections;
using System.IO;
using System;
using System.Windows.Controls;
using Expander = System.Windows.Controls.Expander;
using Grid = System.Windows.Controls.Grid;
using Label = System.Windows.Controls.Label;
using ListView = System.Windows.Controls.ListView;
using Button = System.Windows.Controls.Button;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Media;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Windows.Controls.Image;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FlowToolboxWPF.xaml
    /// </summary>
    public partial class FlowToolBoxWPF : BaseDockableControlWithBannerWPF
    {
        #region Fields

        /// <summary>
        /// Tag arrays keyed by template group category, loaded once on the first selection change;
        /// FilterToolbox reads them and needs them loaded.
        /// </summary>
        private Dictionary<string, object> _groupItemTags;
        /// <summary>
        /// Prefix of the user-default keys that store each group's expanded state, followed by the
        /// group caption.
        /// </summary>
        private const string _FlowToolBoxExpander = "FlowToolBoxExpander";
        /// <summary>
        /// Type name of the last handled document, or empty when none was selected; it decides
        /// whether a selection change rebuilds the toolbox.
        /// </summary>
        private string PreviousSelectionType= String.Empty;
        /// <summary>
        /// Caption and group key of the catch-all group that LoadShapes adds.
        /// </summary>
        readonly string _AllItems = Localizable.Strings.AllItems;
        
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FlowToolbox class.
        /// </summary>
        public FlowToolBoxWPF()
        {
            InitializeComponent();
            // The designer gets the XAML layout only, with no IDE subscriptions.
            if (DesignMode)
                return;

            // Stays hidden until FillToolbox finds a document whose current instance supports the
            // toolbox.
            Visibility = Visibility.Hidden;
            IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
            // The search fires on the delayed text event, so filtering runs on the text box's
            // delayed notification rather than on each text change.
            searchTextBox.DelayedTextChanged += searchTextBox_TextChanged;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Gets toolbox object.
        /// </summary>
        /// <returns></returns>
        public ToolboxWPF GetToolbox()
        {
            // Returns the inner toolbox control; GetItemOnCanvas searches its groups.
            return toolBox;
        }

        private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            // Switching between two documents of the same type skips the rebuild. With no document
            // the type name is null, and null never equals the stored empty string, so FillToolbox
            // runs again and hides the panel.
            if (!PreviousSelectionType.Equals(IdeManager.Instance.SelectedDocument?.GetType().ToString()))
            {
                // Server-browser documents swap the browser view and return early, so tag loading
                // and WorkflowToolbox docking are skipped for them. ShowServerBrowser records the
                // type instead.
                if (IdeManager.Instance.SelectedDocument is ISupportServerBrowser serverBrowserSelectedDocument)
                {
                    ShowServerBrowser(serverBrowserSelectedDocument);
                    return;
                }

                FillToolbox();
            }
            // Tags are loaded lazily here, after any rebuild, so the first search after a
            // selection can index them.
            if (_groupItemTags == null)
                _groupItemTags = TemplateTags.LoadTags();

            if (IdeManager.Instance.SelectedDocument is ISupportsFlowToolbox workflow && workflow.SupportsToolbox)
                DockWindows.Activate("WorkflowToolbox", true);
            else
                DockWindows.Hide("WorkflowToolbox");
            // Recorded after the rebuild, so the next change is compared against this document's
            // type.
            PreviousSelectionType = IdeManager.Instance.SelectedDocument?.GetType().ToString() ?? String.Empty;
        }

        private void ShowServerBrowser(ISupportServerBrowser browser)
        {
            // The dock window is activated before its inner control is looked up. Only a
            // ServerBrowserControlWPF gets the document's view as its content.
            DockWindows.Activate("ServerBrowser", true);
            if (IdeManager.Instance?.GetDockableWindowInnerControl("ServerBrowser") is ServerBrowserControlWPF serverWindow)
                serverWindow.Content = browser.View;
            PreviousSelectionType = IdeManager.Instance.SelectedDocument?.GetType().ToString() ?? String.Empty;
        }

        /// <summary>
        /// Handles show help event.
        /// </summary>
        /// <param name="hevent"></param>
        protected void OnHelpRequested(object hevent)
        {
            // Help is shown only when the selected item's data object implements ISupportsHelp.
            // Otherwise nothing happens.
            if (toolBox.SelectedItem?.TypeInfo.DataObject is ISupportsHelp help)
            {
                help.ShowHelp();
            }
        }

        private void FillToolbox()
        {         
            // Only a persistable document window whose current instance supports the toolbox shows
            // it. Any other selection hides the control and leaves the old groups untouched.
            if (!(IdeManager.Instance.SelectedDocument is DocumentWindowPersistableBaseWPF flowDocumentWindow &&
                flowDocumentWindow.CurrentInstance is ISupportsToolbox instance))
            {
                Visibility = Visibility.Hidden;
                return;
            }

            Visibility = Visibility.Visible;

            ISupportsToolbox flow = (ISupportsToolbox)((DocumentWindowPersistableBaseWPF)IdeManager.Instance.SelectedDocument).CurrentInstance;
            toolBox.Groups.Clear();
            toolBox.SubGroups.Clear();
            // Clearing the search keeps the rebuilt, unfiltered list consistent with an empty
            // search box.
            searchTextBox.Text = "";

            // The fixed groups must exist before FillToolBox, because LoadFunctions and
            // LoadLlmTemplates index the Functions and AI groups directly.
            AddEmptyGroups();

            FillToolBox(flow);
            // Pruning runs after filling, so declared categories with no templates for this
            // document disappear.
            RemoveEmptyGroup();

            toolBox.RefreshItems();
        }

        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            // Groups are cleared before the document check, so a search with no toolbox document
            // leaves the toolbox empty.
            toolBox.Groups.Clear();
            toolBox.SubGroups.Clear();

            if ((IdeManager.Instance.SelectedDocument as DocumentWindowPersistableBaseWPF)?.CurrentInstance is not ISupportsToolbox flow)
                return;

            // The template list is fetched on every search. Only the image list from the last
            // rebuild is reused.
            var tasks = FlowTemplateLoader.Instance.GetTasks(flow);

            if (searchTextBox.Text != String.Empty)
            {
                // Every match of the pattern held in Localizable.Strings.azAZ09 is removed from
                // the search text before it is used as the keyword. No fixed groups are declared
                // here, so only categories with a hit appear.
                FilterToolbox(Regex.Replace(searchTextBox.Text, Localizable.Strings.azAZ09, "", RegexOptions.Compiled), tasks);
                if (flow is FlowDocument && ((FlowDocument)flow).IsTemplateTypeAllowed(FlowActionTemplateType.Function))
                {
                    LoadFilterFunctions(Regex.Replace(searchTextBox.Text, Localizable.Strings.azAZ09, "", RegexOptions.Compiled));
                    // LoadFilterFunctions always ensures a Functions group, so this prune removes
                    // it again when no function matched. The label count below then reflects only
                    // real hits.
                    RemoveEmptyGroup();
                }
                // The label is set before the final prune, which is correct only because every
                // group present at this point holds an item.
                labelNotFound.Visibility = toolBox.Groups.Count == 0 ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                labelNotFound.Visibility = Visibility.Hidden;
                // An empty search restores the same layout FillToolbox builds, but leaves the
                // image list and search box alone.
                AddEmptyGroups();
                FillToolBox(flow);
                RemoveEmptyGroup();
            }
            RemoveEmptyGroup();
            toolBox.RefreshItems();
        }

        private void LoadFilterFunctions(string keyword)
        {
            var section = Localizable.TemplateCategories.Functions;
            // In filter mode the Functions group exists only if a template in that category
            // already matched, so it is created here on demand.
            if (!toolBox.Groups.ContainsKey(section))
                AddGroup(section);
            
            var templateGroup = toolBox.Groups[section];

            if (!toolBox.ImageList.Images.ContainsKey(Localizable.Images.Function))
                    toolBox.ImageList.Images.Add(templateGroup.Name, IconManager.GetImage(Localizable.Images.Function));
            foreach (IMetaFunction function in JaldaLinContext.Functions.Functions)
            {
                // Only rule functions that take fixed arguments and are not aggregates are
                // offered, matching LoadFunctions.
                if (function is not IRuleFunction ruleFunction)
                    continue;

                if (function.IsVariableLengthArgs || ruleFunction.IsAggregate)
                    continue;

                var taskTemplate = FlowTemplateLoader.Instance.Get("Function");
                ToolboxType dragInfo = new ToolboxType(new FlowToolBoxItemInfoFunction(function, CreateDummyFunctionAction(taskTemplate, function.Display)));
                
                var returntype = function.ReturnTypeShortText;
                returntype = function.Display + " - " + returntype;
                
                // Matched on the function name only. A score below 0.55 skips it. A name
                // containing the keyword as a regex match is scored 0.6 when its plain similarity
                // is 0.5 or less, so it passes.
                if (CalcLevenshteinDistance(function.Name.ToLower(), keyword.ToLower()) < 0.55)
                    continue;
                
                // The two leading spaces form the same subgroup key that LoadFunctions uses for
                // the category.
                var category = "  "+function.Category;
                if (!templateGroup.ContainsKey(category))
                    templateGroup.AddGroup(category);

                var subGroup = (ToolboxGroup)templateGroup[category];
                // Matching subgroups are expanded regardless of the saved state, so hits are
                // visible.
                subGroup.Expanded = true;
                ToolboxItem tItem = new ToolboxItem(function.Name, returntype, toolBox.ImageList.Images.Count - 1, dragInfo, false, templateGroup.Name);
                subGroup.Add(tItem);
            }
        }

        public void FilterToolbox(string keyword, IEnumerable<IFlowActionTemplate> tasks)
        {
            // Counts every listed template, matched or not, so a template gets the same index here
            // as LoadShapes gives it.
            int index = 0;
            ToolboxGroup filteredItemsGroup = new ToolboxGroup(_AllItems, toolBox);
            foreach (IFlowActionTemplate taskTemplate in tasks.Where(taskTemplate => !taskTemplate.IsDeprecated && taskTemplate.ShowInToolbox))
            {
                double descriptionKeywordSearch = 0;
                double keywordSearch = 0;

                ImageSource image = GetSmallTemplateImage(taskTemplate);

                if (!toolBox.ImageList.Images.ContainsKey(taskTemplate.Name))
                    toolBox.ImageList.Images.Add(taskTemplate.Name, image);

                ToolboxType dragInfo = new ToolboxType(new FlowToolBoxItemInfoTemplate(taskTemplate, CreateDummyAction(taskTemplate)));

                // A single-word keyword is compared with each description word. The loop stops at
                // the first word scoring 0.5 or more, and that word's score is then tested against
                // 0.55. A keyword with spaces is compared with the whole description.
                if (!keyword.Contains(" "))
                {
                    foreach (var keywordDescription in taskTemplate.Description.Split(' '))
                    {
                        descriptionKeywordSearch = CalcLevenshteinDistance(keywordDescription.ToLower(), keyword.ToLower());
                        if (descriptionKeywordSearch >= 0.5)  { break; }
                    }
                }
                else
                {
                    descriptionKeywordSearch = CalcLevenshteinDistance(taskTemplate.Description.ToLower(), keyword.ToLower());
                }

                // Needs _groupItemTags loaded and an entry for the category. A missing key makes
                // the dictionary indexer throw KeyNotFoundException. Tags are scored without the
                // regex bonus, so only true edit similarity counts.
                foreach (var tag in (Array)_groupItemTags[taskTemplate.GroupCategory.ToString()])
                {
                    keywordSearch = CalcLevenshteinDistance(tag.ToString()?.ToLower(), keyword.ToLower(), false);
                    if (keywordSearch >= 0.55) { break; }
                }

                // Either score reaching 0.55 includes the template. For example, keyword "sort"
                // against the description word "sorter" scores 1 - 2/6 = 0.667.
                if (descriptionKeywordSearch >= 0.55 || keywordSearch >= 0.55)
                {
                    ToolboxGroup filteredGroup = new ToolboxGroup(taskTemplate.Category, toolBox) {  Expanded = true };

                    // Add group
                    if (!toolBox.Groups.ContainsKey(taskTemplate.Category) && !AnyGroupContainSubgroup(taskTemplate.Category))
                    {
                        toolBox.Groups.Add(taskTemplate.Category, filteredGroup);
                    }

                    ToolboxItem tItem = new ToolboxItem(taskTemplate.Name, taskTemplate.Description, index, dragInfo, true, taskTemplate.Name);
                    toolBox.AddItem(taskTemplate.Category, tItem);
                    filteredItemsGroup.Add(new ToolboxItem(taskTemplate.Name, taskTemplate.Description, index, dragInfo, true, taskTemplate.Name));
                    
                }

                index++;
            }
        }

        /// <summary>
        /// Returns a similarity from 0 to 1 rather than a raw distance: 1 minus the edit distance
        /// divided by the longer length. Null or empty input gives 0.
        /// </summary>
        private static double CalcLevenshteinDistance(string source, string target, bool IsKeywordSequenceMatchable = true)
        {
            if (String.IsNullOrEmpty(source) || String.IsNullOrEmpty(target)) return 0;

            int sourceWordCount = source.Length;
            int targetWordCount = target.Length;

            int[,] distance = new int[sourceWordCount + 1, targetWordCount + 1];

            // The first column and first row hold 0..n, the cost of deleting or inserting that
            // many characters.
            for (int i = 0; i <= sourceWordCount; distance[i, 0] = i++) ;
            for (int j = 0; j <= targetWordCount; distance[0, j] = j++) ;

            for (int i = 1; i <= sourceWordCount; i++)
                for (int j = 1; j <= targetWordCount; j++)
                {
                    // Each cell takes the cheapest of deletion, insertion or substitution; a
                    // matching character substitutes at zero cost.
                    int cost = (target[j - 1] == source[i - 1]) ? 0 : 1;

                    distance[i, j] = Math.Min(
                        Math.Min(distance[i - 1, j] + 1, distance[i, j - 1] + 1),
                        distance[i - 1, j - 1] + cost);
                }

            // Example: "aggregate rows" against "rows" is distance 10 over length 14, giving 1 -
            // 10/14 ≈ 0.286.
            double levenshteinDistance = 1.0 - ((double)distance[sourceWordCount, targetWordCount]) / Math.Max(source.Length, target.Length);

            // Weak scores are raised to 0.6 when the target regex matches inside the source, so
            // "rows" in "aggregate rows" becomes 0.6 and passes the 0.55 threshold. Callers pass
            // false to disable this.
            if (levenshteinDistance <= 0.5 && IsSequenceSearchMatches(source, target) && IsKeywordSequenceMatchable)
                levenshteinDistance = 0.6;

            return levenshteinDistance;
        }

        private static bool IsSequenceSearchMatches(string source, string target)
        {
            // The target is used as a regular expression pattern, not a literal, so pattern
            // characters in it keep their regex meaning.
            return Regex.Match(source, target).Success;
        }

        private void AddEmptyGroups()
        {
            // Workflow documents get two extra groups ahead of the shared categories.
            if (IdeManager.Instance.SelectedDocument is DocumentWindowWorkflowBaseWpf)
            {
                AddGroup(Localizable.Strings.WorkflowTask);
                AddGroup(Localizable.Strings.DatabaseOperations);
            }

            // Groups are added without a duplicate check, so this relies on Groups having been
            // cleared first. Empty ones are pruned later by RemoveEmptyGroup.
            AddGroup(Localizable.TemplateCategories.Sources);
            AddGroup(Localizable.TemplateCategories.Events);
            AddGroup(Localizable.TemplateCategories.Destinations);
            AddGroup(Localizable.TemplateCategories.Transformations);
            AddGroup(Localizable.TemplateCategories.Functions);
            AddGroup(Localizable.TemplateCategories.DataProfiling);
            AddGroup(Localizable.TemplateCategories.Resources);
            AddGroup(Localizable.TemplateCategories.AI);
            AddGroup(Localizable.TemplateCategories.DatabaseWriteStrategy);
            AddGroup(Localizable.TemplateCategories.DataWarehouse);
            AddGroup(Localizable.TemplateCategories.Services);
            AddGroup(Localizable.TemplateCategories.TextProcessors);
            AddGroup(Localizable.TemplateCategories.DynGp);
            AddGroup(Localizable.TemplateCategories.Edi);
            AddGroup(Localizable.TemplateCategories.TestingDiagnostics);
            AddGroup(Localizable.TemplateCategories.AnalyticalModels);
            AddGroup(Localizable.TemplateCategories.Visualization);

            // The Services group must already exist, because AddSubGroup indexes it directly.
            AddSubGroup(Localizable.TemplateCategories.Services, Localizable.TemplateCategories.Consumption);

            // Only R Dataflow should have publishing items
            if (IdeManager.Instance.SelectedDocument is DocumentWindowRDataflowWpf)
            {
                AddSubGroup(Localizable.TemplateCategories.Services, Localizable.TemplateCategories.Publishing);
            }
        }

        private void RemoveEmptyGroup()
        {
            // A group counts as empty when it has no entries at all, or when it holds only
            // subgroups that are themselves empty, checked recursively.
            bool HasNoItemsOrEmptySubgroups(ToolboxGroup group)
            {
                // A group is kept when it holds a plain item or a non-empty subgroup.
                foreach (var item in group.Items)
                {
                    // A subgroup only keeps its parent when the subgroup itself holds something,
                    // checked to any depth.
                    if (item is ToolboxGroup toolboxGroup)
                    {
                        if (!HasNoItemsOrEmptySubgroups(toolboxGroup))
                            return false;
                    }
                    else
                        return false;
                }
                // A group with no entries, or with only empty subgroups, counts as empty.
                return true;
            }

            // Iterates over a copy so that removing groups does not change the collection being
            // enumerated. Removal is by caption, which equals the key AddGroup used.
            foreach (var group in new List<ToolboxGroup>(toolBox.Groups.Values).ToArray())
            {
                if (HasNoItemsOrEmptySubgroups(group))
                {
                    // Only top-level groups are removed. Empty subgroups inside a kept group stay.
                    toolBox.Groups.Remove(group.Caption);
                }
            }
        }


        /// <summary>
        /// Puts each non-deprecated toolbox template into its category group, creating undeclared
        /// categories on demand. It also collects a copy of every item for the catch-all group.
        /// </summary>
        private void LoadShapes(IEnumerable<IFlowActionTemplate> tasks, bool IsIncludeAllItemCategory = true)
        {
            // Create an ItemCategory to include all the items
            ToolboxGroup allItemsGroup = new ToolboxGroup(_AllItems, toolBox);
            int index = 0;
            foreach (IFlowActionTemplate taskTemplate in tasks.Where(taskTemplate => !taskTemplate.IsDeprecated && taskTemplate.ShowInToolbox))
            {

                // Undeclared categories become new top-level groups, unless the category already
                // exists as a first-level entry of some group.
                if (!toolBox.Groups.ContainsKey(taskTemplate.Category) && !AnyGroupContainSubgroup(taskTemplate.Category))
                {
                    AddGroup(taskTemplate.Category);
                }

                ImageSource image = GetSmallTemplateImage(taskTemplate);
                // Each template name gets one image entry. A repeated name keeps the first image.
                if (!toolBox.ImageList.Images.ContainsKey(taskTemplate.Name))
                    toolBox.ImageList.Images.Add(taskTemplate.Name, image);

                ToolboxType dragInfo = new ToolboxType(new FlowToolBoxItemInfoTemplate(taskTemplate, CreateDummyAction(taskTemplate)));

                // Add item
                ToolboxItem tItem = new ToolboxItem(taskTemplate.Name, taskTemplate.Description, index, dragInfo, true, taskTemplate.Name);
                toolBox.AddItem(taskTemplate.Category, tItem);
                // The catch-all group gets its own ToolboxItem instance sharing the same drag
                // payload.
                allItemsGroup.Add(new ToolboxItem(taskTemplate.Name, taskTemplate.Description, index, dragInfo, true, taskTemplate.Name));

                index++;
            }

            // Data model documents pass false, so they get no catch-all group.
            if (IsIncludeAllItemCategory)
            {
                // Add group for all item category
                toolBox.Groups.Add(_AllItems, allItemsGroup);
            }
        }

        private bool AnyGroupContainSubgroup(string subGroupName)
        {
            // Looks only one level into each group and compares captions exactly, whether the
            // entry is a subgroup or an item.
            return toolBox.Groups
                .Any(x => x.Value.Items.Any(a => a.Caption == subGroupName));
        }

        // Adds empty group to toolbox
        private void AddGroup(string name)
        {
            // Restores the saved expanded state, and persists later toggles through
            // group_ExpandedChanged.
            var group = new ToolboxGroup(name, toolBox) { Expanded = GetDefaultExpandState(name) };
            group.ExpandedChanged += group_ExpandedChanged;
            toolBox.Groups.Add(name, group);
        }

        private void AddSubGroup(string groupName, string subGroupName)
        {
            var subGroup = CreateSubGroup(subGroupName);
            // The parent group must exist. The subgroup is also registered by name in SubGroups,
            // which is cleared on each rebuild.
            toolBox.Groups[groupName].Add(subGroup);
            toolBox.SubGroups.Add(subGroupName, subGroup);
        }

        private ToolboxGroup CreateSubGroup(string name)
        {
            var group = new ToolboxGroup(name, toolBox) { Expanded = GetDefaultExpandState(name) };
            group.ExpandedChanged += group_ExpandedChanged;
            return group;
        }

        // Fills toolbox from flow
        private void FillToolBox(ISupportsToolbox document)
        {
            // Renew the imagelist
            toolBox.ImageList = new Selmerel.BaseControls.ImageList.ImageListWPF(new System.Windows.Size(16, 16));

            // Get all task templates
            var tasks = FlowTemplateLoader.Instance.GetTasks(document);

            // Templates come first, so image indexes from LoadShapes start at 0 in the new list.
            LoadShapes(tasks, document is not DataModelDocument);

            // Functions and LLM templates are offered only for flow documents that allow function
            // templates. LLM templates are further limited to clients where IsFullClient is false.
            if (document is FlowDocument && ((FlowDocument)document).IsTemplateTypeAllowed(FlowActionTemplateType.Function))
            {
                LoadFunctions();

                if (!JaldaLinContext.IsFullClient)
                    LoadLlmTemplates();
            }
        }

        private void LoadFunctions()
        {
            var section = Localizable.TemplateCategories.Functions;
            // Relies on AddEmptyGroups having declared the Functions group.
            var templateGroup = toolBox.Groups[section];

            var functionsAllGroupName = Localizable.Strings.All;
            // An "All" subgroup lists every function alongside the per-category subgroups.
            templateGroup.AddGroup(functionsAllGroupName);
            var functionsAllGroup = (ToolboxGroup)templateGroup[functionsAllGroupName];

            // Right after the image list is renewed this adds the function icon as the last image,
            // which is what Count - 1 refers to below.
            if (!toolBox.ImageList.Images.ContainsKey(templateGroup.Name))
                toolBox.ImageList.Images.Add(templateGroup.Name, IconManager.GetImage("Function"));

            foreach (IMetaFunction function in JaldaLinContext.Functions.Functions)
            {
                if (function is not IRuleFunction ruleFunction)
                    continue;

                if (function.IsVariableLengthArgs || ruleFunction.IsAggregate)
                    continue;

                var taskTemplate = FlowTemplateLoader.Instance.Get("Function");
                ToolboxType dragInfo = new ToolboxType(new FlowToolBoxItemInfoFunction(function, CreateDummyFunctionAction(taskTemplate, function.Display)));

                var returntype = function.ReturnTypeShortText;
                returntype = function.Display + " - " + returntype;

                // Each function is added twice as separate ToolboxItem objects, once under All and
                // once under its category, sharing one drag payload.
                functionsAllGroup.Add(new ToolboxItem(function.Name, returntype, toolBox.ImageList.Images.Count - 1, dragInfo, false, templateGroup.Name));

                var category = "  " + function.Category;
                if (!templateGroup.ContainsKey(category))
                    templateGroup.AddGroup(category);

                ((ToolboxGroup)templateGroup[category]).Add(new ToolboxItem(function.Name, returntype, toolBox.ImageList.Images.Count - 1, dragInfo, false, templateGroup.Name));
            }
        }

        private bool GetDefaultExpandState(string caption)
        {
            // With no stored default, a group starts collapsed.
            if (JaldaLinContext.Client.UserContext.IndexOfDefault(_FlowToolBoxExpander + caption) >= 0)
            {
                // The value is stored as the text of a bool, so "True" converts back to true.
                return (bool)(Convert.ChangeType(JaldaLinContext.Client.UserContext[_FlowToolBoxExpander + caption].Value, typeof(bool)) ?? false);
            }
            return false;
        }

        private void group_ExpandedChanged(object sender, EventArgs e)
        {
            var gr = sender as ToolboxGroup;

            // Saves "True" or "False" under the prefix plus caption, which GetDefaultExpandState
            // reads when the group is next created.
            JaldaLinContext.Client.UserContext.DepositDefault(_FlowToolBoxExpander + gr?.Caption, gr?.Expanded.ToString());
        }

        private ImageSource GetSmallTemplateImage(IFlowActionTemplate taskTemplate)
        {
            // A direct cast, so a template image that is not an ImageSource throws
            // InvalidCastException.
            return (ImageSource)taskTemplate.Image;
        }

        private FlowDocumentItemAction CreateDummyAction(IFlowActionTemplate taskTemplate)
        {
            // The drag payload action is named after the template with a "_dummy" suffix.
            return new FlowDocumentItemAction(taskTemplate, taskTemplate.Name + "_dummy");
        }

        private FlowDocumentItemAction CreateDummyFunctionAction(IFlowActionTemplate taskTemplate, string functionDisplay)
        {
            var dummyFlowAction = new FlowDocumentItemAction(taskTemplate, taskTemplate.Name + "_dummy");
            ((DataflowItemDataFunctionMap)dummyFlowAction.ItemData).Function = functionDisplay;
            return dummyFlowAction;
        }

        private FlowDocumentItemAction CreateDummyLlmGenerationAction(LlmGenerationTemplate template)
        {            
            var taskTemplate = FlowTemplateLoader.Instance.Get("LLMGenerate");
            // Unlike the other payloads, this action takes the template name without the suffix,
            // and its item data must be DataflowItemDataLlmGeneration.
            var dummyFlowAction = new FlowDocumentItemAction(taskTemplate, taskTemplate.Name);
            ((DataflowItemDataLlmGeneration)dummyFlowAction.ItemData).SetTemplate(template);            
            return dummyFlowAction;
        }

        private void LoadLlmTemplates()
        {
            // LLM templates are listed only for QA or experimental license packages.
            if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
                return;

            var section = Localizable.TemplateCategories.AI;

            var templateGroup = toolBox.Groups[section];

            var allTemplates = Localizable. Strings.LlmGenerationTemplates;
            // All LLM templates go into one subgroup of the AI group, which AddEmptyGroups must
            // have declared.
            templateGroup.AddGroup(allTemplates);

            GetTemplateFiles().ForEach(file =>
            { 
                try
                {
                    var name = Path.GetFileNameWithoutExtension(file);
                    // Only the file name without extension is passed to Load, both for plug-in
                    // paths and embedded names.
                    var template = LlmGenerationTemplate.Load(Path.GetFileNameWithoutExtension(file), null);
                    var dragItemInfo = new ToolboxType(new FlowToolBoxItemInfoLlmTemplate(template, CreateDummyLlmGenerationAction(template)));

                    var description = Path.GetFileNameWithoutExtension(file);
                    ((ToolboxGroup)templateGroup[allTemplates]).Add(new ToolboxItem(name, description, toolBox.ImageList.Images.Count - 1, dragItemInfo, false, String.Empty));
                }
                catch (Exception ex)
                {
                    // A failing file is logged and skipped, so the remaining templates still load.
                    JaldaLinContext.EventLogWriter.Write($"Error loading template file {file}. {ex.Message}.", false);
                }
            });
        }

        private string[] GetTemplateFiles()
        {
            // Plug-in templates are read from PlugIn\LlmTemplates under the common application
            // data folder.
            var pluginsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PlugIn", "LlmTemplates");
            var fileList = GetFilesFromDirectory(pluginsPath);

            // Plug-in files are merged with embedded templates. Distinct removes only exact string
            // duplicates, so a full path and an embedded name both stay.
            return fileList.Length > 0 
                ? fileList.Concat(DataContracts.LlmResourceProvider.GetEmbeddedTemplateFiles("")).Distinct().ToArray() 
                : DataContracts.LlmResourceProvider.GetEmbeddedTemplateFiles("");
        }

        private static string[] GetFilesFromDirectory(string directory)
        {
            // A missing folder yields no files. Only "*.template" files directly in the folder are
            // returned.
            return !Directory.Exists(directory) 
                ? Array.Empty<string>() 
                : Directory.GetFiles(directory, "*.template");
        }

        internal bool GetItemOnCanvas(string itemName)
        {
            // The local variable shadows the toolBox field with the same control.
            var toolBox = GetToolbox();
            if (toolBox == null)
                return false;

            foreach (var group in toolBox.Groups.Values)
            {
                // The first caption match wins, in group order. A function listed under both All
                // and its category is found in whichever group comes first.
                var toolboxItem = NavigateToolboxGroup(group, itemName);
                if (toolboxItem != null)
                {
                    ((IAcceptItem)IdeManager.Instance.SelectedDocument).AcceptItem(toolboxItem);
                    return true;
                }
            }
            return false;
        }

        private ToolboxItem NavigateToolboxGroup(ToolboxGroup group , string itemName)
        {
            // A depth-first search through nested groups. Captions are compared exactly, including
            // case.
            foreach (var item in group.Items)
            {
                if (item is ToolboxGroup toolboxGroup)
                {
                    var foundItem = NavigateToolboxGroup(toolboxGroup, itemName);
                    if (foundItem != null)
                        return foundItem;
                }
                else if (item.Caption == itemName)
                {
                    return (ToolboxItem)item;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Drag payload for an LLM generation template, carrying the template next to its action.
        /// </summary>
        internal class FlowToolBoxItemInfoLlmTemplate : FlowToolBoxItemInfo
        {
            public FlowToolBoxItemInfoLlmTemplate(LlmGenerationTemplate template, FlowDocumentItemAction action) : base(action) => Template = template;

            public LlmGenerationTemplate Template { get; }
        }
    }

    /// <summary>
    /// Base of every drag payload placed in a ToolboxType: the action built for the toolbox entry.
    /// </summary>
    internal abstract class FlowToolBoxItemInfo
    {
        protected FlowToolBoxItemInfo(FlowDocumentItemAction action)
        {
            Action = action;
        }

        public FlowDocumentItemAction Action { get; }
    }

    /// <summary>
    /// Payload for a function entry, keeping the metadata function next to its action.
    /// </summary>
    internal class FlowToolBoxItemInfoFunction : FlowToolBoxItemInfo
    {
        public FlowToolBoxItemInfoFunction(IMetaFunction function, FlowDocumentItemAction action) : base(action)
        {
            Function = function;
        }

        public IMetaFunction Function { get; }
    }

    /// <summary>
    /// Payload for a task template entry, keeping the template next to its action.
    /// </summary>
    internal class FlowToolBoxItemInfoTemplate : FlowToolBoxItemInfo
    {
        public FlowToolBoxItemInfoTemplate(IFlowActionTemplate template, FlowDocumentItemAction action) : base(action)
        {
            Template = template;
        }

        public IFlowActionTemplate Template { get; }
    }
}
