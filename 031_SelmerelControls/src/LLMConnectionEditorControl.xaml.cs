/*
 * Edits the LLM connection settings of a shared-connection dataflow item. RefreshView copies the
 * endpoint, the extra configuration and the connection name from the item into the text boxes and
 * the combo box. The LostFocus and SelectionChanged handlers write user edits back into the same
 * item. The _ModifiedByRefresh flag is raised while a refresh fills the controls, so the LostFocus
 * handlers skip writing during that window. The combo box handler is attached only between Loaded
 * and Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for LLMConnectionEditorControl.xaml
    /// </summary>
    public partial class LLMConnectionEditorControl : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// This is a direct cast, so it throws when Action holds another item type.
        /// </summary>
        public DataflowItemDataSharedLLMConnection CurrentInstance => (DataflowItemDataSharedLLMConnection)Action;
        public LLMConnectionEditorControl()
        {
            InitializeComponent();
            Loaded += LLMConnectionEditorControl_Loaded;
            Unloaded += LLMConnectionEditorControl_Unloaded;
        }

        private void LLMConnectionEditorControl_Loaded(object sender, RoutedEventArgs e)
        {
            llmConnectionComboBox.SelectionChanged += llmConnectionComboBox_SelectionChanged;
        }

        private void LLMConnectionEditorControl_Unloaded(object sender, RoutedEventArgs e)
        {
            llmConnectionComboBox.SelectionChanged -= llmConnectionComboBox_SelectionChanged;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            _ModifiedByRefresh = true;
            textBoxEndpoint.Text = CurrentInstance.LLMConnectInfo.LLMInferenceProperties.Endpoint;
            // A missing additional configuration shows as an empty text box instead of failing on
            // null.
            textBoxAdvancedLLMConfig.Text = CurrentInstance.LLMConnectInfo.LLMInferenceProperties.AdditionalLLMConfiguration?.KeyValueString ?? string.Empty;
            FillConnections();
            llmConnectionComboBox.SelectedItem = CurrentInstance.ApiConnection;
            _ModifiedByRefresh = false;
        }

        private void FillConnections()
        {
            var connections = DesignerContext.DocumentContext?.RestApiConnections;
            // Clearing the items drops the selection. The SelectionChanged this raises carries no
            // string, so the handler ignores it.
            llmConnectionComboBox.Items.Clear();

            llmConnectionComboBox.Items.Add("OpenAi");

            if (connections == null || connections.Count == 0)
            {
                return;
            }

            foreach (var connection in connections)
            {
                // Only the file name part of each key is listed. For example, a key
                // "conns/Chat.json" adds "Chat", and that is also the value written to
                // ApiConnection when the user picks it.
                llmConnectionComboBox.Items.Add(System.IO.Path.GetFileNameWithoutExtension(connection.Key));
            }

            // Clearing the items already left nothing selected, so if the stored name is not among
            // the entries, the combo box stays without a selection.
            llmConnectionComboBox.SelectedItem = CurrentInstance.ApiConnection;
        }

        public void ApplyValidation()
        {
            Validate();
        }

        private void Validate()
        {
            // Only a blank endpoint is flagged. Any other text passes and clears an earlier error.
            if (string.IsNullOrWhiteSpace(textBoxEndpoint.Text))
            {
                ErrorHandlerWPF.SetError(
                    textBoxEndpoint,
                    Localizable.Strings.BaseUrlIsNotValidUrl,
                    false
                );

                return;
            }

            ErrorHandlerWPF.ResetError(textBoxEndpoint);
        }

        private void llmConnectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (llmConnectionComboBox.SelectedItem is not string selectedConnection || string.IsNullOrWhiteSpace(selectedConnection))
            {
                return;
            }

            // The chosen name is stored both as ApiConnection and as the connection info's Name.
            // This handler does not check _ModifiedByRefresh, so while the control is loaded, the
            // selection set by RefreshView is written back too.
            CurrentInstance.ApiConnection = CurrentInstance.LLMConnectInfo.Name = selectedConnection;
        }

        private void textBoxEndpoint_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.LLMConnectInfo.LLMInferenceProperties.Endpoint = textBoxEndpoint.Text;
        }

        private void textBoxAdvancedLLMConfig_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Each edit replaces the whole configuration object with a new one that holds only the
            // text. An empty box therefore gives an object with an empty string, not null.
            CurrentInstance.LLMConnectInfo.LLMInferenceProperties.AdditionalLLMConfiguration = new AdditionalLLMConfiguration
            {
                KeyValueString = textBoxAdvancedLLMConfig.Text,
            };
        }
    }
}
