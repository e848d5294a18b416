/*
 * A checkbox list of LLMs kept in step with its view model in two directions. RefreshView rebuilds
 * the visible checked list from Llms. Each user check change rebuilds SelectedLlms from the boxes
 * that are ticked. The _ModifiedByRefresh flag keeps those two paths from running into each other.
 */
using System.Collections.ObjectModel;
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.AI;

/// <summary>
/// Interaction logic for AiLlmSelectionListViewControl.xaml
/// </summary>
public partial class AiLlmSelectionListViewControl : BaseUserControlWPF
{
    /// <summary>
    /// True only while RefreshView repopulates the list. It tells the check handler to ignore
    /// events caused by that repopulation.
    /// </summary>
    bool _ModifiedByRefresh = false;

    public AiLlmSelectionListViewControl()
    {
        InitializeComponent();

        CheckedLlmList.ItemCheckedChanged += CheckedLlmList_ItemCheckedChanged;
    }

    /// <summary>
    /// Rebuilds SelectedLlms from scratch on every check change, so its order follows the list
    /// order. Each entry carries only the item's Text as Name.
    /// </summary>
    private void CheckedLlmList_ItemCheckedChanged(object? sender, CheckableItemChangedEventArgs e)
    {
        // I don't think I should have to do this, but without it, some of the checks
        // are sometimes getting lost
        if (currentInstance is null || _ModifiedByRefresh)
        {
            return;
        }

        // Now update the current instance with the checked values
        currentInstance.SelectedLlms.Clear();
        foreach (CheckableItem item in CheckedLlmList.Items)
        {
            // Only an explicit true counts; false and null both leave the item out.
            if (item.IsSelected == true)
            {
                currentInstance.SelectedLlms.Add(new LlmConfigViewModel
                {
                    Name = item.Text
                });
            }
        }
    }

    private AiLlmSelectionListViewControlViewModel currentInstance =>
        (AiLlmSelectionListViewControlViewModel)CurrentInstance;

    protected override void RefreshView()
    {
        // Set before the list is cleared and refilled, so any check event raised meanwhile cannot
        // rebuild SelectedLlms from a half-filled list.
        _ModifiedByRefresh = true;
        base.RefreshView();
        
        CheckedLlmList.Items.Clear();

        if (currentInstance is not null)
        {
            foreach (var llm in currentInstance.Llms)
            {
                // A null IsSelected is shown as unchecked.
                CheckedLlmList.AddItem(llm.Text, llm.IsSelected ?? false);
            }
        }

        DataContext = currentInstance;
        _ModifiedByRefresh = false;
    }
}

public class AiLlmSelectionListViewControlViewModel : ViewModelBase
{
    private string header;

    public string Header
    {
        get => header;
        set
        {
            var oldValue = header;
            header = value;
            OnPropertyChanged(oldValue, Header, nameof(Header));
        }
    }

    public ObservableCollection<CheckableItem> Llms { get; set; } = new();

    public ObservableCollection<LlmConfigViewModel> SelectedLlms { get; set; } = new();
}
