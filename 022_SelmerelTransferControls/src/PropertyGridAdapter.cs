/*
 * Keeps the grid's selection, focus and category expansion across refreshes. Refresh records the
 * selected row and each category's expanded state, asks the grid to refresh and arms a countdown
 * of two. Restore is called repeatedly from outside and acts only once per Refresh: the first call
 * moves the count from 2 to 1, the second acts and sets 0. Later calls count down to -1, -2 and so
 * on without acting.
 */
using QuaneniaSoftware.Windows.Controls.Grids;
using QuaneniaSoftware.Windows.Controls.Grids.PropertyData;
using Selmerel.Transfer;
using System.Windows;
using Keyboard = System.Windows.Input.Keyboard;

namespace Selmerel.TransferControls;

internal class PropertyGridAdapter : IRefreshable
{
	private int _restoreAttempts;

	public PropertyGridAdapter(PropertyGrid grid)
	{
		PropertyGrid = grid;
	}
	
	private PropertyGrid PropertyGrid { get; }
	private ParameterInfoDataModel CurrentSelection { get; set; }
	private ParameterInfoDataModel PreviousSelection { get; set; }
	private Dictionary<string, bool>? CategoryModelExpandedStates { get; set; }
	private bool IsFocused => PropertyGrid.IsKeyboardFocusWithin;

	public void Refresh()
	{
		PreviousSelection = CurrentSelection;
		CurrentSelection = PropertyGrid.SelectedItem as ParameterInfoDataModel;
		// ToDictionary throws if two categories share a name.
		CategoryModelExpandedStates = PropertyGrid.Items.OfType<ICategoryModel>().ToDictionary(c => c.Name, c => c.IsExpanded);
		PropertyGrid.RequestRefresh();
		_restoreAttempts = 2;
		// Applied at once and again in Restore, because the refresh may rebuild the category items
		// after this point.
		SetCategoryModelExpandedStates();
	}

	public void Restore()
	{
		// If nothing was selected at the last Refresh, Restore does nothing and the countdown is
		// not touched.
		if (CurrentSelection == null) return;

		if (_restoreAttempts != 1)
		{
			_restoreAttempts--;
			return;
		}

		SetCategoryModelExpandedStates();
		_restoreAttempts = 0;

		// Selection and focus are restored only while the grid has keyboard focus, so a refresh
		// never takes focus from another control. The count is already reset at this point.
		if (!IsFocused) return;

		// When the same row stays selected across two refreshes, it is not reselected or
		// refocused.
		if (PreviousSelection == CurrentSelection) return;

		PropertyGrid.SelectedItem = CurrentSelection;

		var prop = GetPropertyModel<ParameterInfoDataModel>(CurrentSelection.Name);
		FocusModel(prop);
	}

	private void SetCategoryModelExpandedStates()
	{
		if (CategoryModelExpandedStates == null) return;

		foreach (var model in PropertyGrid.Items.OfType<ICategoryModel>().ToList())
		{
			if (CategoryModelExpandedStates.TryGetValue(model.Name, out bool isExpanded))
			{
				model.IsExpanded = isExpanded;
			}
		}
	}

	private void FocusModel(object? propertyModel)
	{
		if (propertyModel is null) return;
		
		PropertyGrid.FocusItem(propertyModel);
	}

	private T GetPropertyModel<T>(string name) where T : IDataModel
	{
		// Top-level rows are searched first, then the children of each category; an unmatched name
		// yields null, which FocusModel ignores.
		var model = PropertyGrid.Items.OfType<T>().FirstOrDefault(p => p.Name == name);
		if (model != null) return model;

		return PropertyGrid.Items.OfType<ICategoryModel>()
			.SelectMany(category => category.Children).OfType<T>()
			.FirstOrDefault(p => p.Name == name)!;
	}
}
