/*
 * Lets the user write a rule expression used as a bulk filter, or have the current server generate
 * one from a text prompt. The prompt can be typed or filled from a preset. Generate sends it off,
 * locks the editor and the prompt while waiting, and puts the returned expression into RuleEditor.
 * If the call fails, the previous expression is restored. Apply and Remove raise events for the
 * host, which reads the expression through GetExpressionString; afterwards the control updates or
 * clears the "applied to list" label.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;
using Newtonsoft.Json;
using Color = System.Windows.Media.Color;
using Label = System.Windows.Controls.Label;
using Localizable = Selmerel.Localization.Localizable;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI
{
    public partial class AiFilterControlWpf
    {
        private NetInterpreter _interpreter;
        /// <summary>
        /// The interpreter is also forwarded to RuleEditor so the editor works with the same
        /// instance.
        /// </summary>
        public NetInterpreter Interpreter
        {
            get => _interpreter;
            set
            {
                _interpreter = value;
                RuleEditor.Interpreter = value;
            }
        }

        public event EventHandler ApplyClicked;
        public event EventHandler RemoveClicked;

        public AiFilterControlWpf()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the control's own members.
            DataContext = this;
            AddImages();
            AddDelegates();
            PresetsComboBox.ItemsSource = PromptList.Presets;
            RuleEditor.ChangeExpressionView();
            RuleEditor.SetRuleEditorHeightandWidth(60, 500);
            RuleEditor.HorizontalAlignment = System.Windows.HorizontalAlignment.Left; 
            // A starting expression is shown until the user edits it, generates a new one or
            // removes it.
            RuleEditor.Text = "EntityType = 'Dimension'";
        }

        private void AddDelegates()
        {
            ApplyFilterButton.Click += ApplyFilterButton_Click;
            RemoveFilterButton.Click += RemoveFilterButton_Click;
            GenerateButton.Click += GenerateButton_Click;
            PresetsComboBox.SelectionChanged += PresetsComboBox_SelectionChanged;
        }

        private void AddImages()
        {
            ApplyFilterButton.Image = Localizable.Images.Correct;
            RemoveFilterButton.Image = "DataprepCancelChanges";
            GenerateButton.Image = Localizable.Images.Generate2;
        }

        private void PresetsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            var selectedItem = PresetsComboBox.SelectedValue;

            // SelectedValue is null when nothing is selected, and then the prompt is left
            // untouched.
            if (selectedItem == null)
            {
                return;
            }

            // Preset entries are expected to be strings; any other item type makes this cast
            // throw.
            var selectedText = (string)selectedItem;

            TextBoxAiPrompt.Text = selectedText;
        }

        private void RemoveFilterButton_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // Listeners are notified before the editor is cleared, so they can still read the
            // current expression.
            RemoveClicked?.Invoke(this, e);
            RuleEditor.Text = string.Empty;
            LabelAppliedToList.Content = string.Empty;
            LabelAppliedToList.Visibility = Visibility.Hidden;
            TextBoxAiPrompt.Text = string.Empty;
        }

        private void ApplyFilterButton_Click(object sender, ExecuteRoutedEventArgs e)
        {
            ApplyClicked?.Invoke(this,e);

            LabelAppliedToList.Content = Selmerel.Localization.Localizable.Strings.AppliedToList;

            // The label is made visible only when an expression exists; its text is set either
            // way.
            if (!string.IsNullOrEmpty(GetExpressionString()))
            {
                LabelAppliedToList.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Being async void, this handler must catch its own exceptions, because nothing awaits it.
        /// The previous expression is saved first so a failed request can put it back.
        /// </summary>
        private async void GenerateButton_Click(object sender, ExecuteRoutedEventArgs executeRoutedEventArgs)
        {
            var previousText = RuleEditor.Text;
            try
            {
                var user_prompt = TextBoxAiPrompt.Text;

                // A blank or whitespace prompt stops here, before any input is locked.
                if (string.IsNullOrWhiteSpace(user_prompt))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.PleaseEnterAPromptToGenerateAnExpression.Text);
                    return;
                }

                RuleEditor.IsEnabled = false;
                TextBoxAiPrompt.IsEnabled = false;

                // Both inputs are disabled while the placeholder is shown, so it can't be edited
                // and the prompt can't change during the request.
                RuleEditor.Text = "Loading...";

                var response = await GenerateExpressionAsync(user_prompt);

                // The inputs are unlocked here on success; if the call throws, the catch unlocks
                // them and restores the previous expression.
                RuleEditor.IsEnabled = true;
                TextBoxAiPrompt.IsEnabled = true;

                // The server's reply replaces the editor text unchanged.
                RuleEditor.Text = response;
            }
            catch (Exception ex)
            {
                RuleEditor.IsEnabled = true;
                TextBoxAiPrompt.IsEnabled = true;
                RuleEditor.Text = previousText;
                InfoBoxWPF.ShowError(ex);
            }
        }

        private async Task<string> GenerateExpressionAsync(string prompt)
        {
            return await JaldaLinContext.Client.Servers.CurrentAsync.GetBulkFilterExpression(prompt);
        }

        public string GetExpressionString()
        {
            // After a failed generation this returns the restored earlier expression, not the
            // placeholder.
            return RuleEditor.Text;
        }
    }
}
