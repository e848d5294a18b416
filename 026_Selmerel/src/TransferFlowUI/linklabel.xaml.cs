/*
 * Label control for links that exposes Text as a dependency property, so markup can bind or style
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI
{
	/// <summary>
	/// Interaction logic for LinkLabel.xaml
	/// </summary>
	public partial class LinkLabel : UserControl
	{
		/// <summary>
		/// Registered with a null default and no change callback; the markup reacts only through
		/// its own bindings.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(LinkLabel), new PropertyMetadata(null));
		public string Text { get => (string) GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public LinkLabel()
		{
			InitializeComponent();
		}
	}
}
