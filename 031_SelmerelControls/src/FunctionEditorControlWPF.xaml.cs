/*
 * Lets the user pick a function for a dataflow function-map item and shows that function's
 * signature, summary, return type and one name and description pair per parameter. RefreshView
 * pushes the item's stored function name into the list box and rebuilds the detail panel. A user
 * selection writes the chosen display name back to the item and rebuilds the panel again. The
 * shared _ModifiedByRefresh flag stops the selection change raised during RefreshView from writing
 * back to the item. The details are looked up by display name among the non-variable-length
 * functions, so an unknown or empty name collapses the panel.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Sql_Editor;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for FunctionEditorControlWPF.xaml
    /// </summary>
    public partial class FunctionEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// This is null when the edited Action is not a function-map item, and the members below
        /// read it without a null check.
        /// </summary>
        private DataflowItemDataFunctionMap TransformationObject
            => Action as DataflowItemDataFunctionMap;

        private const double spacingUnitTen = 10.0;
        private const double spacingUnitFive = 5.0;
        private const double spacingUnitNone = 0.0;

        public FunctionEditorControlWPF()
        {
            InitializeComponent();

            // Variable-length functions are left out of the list box, which matches the filter in
            // FunctionList.
            ruleFunctionListBox.ScalarFunctionsOnly = false;
            ruleFunctionListBox.IncludeVariableLengthArgs = false;
        }

        public bool ShowPushdownFunctionsCombo
        {
            get { return ruleFunctionListBox.ShowDetails; }
            set { ruleFunctionListBox.ShowDetails = value; }
        }

        /// <summary>
        /// The list is filtered again on each access, so the lookup never finds a variable-length
        /// function even if its name is stored on the item.
        /// </summary>
        private IMetaFunction[] FunctionList => JaldaLinContext.Functions.Functions
            .Where(item => !item.IsVariableLengthArgs).ToArray();

        private void ruleFunctionListBox_ListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection change raised by SetSelectedFunction during RefreshView returns here, so
            // refreshing never rewrites the stored function name.
            if (_ModifiedByRefresh)
                return;

            // If the selection is cleared, the stored name becomes null and the following refresh
            // collapses the details.
            TransformationObject.Function = ruleFunctionListBox.SelectedFunction?.Display;
            RefreshFunctionDetails();
        }

        protected override void RefreshView()
        {
            // The flag is set before the interpreter and selection change, so any selection event
            // they raise is ignored.
            _ModifiedByRefresh = true;

            ruleFunctionListBox.Interpreter = new Selmerel.RulesEngine.NetInterpreter(false);
            base.RefreshView();
            // The selection is set only after the base refresh, which is where Action and the item
            // come from.
            ruleFunctionListBox.SetSelectedFunction(TransformationObject.Function);

            RefreshFunctionDetails();
            _ModifiedByRefresh = false;
        }

        protected virtual void RefreshFunctionDetails()
        {
            // Old parameter rows are removed first, because SetParameterPanel only appends and
            // would otherwise pile up rows from earlier functions.
            if (dynamicParamtersPanel.Children.Count > 0)

                dynamicParamtersPanel.Children.Clear();

            // The match is an exact comparison of display names, so a null stored name finds
            // nothing.
            var function = FunctionList.FirstOrDefault(item => item.Display == TransformationObject.Function);
            if (function == null)
            {
                ClearDetails();
                return;
            }

            txtBlockSignature.Text = function.ToString();
            txtBlockSummary.Text = function.Description;

            txtBlockReturnType.Text = function.ReturnType.Name;
            txtBlockReturnDesc.Text = function.ReturnDescription;

            // Each parameter adds two stacked TextBlocks, so a function with three parameters adds
            // six children.
            foreach (Parameter param in function.Parameters)
            {
                SetParameterPanel(param);
            }

            detailPanel.Visibility = Visibility.Visible;
        }

        private void SetParameterPanel(Parameter param)
        {
            TextBlock paramNameLabel = new TextBlock();
            paramNameLabel.Foreground = new SolidColorBrush(Colors.DarkOrange);
            paramNameLabel.Text = param.Name + " [" + param.TypeNameText + "]";
            // Left margin 10 and top margin 5 indent each row under the Parameters label and space
            // the rows apart.
            paramNameLabel.Margin = new Thickness(spacingUnitTen, spacingUnitFive, spacingUnitNone, spacingUnitNone);
            paramNameLabel.TextWrapping = TextWrapping.Wrap;

            TextBlock paramDescLabel = new TextBlock();
            paramDescLabel.Text = param.Description;
            paramDescLabel.Margin = new Thickness(spacingUnitTen, spacingUnitFive, spacingUnitNone, spacingUnitNone);
            paramDescLabel.TextWrapping = TextWrapping.Wrap;

            this.dynamicParamtersPanel.Children.Add(paramNameLabel);
            this.dynamicParamtersPanel.Children.Add(paramDescLabel);
        }

        private void ClearDetails()
        {
            // Chained assignment blanks all four text blocks to the empty string in one statement.
            txtBlockSignature.Text = txtBlockReturnType.Text
                = txtBlockReturnDesc.Text = txtBlockSummary.Text =
                    string.Empty;

            detailPanel.Visibility = Visibility.Collapsed;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBoxFunctions.Header = Localizable.Controls.FunctionEditorControl_groupBox1_Text;

            ruleFunctionListBox.MruTag = Localizable.Controls.FunctionEditorControl_ruleFuntionListBox_MruTag;

            groupBoxFunctionDetails.Header = Localizable.Controls.FunctionEditorControl_groupBox2_Text;
            labelParameters.Content = Localizable.Controls.FunctionEditorControl_label2_Text;
            labelReturns.Content = Localizable.Controls.FunctionEditorControl_label1_Text;
            labelFunctionSummary.Content = Localizable.Controls.FunctionEditorControl_label3_Text;

            // The localized placeholder texts are shown only while nothing is selected, so the
            // details of a selected function are not overwritten.
            if (ruleFunctionListBox.SelectedFunction is null)
            {
                txtBlockReturnDesc.Text = Localizable.Controls.FunctionEditorControl_labelReturnDescription_Text;
                txtBlockReturnType.Text = Localizable.Controls.FunctionEditorControl_labelReturnType_Text;
                txtBlockSignature.Text = Localizable.Controls.FunctionEditorControl_labelSignature_Text;
                txtBlockSummary.Text = Localizable.Controls.FunctionEditorControl_labelSummary_Text;
            }
        }
    }
}
