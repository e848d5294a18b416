using System;
using System.ComponentModel;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls.CustomComboBox
{
    public class ComboBoxQuoteCharWPF : SelmerelComboBoxWPF
    {
        public ComboBoxQuoteCharWPF()
        {
            Initialized += ComboBoxQuoteChar_ParentChanged;
            IsEditable = true;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public char SelectedQuoteChar
        {
            get
            {
                // Only the first character of the selected item, or of the custom text when nothing is
                // selected, is used. An empty or whitespace item, or no selection and no text, gives '\0'.
                var current = SelectedItem?.ToString() ?? Text;
                return string.IsNullOrWhiteSpace(current) ? '\0' : current[0];
            }
            set
            {
                if (value == '\'')
                {
                    SelectedItem = "'";
                    return;
                }
                if (value == '"')
                {
                    SelectedItem = "\"";
                    return;
                }
                // '\0' maps to the empty list entry, so the getter reads it back as '\0'.
                if (value == '\0')
                {
                    SelectedItem = string.Empty;
                    return;
                }
                // If Value is not one of the recommended Quote Chars then then add it as custom text
                SelectedItem = null;
                Text = new string(value, 1);
            }
        }

        private void ComboBoxQuoteChar_ParentChanged(object sender, EventArgs e)
        {
            AddItems();
            // Selects the double quote, which AddItems puts first.
            SelectedIndex = 0;
        }

        /// <summary>
        /// Each call appends another set of three entries, so calling it again creates duplicates.
        /// </summary>
        public void AddItems()
        {	
            Items.Add("\"");
            Items.Add("'");
            Items.Add(string.Empty);
            SelectedIndex = 0;
        }
    }
}
