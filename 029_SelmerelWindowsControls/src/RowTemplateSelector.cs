/*
 * Chooses a row's template: a new or null row gets a plain TextBlock template, and every other row
 * gets the template given at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
	public class RowTemplateSelector : DataTemplateSelector
	{
		public DataTemplate NormalRowTemplate { get; set; }
		public DataTemplate NewRowTemplate { get; set; }
		private SelmerelDataGridWpf dataGrid { get; set; }

		internal RowTemplateSelector(DataTemplate normalTemplate, SelmerelDataGridWpf selmerelDataGridWpf)
		{
			// The default new-row template is an empty TextBlock; it can be replaced through the
			// public setter.
			NewRowTemplate = new DataTemplate(){ VisualTree = new FrameworkElementFactory(typeof(TextBlock))};
			NormalRowTemplate = normalTemplate;
			dataGrid = selmerelDataGridWpf;
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item == null)
			{
				return NewRowTemplate;
			}
			
			if (item is not null)
			{
				// The container is a descendant of its row, so the selector walks upward to the
				// row and lets the owning grid decide whether that row is the new-item row.
				var row = DataGridCellExtensions.FindParent<DataGridRow>(container);
				if (row != null && dataGrid.IsNewRow(row))
				{
					return NewRowTemplate;
				}
			}
			
			return NormalRowTemplate;
		}
	}
}
