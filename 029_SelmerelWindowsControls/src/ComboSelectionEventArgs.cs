/*
 * Carries a combo's selected item together with the field and property info it belongs to.
 */
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
	public class ComboSelectionEventArgs
	{
		public object SelectedItem { get; set; }

		public FieldPropertyInfo FieldPropertyInfo { get; set; }

		public BaseField Field { get; set; }
	}
}
