using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls;

/// <summary>
/// Check list of element names that can be narrowed by a search text. Checks made on names hidden
/// by the filter are kept and shown again when the filter lets them through.
/// </summary>
public class ElementSelectionListWpf : CheckedListBoxWPF
{
    private readonly HashSet<string> _checkedElements = new HashSet<string>();

    /// <summary>
    /// Shows the elements whose name contains the text, ignoring case; an empty text shows all.
    /// </summary>
    public void FilterList(string filterText, List<string> elements)
    {
        foreach (var item in Items)
        {
            if (item.IsSelected == true)
                _checkedElements.Add(item.Text);
            else
                _checkedElements.Remove(item.Text);
        }

        Items.Clear();
        foreach (var element in elements.Where(e => string.IsNullOrEmpty(filterText)
                     || e.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0))
        {
            AddItem(element, _checkedElements.Contains(element));
        }
    }
}
