/*
 * Wraps a TextBox with a label that shows placeholder text while the box holds only whitespace or
 * nothing. The text box handlers are attached on Loaded and detached on Unloaded, so a control
 * that is loaded again gets them back. Text, width and text changes are passed through from the
 * inner box.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
	/// <summary>
	/// Interaction logic for TextBoxWithPlaceHolderWpf.xaml
	/// </summary>
	public partial class TextBoxWithPlaceHolderWpf
	{
		public TextBoxWithPlaceHolderWpf()
		{
			InitializeComponent();

			Loaded += TextBoxWithPlaceHolderWpf_Loaded;
			Unloaded += TextBoxWithPlaceHolderWpf_Unloaded;
        }

		private void TextBoxWithPlaceHolderWpf_Unloaded(object sender, RoutedEventArgs e)
		{
			InputTextBox.TextChanged -= InputTextBoxOnTextChanged;
			InputTextBox.GotFocus -= InputTextBoxGotFocus;
			InputTextBox.LostFocus -= InputTextBoxLostFocus;
			InputTextBox.IsVisibleChanged -= InputTextBox_IsVisibleChanged;
		}

		private void TextBoxWithPlaceHolderWpf_Loaded(object sender, RoutedEventArgs e)
		{
			// The placeholder is set to italic Arial on every load, overriding any font set in
			// XAML.
			PlaceholderLabel.FontFamily = new FontFamily("Arial");
			PlaceholderLabel.FontStyle = FontStyles.Italic;

			InputTextBox.TextChanged += InputTextBoxOnTextChanged;
			InputTextBox.GotFocus += InputTextBoxGotFocus;
			InputTextBox.LostFocus += InputTextBoxLostFocus;
			InputTextBox.IsVisibleChanged += InputTextBox_IsVisibleChanged;
		}

		private void InputTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// This compares the Visibility property, not IsVisible. A box hidden only because its
			// parent is hidden can therefore still show the placeholder.
			var placeholderVisibility = InputTextBox.Visibility == Visibility.Visible && string.IsNullOrWhiteSpace(InputTextBox.Text);

			PlaceholderLabel.Visibility = placeholderVisibility ? Visibility.Visible : Visibility.Collapsed;
        }

		/// <summary>
		/// Focus hides the placeholder in an empty box. TextChanged can show it again: typing "a"
		/// and then deleting it brings the placeholder back while the box is still focused.
		/// </summary>
		private void InputTextBoxGotFocus(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(InputTextBox.Text))
			{
				PlaceholderLabel.Visibility = Visibility.Collapsed;
            }
        }

		private void InputTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(InputTextBox.Text))
			{
				PlaceholderLabel.Visibility = Visibility.Visible;
			}
		}

		private void InputTextBoxOnTextChanged(object sender, TextChangedEventArgs e)
		{
			PlaceholderLabel.Visibility = string.IsNullOrWhiteSpace(InputTextBox.Text)
				? Visibility.Visible
				: Visibility.Collapsed;

			// Raised after the label is updated, with EventArgs.Empty in place of the inner
			// TextChangedEventArgs.
			TextChanged?.Invoke(this, EventArgs.Empty);
		}

		public string Placeholder
		{
			get => (string)PlaceholderLabel.Content;
			set => PlaceholderLabel.Content = value;
		}

		/// <summary>
		/// This hides the inherited Width. Code using this type sizes the inner box, while code
		/// using a FrameworkElement reference sizes the outer control.
		/// </summary>
		public double Width
		{
			get => InputTextBox.Width;
			set => InputTextBox.Width = value;
		}

		/// <summary>
		/// Gives callers direct access to the inner box for anything the wrapper does not pass
		/// through.
		/// </summary>
		public TextBox TextBox => InputTextBox;

		public string Text
		{
			get => InputTextBox.Text;
			set => InputTextBox.Text = value;
		}

		public event EventHandler<EventArgs> TextChanged;
	}
}
