/*
 * Section control showing one canvas type's name, icon and a combo of named colour brushes. The
 * combo is filled once, in the constructor, from the colour dictionary. The selection can be read
 * or set by index or by brush.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class ChangeCanvasColorSectionWPF : BaseUserControlWPF
    {
        /// <summary>
        /// The keys are the display names, and the values are the brushes placed in the combo.
        /// </summary>
        public Dictionary<string, Brush> Colors;
        public Dictionary<string, ImageSource> ColorIcons;

        public ChangeCanvasColorSectionWPF(string itemName, ImageSource itemIcon, Dictionary<string, Brush> colors, Dictionary<string, ImageSource> colorIconList)
        {
            InitializeComponent();
            ItemName  = itemName;
            ItemIcon  = itemIcon;
            Colors = colors;
            ColorIcons  = colorIconList;

            // The combo order follows the dictionary's enumeration order, so index 0, used as the
            // default elsewhere, is the first key.
            foreach (var colorName in Colors.Keys)
                colorComboBox.Items.Add(new ComboBoxColorItem(colorName, colors[colorName]));
        }

        public ImageSource ItemIcon
        {
            get => iconPictureBox.Source;
            // Every icon is resized to 25 by 25 before it is shown.
            set => iconPictureBox.Source = IconManager.ResizeImage(value, 25, 25);
        }

        public string ItemName
        {
            // The getter removes every colon, so "Dataflow:" reads back as "Dataflow". A name that
            // itself contains a colon would not come back unchanged.
            get => itemLabel.Content.ToString().Replace(":", "");
            set => itemLabel.Content = value + ":";
        }

        public int SelectedIndex
        {
            get => colorComboBox.SelectedIndex;
            set => colorComboBox.SelectedIndex = value;
        }

        public Brush SelectedColor
        {
            get => ((ComboBoxColorItem)colorComboBox.SelectedItem).ColorBrush;
            set
            {
                foreach (ComboBoxColorItem item in colorComboBox.Items)
                {
                    // This compares references, so the value must be a brush instance taken from
                    // Colors. With no match, the current selection stays as it is.
                    if (item.ColorBrush == value)
                    {
                        colorComboBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Combo entry pairing a colour's display name with its brush.
    /// </summary>
    public class ComboBoxColorItem
    {
        public string ColorName { get; set; }
        public Brush ColorBrush { get; set; }

        public ComboBoxColorItem(string colorName, Brush colorBrush)
        {
            ColorName = colorName;
            ColorBrush = colorBrush;
        }
    }
}
