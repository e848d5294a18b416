/*
 * Wraps a combo box that lists the element names of an assigned meta object, with a placeholder
 * first entry meaning no element, and exposes the chosen name. Assigning Meta rebuilds the items,
 * and SelectedElementName moves the selection. When the user picks an item, the SelectionChanged
 * handler stores its name, or null for the placeholder, and raises SelectedItemChanged.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.BaseControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for ComboboxMetaElementWPF.xaml
    /// </summary>
    public partial class ComboboxMetaElementWPF : BaseUserControlWPF
    {
        private IMetaObject _Meta;
        /// <summary>
        /// Placeholder item kept at index 0; the selection handler turns it into a null name.
        /// </summary>
        private const string STR_None = "<None>";

        public ComboboxMetaElementWPF()
        {
            InitializeComponent();

            comboBox.SelectionChanged += comboBox_SelectionChanged;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IMetaObject Meta
        {
            get
            {
                return _Meta;
            }

            set
            {
                // Reassigning the same instance skips the rebuild, so the current items and
                // selection stay as they are.
                if (value == _Meta)
                    return;

                _Meta = value;

                //refresh items
                comboBox.Items.Clear();
                comboBox.Items.Add(STR_None); //add the default element
                foreach (IMetaElement element in value.Elements)
                {
                    comboBox.Items.Add(element.Name);
                }
            }
        }

        private string _SelectedElementName;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedElementName
        {
            get
            {
                return _SelectedElementName;
            }

            set
            {
                _SelectedElementName = value;

                //select either the element or the default one
                comboBox.SelectedItem = string.IsNullOrWhiteSpace(value) ? STR_None : value;
            }
        }

        public event EventHandler<EventArgs> SelectedItemChanged;
        private void comboBox_SelectionChanged(object sender, EventArgs e)
        {
            // Reads the item back through the setter, which assigns it to the combo box again.
            // When the placeholder is picked, the next assignment stores null, and the setter maps
            // null back to the placeholder, so the box keeps showing it.
            this.SelectedElementName = comboBox.SelectedItem as string;

            //empty?
            if (SelectedElementName == STR_None)
                SelectedElementName = null;

            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
