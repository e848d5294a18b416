/*
 * Drives the prompt execution settings panel the same way as the prompt builder panel. On each
 * refresh it loads the current server's general configurations and puts three fixed option entries
 * into the LLM picker. It then lists every saved LLM configuration as a checkable entry, ticked
 * when its name is among the settings' Items. PromptExecutionSettingsViewModel keeps Items in the
 * picker selection's SelectedLlms collection. It copies adds and removes on that collection into
 * the model's ExecutionLlms.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI.AI;

/// <summary>
/// Interaction logic for PromptExecutionSettingsControl.xaml
/// </summary>
public partial class PromptExecutionSettingsControl
{
    public PromptExecutionSettingsControl()
    {
        InitializeComponent();
    }

    public PromptExecutionSettingsViewModel PromptExecutionSettings
    {
        // An explicit cast: null CurrentInstance gives null, another type throws
        // InvalidCastException.
        get{ return (PromptExecutionSettingsViewModel)CurrentInstance;}
    }

       
    public ObservableCollection<string> Llms { get; set; } = [];
    /// <summary>
    /// Set true when RefreshView starts and back to false only after the awaited load and the list
    /// rebuild finish.
    /// </summary>
    private bool _ModifiedByRefresh;

    /// <summary>
    /// async void: the caller regains control at the await, and the lists are rebuilt later when
    /// the load completes.
    /// </summary>
    protected override async void RefreshView()
    {
        _ModifiedByRefresh = true;
        base.RefreshView();

        // A null Servers or CurrentAsync leaves savedConfigs null, so the selection list ends up
        // cleared with no entries.
        var loadTask = JaldaLinContext.Client.Servers?.CurrentAsync?.LoadGeneralConfigurationsAsync();
        var savedConfigs = loadTask is not null ? await loadTask : null;

        if (PromptExecutionSettings is not null)
        {
            PromptExecutionSettings.LlmPickerViewModel.LlmOptionsViewModel.Header = "Prompt Execution Settings";
                
            var temperatureOption = new AiLlmOptionViewModel
            {
                Header = "Temperature",
                OptionValue = 1.0,
                Description = "Recommended: Temperature: 0.5"
            };

            // Options are cleared and rebuilt on every refresh, so each refresh leaves one set of
            // three.
            PromptExecutionSettings.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Clear();
            PromptExecutionSettings.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Add(temperatureOption);

            var topPOption = new AiLlmOptionViewModel
            {
                Header = "Top P",
                OptionValue = 1.0,
                Description = "Recommended: Top P: 0.5"
            };

            PromptExecutionSettings.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Add(topPOption);

            var maxTokensOption = new AiLlmOptionViewModel
            {
                Header = "Max Tokens",
                OptionValue = 4096,
                Description = "Recommended: Max Tokens: 4096"
            };

            PromptExecutionSettings.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Add(maxTokensOption);


            PromptExecutionSettings.LlmPickerViewModel.LlmSelectionViewModel.Header = "Select Prompt Execution LLM";
            // Cleared before refilling so each refresh lists every saved configuration once.
            PromptExecutionSettings.LlmPickerViewModel?.LlmSelectionViewModel?.Llms?.Clear();


            if (savedConfigs is not null)
            {
                // Null or non-LlmConfiguration entries are skipped by OfType. Names are compared
                // with ==, which is exact and case-sensitive.
                foreach (var config in savedConfigs.LlmConfigurations.OfType<LlmConfiguration>())
                {
                    PromptExecutionSettings.LlmPickerViewModel?.LlmSelectionViewModel?.Llms?
                        .Add(new CheckableItem(config.Name, (PromptExecutionSettings.Items?.Any(item => item.Name == config.Name)) ?? false));
                }
            }
        }
        // The embedded picker and the DataContext are assigned even when the view model is null,
        // which clears both.
        LlmPickerControl.CurrentInstance = PromptExecutionSettings?.LlmPickerViewModel;
        this.DataContext = PromptExecutionSettings;
        _ModifiedByRefresh = false;
    }
}

/// <summary>
/// Represents a view model for prompt execution settings.
/// </summary>
public class PromptExecutionSettingsViewModel : ViewModelBase
{
    public PromptExecutionSettings Model;

    public PromptExecutionSettingsViewModel()
    {
        Items.CollectionChanged += ExecutionLlms_CollectionChanged;
    }

    /// <summary>
    /// Each ExecutionLlms entry is wrapped before the handler is attached, so the initial entries
    /// are not added to ExecutionLlms again.
    /// </summary>
    public PromptExecutionSettingsViewModel(PromptExecutionSettings executionSettings)
    {
        Model = executionSettings;
        ObservableCollection<LlmConfigViewModel> llms = [];
        foreach (var llm in executionSettings.ExecutionLlms.Select(llm => new LlmConfigViewModel(llm)))
        {
            llms.Add(llm);
        }

        Items = llms;
        Items.CollectionChanged += ExecutionLlms_CollectionChanged;
    }
    
    /// <summary>
    /// Add and Remove are the only actions mirrored. A Clear on Items raises Reset and leaves
    /// ExecutionLlms unchanged.
    /// </summary>
    private void ExecutionLlms_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems != null)
        {
            foreach (var newItem in e.NewItems.OfType<LlmConfigViewModel>())
            {
                Model.ExecutionLlms.Add(newItem.Model);
            }
        }

        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null)
        {
            foreach (var removedItem in e.OldItems.OfType<LlmConfigViewModel>())
            {
                Model.ExecutionLlms.Remove(removedItem.Model);
            }
        }
    }

    /// <summary>
    /// Created by the field initializer before either constructor body runs, which lets both
    /// constructors use Items.
    /// </summary>
    private AiLlmPickerControlViewModel llmPickerViewModel = new();

    /// <summary>
    /// Get or sets the LLM picker view model.
    /// </summary>
    public AiLlmPickerControlViewModel LlmPickerViewModel
    {
        get => llmPickerViewModel;

        set
        {
            var oldValue = LlmPickerViewModel;
            llmPickerViewModel = value;
            this.OnPropertyChanged(oldValue, LlmPickerViewModel);
        }
    }

    /// <summary>
    /// Reads and writes the picker selection's SelectedLlms directly. The handler is attached only
    /// to the collection present at construction.
    /// </summary>
    public ObservableCollection<LlmConfigViewModel> Items
    {
        get =>LlmPickerViewModel.LlmSelectionViewModel.SelectedLlms;
        set => LlmPickerViewModel.LlmSelectionViewModel.SelectedLlms = value;
    }
}
