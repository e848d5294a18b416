/*
 * A control for typing a new format string and seeing a sample value rendered with it. While the
 * control is loaded, each text change copies the text into NewFormat and refreshes the sample
 * label through GenerateSampleValue. AddCurrentFormatToTheList passes the current DataType and
 * NewFormat to CurrentInstance, and does nothing when CurrentInstance is null.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Windows;

namespace Selmerel.TransferControls.Data_Format
{
	/// <summary>
	/// Interaction logic for NewFormatsControlWPF.xaml
	/// </summary>
	public partial class NewFormatsControlWPF : BaseFormatsControlWPF
	{
		public NewFormatsControlWPF()
		{
			this.InitializeComponent();
			this.Loaded += OnLoaded;
      this.Unloaded += OnUnloaded;

		}

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // The handler is attached here and detached in OnUnloaded. Because WPF can raise Loaded more
      // than once, this pairing stops the handler from being attached twice.
      this.newFormatTextBox.TextChanged += newFormatTextBoxOnTextChanged;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      this.newFormatTextBox.TextChanged -= newFormatTextBoxOnTextChanged;
    }

    /// <summary>
		/// Gets the new format.
		/// </summary>
		/// <value>The new format.</value>
		public string NewFormat { get; set; }

		protected override void SetHeader()
		{
			Window window = Window.GetWindow(this);

			// A control that is not hosted in a window leaves the title alone.
			if (window == null)
				return;

      string title = Localizable.Controls.NewFormatsControl_Text;

      // The enum name is added directly after the localized text with no separator. Enum.GetName
      // returns null for an undefined value, which interpolates as an empty string.
      window.Title = $"{title}{Enum.GetName(typeof(DataType), DataType)}";
		}

		private void newFormatTextBoxOnTextChanged(object sender, EventArgs e)
		{
			NewFormat = this.newFormatTextBox.Text;
			this.sampleDisplayLabel.Content = GenerateSampleValue(NewFormat);
		}

		public void AddCurrentFormatToTheList()
		{
			// If nothing has been typed since loading, NewFormat is still whatever was assigned
			// from outside, possibly null.
			CurrentInstance?.AddFormat(DataType, NewFormat);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			this.sampleValueLabel.Content = Localizable.Controls.NewFormatsControl_label4_Text;
			this.newFormatLabel.Content = Localizable.Controls.NewFormatsControl_label5_Text;
		}
	}
}
