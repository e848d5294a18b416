/*
 * Edits the source filter of a layout's reader options as one expression in a multi-line editor.
 * Assigning BaseLayout loads the first filter rule's text, gives the editor an interpreter from
 * the layout, and enables the editor only when the layout has Meta. _Refreshing stops that load
 * from being written back to the rules. Typing then updates the first rule, creates one, or clears
 * them all, and Clean detaches the editor's handler.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for SourceRecordFilterWPF.xaml
    /// </summary>
    public partial class SourceRecordFilterWPF : BaseUserControlWPF
    {
        private BaseLayout _BaseLayout;
        private bool _Refreshing;

        public SourceRecordFilterWPF()
        {
            InitializeComponent();
            expressionEditorSourceFilter.AllowSkinning = true;
            expressionEditorSourceFilter.IsEnabled = false;
            expressionEditorSourceFilter.MultiLine = true;
            expressionEditorSourceFilter.ReturnType = null;
            expressionEditorSourceFilter.TabIndex = 2;
            expressionEditorSourceFilter.ExpressionChanged += expressionEditorSourceFilter_TextChanged;
        }

        public BaseLayout BaseLayout
        {
            get => _BaseLayout;
            set
            {
                // Even a null value triggers a refresh. RefreshView returns early when there are
                // no options, leaving the editor's previous text and enabled state.
                _BaseLayout = value;

                RefreshView();
            }
        }

        public ReaderOptions Options => BaseLayout?.ReaderOptions;

        public void Clean()
        {
            if (expressionEditorSourceFilter != null)
            {
                expressionEditorSourceFilter.ExpressionChanged -= expressionEditorSourceFilter_TextChanged;
            }
        }


        private void RefreshView()
        {
            if (Options == null)
            {
                return;
            }

            _Refreshing = true;

            // Only the first rule is shown. Any further rules are neither shown nor changed here.
            if (Options.FilterRules.Count == 0)
            {
                expressionEditorSourceFilter.Text = string.Empty;
            }
            else
            {
                expressionEditorSourceFilter.Text = Options.FilterRules[0].ExpressionText;
            }

            expressionEditorSourceFilter.Interpreter = BaseLayout.CreateValidationRulesInterpreter();
            expressionEditorSourceFilter.IsEnabled = BaseLayout.Meta != null;

            _Refreshing = false;
        }



        private void expressionEditorSourceFilter_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing || BaseLayout == null) return;

            var s = expressionEditorSourceFilter.Text;

            // For example, "  x > 1 " becomes "x > 1", and whitespace-only text trims to empty.
            if (!String.IsNullOrEmpty(s))
                s = s.Trim();

            if (string.IsNullOrEmpty(s))
            {
                // Empty text removes every rule, not just the first, so the next check finds none
                // and nothing is added.
                Options.FilterRules.Clear();
            }

            if (Options.FilterRules.Count > 0)
            {
                Options.FilterRules[0].ExpressionText = s;
            }
            else if (!string.IsNullOrEmpty(s))
            {
                // A new rule gets the expression, with both of the other constructor arguments
                // empty.
                var rule = new ValidationRule(s, string.Empty, string.Empty);
                Options.FilterRules.Add(rule);
            }
        }
    }
}
