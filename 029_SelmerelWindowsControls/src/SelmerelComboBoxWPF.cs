using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// The designer's WPF combo box; the shared base of its typed combos.
	/// </summary>
	public class SelmerelComboBoxWPF : ComboBox
	{
		public event EventHandler TextChanged;

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == TextProperty)
				TextChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Redraws the items from their source.
		/// </summary>
		public void Refresh()
		{
			Items.Refresh();
		}
	}
}
