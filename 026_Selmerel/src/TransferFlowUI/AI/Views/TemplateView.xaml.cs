/*
 * Edits an AI template document through a main template editor, a system prompt editor, a Python
 * editor in a collapsible advanced panel and a helper-agent checkbox. RefreshView pushes the
 * document's values into these controls while _modifiedByRefresh is raised. Each change handler
 * writes control values back into the document's Template, except while that flag is set or when
 * the current instance is not an AiTemplateDocument. Whether the document counts as an agent type
 * decides the header text, the advanced panel and the master prompt toggle. The resolve button
 * runs the template's Python preview off the UI thread and shows the result in a message box.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using System.Windows;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public partial class TemplateView : PromptTemplateViewBase, IPromptTemplateView
    {
        /// <summary>
        /// True only while RefreshView fills the controls, so the handlers skip writing back the
        /// values the refresh has just loaded.
        /// </summary>
        private bool _modifiedByRefresh;

        private DataTransfer.AiTemplateDocument aiTemplateDocument;

        public DataTransfer.AiTemplateDocument AiTemplateDocument
        {
            get => aiTemplateDocument;
            // Assigning a document triggers a full RefreshView.
            set
            {
                aiTemplateDocument = value;
                RefreshView();
            }
        }

        public TemplateView()
        {
            InitializeComponent();
            // Show the top bar toggle and restore requested behaviors
            TemplateEditor.IsTopBarVisible = true;
            TemplateEditor.HasContainerGroupBox = true;

            // Every handler wired here, apart from the resolve and advanced-toggle handlers,
            // checks _modifiedByRefresh, so the programmatic updates from RefreshView do not flow
            // back into the model.
            TemplateEditor.ResolveClicked += OnResolveTemplateClicked;

            BuildToolbar();

            // Subscribe to text changes
            TemplateEditor.TextChanged += OnTemplateTextChanged;
            PythonEditor.TextChanged += OnPythonCodeChanged;

            // Subscribe to system prompt changes
            TemplateEditorSystem.TextChanged += OnSystemPromptChanged;
            TemplateEditorSystem.UseGlobalMasterPromptChanged += OnSystemPromptUseGlobalMasterPromptChanged;

            AdvancedToggle.Checked += AdvancedToggle_Changed;
            AdvancedToggle.Unchecked += AdvancedToggle_Changed;

            IsHelperAgentCheckBox.Checked += IsHelperAgentCheckBox_Changed;
            IsHelperAgentCheckBox.Unchecked += IsHelperAgentCheckBox_Changed;
        }

        private void BuildToolbar()
        {
        }

        public override void RefreshItems(Transfer.AiTemplateDocumentTransaction adt)
        {
            RefreshView();
        }

        protected override void RefreshView()
        {
            _modifiedByRefresh = true;

            // Versions are shown read-only; any other instance makes the editor editable again.
            TemplateEditor.IsReadOnlyMode = CurrentInstance is PromptVersion;

            // The read-only flag is set before the instance is handed over and is then copied to
            // the system prompt editor, so both editors lock together for a PromptVersion.
            TemplateEditor.CurrentInstance = CurrentInstance;
            TemplateEditorSystem.IsReadOnlyMode = TemplateEditor.IsReadOnlyMode;
            TemplateEditorSystem.HasContainerGroupBox = false;

            if (CurrentInstance is DataTransfer.AiTemplateDocument adt)
            {
                // For example, a HelperAgent document gives true and a DefaultAgent document gives
                // false, as decided by IsAgentType.
                bool showGlobalMasterPromptToggle = IsAgentType(adt);
                TemplateEditorSystem.ShowGlobalMasterPromptToggle = showGlobalMasterPromptToggle;

                // Hide the "Global master prompt" checkbox when not an agent type to avoid clutter
                if (showGlobalMasterPromptToggle)
                {
                    TemplateEditorSystem.UseGlobalMasterPromptChecked = adt.Template.UseClusterMasterPrompt;
                }

                // Configure advanced features visibility based on AiTemplateType
                ConfigureAdvancedFeaturesVisibility(showGlobalMasterPromptToggle);
                
                // Configure header text based on AiTemplateType on changing
                ConfigureHeaderText(showGlobalMasterPromptToggle);

                // Show "Is Helper Agent" checkbox only in debug or QA builds when TemplateType is Default or Helper
                bool showHelperAgentCheckbox = (adt.Template.TemplateType == AiTemplateType.DefaultAgent || adt.Template.TemplateType == AiTemplateType.HelperAgent);
                // Setting IsChecked here fires Checked or Unchecked, and the refresh flag stops
                // that from rewriting TemplateType.
                if ((JaldaLinContext.IsDebug || JaldaLinContext.IsQaPackage) && showHelperAgentCheckbox)
                {
                    IsHelperAgentCheckBox.Visibility = Visibility.Visible;
                    IsHelperAgentCheckBox.IsChecked = adt.Template.TemplateType == AiTemplateType.HelperAgent;
                }
                else
                {
                    IsHelperAgentCheckBox.Visibility = Visibility.Collapsed;
                }

                if (showGlobalMasterPromptToggle)
                {
                    // Populate the advanced panel contents
                    PythonEditor.CurrentInstance = adt.Template;
                    // The Python editor and the bindings get the template only for agent types;
                    // otherwise PythonEditor and DataContext keep whatever they held before.
                    DataContext = adt.Template;
                    // Ensure panel visibility follows the toggle
                    SetAdvancedVisibility(AdvancedToggle.IsChecked == true);
                }

                // A null SystemPrompt shows as empty text, which matches OnSystemPromptChanged
                // storing null text as empty, and the flag stops this assignment from writing
                // back.
                TemplateEditorSystem.Text = adt.Template.SystemPrompt ?? string.Empty;
            }

            _modifiedByRefresh = false;
        }

        private async void OnResolveTemplateClicked(object sender, EventArgs e)
        {
            if (CurrentInstance is not DataTransfer.AiTemplateDocument doc)
            {
                return;
            }

            // The button stays disabled until the background resolve ends, so repeated clicks
            // cannot start overlapping runs.
            TemplateEditor.ResolveButtonEnabled = false;
            try
            {
                // ResolveTemplate reports exceptions from its own try block, so this catch only
                // sees failures outside it.
                await Task.Run(() => ResolveTemplate(doc));
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
            finally
            {
                // Dispatcher.BeginInvoke only queues the message box, so the button can be enabled
                // again before the result appears.
                TemplateEditor.ResolveButtonEnabled = true;
            }
        }

        private void ResolveTemplate(DataTransfer.AiTemplateDocument doc)
        {
            try
            {
                // This runs on a thread-pool thread, so every UI access below goes through the
                // Dispatcher.
                var (resolvedText, parameters) = AiTemplatePythonHelper.ResolveForPreview(doc.Template);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    string message = "Resolved Template:\n\n" + resolvedText;
                    // For example, resolved text "Hi Ann" with the single parameter name = Ann
                    // gives "Resolved Template:", a blank line, "Hi Ann", a blank line, "---
                    // Parameters Used ---" and "name = Ann"; with no parameters the whole section
                    // is left out.
                    if (parameters.Any())
                    {
                        message += "\n\n--- Parameters Used ---\n" +
                                   string.Join("\n", parameters.Select(kv => $"{kv.Key} = {kv.Value}"));
                    }

                    InfoBoxWPF.Show(message);
                }));
            }
            catch (Exception ex)
            {
                Dispatcher.BeginInvoke(new Action(() => { InfoBoxWPF.ShowError(this, ex); }));
            }
        }

        /// <summary>
        /// Handle text changes from the TemplateEditor and update the model
        /// </summary>
        private void OnTemplateTextChanged(object s, EventArgs e)
        {
            if (_modifiedByRefresh || CurrentInstance is not DataTransfer.AiTemplateDocument adt)
            {
                return;
            }

            // When the editor has no current template, the document's text is left unchanged.
            var template = TemplateEditor.CurrentTemplate;
            if (template != null)
            {
                adt.Template.Text = template.Text;
            }
        }

        /// <summary>
        /// Handle Python code changes from the PythonEditor and update the model
        /// </summary>
        private void OnPythonCodeChanged(object s, EventArgs e)
        {
            if (_modifiedByRefresh || CurrentInstance is not DataTransfer.AiTemplateDocument adt)
            {
                return;
            }

            var code = PythonEditor.EditorText;

            // The code is written only when the text differs by ordinal comparison, so an
            // identical value never reassigns PythonCode.
            if (!string.Equals(adt.Template.PythonCode, code, StringComparison.Ordinal))
            {
                adt.Template.PythonCode = code;
            }
        }

        /// <summary>
        /// Handle system prompt changes from TemplateEditorSystem
        /// </summary>
        private void OnSystemPromptChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh || CurrentInstance is not DataTransfer.AiTemplateDocument adt)
            {
                return;
            }

            adt.Template.SystemPrompt = TemplateEditorSystem.Text ?? string.Empty;
        }

        private void OnSystemPromptUseGlobalMasterPromptChanged(object sender, bool newValue)
        {
            if (_modifiedByRefresh || CurrentInstance is not DataTransfer.AiTemplateDocument adt)
            {
                return;
            }
            // Mirrors the system editor's master prompt checkbox into UseClusterMasterPrompt, the
            // same value RefreshView loads into that checkbox.
            adt.Template.UseClusterMasterPrompt = newValue;
        }

        private void AdvancedToggle_Changed(object sender, RoutedEventArgs e)
        {
            var isVisible = AdvancedToggle.IsChecked == true;
            SetAdvancedVisibility(isVisible);
        }

        private void SetAdvancedVisibility(bool isVisible)
        {
            var vis = isVisible ? Visibility.Visible : Visibility.Collapsed;
            AdvancedPanel.Visibility = vis;
            AdvancedSplitter.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;

            if (isVisible)
            {
                // Show both rows
                SystemRow.Height = new GridLength(1, GridUnitType.Star);
                // Star sizing splits the available height 1:2, so 300 pixels give the system row
                // 100 and the advanced row 200.
                AdvancedRow.Height = new GridLength(2, GridUnitType.Star);
            }
            else
            {
                // Hide advanced, free up space
                SystemRow.Height = new GridLength(1, GridUnitType.Star);
                // A fixed height of zero collapses the advanced row, so the system row takes all
                // the star space.
                AdvancedRow.Height = new GridLength(0);
            }
        }

        private bool IsAgentType(DataTransfer.AiTemplateDocument doc)
        {
            // Any type other than DefaultAgent counts as an agent type, so HelperAgent gives true.
            return doc.TemplateType != AiTemplateType.DefaultAgent;
        }

        private void ConfigureAdvancedFeaturesVisibility(bool isAgentType)
        {
            if (isAgentType)
            {
                // Show advanced features for agent types
                AdvancedToggle.Visibility = Visibility.Visible;
                // If the toggle was unchecked, checking it fires AdvancedToggle_Changed, so the
                // panel opens on every refresh of an agent-type document.
                AdvancedToggle.IsChecked = true;
                TemplateEditorSystem.EnableUseGlobalMasterPromptCheckBox = true;
                // Only the system prompt editor offers the master prompt checkbox; the main
                // editor's checkbox stays disabled in both branches.
                TemplateEditor.EnableUseGlobalMasterPromptCheckBox = false;
            }
            else
            {
                // Hide advanced features for non-agent types
                TemplateEditorSystem.EnableUseGlobalMasterPromptCheckBox = false;
                TemplateEditor.EnableUseGlobalMasterPromptCheckBox = false;
                // This branch collapses the panel directly rather than through
                // SetAdvancedVisibility, and it leaves AdvancedToggle's checked state as it was.
                AdvancedToggle.Visibility = Visibility.Collapsed;
                AdvancedPanel.Visibility = Visibility.Collapsed;
                AdvancedSplitter.Visibility = Visibility.Collapsed;

                // Hide transform response and Python code sections completely
                AdvancedRow.Height = new GridLength(0);
                SystemRow.Height = new GridLength(1, GridUnitType.Star);
            }
        }

        private void ConfigureHeaderText(bool isAgentType)
        {
            if (isAgentType)
            {
                TemplateEditorSystem.HeaderText = "System Prompt";
            }
            else
            {
                TemplateEditorSystem.HeaderText = "Prompt";
            }
        }

        private void IsHelperAgentCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            if (_modifiedByRefresh || CurrentInstance is not DataTransfer.AiTemplateDocument adt)
            {
                return;
            }

            var isHelper = IsHelperAgentCheckBox.IsChecked == true;
            // Checked makes the template a HelperAgent and unchecked makes it a DefaultAgent; the
            // checkbox is only visible for those two types.
            adt.Template.TemplateType = isHelper ? AiTemplateType.HelperAgent : AiTemplateType.DefaultAgent;
        }
    }
}
