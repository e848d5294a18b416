/*
 * Loads the saved general configurations from the current server on each refresh. It then fills
 * the LLM picker with four fixed option entries, and adds one checkable entry per saved LLM
 * configuration, ticking those whose name is already in the settings' Items.
 * PromptBuilderSettingsViewModel has no list of its own: Items is the picker selection's
 * SelectedLlms collection. Adds and removes on Items are copied into the wrapped model's
 * GeneratorLlms. LlmConfigViewModel wraps a single LlmConfig so it can sit in that collection.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI.AI;

/// <summary>
/// Interaction logic for PromptBuilderControl.xaml
/// </summary>
public partial class PromptBuilderControl
{
    public PromptBuilderControl()
    {
        InitializeComponent();
    }

    public PromptBuilderSettingsViewModel PromptBuilder
    {
        // An explicit cast, so a null CurrentInstance yields null, while an instance of another
        // type throws InvalidCastException.
        get => (PromptBuilderSettingsViewModel)CurrentInstance;
    }

    /// <summary>
    /// True from the start of RefreshView until its last line, including the time spent waiting on
    /// the configuration load.
    /// </summary>
    private bool _ModifiedByRefresh;

    /// <summary>
    /// The method is async void, so callers return at the first await. Everything after the load
    /// runs later, once the configurations arrive.
    /// </summary>
    protected override async void RefreshView()
    {
        _ModifiedByRefresh = true;
       base.RefreshView();

        // If Servers or CurrentAsync is null, no task is made and savedConfigs stays null. The
        // selection list is then cleared and left empty.
        var loadTask = JaldaLinContext.Client.Servers?.CurrentAsync?.LoadGeneralConfigurationsAsync();
        var savedConfigs = loadTask is not null ? await loadTask : null;

        // With no view model, the option and selection lists are left untouched, but the picker
        // control and DataContext are still set to null below.
        if (PromptBuilder is not null)
        {
            PromptBuilder.LlmPickerViewModel.LlmOptionsViewModel.Header = "Prompt Generation Settings";

            var temperatureOption = new AiLlmOptionViewModel
            {
                Header = "Temperature",
                OptionValue = 1.0,
                Description = "Recommended: Temperature: 0.5"
            };

            // Options are cleared and appended again on every refresh, so each refresh leaves one
            // set of four.
            PromptBuilder.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Clear();
            PromptBuilder.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Add(temperatureOption);

            var topPOption = new AiLlmOptionViewModel
            {
                Header = "Top P",
                OptionValue = 1.0,
                Description = "Recommended: Top P: 0.5"
            };

            PromptBuilder.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Add(topPOption);

            var maxTokensOption = new AiLlmOptionViewModel
            {
                Header = "Max Tokens",
                OptionValue = 4096,
                Description = "Recommended: Max Tokens: 4096"
            };

            PromptBuilder.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Add(maxTokensOption);

            var promptsCountOption = new AiLlmOptionViewModel
            {
                Header = "No. of Prompts",
                OptionValue = 2,
                Description = "Recommended: No. of Prompts: 2"
            };

            PromptBuilder.LlmPickerViewModel.LlmOptionsViewModel.LlmOptions.Add(promptsCountOption);



            PromptBuilder.LlmPickerViewModel.LlmSelectionViewModel.Header = "Select Prompt Generation LLMs";
            // Clearing first keeps repeated refreshes from listing each saved LLM more than once.
            PromptBuilder.LlmPickerViewModel?.LlmSelectionViewModel?.Llms?.Clear();


            if (savedConfigs is not null)
            {
                // OfType drops entries that are null or of another type. A name is ticked when
                // some Items entry has exactly the same Name. For example, saved A, B and C with
                // Items holding B gives three rows, with only B checked.
                foreach (var config in savedConfigs.LlmConfigurations.OfType<LlmConfiguration>())
                {
                    PromptBuilder.LlmPickerViewModel?.LlmSelectionViewModel?.Llms?
                        .Add(new CheckableItem(config.Name, (PromptBuilder.Items?.Any(item => item.Name == config.Name)) ?? false));
                }
            }
        }

        // The embedded picker gets the same picker view model whose SelectedLlms backs Items, so
        // ticks and Items refer to one collection.
        LlmPickerControl.CurrentInstance = PromptBuilder?.LlmPickerViewModel;
        this.DataContext = PromptBuilder;
        _ModifiedByRefresh = false;
    }
}

public class PromptBuilderSettingsViewModel : ViewModelBase
{
    public PromptBuilderSettings Model;

    public PromptBuilderSettingsViewModel()
    {
        Model = new PromptBuilderSettings();

        Items.CollectionChanged += Items_CollectionChanged;
    }

    /// <summary>
    /// The handler is attached only after the wrapped entries are in place, so the initial fill is
    /// not copied back into GeneratorLlms a second time.
    /// </summary>
    public PromptBuilderSettingsViewModel(PromptBuilderSettings builder)
    {
        Model = builder;
        ObservableCollection<LlmConfigViewModel> llms = [];

        foreach (var llm in builder.GeneratorLlms.Select(llm => new LlmConfigViewModel(llm)))
        {
            llms.Add(llm);
        }

        Items = llms;
        
        Items.CollectionChanged += Items_CollectionChanged;
    }

    /// <summary>
    /// Only Add and Remove are mirrored. Replace, Move and Reset, which Clear raises, leave
    /// GeneratorLlms as it was.
    /// </summary>
    private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems != null)
        {
            foreach (var newItem in e.NewItems.OfType<LlmConfigViewModel>())
            {
                Model.GeneratorLlms.Add(newItem.Model);
            }
        }

        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null)
        {
            foreach (var removedItem in e.OldItems.OfType<LlmConfigViewModel>())
            {
                // Removes the first model in GeneratorLlms equal to the removed entry's Model.
                Model.GeneratorLlms.Remove(removedItem.Model);
            }
        }
    }

    public string Prompt
    {
        get => Model.Prompt;
        set
        {
            var oldValue = Prompt;
            Model.Prompt = value;
            this.OnPropertyChanged(oldValue, Prompt);
        }
    }

    /// <summary>
    /// Field initializers run before the constructor bodies, so the picker exists when the
    /// constructors read and assign Items.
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
    /// Has no storage of its own: setting it swaps the picker selection's SelectedLlms. The
    /// CollectionChanged handler stays only on the collection that was Items during construction.
    /// </summary>
    public ObservableCollection<LlmConfigViewModel> Items
    {
        get => LlmPickerViewModel.LlmSelectionViewModel.SelectedLlms;
        set => LlmPickerViewModel.LlmSelectionViewModel.SelectedLlms = value;
    }
}

public class LlmConfigViewModel : ViewModelBase
{
   public LlmConfig Model;

   public LlmConfigViewModel()
   {
      Model = new LlmConfig();
   }

   public LlmConfigViewModel(LlmConfig config)
   {
      Model = config;
   }
   public string Name 
   { 
      get => Model.Name;
      set
      {
         var oldValue = Name;
         Model.Name = value;
         this.OnPropertyChanged(oldValue, Name);
      }
   }
}
