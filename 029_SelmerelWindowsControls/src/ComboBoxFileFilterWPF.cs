/*
 * Combo box of file-type filters that reports the selected entry's wildcard patterns through
 * OnFilterUpdated whenever the selection changes.
 */
using Selmerel.Core;
using System.Windows.Controls;

namespace Selmerel.WindowsControls;

public class ComboBoxFileFilterWPF : SelmerelComboBoxWPF
{
	public delegate void FilterUpdated(string[] filterString);

	/// <summary>
	/// Invoked without a null check, so it must be assigned before a non-null item can be selected.
	/// </summary>
	public FilterUpdated OnFilterUpdated;

	public FileType[] CurrentValue
	{
		// Write-only: wraps the given types in a new filter item and assigns it as the selected
		// value.
		set => SelectedValue = new FileFilterItemFileTypeWPF(value);
	}

	protected override void OnSelectionChanged(SelectionChangedEventArgs e)
	{
		base.OnSelectionChanged(e);

		var filterItem = (FileFilterItemBaseWPF)SelectedItem;

		// Clearing the items in Fill can raise a selection change with no selected item.
		if (filterItem == null)
			return;

		OnFilterUpdated(filterItem.GetFilter());
	}

	/// <summary>
	/// One entry a file type; a directory browser lists all files only.
	/// </summary>
	public void Fill(FileType[] fileTypes, bool isDirectory)
	{
		Items.Clear();
		// A null fileTypes array leaves the box empty.
		foreach (var fileType in isDirectory ? [FileType.All] : fileTypes ?? [])
			AddFilterItem(fileType);
	}

	private void AddFilterItem(FileType fileType)
	{
		Items.Add(new FileFilterItemFileTypeWPF(fileType));
	}
}
