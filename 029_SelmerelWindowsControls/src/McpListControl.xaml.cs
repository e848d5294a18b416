using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.AI.Tools;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent.Utils;
using QuaneniaSoftware.Windows.Controls.Grids;
using QuaneniaSoftware.Windows.Extensions;
namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for McpListControl.xaml
    /// </summary>
    public partial class McpListControl : BaseUserControlWPF
    {
        /// <summary>
        /// Three-state is on so a category node can show a partial state when only some of its
        /// functions are ticked.
        /// </summary>
        public McpListControl()
        {
            InitializeComponent();
            FunctionsList.ItemCheckedChanged += FunctionsList_ItemCheckedChanged;
            FunctionsList.SupportsThreeState = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether only functions in the context are allowed.
        /// </summary>
        public bool OnlyAllowContextFunctions { get; set; }

        /// <summary>
        /// Gets or sets the collection of available MCP functions.
        /// </summary>
        public ObservableCollection<FunctionDefinition> Functions { get; set; } = [];

        /// <summary>
        /// Set for the whole span from RefreshView until LoadAllFunctionsAsync has finished
        /// rebuilding and re-ticking the tree, so the checked-change events raised in that span are
        /// ignored.
        /// </summary>
        private bool ModifiedByRefresh;

        /// <summary>
        /// Incremented on every refresh so only the most recent load fills the tree.
        /// </summary>
        private int RefreshGeneration;

        /// <summary>
        /// Rebuilds the bound list from every currently checked leaf rather than applying the
        /// single change, so the stored selection always mirrors the tree.
        /// </summary>
        private void FunctionsList_ItemCheckedChanged(object sender, CheckableItemChangedEventArgs e)
        {
            // When a checkbox change is triggered by a refresh and not by clicking it, don't change selected functions
            if (ModifiedByRefresh) return;

            // if this is a context function, update context functions
            if (OnlyAllowContextFunctions && HasContextFunctions is not null)
            {
                // The list is cleared and refilled, so an empty check set leaves no allowed
                // context functions.
                HasContextFunctions.ContextFunctions.Clear();

                var items = FunctionsList.CheckedItems;
                var selectedFunctions = GetSelectedFunctions();
                foreach (var function in selectedFunctions)
                {
                    HasContextFunctions.ContextFunctions.Add(function);
                }
            }
            // Update functions list
            else if (!OnlyAllowContextFunctions && HasFunctions is not null)
            {
                // Functions are stored as "Category.Name", e.g. category "CatalogFlow" and name
                // "run" gives "CatalogFlow.run"; SetSelectedFunctions matches on the same form.
                HasFunctions.Functions.Clear();

                var items = FunctionsList.CheckedItems;
                var selectedFunctions = GetSelectedFunctions();
                foreach (var function in selectedFunctions)
                {
                    HasFunctions.Functions.Add(function.Category + "." + function.Name);
                }
            }            
        }

        /// <summary>
        /// Ticks tree items from the stored selection. Tree paths are built from display names, so
        /// lookups use "Category.DisplayName", not the stored name.
        /// </summary>
        private void SetSelectedFunctions()
        {
            // if context function, add context function
            if (OnlyAllowContextFunctions && HasContextFunctions != null)
            {
                foreach (var functionName in HasContextFunctions.ContextFunctions.ToArray())
                {
                    var functionDisplayName = GetFunctionDisplayName(functionName);

                    var functionDisplayNameWithCategory =
                        functionName.Category != null
                            ? $"{functionName.Category}.{functionDisplayName}"
                            : functionDisplayName;

                    // Only context functions that exist in the tree are ticked; stored ones with
                    // no matching item are skipped and left in the context list.
                    if (FunctionsList.GetItemByFullPath(functionDisplayNameWithCategory) is CheckableItem item)
                    {
                        item.IsSelected = true;
                        var functionIdentifier = functionName.Category + "." + functionName.Name;
                        // Replaces the loaded definition with the stored context function, keyed
                        // by "Category.Name", so no duplicate entry is left in Functions.
                        Functions.RemoveAll(function => string.Equals(function.Category + "." + function.Name, functionIdentifier));
                        Functions.Add(functionName);
                    }
                }

                // Expanding is deferred until the tree has processed the new selection; the null
                // checks cover the control being torn down in the meantime.
                Dispatcher.BeginInvoke(() =>
                {
                    FunctionsList?.RootCheckableItem?.ExpandSelectedItems();
                });
            }
            else if (!OnlyAllowContextFunctions && HasFunctions != null)
            {
                foreach (var functionName in HasFunctions.Functions.ToArray())
                {
                    // A stored name with no loaded definition, for example an internal-only tool
                    // filtered out for this licence, is skipped and never ticked.
                    var function = Functions?.FirstOrDefault(f => f.Category + "." + f.Name == functionName);
                    if (function is not null)
                    {
                        var functionDisplayName = GetFunctionDisplayName(function);
                        var functionDisplayNameWithCategory =
                            function.Category != null
                                ? $"{function.Category}.{functionDisplayName}"
                                : functionDisplayName;

                        if (FunctionsList.GetItemByFullPath(functionDisplayNameWithCategory) is CheckableItem item)
                        {
                            item.IsSelected = true;
                        }
                    }
                }

                Dispatcher.BeginInvoke(() =>
                {
                    FunctionsList?.RootCheckableItem?.ExpandSelectedItems();
                });
            }
        }

        /// <summary>
        /// Gets the list of selected MCP functions.
        /// </summary>
        public List<FunctionDefinition> GetSelectedFunctions()
        {
            var selectedFunctions = new List<FunctionDefinition>();
            foreach (CheckableItem item in FunctionsList.CheckedItems)
            {
                if (item.Tag is FunctionDefinition function)
                {
                    selectedFunctions.Add(function);
                }
            }

            return selectedFunctions;
        }

        /// <summary>
        /// Gets the display name to be shown in the list.
        /// </summary>
        private string GetFunctionDisplayName(FunctionDefinition function)
        {
            // Use DisplayName if available, otherwise use Name
            return string.IsNullOrWhiteSpace(function.DisplayName) ? function.Name : function.DisplayName;
        }

        /// <summary>
        /// Gets the current McpList object if it has McpFunctions
        /// </summary>
        public IHasMcpFunctions HasFunctions => (IHasMcpFunctions)CurrentInstance;

        /// <summary>
        /// Gets the current McpList object if it has context functions
        /// </summary>
        public IHasContextFunctions HasContextFunctions => (IHasContextFunctions)CurrentInstance;

        /// <summary>
        /// Clears the tree and shows the progress bar while tools load; ModifiedByRefresh stays set
        /// until loading finishes, which only happens on success.
        /// </summary>
        protected override void RefreshView()
        {
            ModifiedByRefresh = true;
            RefreshGeneration++;
            base.RefreshView();
            ProgressContainer.Visibility = Visibility.Visible;
            FunctionsList.Visibility = Visibility.Collapsed;
            FunctionsList.RemoveAllItems();
            // Fire-and-forget; LoadFunctionsAsync catches its own errors and reports them as a
            // toast.
            _ = LoadFunctionsAsync();
        }


        /// <summary>
        /// Load functions asychronously
        /// </summary>
        private async Task LoadFunctionsAsync()
        {
            var generation = RefreshGeneration;
            try
            {
                var availableTools = await
                    AiAgentFunctionHelper.GetAllAvailableFunctions(Selmerel.Transfer.AiAgent.AiAgentSession.BuildDummySession());

                // The tree and Functions are touched only on the UI thread, whatever thread the
                // awaited call resumes on.
                await Dispatcher.BeginInvoke(() =>
                {
                    if (generation != RefreshGeneration) return;
                    Functions = new ObservableCollection<FunctionDefinition>(availableTools);
                    LoadAllFunctionsAsync();
                });
            }
            catch (Exception ex)
            {
                // On failure the progress bar stays visible and ModifiedByRefresh stays set, so
                // user clicks do not update the selection.
                await Dispatcher.BeginInvoke(() =>
                {
                    ToastNotification.ShowError(
                        new Exception($"Unable to load tools: {ex.Message}", ex));
                });
            }
        }

        /// <summary>
        /// Builds AI functions for all executable artifacts in the current project.
        /// </summary>
        /// <returns>A list of AI function definitions for project artifacts.</returns>
        private List<FunctionDefinition> BuildProjectAiTools()
        {
            var projectAiTools = new List<FunctionDefinition>();
            var catalogHandler = new ResourceCatalogPathHandler();
            var foundKnownFiles =
                JaldaLinContext.ProjectController?.FindFilesForExtension(FileType.AiToolFlow.ToString());
            if (foundKnownFiles is null)
            {
                return projectAiTools;
            }

            // A file that fails to load or is not an AiToolFlowDocument is skipped so one bad file
            // does not drop the rest.
            foreach (var sharedResourceFilePath in foundKnownFiles)
            {
                try
                {
                    var artifactPath =
                        ResourceCatalogPathHandler.GetCatalogFilePath(sharedResourceFilePath.Path);
                    var displayName =
                        catalogHandler.GetValidArtifactName(
                            FilePath.GetFileNameWithoutExtension(artifactPath));
                    var displayNamespace = catalogHandler.GetValidArtifactNamespace(
                        artifactPath, JaldaLinContext.ProjectController.CurrentProjectPath);
                    var displayArtifactPath =
                        catalogHandler.GetArtifactPath(displayName, displayNamespace);
                    var category =
                        CatalogArtifactAiFunctionCallPathBuilder.GetArtifactCategory(FilePath.GetFileType(sharedResourceFilePath.Path));
                    
                    var doc = FlowDocument.Load(sharedResourceFilePath.Path, FileType.AiToolFlow,
                                JaldaLinContext.ProjectController.GetProjectContext()) as
                            AiToolFlowDocument;

                    if (doc is null)
                    {
                        continue;                        
                    }
                    
                    var signature =
                        BuildAiToolSignature(displayArtifactPath, category, displayName, doc);
                    if (signature is not null)
                    {
                        projectAiTools.Add(signature);
                    }
                }
                catch 
                {
                    // Ignore file loading errors
                }
            }

            return projectAiTools;
        }

        /// <summary>
        /// Builds an AI function definition from an artifact specification.
        /// </summary>
        /// <param name="artifactPath">The artifact path.</param>
        /// <param name="category">The artifact category.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="doc">The artifact document.</param>
        /// <returns>A <see cref="FunctionDefinition"/> for the artifact.</returns>
        private FunctionDefinition BuildAiToolSignature(string artifactPath, string category, string displayName, ObservedDocument doc)
        {
            // Convert parameters
            var parameters = ResourceCatalogDetailsManagerHelper.BuildAiToolParameters(doc)
                .Concat(new[] { FunctionParameter.GetReasonParameter() })
                .ToList();

            // Category gets a "Catalog" prefix, e.g. category "Flow" becomes "CatalogFlow". A
            // reason parameter is always appended to the artifact's own parameters.
            var signature = new FunctionDefinition
            {
                Name = CatalogArtifactAiFunctionCallPathBuilder.BuildFunctionName(artifactPath),
                DisplayName = displayName,
                Description = (doc as IProvidesDocumentDescription)?.GetDescription(),
                Parameters = parameters,
                ReturnType = "string",
                Category = $"Catalog{category}"
            };

            return signature;
        }


        /// <summary>
        /// Load functions from project.functions file and populate tree view
        /// </summary>
        private void LoadAllFunctionsAsync()
        {
            // Ensure Functions is initialized, otherwise foreach will fail with null reference,
            // Functions is never assigned if there are no MCP functions defined.
            Functions ??= [];

            // filter out internal use only functions unless the current package is QA or experimental
            if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                // Filtered in place, clear then re-add, so the same collection instance is kept.
                var filteredFunctions = new List<FunctionDefinition>();
                foreach (var function in Functions)
                {
                    if (!function.IsForInternalUseOnly)
                    {
                        filteredFunctions.Add(function);
                    }
                }

                Functions.Clear();
                foreach (var filteredFunction in filteredFunctions)
                {
                    Functions.Add(filteredFunction);
                }
            }

            // Populate with custom functions
            foreach (var function in Functions)
            {
                var parent = FunctionsList.RootCheckableItem;
                if (function.Category is not null)
                {
                    // split category by "." and add each part as a child node
                    var categories = function.Category.Split(".");
                    // Builds the path one segment at a time, e.g. "A.B" looks up "A" then "A.B",
                    // reusing existing nodes and adding missing ones.
                    string path = string.Empty;
                    foreach (var category in categories)
                    {
                        path += category;
                        // An existing node is reused only when its text matches the segment;
                        // otherwise a new child is added under the current parent.
                        if (FunctionsList.GetItemByFullPath(path) is not CheckableItem item || item.Text != category)
                        {
                            parent = parent?.AddItem(category);
                        }
                        else
                        {
                            parent = item;
                        }

                        path += ".";
                    }
                }

                var functionDisplayName = GetFunctionDisplayName(function);
                // Leaves are keyed by display name; two functions in one category with the same
                // display name resolve to one path when ticking.
                var checkableItem = parent?.AddItem(functionDisplayName);
                if (checkableItem is not null)
                {
                    checkableItem.Tag = function;
                }
            }

            // Sort the tree alphabetically
            FunctionsList.RootCheckableItem?.SortAll();
            // Selection is restored after sorting and before ModifiedByRefresh is cleared, so the
            // ticks it sets are not written back.
            SetSelectedFunctions();
            ProgressContainer.Visibility = Visibility.Collapsed;
            FunctionsList.Visibility = Visibility.Visible;
            ModifiedByRefresh = false;
        }
    }
}
