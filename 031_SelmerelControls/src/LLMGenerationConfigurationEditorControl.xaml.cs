/*
 * Lets the user pick the AI provider of an LLM generation dataflow item from a combo box.
 * RefreshView rebuilds the list from two fixed providers plus the file names of the project's
 * shared LLM connections, then selects the item's current AiProvider. Choosing an entry writes it
 * back to AiProvider. The SelectionChanged handler is removed on Unloaded and attached again on
 * Loaded.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for LLMGenerationConfigurationEditorControl.xaml
    /// </summary>
    public partial class LLMGenerationConfigurationEditorControl : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// This is a direct cast, so it throws when Action is not an LLM generation item.
        /// </summary>
        private DataflowItemDataLlmGeneration CurrentInstance => (DataflowItemDataLlmGeneration)Action;

        public LLMGenerationConfigurationEditorControl()
        {
            InitializeComponent();
            InitializeEventHandlers();
            Loaded += LLMConfigurationEditorControlWpf_Loaded;
            Unloaded += LLMConfigurationEditorControlWpf_Unloaded;
        }

        private void LLMConfigurationEditorControlWpf_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeEventHandlers();
        }

        private void LLMConfigurationEditorControlWpf_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveEventHandlers();
        }

        private void InitializeEventHandlers()
        {
            // Add event handlers for combo boxes
            llmConnectionComboBox.SelectionChanged += llmConnectionComboBox_SelectionChanged;
        }

        private void llmConnectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard skips the null selection that is raised when FillConnections clears the
            // items.
            if (llmConnectionComboBox.SelectedItem is not string selectedConnection || string.IsNullOrWhiteSpace(selectedConnection))
            {
                return;
            }

            CurrentInstance.AiProvider = selectedConnection;
        }

        private void RemoveEventHandlers()
        {
            llmConnectionComboBox.SelectionChanged -= llmConnectionComboBox_SelectionChanged;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // Returns at once if a refresh is already under way, so a refresh triggered while the
            // list is being filled does not refill it.
            if (_ModifiedByRefresh)
            {
                return;
            }

            _ModifiedByRefresh = true;
            FillConnections();
            _ModifiedByRefresh = false;
        }

        private void FillConnections()
        {
            // Items are cleared first, so each refresh lists the two fixed providers
            // and the shared connections once.
            var llmConnections = JaldaLinContext.Client.ProjectController?.GetAllSharedLlmConnections();

            llmConnectionComboBox.Items.Clear();

            llmConnectionComboBox.Items.Add("OpenAi");
            llmConnectionComboBox.Items.Add("Anthropic");

            if (llmConnections == null || llmConnections.Count == 0)
            {
                // Even with no shared connections, the stored provider is selected, so a fixed
                // provider such as "Anthropic" still shows.
                llmConnectionComboBox.SelectedItem = CurrentInstance.AiProvider;
                return;
            }

            foreach (var connection in llmConnections)
            {
                // For example, a shared connection at "llm/Local.json" is listed as "Local".
                llmConnectionComboBox.Items.Add(System.IO.Path.GetFileNameWithoutExtension(connection.Path));
            }

            // Try to select the current AiProvider if it exists and is valid
            llmConnectionComboBox.SelectedItem = CurrentInstance.AiProvider;
        }
    }
}
