/*
 * Backs one category entry in the tools view model: Name is a category or the All Categories
 * entry, and IsSelected marks the single entry chosen by the last selection command.
 */
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Models;

public class ToolCategoryItemModel : ViewModelBase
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
