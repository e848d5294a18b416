using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// The designer's WPF combo box; the shared base of its typed combos.
	/// </summary>
	public class SelmerelComboBoxWPF : ComboBox
	{
		/// <summary>
		/// Redraws the items from their source.
		/// </summary>
		public void Refresh()
		{
			Items.Refresh();
		}
	}
}
