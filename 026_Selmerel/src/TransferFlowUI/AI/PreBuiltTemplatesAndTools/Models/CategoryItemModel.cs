/*
 * Holds a selectable category entry with a name and a selected flag; each setter stores the new
 * value and then passes the old and new values to OnPropertyChanged.
 */
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Models;

public class CategoryItemModel : ViewModelBase
{
    private string _name = string.Empty;
    private bool _isSelected;

    public string Name
    {
        get => _name;
        set
        {
            var old = _name;
            _name = value;
            OnPropertyChanged(old, value);
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            var old = _isSelected;
            _isSelected = value;
            OnPropertyChanged(old, value);
        }
    }
}
