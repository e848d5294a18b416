/*
 * A WPF picker that shows two child controls, an LLM selection list and an LLM options panel, from
 * one view model. RefreshView hands each child its part of that view model and binds this control
 * to the whole.
 */
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.AI;

/// <summary>
/// Interaction logic for AiLlmPickerControl.xaml
/// </summary>
public partial class AiLlmPickerControl : BaseUserControlWPF
{
    public AiLlmPickerControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A null CurrentInstance casts to null. A CurrentInstance of any other type makes the cast
    /// throw.
    /// </summary>
    private AiLlmPickerControlViewModel currentInstance => (AiLlmPickerControlViewModel)CurrentInstance;

    protected override void RefreshView()
    {
        base.RefreshView();
        
        // The null-conditional operators clear both children's instances when this control has
        // none.
        LlmSelectionControl.CurrentInstance = currentInstance?.LlmSelectionViewModel;
        LlmOptionsControl.CurrentInstance = currentInstance?.LlmOptionsViewModel;
        
        DataContext = currentInstance;
    }
}

/// <summary>
/// Both child view models are created with the parent, so they start out non-null. Each setter
/// raises a change notification carrying the old and new value.
/// </summary>
public class AiLlmPickerControlViewModel : ViewModelBase
{
    public Selmerel.TransferControls.AiLlmOptionsControlViewModel LlmOptionsViewModel
    {
        get => llmOptionsViewModel;
        set
        {
            var oldValue = LlmOptionsViewModel;
            llmOptionsViewModel = value;
            OnPropertyChanged(oldValue, LlmOptionsViewModel, nameof(LlmOptionsViewModel));
        }
    }

    public AiLlmSelectionListViewControlViewModel LlmSelectionViewModel
    {
        get => llmSelectionViewModel;
        set
        {
            var oldValue = llmSelectionViewModel;
            llmSelectionViewModel = value;
            OnPropertyChanged(oldValue, LlmSelectionViewModel, nameof(LlmSelectionViewModel));
        }
    }

    private TransferControls.AiLlmOptionsControlViewModel llmOptionsViewModel = new();

    private AiLlmSelectionListViewControlViewModel llmSelectionViewModel = new();
}
