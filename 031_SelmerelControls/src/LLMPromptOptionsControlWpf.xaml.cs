/*
 * Shows the prompts of an LLM generation item in a list and passes the selected Prompt to an
 * options control, along with the item's interpreter. RefreshView rebinds the list, sets the
 * interpreter and selects the first prompt. Later selection changes forward the new prompt. The
 * selection handler is attached on Loaded and removed on Unloaded.
 */
#region Usings

using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

#endregion

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for LLMPromptOptionsControlWpf.xaml
    /// </summary>
    public partial class LLMPromptOptionsControlWpf
    {
        #region Properties

        private DataflowItemDataLlmGeneration CurrentInstance => (DataflowItemDataLlmGeneration)Action;
        #endregion

        #region Constructors

        public LLMPromptOptionsControlWpf()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        #endregion

        #region Private Methods

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            PromptsListControl.SelectionChanged += PromptsListControlOnSelectionChanged;

            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            PromptsListControl.SelectionChanged -= PromptsListControlOnSelectionChanged;
            
            Unloaded -= OnUnloaded;
        }

        private void PromptsListControlOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that is not a Prompt, such as the empty selection after a rebind, leaves
            // the options control on its previous prompt.
            if (PromptsListControl.SelectedItem is Prompt promptItem)
            {
                PromptOptionsControl.Prompt = promptItem;
            }
        }

        #region Refresh

        protected override void RefreshView()
        {
            // The list is reset before the same collection instance is assigned again, so added or
            // removed prompts show.
            PromptsListControl.ItemsSource = null;
            PromptsListControl.ItemsSource = CurrentInstance.Prompts;
            
            var interpreter = CurrentInstance.CreateInterpreter(DesignerContext);

            if (interpreter == null)
            {
                // Without an interpreter no prompt is selected, and the options control keeps its
                // earlier interpreter and prompt.
                return;
            }

            PromptOptionsControl.Interpreter = interpreter;

            SetPrompt();
        }

        private void SetPrompt()
        {
            if(PromptsListControl.Items.Count == 0)
            {
                return;
            }

            PromptsListControl.SelectedIndex = 0;
            // The prompt is also assigned here because the selection handler is attached only
            // after Loaded. When the handler is attached, the same prompt is set twice.
            PromptOptionsControl.Prompt = (Prompt)PromptsListControl.SelectedItem;
        }
        #endregion

        #endregion

    }
}
