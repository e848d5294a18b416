using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Cobol;

namespace Selmerel.Controls
{
    /// <summary>
    /// Edits the data type an elementary COBOL field converts to and the format used for the conversion.
    /// </summary>
    public class CobolTypeConversionPropertiesControlWPF : BaseUserControlWPF
    {
        private readonly ComboBox comboBoxDataType = new() { ItemsSource = Enum.GetValues(typeof(DataType)) };
        private readonly TextBox textBoxFormat = new();
        private CobolMetaElement _CobolMetaElement;
        private bool _Refreshing;

        public CobolTypeConversionPropertiesControlWPF()
        {
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = "Data Type" });
            panel.Children.Add(comboBoxDataType);
            panel.Children.Add(new Label { Content = "Format" });
            panel.Children.Add(textBoxFormat);
            Content = panel;

            comboBoxDataType.SelectionChanged += (s, e) => Store();
            textBoxFormat.TextChanged += (s, e) => Store();
        }

        public CobolMetaElement CobolMetaElement
        {
            get => _CobolMetaElement;
            set
            {
                _CobolMetaElement = value;
                if (value == null) return;

                _Refreshing = true;
                comboBoxDataType.SelectedItem = value.DataType;
                textBoxFormat.Text = value.UserAttributes?.FormatForConversion;
                _Refreshing = false;
            }
        }

        private void Store()
        {
            if (_Refreshing || _CobolMetaElement == null) return;

            if (comboBoxDataType.SelectedItem is DataType dataType)
                _CobolMetaElement.DataType = dataType;
            if (_CobolMetaElement.UserAttributes != null)
                _CobolMetaElement.UserAttributes.FormatForConversion = textBoxFormat.Text;
        }
    }
}
