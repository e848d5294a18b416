/*
 * Code-behind for a label with a left image, a text and a right-hand image, exposed as notifying
 * properties for XAML bindings. Unlike ImageTextBlock's setters, these raise PropertyChanged on
 * every assignment, even when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for ImageTextWithRightIconBlock.xaml
    /// </summary>
    public partial class ImageTextWithRightIconBlock : UserControl, INotifyPropertyChanged
    {
        private string _text;
        private ImageSource _image;
        private ImageSource _RightImage;

        public ImageTextWithRightIconBlock(string text, ImageSource rightImage, ImageSource image = null)
        {
            // The XAML is loaded before the properties are set. The left image is optional and may
            // stay null.
            InitializeComponent();
            Image = image;
            Text = text;
            RightImage = rightImage;
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged();
            }
        }

        public ImageSource Image
        {
            get => _image;
            set
            {
                _image = value;
                OnPropertyChanged();
            }
        }

        public ImageSource RightImage
        {
            get => _RightImage;
            set
            {
                _RightImage = value;
                OnPropertyChanged();
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
