/*
 * Drives the pre-built tools browser: it loads the catalog once at construction, keeps every tool
 * in _allTools, and rebuilds FilteredTools whenever the category or search text changes. The
 * selection command marks one category and sets SelectedCategory, which reapplies the filter.
 * Adding a tool copies its file into the open project's directory, renames the model to that local
 * path, saves it and registers it with the project.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Models;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Services;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;


namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.ViewModels;

public class PreBuiltToolsViewModel : ViewModelBase
{
    private readonly PreBuiltToolService _toolService;
    private ObservableCollection<ToolItemModel> _allTools;
    private ObservableCollection<ToolItemModel> _filteredTools;
    private ObservableCollection<ToolCategoryItemModel> _categories;
    /// <summary>
    /// Must match the name used in UpdateCategories and ApplyFilter; that exact string means no
    /// category filter.
    /// </summary>
    private string _selectedCategory = "All Categories";
    private string _searchText = string.Empty;
    private bool _isLoading = true;
    private string _loadingMessage = "Loading tools...";

    public PreBuiltToolsViewModel()
    {
        _toolService = new PreBuiltToolService();
        _allTools = new ObservableCollection<ToolItemModel>();
        _filteredTools = new ObservableCollection<ToolItemModel>();
        _categories = new ObservableCollection<ToolCategoryItemModel>();

        SelectCategoryCommand = new RelayCommand(
            parameter => OnSelectCategory(parameter as ToolCategoryItemModel)
        );

        AddToProjectCommand = new RelayCommand(
            parameter => OnAddToProject(parameter as ToolItemModel)
        );

        // Started without awaiting; LoadToolsAsync catches its own exceptions, so until it
        // finishes the collections stay empty and IsLoading stays true.
        _ = LoadToolsAsync();
    }

    public ObservableCollection<ToolItemModel> FilteredTools
    {
        get => _filteredTools;
        set
        {
            var old = _filteredTools;
            _filteredTools = value;
            OnPropertyChanged(old, value);
        }
    }

    public ObservableCollection<ToolCategoryItemModel> Categories
    {
        get => _categories;
        set
        {
            var old = _categories;
            _categories = value;
            OnPropertyChanged(old, value);
        }
    }

    public string SelectedCategory
    {
        get => _selectedCategory;
        set
        {
            var old = _selectedCategory;
            _selectedCategory = value;
            OnPropertyChanged(old, value);
            ApplyFilter();
        }
    }

    public string SearchText
    {
        get => _searchText;
        set
        {
            var old = _searchText;
            _searchText = value;
            OnPropertyChanged(old, value);
            ApplyFilter();
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            var old = _isLoading;
            _isLoading = value;
            OnPropertyChanged(old, value);
        }
    }

    public string LoadingMessage
    {
        get => _loadingMessage;
        set
        {
            var old = _loadingMessage;
            _loadingMessage = value;
            OnPropertyChanged(old, value);
        }
    }

    /// <summary>
    /// Counts all loaded tools, not the filtered ones; because it is a computed property, its
    /// notification comes from ApplyFilter.
    /// </summary>
    public int TotalToolsCount => _allTools.Count;

    public ICommand SelectCategoryCommand { get; }
    public ICommand AddToProjectCommand { get; }

    private async Task LoadToolsAsync()
    {
        try
        {
            IsLoading = true;
            LoadingMessage = "Loading tools...";

            var tools = await _toolService.LoadAvailableToolsAsync();

            _allTools.Clear();
            foreach (var tool in tools)
            {
                _allTools.Add(tool);
            }

            // Categories are rebuilt before filtering so the list reflects the new tools, while
            // the filter still uses the current SelectedCategory.
            UpdateCategories();
            ApplyFilter();

            IsLoading = false;
        }
        catch (Exception ex)
        {
            // IsLoading is cleared and LoadingMessage now carries the error text in place of the
            // loading text.
            LoadingMessage = $"Failed to load tools: {ex.Message}";
            IsLoading = false;
        }
    }

    private void UpdateCategories()
    {
        Categories.Clear();

        Categories.Add(new ToolCategoryItemModel
        {
            Name = "All Categories",
            IsSelected = true
        });

        // Distinct names are sorted in default string order: tools in categories B, A and B give
        // the entries All Categories, A and B.
        var distinctCategories = _allTools.Select(t => t.Category).Distinct().OrderBy(c => c);
        foreach (var category in distinctCategories)
        {
            Categories.Add(new ToolCategoryItemModel
            {
                Name = category,
                IsSelected = false
            });
        }
    }

    private void ApplyFilter()
    {
        // FilteredTools is emptied and refilled in place, so a view bound to it keeps the same
        // collection instance.
        FilteredTools.Clear();

        var filtered = _allTools.AsEnumerable();

        if (SelectedCategory != "All Categories")
        {
            filtered = filtered.Where(t => t.Category == SelectedCategory);
        }

        if (!string.IsNullOrWhiteSpace(SearchText))
        {
            // Search is a lowercase substring match on name, description or category: 'csv'
            // matches a description 'Export CSV rows', and whitespace-only text applies no search.
            var searchLower = SearchText.ToLower();
            filtered = filtered.Where(t =>
                t.Name.ToLower().Contains(searchLower) ||
                t.Description.ToLower().Contains(searchLower) ||
                t.Category.ToLower().Contains(searchLower)
            );
        }

        foreach (var tool in filtered)
        {
            FilteredTools.Add(tool);
        }

        // TotalToolsCount is raised explicitly with a null old value because it has no setter of
        // its own.
        OnPropertyChanged(null, TotalToolsCount, nameof(TotalToolsCount));
    }

    /// <summary>
    /// A null or non-category command parameter is ignored; otherwise all flags are cleared, the
    /// clicked entry is marked, and setting SelectedCategory refilters.
    /// </summary>
    private void OnSelectCategory(ToolCategoryItemModel? categoryItem)
    {
        if (categoryItem == null)
            return;

        foreach (var cat in Categories)
        {
            cat.IsSelected = false;
        }

        categoryItem.IsSelected = true;
        SelectedCategory = categoryItem.Name;
    }

    /// <summary>
    /// async void because it is a command handler; exceptions thrown after an await are caught
    /// here and shown as an error.
    /// </summary>
    private async void OnAddToProject(ToolItemModel? tool)
    {
        if (tool == null)
            return;

        // Adding requires an open project; without a project context the user gets an error and
        // nothing is copied.
        var project = IdeManager.Instance.ProjectController?.GetProjectContext();

        if (project == null)
        {
            InfoBoxWPF.ShowError($"Please open project to generate pre-build tool");
            return;
        }
        
        try
        {
            var isFileExist = await FilePath.FileExistsAsync(tool.Path, null);

            if (!isFileExist)
            {
                InfoBoxWPF.ShowError($"File: {tool.Path} does not exist");
                return;
            }

            var projectDirectory = FilePath.GetDirectoryName(IdeManager.Instance.ProjectController?.CurrentProjectPath, true);

            var name = FilePath.GetFileName(tool.Path);
            // The local copy keeps the source file name, so a tool file named tool.xml lands as
            // tool.xml in the project directory.
            var toolPath = FilePath.Combine(projectDirectory, name);


            CloudPath.Download(tool.Path, projectDirectory, name);

            var persister = new AiToolFlowPersister();
            // The downloaded file is loaded as a tool flow, renamed to its full local path and
            // saved back to that path.
            var model = persister.LoadXmlFromFile(toolPath);
        
            model.Name = toolPath;
            model.Save(toolPath);

            IdeManager.Instance.ProjectController?.AddExisting(projectDirectory, null, new string[] { toolPath }, true);
        }
        catch (Exception ex)
        {
            // Any failure from the existence check onward becomes an error box instead of escaping
            // the async void handler.
            InfoBoxWPF.ShowError($"Failed to add tool: {ex.Message}");
        }
    }
}
