/*
 * Code-behind for the task-description step of the agent creation wizard. Once loaded, it hides
 * the suggestions panel for custom agents. A click on a suggestion passes the suggestion's text to
 * the wizard view model. Both handlers act only when DataContext is an
 * AgentCreationWizardViewModel and otherwise do nothing.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.AI.AgentCreation.Models;
using Selmerel.TransferFlowUI.AI.AgentCreation.ViewModels;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Views;

public partial class DescribeTasksView : BaseUserControlWPF
{
    public DescribeTasksView()
    {
        InitializeComponent();
        Loaded += DescribeTasksView_Loaded;
    }

    /// <summary>
    /// DataContext is checked on Loaded rather than in the constructor, because it may not be
    /// assigned yet during construction.
    /// </summary>
    private void DescribeTasksView_Loaded(object sender, RoutedEventArgs e)
    {
        HandleSuggestionVisibility();
    }

    /// <summary>
    /// This only collapses the panel; nothing here makes it visible again.
    /// </summary>
    private void HandleSuggestionVisibility()
    {
        if (DataContext is AgentCreationWizardViewModel viewModel)
        {
            if (viewModel.Context.SelectedAgentType == AgentType.Custom)
            {
                SuggestionsControl.Visibility = Visibility.Collapsed;
            }
        }
    }
    private void Suggestion_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is TextBlock textBlock)
        {
            if (DataContext is AgentCreationWizardViewModel viewModel)
            {
                viewModel.SelectSuggestionCommand.Execute(textBlock.Text);
            }
        }
    }
}
