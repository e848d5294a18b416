using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer.Cobol;

namespace Selmerel.Controls
{
    /// <summary>
    /// Edits how a redefining COBOL item is recognised: by a value at a position, or by a regular expression.
    /// </summary>
    public class CobolRedefinesPropertiesControlWPF : BaseUserControlWPF
    {
        private readonly ComboBox comboBoxMatchType = new() { ItemsSource = Enum.GetValues(typeof(RedefineMatchType)) };
        private readonly TextBox textBoxStartPosition = new();
        private readonly TextBox textBoxLength = new();
        private readonly TextBox textBoxCompareValue = new();
        private readonly TextBox textBoxRegularExpression = new();
        private CobolUserAttributes _Attributes;
        private bool _Refreshing;

        public CobolRedefinesPropertiesControlWPF()
        {
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = "Match Type" });
            panel.Children.Add(comboBoxMatchType);
            panel.Children.Add(new Label { Content = "Value Start Position" });
            panel.Children.Add(textBoxStartPosition);
            panel.Children.Add(new Label { Content = "Value Length" });
            panel.Children.Add(textBoxLength);
            panel.Children.Add(new Label { Content = "Compare Value" });
            panel.Children.Add(textBoxCompareValue);
            panel.Children.Add(new Label { Content = "Regular Expression" });
            panel.Children.Add(textBoxRegularExpression);
            Content = panel;

            comboBoxMatchType.SelectionChanged += (s, e) => Store();
            textBoxStartPosition.TextChanged += (s, e) => Store();
            textBoxLength.TextChanged += (s, e) => Store();
            textBoxCompareValue.TextChanged += (s, e) => Store();
            textBoxRegularExpression.TextChanged += (s, e) => Store();
        }

        public CobolUserAttributes Attributes
        {
            get => _Attributes;
            set
            {
                _Attributes = value;
                if (value == null) return;

                _Refreshing = true;
                comboBoxMatchType.SelectedItem = value.RedefineMatchType;
                textBoxStartPosition.Text = value.RedefineValueStartPosition.ToString();
                textBoxLength.Text = value.RedefineValueLength.ToString();
                textBoxCompareValue.Text = value.RedefineCompareValue;
                textBoxRegularExpression.Text = value.RedefineRegularExpression;
                _Refreshing = false;
            }
        }

        /// <summary>
        /// Writes the controls back; a position or length that is not a whole number keeps its stored value.
        /// </summary>
        private void Store()
        {
            if (_Refreshing || _Attributes == null) return;

            if (comboBoxMatchType.SelectedItem is RedefineMatchType matchType)
                _Attributes.RedefineMatchType = matchType;
            if (int.TryParse(textBoxStartPosition.Text, out var start))
                _Attributes.RedefineValueStartPosition = start;
            if (int.TryParse(textBoxLength.Text, out var length))
                _Attributes.RedefineValueLength = length;
            _Attributes.RedefineCompareValue = textBoxCompareValue.Text;
            _Attributes.RedefineRegularExpression = textBoxRegularExpression.Text;
        }
    }
}
