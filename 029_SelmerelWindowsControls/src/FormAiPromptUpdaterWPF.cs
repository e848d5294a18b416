/*
 * Lets the user view and edit the AI prompts stored on the current transfer server. The
 * constructor builds two extra buttons, wires the handlers and fills the combo box with prompt
 * names from the server. Choosing a name fetches that prompt, deserializes its XML into an
 * AiPrompt and holds it in _selectedPrompt. Typing in the text box writes straight into that
 * object. Update serializes the object back to XML and sends it under the selected name. Reset
 * swaps in the resource-stored version, but nothing reaches the server until Update is clicked,
 * and failures are shown as toasts.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.AIFeatures;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class FormAiPromptUpdaterWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// The field initializer reads the current server once, so the dialog keeps talking to that
        /// server even if the current one changes while it is open.
        /// </summary>
        private ITransferServerProxy _server = JaldaLinContext.Client.Servers.Current;
        /// <summary>
        /// Stays null until a prompt is loaded; the update and text-sync handlers both check it
        /// before doing anything.
        /// </summary>
        private AiPrompt _selectedPrompt= null;
        private Button buttonUpdate;
        private Button buttonResetPrompt;

        public FormAiPromptUpdaterWPF()
        {
            InitializeComponent();
            // The buttons must exist before the handlers are attached below, otherwise the Click
            // subscriptions would fail on null fields.
            InitializeBottomButtons();
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            buttonUpdate.Click += ButtonUpdate_Click;
            comboBoxPromptNames.SelectionChanged += ComboBoxPromptNames_SelectedIndexChanged;
            textBoxPromptText.TextChanged += TextBoxPromptText_TextChanged;
            buttonResetPrompt.Click += ButtonResetPrompt_Click;
            FillComboBox();
        }

        private void InitializeBottomButtons()
        {
            buttonUpdate = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                Content = "Update Prompt",
                Margin = new Thickness(5)
            };

            buttonResetPrompt = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                Content = "Reset Prompt",
                Margin = new Thickness(5)
            };
        }

        /// <summary>
        /// Hides the OK and custom buttons so saving only happens through Update, then docks Update
        /// and Reset on the right beside Cancel.
        /// </summary>
        protected override void InitializeComponents()
        {
            base.InitializeComponents();
            ShowCustomButton = Visibility.Collapsed;
            bitmapButtonOK.Visibility = Visibility.Collapsed;
            panelBotom.Children.Add(buttonUpdate);
            panelBotom.Children.Add(buttonResetPrompt);
            DockPanel.SetDock(bitmapButtonCancel, Dock.Right);
            DockPanel.SetDock(buttonResetPrompt, Dock.Right);
            DockPanel.SetDock(buttonUpdate, Dock.Right);
        }

        private void ButtonResetPrompt_Click(object sender, EventArgs e)
        {
            try
            {

                if (comboBoxPromptNames.SelectedItem == null)
                {
                    ToastNotification.ShowWarning(Localizable.Strings.SelectPromptToReset);
                    return;
                }
                // The prompt is looked up by the combo box text, and the result is only shown and
                // held locally.
                var aiPromptResx = AIPromptInfo.GetAiPromptFromResx(comboBoxPromptNames.SelectedItem.ToString());
                UpdateTextBoxPromptText(aiPromptResx);
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }
        }

        private void UpdateTextBoxPromptText(AIPromptInfo aiPromptInfo)
        {
            if (aiPromptInfo == null)
                return;

            // Replacing _selectedPrompt drops any unsaved edits to the previous object; setting
            // Text then raises TextChanged, which copies the same text back into the new object.
            var prompt = (XmlConverter.XmlToClassObject<AiPrompt>(aiPromptInfo.PromptXmlInfo));
            _selectedPrompt = prompt;
            textBoxPromptText.Text = _selectedPrompt.Text;
        }

        private void TextBoxPromptText_TextChanged(object sender, EventArgs e)
        {
            // Typing before any prompt is loaded changes only the text box.
            if (_selectedPrompt == null)
                return;
            _selectedPrompt.Text = textBoxPromptText.Text;
        }

        private void ComboBoxPromptNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Every selection change refetches from the server, so unsaved edits to the
                // previously selected prompt are lost; a null result leaves the old prompt in
                // place.
                var aiPromptInfo = _server.GetAiPrompt(comboBoxPromptNames.SelectedItem.ToString());
                UpdateTextBoxPromptText(aiPromptInfo);
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }
        }

        private void FillComboBox()
        {
            var prompts = _server.GetAllAiPrompts();
            // A null list simply leaves the combo box empty.
            if (prompts == null)
                return;
            foreach (var prompt in prompts)
            {
                comboBoxPromptNames.Items.Add(prompt.PromptName);
            }
        }

        private void ButtonUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (_selectedPrompt == null)
                {
                    ToastNotification.ShowWarning(Localizable.Strings.SelectPromptToUpdate);
                    return;
                }
                // The name sent to the server comes from the current combo selection, which is
                // also what the prompt was loaded from.
                var promptXml = XmlConverter.ClassObjectToXml(_selectedPrompt);
                var aiPromptInfo = new AIPromptInfo
                {
                    PromptName = comboBoxPromptNames.SelectedItem.ToString(),
                    PromptXmlInfo = promptXml
                };
                _server.UpdateAiPrompt(aiPromptInfo);
                ToastNotification.ShowSuccess(Localizable.Strings.PromptUpdatedSuccessfully);
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }
        }
    }
}
