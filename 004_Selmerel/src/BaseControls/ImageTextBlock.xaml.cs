/*
 * Code-behind for a node label that shows an image, a main text that can switch to an edit box,
 * and an optional second text. Image, Text, Text2, ShowText2 and IsEditing raise PropertyChanged
 * for bindings. ShowText2 and IsEditing also set the visibility of named XAML elements directly.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for ImageTextBlock.xaml
    /// </summary>
    public partial class ImageTextBlock : UserControl, INotifyPropertyChanged
    {
        private bool _showText2;
        private bool _isEditing;
        private string _text;
        private string _text2;
        private SelmerelDynamicImage _image;

        public ImageTextBlock(string text, string text2 = null, SelmerelDynamicImage image = null,
            bool showText2 = true)
        {
            // Must run before the setters, because ShowText2 touches NodeDescription.
            InitializeComponent();
            Image = image;
            Text = text;
            Text2 = text2;
            ShowText2 = showText2;
        }

        /// <summary>
        /// Plain property with no change notification. IsEditing compares it to pick the text
        /// color.
        /// </summary>
        public string ImageKey { get; set; }

        public bool ShowText2
        {
            get => _showText2;
            set
            {
                // The field starts false, so passing showText2 false returns here and
                // NodeDescription keeps the visibility set in the XAML.
                if (value == _showText2)
                {
                    return;
                }

                _showText2 = value;
                NodeDescription.Visibility = ShowText2 ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged();
            }
        }

        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                // There is no equality check here: every assignment re-applies the visibilities
                // and raises PropertyChanged. The edit box and the text are always shown one at a
                // time.
                _isEditing = value;
                EditingTextBox.Visibility = IsEditing ? Visibility.Visible : Visibility.Collapsed;
                NodeText.Visibility = !IsEditing ? Visibility.Visible : Visibility.Collapsed;

                // When ImageKey equals the composite-field image key, every assignment sets the
                // text gray, whether editing starts or ends.
                if (ImageKey == Localizable.Images.CompositeFieldComponent)
                {
                    NodeText.Foreground = new SolidColorBrush(Colors.Gray);
                }

                OnPropertyChanged();
            }
        }

        public TextBox TextBox => EditingTextBox;

        public string Text
        {
            get => _text;
            set
            {
                if (value == _text)
                {
                    return;
                }

                _text = value;
                OnPropertyChanged();
            }
        }
        public string Text2
        {
            get => _text2;
            set
            {
                if (value == _text2)
                {
                    return;
                }

                _text2 = value;
                OnPropertyChanged();
            }
        }

        public SelmerelDynamicImage Image
        {
            get => _image;
            set
            {
                if (value == _image)
                {
                    return;
                }

                _image = value;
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
