/*
 * Holds a display string and a selected-value string for one combo box entry, and raises
 * PropertyChanged for a property only when its setter gets a different value, so bound views are
 * not told about assignments that change nothing.
 */
using System.ComponentModel;

public class ComboBoxItemModel: INotifyPropertyChanged
{
    private string _DisplayValue;
    public string DisplayValue
    {
        get { return _DisplayValue; }
        set
        {
            // String != compares by ordinal value, so assigning an equal string, or null over
            // null, raises no event.
            if (_DisplayValue != value)
            {
                _DisplayValue = value;
                OnPropertyChanged("DisplayValue");
            }
        }
    }

    private string _SelectedValue;
    public string SelectedValue
    {
        get { return _SelectedValue; }
        set
        {
            if (_SelectedValue != value)
            {
                _SelectedValue = value;
                OnPropertyChanged("SelectedValue");
            }
        }
    }

    public ComboBoxItemModel(string displayValue, string selectedValue)
    {
        // Goes through the setters, but no handler can be attached yet, so these calls notify no
        // one.
        DisplayValue = displayValue;
        SelectedValue = selectedValue;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
