/*
 * Backs a WPF view that lists pre-built AI flow templates, filters them by category and search
 * text, and copies a chosen template into the open project. The constructor starts
 * LoadTemplatesAsync without awaiting it. That load fills _allTemplates, rebuilds the category
 * list and runs the filter, so the view shows the loading state first and the results after.
 * FilteredTemplates and Categories keep the same collection instances and are cleared and refilled
 * rather than replaced. Adding a template downloads the flow and each tool it calls, rewrites the
 * flow's function list to catalog names, saves both files and registers them with the project.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Models;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Services;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.ViewModels
{
    public class PreBuiltTemplatesViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the template list and resolves a tool template for each function of an added
        /// flow.
        /// </summary>
        private readonly PreBuiltTemplateService _templateService;
        /// <summary>
        /// Unfiltered master list; ApplyFilter rebuilds FilteredTemplates from it on every call.
        /// </summary>
        private ObservableCollection<TemplateItemModel> _allTemplates;
        private ObservableCollection<TemplateItemModel> _filteredTemplates;
        private ObservableCollection<CategoryItemModel> _categories;
        /// <summary>
        /// The literal "All Categories" is the no-filter value. ApplyFilter compares against the
        /// same text and UpdateCategories creates it, so all three must stay in step.
        /// </summary>
        private string _selectedCategory = "All Categories";
        private string _searchText = string.Empty;
        /// <summary>
        /// Starts true so the view is in the loading state before LoadTemplatesAsync runs.
        /// </summary>
        private bool _isLoading = true;
        private string _loadingMessage = "Loading templates...";

        public PreBuiltTemplatesViewModel()
        {
            _templateService = new PreBuiltTemplateService();
            _allTemplates = new ObservableCollection<TemplateItemModel>();
            _filteredTemplates = new ObservableCollection<TemplateItemModel>();
            _categories = new ObservableCollection<CategoryItemModel>();

            // A CommandParameter of the wrong type becomes null through the as casts, and both
            // handlers then do nothing.
            SelectCategoryCommand = new RelayCommand(parameter => OnSelectCategory(parameter as CategoryItemModel));

            AddToProjectCommand = new RelayCommand(parameter => OnAddToProject(parameter as TemplateItemModel));

            // LoadTemplatesAsync catches any exception itself and reports it through
            // LoadingMessage, so the discarded task carries no error. The constructor returns
            // before loading finishes.
            _ = LoadTemplatesAsync();
        }

        #region Properties
        /// <summary>
        /// The setter exists, but this class only clears and refills the current instance.
        /// </summary>
        public ObservableCollection<TemplateItemModel> FilteredTemplates
        {
            get => _filteredTemplates;
            set
            {
                var oldValue = _filteredTemplates;
                _filteredTemplates = value;
                OnPropertyChanged(oldValue, value, nameof(FilteredTemplates));
            }
        }

        public ObservableCollection<CategoryItemModel> Categories
        {
            get => _categories;
            set
            {
                var oldValue = _categories;
                _categories = value;
                OnPropertyChanged(oldValue, value, nameof(Categories));
            }
        }

        public string SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                var oldValue = _selectedCategory;
                _selectedCategory = value;
                OnPropertyChanged(oldValue, value, nameof(SelectedCategory));
                // Every assignment refilters, even when the value is unchanged.
                ApplyFilter();
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                var oldValue = _searchText;
                _searchText = value;
                OnPropertyChanged(oldValue, value, nameof(SearchText));
                // Refilters on every assignment, so each change of the bound text updates the
                // list.
                ApplyFilter();
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                var oldValue = _isLoading;
                _isLoading = value;
                OnPropertyChanged(oldValue, value, nameof(IsLoading));
            }
        }

        public string LoadingMessage
        {
            get => _loadingMessage;
            set
            {
                var oldValue = _loadingMessage;
                _loadingMessage = value;
                OnPropertyChanged(oldValue, value, nameof(LoadingMessage));
            }
        }

        /// <summary>
        /// Counts all loaded templates, not the filtered ones. ApplyFilter raises its change
        /// notification because the property has no setter.
        /// </summary>
        public int TotalTemplatesCount => _allTemplates.Count;
        #endregion

        #region Commands
        public ICommand SelectCategoryCommand { get; }
        public ICommand AddToProjectCommand { get; }
        #endregion

        private async Task LoadTemplatesAsync()
        {
            try
            {
                IsLoading = true;
                LoadingMessage = "Loading templates...";
                // The await has no ConfigureAwait, so the collection updates below resume on the
                // context that started the load.
                var templates = await _templateService.LoadAvailableTemplateCategoriesAsync();

                // _allTemplates must be filled first, because both UpdateCategories and
                // ApplyFilter read it.
                _allTemplates.Clear();
                foreach (var template in templates)
                {
                    _allTemplates.Add(template);
                }

                UpdateCategories();
                ApplyFilter();
                IsLoading = false;
            }
            catch (Exception ex)
            {
                // IsLoading is still cleared on failure, which ends the loading state while the
                // error text stays in LoadingMessage.
                LoadingMessage = $"Failed to load templates: {ex.Message}";
                IsLoading = false;
            }
        }

        private void UpdateCategories()
        {
            Categories.Clear();

            // The no-filter entry goes first and starts selected; it is not sorted with the rest.
            Categories.Add(new CategoryItemModel
            {
                Name = "All Categories",
                IsSelected = true,
            });

            // Distinct drops repeats and OrderBy uses the default string comparer. For example,
            // categories Sales, Finance, Sales give Finance then Sales, after All Categories.
            var uniqueCategories = _allTemplates
                .Select(t => t.Category)
                .Distinct()
                .OrderBy(c => c);

            foreach (var category in uniqueCategories)
            {
                Categories.Add(new CategoryItemModel
                {
                    Name = category,
                    IsSelected = false,
                });
            }
        }

        private void ApplyFilter()
        {
            // Refills the existing collection instead of assigning a new one, so bindings keep the
            // same instance.
            FilteredTemplates.Clear();

            var filtered = _allTemplates.AsEnumerable();

            // Exact, case-sensitive category match.
            if (SelectedCategory != "All Categories")
            {
                filtered = filtered.Where(t => t.Category == SelectedCategory);
            }

            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                // Lowercasing both sides makes the match case-insensitive. For example, search
                // "INV" keeps a template titled "Invoice Parser", or one whose description or
                // category contains "inv". With a category also selected, both conditions must
                // hold.
                var searchLower = SearchText.ToLower();
                filtered = filtered.Where(t =>
                    t.Title.ToLower().Contains(searchLower) ||
                    t.Description.ToLower().Contains(searchLower) ||
                    t.Category.ToLower().Contains(searchLower));
            }

            foreach (var template in filtered)
            {
                FilteredTemplates.Add(template);
            }

            // Trigger UI update for Total Templates Count
            OnPropertyChanged(null, TotalTemplatesCount, nameof(TotalTemplatesCount));
        }

        /// <summary>
        /// Ignores null. Otherwise it deselects every chip and selects the passed one, so only one
        /// shows selected, and the SelectedCategory setter then refilters.
        /// </summary>
        private void OnSelectCategory(CategoryItemModel categoryItem)
        {
            if (categoryItem != null)
            {
                foreach (var category in Categories)
                {
                    category.IsSelected = false;
                }

                categoryItem.IsSelected = true;
                SelectedCategory = categoryItem.Name;
            }
        }

        /// <summary>
        /// Async void; an exception after an await is caught here and shown as an error.
        /// </summary>
        private async void OnAddToProject(TemplateItemModel template) 
        {
            if (template != null)
            {
                try
                {
                    // Stops with an error when no project context exists. Later steps,
                    // GetUpdatedFunctionName among them, read the current project path.
                    var isProjectInstanceAvailable = IdeManager.Instance.ProjectController?.GetProjectContext();
                    if (isProjectInstanceAvailable == null)
                    {
                        InfoBoxWPF.ShowError("Please open project to generate pre-build template");
                        return;
                    }

                    // Checks the template's source path before anything is downloaded.
                    var isFileExists = await FilePath.FileExistsAsync(template.TemplatePath);
                    if (!isFileExists)
                    {
                        InfoBoxWPF.ShowError($"File: {template.TemplatePath} does not exist");
                        return;
                    }

                    var currentProjectPath = IdeManager.Instance.ProjectController?.CurrentProjectPath;
                    // The flow goes into GetDirectoryName of CurrentProjectPath under the
                    // template's own file name, and is later read back from newFlowFilePath.
                    var projectDir = FilePath.GetDirectoryName(currentProjectPath);
                    var fileName = FilePath.GetFileName(template.TemplatePath);
                    var newFlowFilePath = FilePath.Combine(projectDir, fileName);

                    // Called with the source path, the target directory and the file name; the
                    // load below reads the flow from the combined path.
                    CloudPath.Download(template.TemplatePath , projectDir , fileName);

                    var flowPersister = new AiFlowPersister();
                    var flowDocument = flowPersister.LoadXmlFromFile(newFlowFilePath);

                    // A flow that fails to load ends the command without a message.
                    if (flowDocument == null)
                    {
                        return;
                    }

                    // Name is set to the new local path before the flow is saved.
                    flowDocument.Name = newFlowFilePath;

                    var updatedFunctionName = new List<string>();
                    // Only the first LLM call item is examined; any other LLM call items keep
                    // their functions as loaded.
                    var llmCallItem = flowDocument.ItemDatas.OfType<AiFlowItemDataLlmCall>().FirstOrDefault();

                    if (llmCallItem?.Template != null)
                    {
                        // Each function reference is resolved to a tool template. A function with
                        // no tool template adds nothing to updatedFunctionName.
                        foreach (var function in llmCallItem.Template.Functions)
                        {
                            var functionTemplate = await _templateService.LoadTemplateToolByArtifactPathAsync(function);
                            if(functionTemplate != null)
                            {
                                var toolFileName = FilePath.GetFileName(functionTemplate.TemplatePath);
                                var newToolFlowFilePath = FilePath.Combine(projectDir, toolFileName);
                                CloudPath.Download(functionTemplate.TemplatePath, projectDir, toolFileName);

                                var toolPersister = new AiToolFlowPersister();
                                var aiToolFlowDocument = toolPersister.LoadXmlFromFile(newToolFlowFilePath);
                                // A tool file that fails to load is skipped, like a function with
                                // no tool template.
                                if (aiToolFlowDocument == null)
                                {
                                    continue;
                                }

                                // As with the flow, Name is set to the local path before saving.
                                aiToolFlowDocument.Name = newToolFlowFilePath;
                                aiToolFlowDocument.Save(newToolFlowFilePath);

                                // The tool is saved before its catalog name is built from that
                                // path and before it is added to the project.
                                updatedFunctionName.Add(GetUpdatedFunctionName(newToolFlowFilePath));
                                IdeManager.Instance.ProjectController?.AddExisting(projectDir, null, new[] { newToolFlowFilePath });
                            }
                        }
                    }

                    // Replaces the loaded function list with the catalog names, so unresolved or
                    // unloadable tools drop out. For example, functions [a, b] where only a
                    // resolves leave a single catalog name.
                    if (llmCallItem?.Template != null)
                    {
                        llmCallItem.Template.Functions.Clear();
                        llmCallItem.Template.Functions.AddRange(updatedFunctionName);
                    }

                    // The flow is saved only after its function list is rewritten, and is then
                    // added to the project and opened.
                    flowDocument.Save(newFlowFilePath);

                    IdeManager.Instance.ProjectController?.AddExisting(projectDir, null, new[] { newFlowFilePath });
                    IdeManager.Instance.ProjectController?.OpenFile(newFlowFilePath);
                }
                catch (Exception ex)
                {
                    InfoBoxWPF.ShowError($"Failed to add template: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Builds a name of the form "Catalog{category}.{function}" from the tool file's catalog
        /// path relative to the project and from its file type. It reads CurrentProjectPath
        /// directly, and OnAddToProject calls it only after finding a project context.
        /// </summary>
        private string GetUpdatedFunctionName(string filePath)
        {
            ResourceCatalogPathHandler resourceCatalogPathHandler = new(null);
            var projectDirectoryPath = IdeManager.Instance.ProjectController.CurrentProjectPath;
            var catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);
            // The artifact name comes from the catalog file name without extension; the namespace
            // comes from the catalog path measured against the project path.
            var artifactName = resourceCatalogPathHandler.GetValidArtifactName(FilePath.GetFileNameWithoutExtension(catalogFilePath));
            var artifactNamespace = resourceCatalogPathHandler.GetValidArtifactNamespace(catalogFilePath, projectDirectoryPath);
            var artifactPath = resourceCatalogPathHandler.GetArtifactPath(artifactName, artifactNamespace);
            
            var artifactCategory = Selmerel.AI.Tools.CatalogArtifactAiFunctionCallPathBuilder.GetArtifactCategory(FilePath.GetFileType(filePath));
            var functionName = Selmerel.AI.Tools.CatalogArtifactAiFunctionCallPathBuilder.BuildFunctionName(artifactPath);
            var fullFunctionName = $"Catalog{artifactCategory}.{functionName}";

            return fullFunctionName;
        }
    }
}
