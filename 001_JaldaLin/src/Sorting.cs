using System.Linq;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	/// <summary>
	/// Attached IsSortable property of a ListView: setting it attaches the ListViewSortableEffect that
	/// lets the rows be reordered by dragging.
	/// </summary>
	public static class Sorting
	{
		public static readonly BindableProperty IsSortableProperty =
			BindableProperty.CreateAttached("IsSortable", typeof(bool), typeof(Sorting), false, propertyChanged: OnIsSortableChanged);

		public static bool GetIsSortable(BindableObject view) => (bool)view.GetValue(IsSortableProperty);

		public static void SetIsSortable(BindableObject view, bool value) => view.SetValue(IsSortableProperty, value);

		private static void OnIsSortableChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is not ListView view)
				return;

			if (!view.Effects.Any(e => e is ListViewSortableEffect))
				view.Effects.Add(new ListViewSortableEffect());
		}
	}
}
