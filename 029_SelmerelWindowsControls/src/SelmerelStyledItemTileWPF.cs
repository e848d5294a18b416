/*
 * Tile control that shows an item's name and icon by reading and writing the text and image
 * elements defined in its XAML. ItemType and ItemText are values that this code only stores.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.UserInterface;
using Selmerel.Core;
using Selmerel.UserInterface.Factory;

namespace Selmerel.WindowsControls
{
    public partial class SelmerelStyledItemTileWPF
    {
        public SelmerelStyledItemTileWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The value is backed directly by the label's text, so there is no separate field to keep
        /// in sync.
        /// </summary>
        public string ItemName
        {
            get
            {
                return ItemNameLabel.Text;
            }

            set
            {
                ItemNameLabel.Text = value;
            }
        }

        public ImageSource ItemIcon
        {
            get { return ItemIconPictureBox.Source; }
            set { ItemIconPictureBox.Source = value; }
        }

        public FileType ItemType { get; set; }

        public string ItemText { get; set; }
    }
}
