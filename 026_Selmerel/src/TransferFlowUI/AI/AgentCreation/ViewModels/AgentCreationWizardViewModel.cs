/*
 * Runs a step-by-step WPF wizard that starts a new AI agent from a pre-built template or from a
 * custom task, and can also open new flow, template or tool documents. The constructor creates the
 * data services, fills the recent-file lists and suggestions, then starts background loads that
 * publish tools and template categories through the dispatcher. Every choice collects in one
 * AgentCreationContext: NextStep and PreviousStep move CurrentStep through a fixed order, and
 * CanGoNext reads the context to enable Next. Checkbox changes on templates and functions come
 * back through PropertyChanged handlers attached on selection, which keep the context's chosen
 * template, tools and "Tool.Function" names in step with the UI.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selmerel.TransferFlowUI.AI.AgentCreation.Models;
using Selmerel.TransferFlowUI.AI.AgentCreation.Services;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using System.Windows.Threading;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.IDE;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using ICommand = System.Windows.Input.ICommand;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;
using CommandManager = System.Windows.Input.CommandManager;
using Application = System.Windows.Application;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.ViewModels
{
    /// <summary>
    /// View model for the agent creation wizard window. Each settable property stores its new value
    /// and then hands the old and new values to the base OnPropertyChanged, so bindings refresh.
    /// Several setters also start filtering or update Context as a side effect, so assigning a
    /// property here can do more than store a value.
    /// </summary>
    public class AgentCreationWizardViewModel : ViewModelBase
    {
        /// <summary>
        /// Wizard page currently shown. It is changed through CurrentStep, by NextStep,
        /// PreviousStep and the start commands.
        /// </summary>
        private AgentCreationStep _currentStep;
        /// <summary>
        /// Holds everything the user has chosen so far: agent type, task description, template,
        /// tools and functions. Many members assume it is non-null, and it is created in
        /// InitializeProperties before any of them can run.
        /// </summary>
        private AgentCreationContext _context;
        private string _userName;
        /// <summary>
        /// Copy of the client's "don't show welcome page" option taken at construction. Toggling
        /// DontShowWelcomePage does not update it, so PreviousStep keeps deciding between the
        /// welcome variants by the value the wizard started with.
        /// </summary>
        private bool _dontShowWelcomePageSavedStatus;
        private ObservableCollection<MruItem> _recentAgents;
        private ObservableCollection<MruItem> _recentTools;
        private string _taskDescription;
        private ObservableCollection<string> _suggestions;
        private string _selectedSuggestion;
        private ObservableCollection<TemplateCategory> _availableTemplateCategories;
        private TemplateCategory _selectedTemplateCategory;
        private string _globalTemplateSearchText;
        private ObservableCollection<Template> _filteredTemplates;
        private bool _isLoadingTemplates;
        private string _templateLoadingError;
        /// <summary>
        /// Created in the constructor before the background template load begins. It is disposed in
        /// CleanupResources only if it implements IDisposable.
        /// </summary>
        private readonly TemplateDataService _templateDataService;
        private bool _isSearching;
        /// <summary>
        /// Holds the copies made by PerformGlobalSearch, not the templates inside the categories,
        /// so selections made here are mapped back to the real templates by name.
        /// </summary>
        private ObservableCollection<Template> _globalTemplateSearchResults;
        private ObservableCollection<ToolModel> _availableTools;
        private ObservableCollection<ToolModel> _filteredTools;
        private ToolModel _selectedTool;
        private string _globalToolSearchText;
        private ObservableCollection<ToolFunction> _filteredFunctions;
        /// <summary>
        /// Created in the constructor before InitializeProperties starts LoadToolsAsync, which uses
        /// it on a worker thread.
        /// </summary>
        private readonly ToolDataService _toolDataService;
        /// <summary>
        /// True while LoadToolsAsync runs. ParseAndSetPresetFunctions and ApplyPresetDataToUI poll
        /// it for up to seven seconds before they touch AvailableTools.
        /// </summary>
        private bool _isLoadingTools;
        private string _toolLoadingError;

        /// <summary>
        /// The order of these calls matters. The services must exist before InitializeProperties
        /// starts the background loads that use them. Commands are created afterwards, and the
        /// setters that refresh NextStepCommand use a null-conditional call for that reason.
        /// </summary>
        public AgentCreationWizardViewModel()
        {
            _toolDataService = new ToolDataService();
            _templateDataService = new TemplateDataService();
            InitializeProperties();
            InitializeCommands();
            _dontShowWelcomePageSavedStatus = JaldaLinContext.Client.DontShowAgentBuilderWelcomePage;
        }

        #region Properties

        /// <summary>
        /// Setting the step does not refresh command state by itself. NextStep and PreviousStep
        /// raise the refresh after their switch, because CanGoNext and CanGoPrevious both depend on
        /// this value.
        /// </summary>
        public AgentCreationStep CurrentStep
        {
            get => _currentStep;
            set
            {
                var oldValue = _currentStep;
                _currentStep = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public AgentCreationContext Context
        {
            get => _context;
            set
            {
                var oldValue = _context;
                _context = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public string UserName
        {
            get => _userName;
            set
            {
                var oldValue = _userName;
                _userName = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public ObservableCollection<MruItem> RecentAgents
        {
            get => _recentAgents;
            set
            {
                var oldValue = _recentAgents;
                _recentAgents = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public ObservableCollection<MruItem> RecentTools
        {
            get => _recentTools;
            set
            {
                var oldValue = _recentTools;
                _recentTools = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        /// <summary>
        /// The text is mirrored into Context.TaskDescription, which is what CanGoNext checks on the
        /// DescribeTasks step. Commands are then re-queried, so Next becomes enabled as soon as the
        /// text holds a non-whitespace character, for example after a suggestion is picked.
        /// </summary>
        public string TaskDescription
        {
            get => _taskDescription;
            set
            {
                var oldValue = _taskDescription;
                _taskDescription = value;
                OnPropertyChanged(oldValue, value);
                Context.TaskDescription = value;
                // Both the global re-query and the direct RaiseCanExecuteChanged are issued so the
                // Next button re-evaluates CanGoNext at once, rather than on the next input event.
                CommandManager.InvalidateRequerySuggested();
                (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<string> Suggestions
        {
            get => _suggestions;
            set
            {
                var oldValue = _suggestions;
                _suggestions = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public string SelectedSuggestion
        {
            get => _selectedSuggestion;
            set
            {
                var oldValue = _selectedSuggestion;
                _selectedSuggestion = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public ObservableCollection<TemplateCategory> AvailableTemplateCategories
        {
            get => _availableTemplateCategories;
            set
            {
                var oldValue = _availableTemplateCategories;
                _availableTemplateCategories = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public TemplateCategory SelectedTemplateCategory
        {
            get => _selectedTemplateCategory;
            set
            {
                var oldValue = _selectedTemplateCategory;
                _selectedTemplateCategory = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        /// <summary>
        /// Every change reruns the template search. Empty or whitespace text ends search mode and
        /// shows the grouped category view again.
        /// </summary>
        public string GlobalTemplateSearchText
        {
            get => _globalTemplateSearchText;
            set
            {
                var oldValue = _globalTemplateSearchText;
                _globalTemplateSearchText = value;
                OnPropertyChanged(oldValue, value);

                // Perform global search
                PerformGlobalSearch();
            }
        }

        public ObservableCollection<Template> FilteredTemplates
        {
            get => _filteredTemplates;
            set
            {
                var oldValue = _filteredTemplates;
                _filteredTemplates = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public bool IsLoadingTemplates
        {
            get => _isLoadingTemplates;
            set
            {
                var oldValue = _isLoadingTemplates;
                _isLoadingTemplates = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public string TemplateLoadingError
        {
            get => _templateLoadingError;
            set
            {
                var oldValue = _templateLoadingError;
                _templateLoadingError = value;
                OnPropertyChanged(oldValue, value);
                // HasTemplateLoadingError is derived from this value, so a second notification is
                // raised for it. The booleans are computed from the old and new text; for example,
                // going from null to "Unable to load templates: ..." reports false to true.
                OnPropertyChanged(!string.IsNullOrEmpty(oldValue), !string.IsNullOrEmpty(value), nameof(HasTemplateLoadingError));
            }
        }

        public bool HasTemplateLoadingError => !string.IsNullOrEmpty(TemplateLoadingError);
        public bool IsSearching
        {
            get => _isSearching;
            set
            {
                var oldValue = _isSearching;
                _isSearching = value;
                OnPropertyChanged(oldValue, value);
            }
        }
        public ObservableCollection<Template> GlobalTemplateSearchResults
        {
            get => _globalTemplateSearchResults;
            set
            {
                var oldValue = _globalTemplateSearchResults;
                _globalTemplateSearchResults = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public ObservableCollection<ToolModel> AvailableTools
        {
            get => _availableTools;
            set
            {
                var oldValue = _availableTools;
                _availableTools = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public ObservableCollection<ToolModel> FilteredTools
        {
            get => _filteredTools;
            set
            {
                var oldValue = _filteredTools;
                _filteredTools = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        /// <summary>
        /// Changing the focused tool rebuilds FilteredFunctions from that tool's functions, still
        /// applying the current tool search text. Setting it to null leaves an empty function list.
        /// </summary>
        public ToolModel SelectedTool
        {
            get => _selectedTool;
            set
            {
                var oldValue = _selectedTool;
                _selectedTool = value;
                OnPropertyChanged(oldValue, value);
                FilterFunctions();
            }
        }

        /// <summary>
        /// Every change refilters the tools. When the text is non-empty this also moves
        /// SelectedTool to the first matching tool.
        /// </summary>
        public string GlobalToolSearchText
        {
            get => _globalToolSearchText;
            set
            {
                var oldValue = _globalToolSearchText;
                _globalToolSearchText = value;
                OnPropertyChanged(oldValue, value);
                FilterToolsAndFunctions();
            }
        }

        public ObservableCollection<ToolFunction> FilteredFunctions
        {
            get => _filteredFunctions;
            set
            {
                var oldValue = _filteredFunctions;
                _filteredFunctions = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public bool IsLoadingTools
        {
            get => _isLoadingTools;
            set
            {
                var oldValue = _isLoadingTools;
                _isLoadingTools = value;
                OnPropertyChanged(oldValue, value);
            }
        }

        public string ToolLoadingError
        {
            get => _toolLoadingError;
            set
            {
                var oldValue = _toolLoadingError;
                _toolLoadingError = value;
                OnPropertyChanged(oldValue, value);
                OnPropertyChanged(!string.IsNullOrEmpty(oldValue), !string.IsNullOrEmpty(value), nameof(HasToolLoadingError));
            }
        }

        
        public bool HasToolLoadingError => !string.IsNullOrEmpty(ToolLoadingError);

        /// <summary>
        /// Returns the "Tool.Function" strings that UpdateSelectedFunctions keeps in Context. When
        /// Context is null, a new empty list is returned each time and is not stored, so adding to
        /// it changes nothing.
        /// </summary>
        public List<string> Functions => Context?.Functions ?? new List<string>();

        #endregion Properties

        #region Commands

        // Suggestion Section
        public ICommand SelectSuggestionCommand { get; private set; }

        // Tool Selection Commands
        public ICommand SelectToolCommand { get; private set; }

        // Template Selection Commands
        public ICommand SelectTemplateCategoryCommand { get; private set; }

        public ICommand CreateAiAgentTemplateCommand { get; private set; }


        public ICommand CreateAiAgentFlowCommand { get; private set; }

        public ICommand CreateNewToolCommand { get; private set; }

        // Checklist Section
        public ICommand QuickStartGuideCommand { get; private set; }

        // First step : "Welcome!"
        public ICommand StartPreBuiltTemplateCommand { get; private set; }

        public ICommand StartCustomAgentCommand { get; private set; }

        /// <summary>
        /// Only NextStepCommand and PreviousStepCommand have CanExecute predicates. The other
        /// commands can always run.
        /// </summary>
        public ICommand NextStepCommand { get; private set; }
        public ICommand PreviousStepCommand { get; private set; }
        public ICommand CloseWizardCommand { get; private set; }

        #endregion Commands

        #region Initalize Methods

        /// <summary>
        /// Sets the starting values and starts the data loads. It is called from the constructor
        /// before the commands exist.
        /// </summary>
        private void InitializeProperties()
        {
            // Users who turned the full welcome page off start on the WelcomeLite step instead.
            CurrentStep = JaldaLinContext.Client.DontShowAgentBuilderWelcomePage ? AgentCreationStep.WelcomeLite : AgentCreationStep.Welcome;
            Context = new AgentCreationContext();
            UserName = JaldaLinContext.UserContext.Name;
            _dontShowWelcomePageSavedStatus = JaldaLinContext.Client.DontShowAgentBuilderWelcomePage;
            SelectedTool = null;

            // Load recent agent templates
            var fileMru = DefaultManager.GetFileMruList("AiFlow").ToArray();
            var templatesMru = DefaultManager.GetFileMruList("AITemplates").ToArray();
            var recentTools = DefaultManager.GetFileMruList("AiToolFlow").ToArray();
            // Combine and sort all recent file types by date
            var recentToolsList = recentTools
                .OrderByDescending(item => item.LastUsed)
                .ToList();
            // The agent list merges the "AiFlow" and "AITemplates" recent-file lists and sorts
            // them newest first by LastUsed. For example, a template used today comes before a
            // flow used yesterday. The tool list comes only from "AiToolFlow".
            var recentAgentsList = fileMru.Concat(templatesMru)
                .OrderByDescending(item => item.LastUsed)
                .ToList();
            RecentAgents = new ObservableCollection<MruItem>(recentAgentsList);
            RecentTools = new ObservableCollection<MruItem>(recentToolsList);

            // Load suggestions
            Suggestions = new ObservableCollection<string>
            {
                "Extract personal information from LinkedIn Profiles and create a summary report",
                "Analyze customer feedback from multiple sources and categorize by sentiment",
                "Automate email responses based on common customer inquiries"
            };

            // These collections are created empty before the background loads start.
            // LoadToolsAsync and LoadTemplateCategoriesAsync fill AvailableTools and
            // AvailableTemplateCategories in place with Clear and Add, so these instances must
            // exist when they run.
            AvailableTools = new ObservableCollection<ToolModel>();
            FilteredTools = new ObservableCollection<ToolModel>();
            AvailableTemplateCategories = new ObservableCollection<TemplateCategory>();
            FilteredTemplates = new ObservableCollection<Template>();
            GlobalTemplateSearchResults = new ObservableCollection<Template>();
            IsSearching = false;

            // Both loads run on the thread pool at the same time and nothing waits for them. Each
            // one marshals its property updates to the dispatcher, and later code that needs the
            // tools checks IsLoadingTools instead of awaiting.
            Task.Run(() => LoadToolsAsync());
            Task.Run(() => LoadTemplateCategoriesAsync());
        }

        private void InitializeCommands()
        {
            // Next is enabled through CanGoNext. Every method that changes data CanGoNext reads
            // ends by raising a command re-query.
            NextStepCommand = new RelayCommand(
                parameter => NextStep(),
                parameter => CanGoNext());

            PreviousStepCommand = new RelayCommand(
                parameter => PreviousStep(),
                parameter => CanGoPrevious());

            CloseWizardCommand = new RelayCommand(
                parameter => CloseWizard());

            // The parameter is converted to a string. A null parameter yields a null
            // TaskDescription, which CanGoNext treats the same as empty.
            SelectSuggestionCommand = new RelayCommand(
                 parameter => SelectSuggestion(parameter?.ToString()));

            // The "as" casts turn a parameter of the wrong type into null, and SelectTool and
            // SelectTemplateCategory return at once on null.
            SelectToolCommand = new RelayCommand(
                 parameter => SelectTool(parameter as ToolModel));

            SelectTemplateCategoryCommand = new RelayCommand(
                 parameter => SelectTemplateCategory(parameter as TemplateCategory));

            CreateAiAgentTemplateCommand = new RelayCommand(
                 parameter => CreateAiAgentTemplate());

            CreateAiAgentFlowCommand = new RelayCommand(
                 parameter => CreateAiAgentFlow());

            CreateNewToolCommand = new RelayCommand(
                 parameter => CreateNewTool());

            QuickStartGuideCommand = new RelayCommand(
                 parameter => OpenQuickStartGuide());

            StartPreBuiltTemplateCommand = new RelayCommand(
                 parameter => StartPreBuiltTemplate());

            StartCustomAgentCommand = new RelayCommand(
                 parameter => StartCustomAgent());
        }

        #endregion Initalize Methods

        /// <summary>
        /// Reads and writes the client option directly and saves the user options on every
        /// assignment. It does not touch _dontShowWelcomePageSavedStatus, so the current wizard
        /// session keeps its starting value.
        /// </summary>
        public bool DontShowWelcomePage
        {
            get => JaldaLinContext.Client.DontShowAgentBuilderWelcomePage;
            set
            {
                JaldaLinContext.Client.DontShowAgentBuilderWelcomePage = value;
                UserOptions.SaveOptions(true);
                OnPropertyChanged(value, value);
            }
        }

        #region Command Implementations

        /// <summary>
        /// Moves forward by step. From either welcome page, Custom goes to DescribeTasks and
        /// PreBuilt goes to SelectTemplates. SelectTemplates loads the template's presets and then
        /// goes to DescribeTasks. DescribeTasks goes to SelectTools. SelectTools goes to
        /// GeneratingTemplate, and GeneratingTemplate closes the wizard.
        /// </summary>
        private void NextStep()
        {
            switch (CurrentStep)
            {
                case AgentCreationStep.Welcome:
                    // If the agent type is neither Custom nor PreBuilt, the step stays the same.
                    // StartPreBuiltTemplate and StartCustomAgent set the type before calling this
                    // method.
                    if (Context.SelectedAgentType == AgentType.Custom)
                    {
                        CurrentStep = AgentCreationStep.DescribeTasks;
                    }
                    else if (Context.SelectedAgentType == AgentType.PreBuilt)
                    {
                        CurrentStep = AgentCreationStep.SelectTemplates;
                    }
                    break;

                case AgentCreationStep.WelcomeLite:
                    if (Context.SelectedAgentType == AgentType.Custom)
                    {
                        CurrentStep = AgentCreationStep.DescribeTasks;
                    }
                    else if (Context.SelectedAgentType == AgentType.PreBuilt)
                    {
                        CurrentStep = AgentCreationStep.SelectTemplates;
                    }
                    break;

                case AgentCreationStep.SelectTemplates:
                    // LoadPreSetData is async void and returns at its first await. The step
                    // therefore changes to DescribeTasks before the template file is read, and the
                    // description and tool selections arrive later through the dispatcher.
                    LoadPreSetData();
                    CurrentStep = AgentCreationStep.DescribeTasks;
                    break;

                case AgentCreationStep.DescribeTasks:
                    CurrentStep = AgentCreationStep.SelectTools;
                    // ApplyPresetDataToUI runs without being awaited. It only acts for PreBuilt
                    // agents that already have tools in Context, and it restores their checkboxes
                    // once tool loading has finished.
                    ApplyPresetDataToUI();
                    break;

                case AgentCreationStep.SelectTools:
                    CurrentStep = AgentCreationStep.GeneratingTemplate;
                    break;

                case AgentCreationStep.GeneratingTemplate:
                    // Complete wizard and close
                    CloseWizard();
                    break;
            }

            // Refresh command states
            CommandManager.InvalidateRequerySuggested();
            (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
            (PreviousStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Moves back by step. From DescribeTasks a PreBuilt agent returns to SelectTemplates. From
        /// SelectTemplates, and from DescribeTasks for other agents, the welcome variant is chosen
        /// by the option value captured at startup. Leaving GeneratingTemplate for SelectTools
        /// re-applies the preset tool selections. The welcome steps have no case because there is
        /// nothing before them.
        /// </summary>
        private void PreviousStep()
        {
            switch (CurrentStep)
            {
                case AgentCreationStep.DescribeTasks:
                    if (Context.SelectedAgentType == AgentType.PreBuilt)
                    {
                        CurrentStep = AgentCreationStep.SelectTemplates;
                    }
                    else if (_dontShowWelcomePageSavedStatus)
                    {
                        CurrentStep = AgentCreationStep.Welcome;
                    }
                    else
                    {
                        CurrentStep = AgentCreationStep.WelcomeLite;
                    }
                    break;

                case AgentCreationStep.SelectTemplates:
                    if (_dontShowWelcomePageSavedStatus)
                    {
                        CurrentStep = AgentCreationStep.Welcome;
                    }
                    else
                    {
                        CurrentStep = AgentCreationStep.WelcomeLite;
                    }
                    break;

                case AgentCreationStep.SelectTools:
                    CurrentStep = AgentCreationStep.DescribeTasks;
                    break;

                case AgentCreationStep.GeneratingTemplate:
                    CurrentStep = AgentCreationStep.SelectTools;
                    ApplyPresetDataToUI();
                    break;
            }

            // Refresh command states
            CommandManager.InvalidateRequerySuggested();
            (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
            (PreviousStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Decides per step whether Next is enabled. Example: on SelectTools with one checked
        /// function, SelectedFunctions.Count is 1, so the result is true. Unchecking that function
        /// empties the list through UpdateSelectedFunctions and disables Next.
        /// </summary>
        private bool CanGoNext()
        {
            switch (CurrentStep)
            {
                case AgentCreationStep.Welcome:
                    return true;

                case AgentCreationStep.WelcomeLite:
                    return true;

                case AgentCreationStep.DescribeTasks:
                    return !string.IsNullOrWhiteSpace(Context.TaskDescription);

                case AgentCreationStep.SelectTemplates:
                    // SelectedTemplateModel is set by Template_PropertyChanged when a template is
                    // checked, and SelectTemplateCategory clears it. Switching categories
                    // therefore disables Next until a template is checked again.
                    return Context.SelectedTemplateModel != null;

                case AgentCreationStep.SelectTools:
                    return Context.SelectedFunctions.Count > 0;

                case AgentCreationStep.GeneratingTemplate:
                    return false; // Hide next button as required

                default:
                    return false;
            }
        }

        /// <summary>
        /// Back is disabled only on the two welcome steps.
        /// </summary>
        private bool CanGoPrevious()
        {
            return CurrentStep != AgentCreationStep.Welcome && CurrentStep != AgentCreationStep.WelcomeLite;
        }

        /// <summary>
        /// Resources are released before the window is looked up. If no AgentCreationWizard window
        /// is open, the cleanup still happens and nothing is closed. Any exception is shown to the
        /// user rather than rethrown.
        /// </summary>
        private void CloseWizard()
        {
            try
            {
                // Clean up resources before closing
                CleanupResources();

                // The window is found among the application's open windows by type, and the first
                // match is used.
                var wizardWindow = Application.Current.Windows.OfType<AgentCreationWizard>().FirstOrDefault();
                wizardWindow?.Close();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        #endregion Command Implementations

        #region Helper Methods

        /// <summary>
        /// Event handlers keep their subscriber reachable, so every handler this view model
        /// attached to functions, category templates and search-result copies is removed. Removing
        /// a handler that was never attached has no effect, which lets these loops run over
        /// everything unconditionally.
        /// </summary>
        private void CleanupResources()
        {
            try
            {
                foreach (var tool in AvailableTools)
                {
                    if (tool.Functions != null)
                    {
                        foreach (var function in tool.Functions)
                        {
                            function.PropertyChanged -= Function_PropertyChanged;
                        }
                    }
                }

                foreach (var category in AvailableTemplateCategories)
                {
                    if (category.Templates != null)
                    {
                        foreach (var template in category.Templates)
                        {
                            template.PropertyChanged -= Template_PropertyChanged;
                        }
                    }
                }

                if (GlobalTemplateSearchResults != null)
                {
                    foreach (var template in GlobalTemplateSearchResults)
                    {
                        template.PropertyChanged -= Template_PropertyChanged;
                    }
                }

                // The bound collections are emptied in place, so any view still bound to them
                // shows nothing.
                RecentAgents?.Clear();
                RecentTools?.Clear();
                AvailableTools?.Clear();
                FilteredTools?.Clear();
                AvailableTemplateCategories?.Clear();
                Suggestions?.Clear();
                FilteredFunctions?.Clear();
                FilteredTemplates?.Clear();
                GlobalTemplateSearchResults?.Clear();

                // The context's selection lists are emptied as well, while the Context object
                // itself is kept.
                Context?.SelectedTools?.Clear();
                Context?.SelectedFunctions?.Clear();
                Context?.Functions?.Clear();

                // A service is disposed only when it implements IDisposable. Otherwise it is left
                // alone.
                if (_toolDataService is IDisposable toolService) toolService.Dispose();
                if (_templateDataService is IDisposable templateService) templateService.Dispose();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Resets every choice when the user switches between pre-built and custom. All changes run
        /// on the UI thread, because they raise property change notifications on bound collections.
        /// If Context is null, nothing is reset.
        /// </summary>
        private async Task CleanupPreSetResources()
        {
            try
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (Context == null) return;

                    // Clear Context
                    Context.TaskDescription = string.Empty;
                    Context.SelectedTools?.Clear();
                    Context.SelectedFunctions?.Clear();
                    Context.Functions?.Clear();

                    Context.SelectedTemplate = string.Empty;
                    Context.SelectedTemplateCategory = null;
                    Context.SelectedTemplateModel = null;

                    // Clear UI properties
                    TaskDescription = string.Empty;

                    // Clear filtered collections
                    FilteredFunctions?.Clear();
                    FilteredTemplates?.Clear();
                    GlobalTemplateSearchResults?.Clear();

                    // Reset search texts
                    GlobalTemplateSearchText = string.Empty;
                    // Clearing the search texts runs PerformGlobalSearch and
                    // FilterToolsAndFunctions. With empty text, the latter rebuilds FilteredTools
                    // from all of AvailableTools, so the loop below unchecks every loaded tool,
                    // not only the ones a previous search had left visible.
                    GlobalToolSearchText = string.Empty;
                    SelectedTemplateCategory = null;

                    // Each tool and function is unchecked, and the function handlers are detached.
                    // Without this, a function left checked would still report to
                    // Function_PropertyChanged.
                    foreach (var tool in FilteredTools)
                    {
                        tool.IsSelected = false;
                        if (tool.Functions != null)
                        {
                            foreach (var function in tool.Functions)
                            {
                                function.IsSelected = false;
                                function.PropertyChanged -= Function_PropertyChanged;
                            }
                        }
                    }

                    // Only the categories are unmarked here. The IsSelected flag on each template
                    // is left as it is.
                    foreach (var category in AvailableTemplateCategories)
                    {
                        category.IsSelected = false;
                    }

                    // Refresh command states
                    CommandManager.InvalidateRequerySuggested();
                    (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
                });
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Goes through the TaskDescription setter, so the context is updated and Next is
        /// re-evaluated.
        /// </summary>
        private void SelectSuggestion(string suggestion)
        {
            TaskDescription = suggestion;
        }

        /// <summary>
        /// Handles a click on a tool in three cases. A selected tool that still has checked
        /// functions only becomes the focused tool. A selected tool with no checked functions is
        /// deselected and removed. An unselected tool is selected, but tools left without checked
        /// functions are removed first. In every case except the first, the context's function
        /// lists are rebuilt afterwards.
        /// </summary>
        private void SelectTool(ToolModel tool)
        {
            if (tool == null)
                return;

            // Store current selection state
            bool wasSelected = tool.IsSelected;
            bool hasSelectedFunctions = tool.HasSelectedFunctions;

            // This case returns early, so UpdateSelectedFunctions and the command refresh are
            // skipped. Nothing in the selection changed.
            if (wasSelected && hasSelectedFunctions)
            {
                SelectedTool = tool;
                return;
            }
            else if (wasSelected && !hasSelectedFunctions)
            {
                // The tool is removed from the context and its function handlers are detached, so
                // its checkboxes no longer affect the selection.
                tool.IsSelected = false;
                Context.SelectedTools.Remove(tool);

                if (tool.Functions != null)
                {
                    foreach (var function in tool.Functions)
                    {
                        function.PropertyChanged -= Function_PropertyChanged;
                    }
                }

                // If the removed tool was focused, focus moves to the first remaining selected
                // tool. If none is left, focus becomes null and FilteredFunctions becomes empty.
                if (SelectedTool == tool)
                {
                    SelectedTool = Context.SelectedTools.FirstOrDefault();
                }
            }
            else
            {
                // Clean up any tools with no selected functions first
                CleanupEmptyToolSelections();

                // Mark as selected and add to context
                tool.IsSelected = true;
                // The guard keeps one entry per tool in Context.SelectedTools.
                if (!Context.SelectedTools.Contains(tool))
                {
                    Context.SelectedTools.Add(tool);
                }

                // Setup function property change handlers
                if (tool.Functions != null)
                {
                    foreach (var function in tool.Functions)
                    {
                        // While the tool is selected, each function's IsSelected changes go to
                        // Function_PropertyChanged, which rebuilds the context's function lists.
                        function.PropertyChanged += Function_PropertyChanged;
                    }
                }

                SelectedTool = tool;
            }

            // Update selected functions
            UpdateSelectedFunctions();
            CommandManager.InvalidateRequerySuggested();
            (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Selecting a category unmarks every category and template and detaches every template
        /// handler. It then marks this category and hooks only its templates, so at most one
        /// category's templates report checkbox changes. The template choice in Context is reset,
        /// so Next stays disabled until a template in the new category is checked.
        /// </summary>
        private void SelectTemplateCategory(TemplateCategory templateCategory)
        {
            if (templateCategory == null)
                return;

            foreach (var category in AvailableTemplateCategories)
            {
                category.IsSelected = false;
                foreach (var template in category.Templates)
                {
                    template.IsSelected = false;
                    template.PropertyChanged -= Template_PropertyChanged;
                }
            }

            templateCategory.IsSelected = true;
            SelectedTemplateCategory = templateCategory;

            foreach (var template in templateCategory.Templates)
            {
                template.PropertyChanged += Template_PropertyChanged;
            }

            // The new collection holds the same Template objects as the category. Checking one of
            // them therefore raises the handler attached just above.
            FilteredTemplates = new ObservableCollection<Template>(templateCategory.Templates);

            Context.SelectedTemplateCategory = templateCategory;
            Context.SelectedTemplateModel = null;
            Context.SelectedTemplate = null;

            CommandManager.InvalidateRequerySuggested();
            (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reacts only to IsSelected changes. The parent tool is found among the selected tools by
        /// reference and told that its function selection changed, and then the context lists are
        /// rebuilt. A function whose tool is not selected still triggers the rebuild.
        /// </summary>
        private void Function_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ToolFunction.IsSelected))
            {
                ToolFunction function = sender as ToolFunction;
                ToolModel parentTool = Context.SelectedTools.FirstOrDefault(t => t.Functions?.Contains(function) == true);

                parentTool?.NotifyFunctionSelectionChanged();
                UpdateSelectedFunctions();
            }
        }

        /// <summary>
        /// Keeps at most one template selected and mirrors the choice into Context. Outside search
        /// mode the sender is a real category template. In search mode the sender is a copy made by
        /// PerformGlobalSearch, which carries no FilePath, so the real template is found by Name in
        /// the categories.
        /// </summary>
        private void Template_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Template.IsSelected))
            {
                Template selectedTemplate = sender as Template;

                if (selectedTemplate?.IsSelected == true)
                {
                    foreach (var category in AvailableTemplateCategories)
                    {
                        foreach (var template in category.Templates)
                        {
                            if (template != selectedTemplate)
                            {
                                // Unchecking another template raises this handler again for that
                                // template, if its handler is attached, and runs the deselect
                                // branch. That branch clears Context only when the other template
                                // was the stored choice, and the new choice is written into
                                // Context afterwards.
                                template.IsSelected = false;
                            }
                        }
                        category.NotifyFunctionSelectionChanged();
                    }

                    if (IsSearching && GlobalTemplateSearchResults != null)
                    {
                        foreach (var template in GlobalTemplateSearchResults)
                        {
                            // Copies that share the selected template's name stay checked, so the
                            // matching entry in the results keeps its check mark.
                            if (template != selectedTemplate && template.Name != selectedTemplate.Name)
                            {
                                template.IsSelected = false;
                            }
                        }
                    }

                    if (IsSearching)
                    {
                        Template actualTemplate = null;
                        TemplateCategory actualCategory = null;
                        
                        foreach (var category in AvailableTemplateCategories)
                        {
                            // The first category holding a template with this name wins. A name
                            // used in two categories resolves to the earlier category in
                            // AvailableTemplateCategories.
                            var foundTemplate = category.Templates?.FirstOrDefault(t => t.Name == selectedTemplate.Name);
                            if (foundTemplate != null)
                            {
                                actualTemplate = foundTemplate;
                                actualCategory = category;
                                break;
                            }
                        }

                        if (actualTemplate != null && actualCategory != null)
                        {
                            actualTemplate.IsSelected = true;
                            Context.SelectedTemplateModel = actualTemplate;
                            Context.SelectedTemplate = actualTemplate.FilePath;
                            Context.SelectedTemplateCategory = actualCategory;
                        }
                    }
                    else
                    {
                        // Outside search the sender is the real template, so its FilePath can be
                        // used directly. The category was already stored by
                        // SelectTemplateCategory.
                        Context.SelectedTemplateModel = selectedTemplate;
                        Context.SelectedTemplate = selectedTemplate.FilePath;
                    }
                }
                else
                {
                    if (IsSearching)
                    {
                        // In search mode the sender is a copy, so the stored choice is compared by
                        // Name and the real template is unchecked by name as well.
                        if (Context.SelectedTemplateModel?.Name == selectedTemplate.Name)
                        {
                            Context.SelectedTemplateModel = null;
                            Context.SelectedTemplate = null;
                            Context.SelectedTemplateCategory = null;
                            
                            foreach (var category in AvailableTemplateCategories)
                            {
                                var templateInCategory = category.Templates?.FirstOrDefault(t => t.Name == selectedTemplate.Name);
                                if (templateInCategory != null)
                                {
                                    templateInCategory.IsSelected = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Context.SelectedTemplateModel == selectedTemplate)
                        {
                            Context.SelectedTemplateModel = null;
                            Context.SelectedTemplate = null;
                            Context.SelectedTemplateCategory = null;
                        }
                    }
                }

                // Only a real template belongs to a category. Search copies are in none, so the
                // category is notified only outside search.
                if (!IsSearching)
                {
                    TemplateCategory parentCategory = AvailableTemplateCategories.FirstOrDefault(c => c.Templates.Contains(selectedTemplate));
                    parentCategory?.NotifyFunctionSelectionChanged();
                }

                CommandManager.InvalidateRequerySuggested();
                (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Rebuilds both context lists from scratch, in the order of the selected tools and then
        /// each tool's functions. Example: a selected tool "Mail" with "Send" and "Read" checked
        /// gives two ToolFunction entries and the names "Mail.Send" and "Mail.Read". With no
        /// checked functions, both lists end up empty and Next is disabled on SelectTools.
        /// </summary>
        private void UpdateSelectedFunctions()
        {
            Context.SelectedFunctions.Clear();
            Context.Functions.Clear();

            foreach (var tool in Context.SelectedTools)
            {
                if (tool.Functions != null)
                {
                    var selectedFunctions = tool.Functions.Where(f => f.IsSelected).ToList();
                    foreach (var function in selectedFunctions)
                    {
                        Context.SelectedFunctions.Add(function);
                        Context.Functions.Add($"{tool.Name}.{function.Name}");
                    }
                }
            }

            CommandManager.InvalidateRequerySuggested();
            (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
        }

        private void OpenQuickStartGuide()
        {
        }

        /// <summary>
        /// Previous choices are reset only when switching from Custom, so going back and forward
        /// again keeps a pre-built selection. NextStep then moves from the welcome step to
        /// SelectTemplates. Because the method is async void, errors are caught and shown here.
        /// </summary>
        private async void StartPreBuiltTemplate()
        {
            try
            {
                // Only cleanup if we're switching TO PreBuilt FROM Custom
                if (Context.SelectedAgentType == AgentType.Custom)
                {
                    await CleanupPreSetResources();
                }
                Context.SelectedAgentType = AgentType.PreBuilt;
                
                NextStep();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// This mirrors StartPreBuiltTemplate. Choices are reset only when coming from PreBuilt,
        /// and NextStep then moves to DescribeTasks.
        /// </summary>
        private async void StartCustomAgent()
        {
            try
            {
                if (Context.SelectedAgentType == AgentType.PreBuilt)
                {
                    await CleanupPreSetResources();
                }
                Context.SelectedAgentType = AgentType.Custom;

                NextStep();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Reads the chosen template file and presets the task description and tool functions. A
        /// missing file returns without a message. The extension is compared in lower case, so
        /// "Report.AI" is handled as ".ai". Any other extension is reported as unsupported. Custom
        /// agents skip all of this.
        /// </summary>
        private async void LoadPreSetData()
        {
            if (Context.SelectedAgentType == AgentType.Custom)
                return;

            try
            {
                var templateFilePath = Context.SelectedTemplateModel.FilePath;

                if (!await FilePath.FileExistsAsync(templateFilePath, null))
                {
                    return;
                }

                var fileExtension = FilePath.GetExtension(templateFilePath).ToLowerInvariant();

                switch (fileExtension)
                {
                    case ".ai":
                        await LoadAiFlowDocument(templateFilePath);
                        break;

                    case ".atem":
                        await LoadAiTemplateDocument(templateFilePath);
                        break;

                    default:
                        InfoBoxWPF.ShowError($"Unsupported file extension: {fileExtension}");
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Loads a flow document from XML. A null document returns silently. The description goes
        /// to both Context and the bound property on the UI thread, and the function list of the
        /// first LLM call node, if there is one, becomes the preset tool selection.
        /// </summary>
        private async Task LoadAiFlowDocument(string templatePath)
        {
            try
            {
                var persister = new AiFlowPersister();
                var aiFlowDocument = persister.LoadXmlFromFile(templatePath);

                if (aiFlowDocument == null)
                {
                    return;
                }
                aiFlowDocument.UserInfo = UserInfo.CurrentUser;

                // Update context with task description
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    Context.TaskDescription = aiFlowDocument.DocumentDescription;
                    TaskDescription = aiFlowDocument.DocumentDescription;
                });

                var dataLlmCall = aiFlowDocument.ItemDatas.OfType<AiFlowItemDataLlmCall>().FirstOrDefault();
                // The property pattern checks the whole chain for null and binds the list. A flow
                // without an LLM call node, or without a template function list, leaves the tool
                // selections untouched.
                if (dataLlmCall?.Template?.Functions is { } functions)
                {
                    await ParseAndSetPresetFunctions(functions);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, $"Error loading AI flow document: {ex.Message}");
                // Don't throw - let wizard continue
            }
        }

        /// <summary>
        /// Deserializes a template document from XML. Unlike the flow loader, a null result is
        /// reported to the user. The description and function list are then applied in the same way
        /// as for flows.
        /// </summary>
        private async Task LoadAiTemplateDocument(string templatePath)
        {
            try
            {
                var aiTemplateDocument = XmlConverter.XmlFileToClassObject<AiTemplateDocument>(templatePath);
                if (aiTemplateDocument == null)
                {
                    InfoBoxWPF.ShowError($"AI template document not found for path: {templatePath}");
                    return;
                }

                // Update context with description
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    Context.TaskDescription = aiTemplateDocument.GetDescription();
                    TaskDescription = aiTemplateDocument.GetDescription();
                });

                if (aiTemplateDocument.Template?.Functions != null)
                {
                    await ParseAndSetPresetFunctions(aiTemplateDocument.Template.Functions);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError($"Error loading AI template document: {ex.Message}");
            }
        }

        /// <summary>
        /// Waits for tool loading, then groups "Tool.Function" paths by tool and applies them on
        /// the UI thread. The wait polls every 100 ms for at most 7000 ms, which is 70 checks.
        /// After that it continues even if loading is still running, and tools not yet in
        /// AvailableTools are then skipped.
        /// </summary>
        private async Task ParseAndSetPresetFunctions(List<string> presetFunctions)
        {
            try
            {
                // Wait for tools to load if they haven't loaded yet
                int maxWaitTime = 7000;
                int waitTime = 0;
                while (IsLoadingTools && waitTime < maxWaitTime)
                {
                    await Task.Delay(100);
                    waitTime += 100;
                }

                var toolFunctionGroups = new Dictionary<string, List<string>>();

                foreach (var functionPath in presetFunctions)
                {
                    if (string.IsNullOrWhiteSpace(functionPath))
                        continue;

                    // The path is split at its last dot, so a tool name may itself contain dots.
                    // For example, "Crm.Contacts.Find" gives the tool "Crm.Contacts" and the
                    // function "Find".
                    var lastDotIndex = functionPath.LastIndexOf('.');
                    // Paths with no dot (index -1), a leading dot as in ".Find" (index 0), or a
                    // trailing dot as in "Crm." are skipped.
                    if (lastDotIndex <= 0 || lastDotIndex >= functionPath.Length - 1)
                        continue;

                    var toolName = functionPath.Substring(0, lastDotIndex);
                    // A blank tool part such as "  .Find", where the dot is at index 2 and the
                    // tool name is "  ", is skipped.
                    if (string.IsNullOrWhiteSpace(toolName))
                        continue;

                    var functionName = functionPath.Substring(lastDotIndex + 1);

                    // Functions of the same tool are collected under one key. For example,
                    // "Mail.Send" and "Mail.Read" give Mail: [Send, Read]. The keys here are
                    // case-sensitive, but tool lookup later ignores case.
                    if (!toolFunctionGroups.ContainsKey(toolName))
                        toolFunctionGroups[toolName] = new List<string>();

                    toolFunctionGroups[toolName].Add(functionName);
                }

                // Apply selections on UI thread
                await Application.Current.Dispatcher.InvokeAsync(() => ApplySelectionsToTools(toolFunctionGroups));
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, $"Error parsing preset functions: {ex.Message}");
            }
        }

        /// <summary>
        /// Replaces the context's tool and function selections with the parsed preset. Tool and
        /// function names are matched against the loaded tools ignoring case, and unknown names are
        /// ignored. The tool is added to Context.SelectedTools before its functions are checked, so
        /// Function_PropertyChanged, attached just before, can find it as the parent.
        /// </summary>
        private void ApplySelectionsToTools(Dictionary<string, List<string>> toolFunctionGroups)
        {
            Context.SelectedTools.Clear();
            Context.SelectedFunctions.Clear();

            foreach (var kvp in toolFunctionGroups)
            {
                var toolName = kvp.Key;
                var functionNames = kvp.Value;

                // Find the tool in AvailableTools
                var tool = AvailableTools.FirstOrDefault(t =>
                    string.Equals(t.Name, toolName, StringComparison.OrdinalIgnoreCase));

                // A tool without a function list is not selected at all, even if the preset names
                // it.
                if (tool != null && tool.Functions != null)
                {
                    // Mark tool as selected
                    tool.IsSelected = true;

                    // Add to Context.SelectedTools if not already there
                    if (!Context.SelectedTools.Contains(tool))
                    {
                        Context.SelectedTools.Add(tool);
                    }

                    // Setup property change handlers for tool functions
                    foreach (var function in tool.Functions)
                    {
                        function.PropertyChanged += Function_PropertyChanged;
                    }

                    // Select specific functions
                    foreach (var functionName in functionNames)
                    {
                        var function = tool.Functions.FirstOrDefault(f =>
                            string.Equals(f.Name, functionName, StringComparison.OrdinalIgnoreCase));

                        if (function != null)
                        {
                            function.IsSelected = true;
                            Context.SelectedFunctions.Add(function);
                        }
                    }

                    // Notify tool of selection changes
                    tool.NotifyFunctionSelectionChanged();
                }
            }

            // Filter functions based on current selection
            FilterFunctions();

            // Refresh UI state
            CommandManager.InvalidateRequerySuggested();
            (NextStepCommand as RelayCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Shows the focused tool's functions, filtered by the tool search text as a
        /// case-insensitive substring of the name or the description. For example, "mail" matches a
        /// function named "SendMail". Blank text shows all of the functions.
        /// </summary>
        private void FilterFunctions()
        {
            if (SelectedTool?.Functions == null)
            {
                FilteredFunctions = new ObservableCollection<ToolFunction>();
                return;
            }

            var functions = SelectedTool.Functions.AsEnumerable();

            if (!string.IsNullOrWhiteSpace(GlobalToolSearchText))
            {
                string searchLower = GlobalToolSearchText.ToLower();
                functions = functions.Where(f => f.Name.ToLower().Contains(searchLower) || f.Description.ToLower().Contains(searchLower));
            }

            FilteredFunctions = new ObservableCollection<ToolFunction>(functions);
        }

        /// <summary>
        /// Flattens every category into one result list while search text is present. Each entry is
        /// a new Template copy whose description is prefixed with "[Category] ", so typing a
        /// category name also finds its templates. A copy keeps the original's IsSelected value, so
        /// a template already chosen shows as checked in the results.
        /// </summary>
        private void PerformGlobalSearch()
        {
            if (string.IsNullOrWhiteSpace(GlobalTemplateSearchText))
            {
                IsSearching = false;
                GlobalTemplateSearchResults = new ObservableCollection<Template>();
                return;
            }

            // Set search state to show global results instead of grouped results
            IsSearching = true;
            // Matching is case-insensitive because both the search text and the compared fields
            // are lower-cased.
            string searchLower = GlobalTemplateSearchText.ToLower();
            var allTemplates = new List<Template>();
            
            // Collect all templates from all categories
            foreach (var category in AvailableTemplateCategories)
            {
                if (category.Templates != null)
                {
                    foreach (var template in category.Templates)
                    {
                        // Create a simple copy for search results with category info
                        var templateCopy = new Template
                        {
                            Name = template.Name,
                            Description = template.Description,
                            IsSelected = template.IsSelected
                        };
                        // Store category name in description for category indication
                        templateCopy.Description = $"[{category.Name}] {template.Description}";
                        
                        // Each copy reports to the same handler, which maps it back to the real
                        // template by Name. CleanupResources detaches these handlers from the
                        // copies still in the current results.
                        templateCopy.PropertyChanged += Template_PropertyChanged;
                        allTemplates.Add(templateCopy);
                    }
                }
            }
            
            // Filter templates that contain the search text in name or description
            var filteredTemplates = allTemplates
                .Where(template => 
                    template.Name.ToLower().Contains(searchLower) || 
                    template.Description.ToLower().Contains(searchLower))
                .ToList();

            // Update the global search results collection
            GlobalTemplateSearchResults = new ObservableCollection<Template>(filteredTemplates);
        }

        /// <summary>
        /// Creates an empty AI template document, opens it through IdeManager in the
        /// "DocumentWindowAiTemplate" window type, and then closes the wizard. Errors are shown to
        /// the user.
        /// </summary>
        private async void CreateAiAgentTemplate()
        {
            try
            {
                // Create new AI template document
                var template = new AiTemplateDocument();
                var documentWindow = (DocumentWindowAiTemplate)IdeManager.Instance.CreateNewFileDocument("DocumentWindowAiTemplate", template);

                // Close wizard after creating document
                CloseWizard();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Runs on the thread pool through Task.Run. Every property change is sent to the
        /// dispatcher because the collections are bound. IsLoadingTools is cleared in finally, even
        /// on failure, so the preset code waiting on it stops waiting. A failure is shown through
        /// ToolLoadingError.
        /// </summary>
        private async void LoadToolsAsync()
        {
            try
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    IsLoadingTools = true;
                    ToolLoadingError = null;
                });

                var tools = await _toolDataService.LoadAvailableToolsAsync();

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // AvailableTools is filled in place so bindings to it stay valid.
                    // FilteredTools is replaced with the full list, which ignores any tool search
                    // text typed before loading finished.
                    AvailableTools.Clear();
                    foreach (var tool in tools)
                    {
                        AvailableTools.Add(tool);
                    }
                    
                    FilteredTools = new ObservableCollection<ToolModel>(AvailableTools);
                });
            }
            catch (Exception ex)
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    ToolLoadingError = $"Unable to load tools: {ex.Message}";
                });
            }
            finally
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    IsLoadingTools = false;
                });
            }
        }

        /// <summary>
        /// Loads template categories the same way as the tools. Here the loading flag and the error
        /// are set directly, before the first await, while the later updates go through the
        /// dispatcher. A failure fills TemplateLoadingError, which also raises
        /// HasTemplateLoadingError.
        /// </summary>
        private async void LoadTemplateCategoriesAsync()
        {
            try
            {
                IsLoadingTemplates = true;
                TemplateLoadingError = null;

                var templateCategories = await _templateDataService.LoadAvailableTemplateCategoriesAsync();

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    AvailableTemplateCategories.Clear();
                    foreach (var category in templateCategories)
                    {
                        AvailableTemplateCategories.Add(category);
                    }
                });
            }
            catch (Exception ex)
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    TemplateLoadingError = $"Unable to load templates: {ex.Message}";
                });
            }
            finally
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    IsLoadingTemplates = false;
                });
            }
        }

        /// <summary>
        /// Creates an AI flow document stamped with the current user, adds its default actions,
        /// opens it as "DocumentWindowAiFlowWpf", and closes the wizard.
        /// </summary>
        private async void CreateAiAgentFlow()
        {
            try
            {
                // Create new AI flow document
                var aiFlowDocument = CreateFlowDocumentInstance(typeof(AiFlowDocument)) as AiFlowDocument;
                aiFlowDocument.AddDefaultActions();
                var documentWindowAiFlow = IdeManager.Instance.CreateNewFileDocument("DocumentWindowAiFlowWpf", aiFlowDocument) as DocumentWindowAiFlowWpf;

                // Close wizard after creating document
                CloseWizard();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// The persister's AddDefaultActions returns the document that is then opened as
        /// "DocumentWindowAiToolFlowWpf". The wizard closes only if that succeeds, and errors are
        /// shown instead.
        /// </summary>
        private void CreateNewTool()
        {
            try
            {
                var aiToolFlowPersister = new AiToolFlowPersister();
                var aiToolFlowDocument = CreateFlowDocumentInstance(typeof(AiToolFlowDocument)) as AiToolFlowDocument;
                IdeManager.Instance.CreateNewFileDocument("DocumentWindowAiToolFlowWpf", aiToolFlowPersister.AddDefaultActions(aiToolFlowDocument));
                CloseWizard();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Creates a instance of specified flow document
        /// </summary>
        /// <returns></returns>
        private FlowDocument CreateFlowDocumentInstance(Type FlowDocumentType)
        {
            // Activator needs a public parameterless constructor, and the cast fails with an
            // exception if the type is not a FlowDocument. The new document is stamped with the
            // current user.
            var document = (FlowDocument)Activator.CreateInstance(FlowDocumentType);
            if (document != null)
                document.UserInfo = UserInfo.CurrentUser;
            return document;
        }

        // Restores tool selections from context
        private void RestoreToolSelections()
        {
            // First clean up any old property change handlers
            foreach (var tool in AvailableTools)
            {
                // Every function handler is detached first, so the attach below leaves each
                // function with a single handler.
                if (tool.Functions != null)
                {
                    foreach (var function in tool.Functions)
                    {
                        function.PropertyChanged -= Function_PropertyChanged;
                    }
                }
            }

            foreach (var tool in AvailableTools)
            {
                // Tools are matched to the context by Name, not by reference, so the restore also
                // works when Context holds different ToolModel instances.
                var contextTool = Context.SelectedTools.FirstOrDefault(st => st.Name == tool.Name);
                tool.IsSelected = contextTool != null;

                if (tool.IsSelected && tool.Functions != null)
                {
                    // Only the context's selected functions whose names appear in this tool's
                    // context entry are considered. A function of the same name that belongs to
                    // another tool therefore does not check this one.
                    var selectedFunctions = Context.SelectedFunctions.Where(sf =>
                        contextTool.Functions?.Any(tf => tf.Name == sf.Name) == true);

                    foreach (var func in tool.Functions)
                    {
                        // A function is checked when its name is among those kept. For example,
                        // with context functions Send and Read for "Mail", only the Mail functions
                        // named Send or Read end up checked.
                        func.IsSelected = selectedFunctions.Any(cf => cf.Name == func.Name);
                        // Setup property change handler for this function
                        func.PropertyChanged += Function_PropertyChanged;
                    }

                    tool.NotifyFunctionSelectionChanged();
                }
            }

            // Set first selected tool as active
            SelectedTool = AvailableTools.FirstOrDefault(t => t.IsSelected);

            // Refresh filtered functions if a tool is selected
            UpdateSelectedFunctions();
            // After the restore, the first selected tool in AvailableTools order is focused, the
            // context lists are rebuilt from the checkboxes, and the function list is refreshed.
            FilterFunctions();
        }

        // Applies preset data to UI
        private async Task ApplyPresetDataToUI()
        {
            // Only pre-built agents with tools already in Context are restored. The method then
            // waits for tool loading, with the same 7-second limit as ParseAndSetPresetFunctions,
            // before restoring on the UI thread.
            if (Context.SelectedAgentType != AgentType.PreBuilt)
                return;

            // Apply tool selections
            if (!Context.SelectedTools.Any()) return;

            // Wait for tools to load if they haven't loaded yet
            int maxWaitTime = 7000; // 7 seconds max
            int waitTime = 0;
            while (IsLoadingTools && waitTime < maxWaitTime)
            {
                await Task.Delay(100);
                waitTime += 100;
            }

            // Apply preset tool selections on UI thread
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                RestoreToolSelections();
            });
        }

        /// <summary>
        /// Drops selected tools that have no checked functions before another tool is selected. For
        /// example, if tool A was opened but nothing in it was checked, choosing tool B removes A.
        /// The ToList snapshot lets the loop remove items from Context.SelectedTools without
        /// enumerating it at the same time.
        /// </summary>
        private void CleanupEmptyToolSelections()
        {
            var toolsToRemove = Context.SelectedTools.Where(t => !t.HasSelectedFunctions).ToList();

            foreach (var tool in toolsToRemove)
            {
                tool.IsSelected = false;
                Context.SelectedTools.Remove(tool);

                // Remove property change handlers
                if (tool.Functions != null)
                {
                    foreach (var function in tool.Functions)
                    {
                        function.PropertyChanged -= Function_PropertyChanged;
                    }
                }
            }

            // Update selected functions after cleanup
            UpdateSelectedFunctions();
        }

        /// <summary>
        /// With blank search text, all tools are shown and the focused tool's functions are
        /// refreshed. Otherwise only tools with at least one function whose name or description
        /// contains the text are kept, ignoring case, and the first of them is focused. For
        /// example, "send" over Mail (Send) and Files (Open) keeps only Mail, focuses it, and lists
        /// Send.
        /// </summary>
        private void FilterToolsAndFunctions()
        {
            if (string.IsNullOrWhiteSpace(GlobalToolSearchText))
            {
                FilteredTools = new ObservableCollection<ToolModel>(AvailableTools);

                // Also filter functions for currently selected tool
                if (SelectedTool != null)
                {
                    FilterFunctions();
                }
                else
                {
                    FilteredFunctions = new ObservableCollection<ToolFunction>();
                }
                return;
            }

            string searchLower = GlobalToolSearchText.ToLower();
            var filteredTools = AvailableTools
                .Where(tool =>
                {
                    if (tool.Functions == null || !tool.Functions.Any())
                        return false;

                    var matchingFunctions = tool.Functions
                        .Where(func => func.Name.ToLower().Contains(searchLower) || func.Description.ToLower().Contains(searchLower))
                        .ToList();

                    return matchingFunctions.Any();
                })
                .ToList();

            FilteredTools = new ObservableCollection<ToolModel>(filteredTools);

            if (filteredTools.Any())
            {
                // Focusing the first match runs the SelectedTool setter, which filters that tool's
                // functions by the same search text.
                SelectedTool = filteredTools.First();
            }
            else
            {
                SelectedTool = null;
                FilteredFunctions = new ObservableCollection<ToolFunction>();
            }
        }
        #endregion Helper Methods
    }
}
