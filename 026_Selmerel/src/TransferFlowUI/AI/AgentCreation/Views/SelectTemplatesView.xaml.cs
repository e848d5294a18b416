/*
 * Code-behind for the template selection step, which turns clicks on bordered list items into
 * changes in the wizard. A click on a category border runs the view model's category command with
 * that border's TemplateCategory. A click on a template border flips that Template's IsSelected
 * flag directly. Clicks on other elements, or made while DataContext is not the wizard view model,
 * are ignored.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.AI.AgentCreation.Models;
using Selmerel.TransferFlowUI.AI.AgentCreation.ViewModels;
using Microsoft.Extensions.Logging.Abstractions;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Views;

public partial class SelectTemplatesView : BaseUserControlWPF
{
    public SelectTemplatesView()
    {
        InitializeComponent();
    }

    private void ToolItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Border border)
        {
            if (border.DataContext is TemplateCategory category)
            {
                if (DataContext is AgentCreationWizardViewModel viewModel)
                {
                    viewModel.SelectTemplateCategoryCommand.Execute(category);
                }
            }
        }
    }

    /// <summary>
    /// The model is changed in place rather than through a command. The view model check only gates
    /// the toggle, so a second click returns the template to its previous state.
    /// </summary>
    private void TemplateItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Border border)
        {
            if (border.DataContext is Template template)
            {
                if (DataContext is AgentCreationWizardViewModel)
                {
                    // Toggle the checkbox state when clicking on the template item
                    template.IsSelected = !template.IsSelected;
                }
            }
        }
    }
}
