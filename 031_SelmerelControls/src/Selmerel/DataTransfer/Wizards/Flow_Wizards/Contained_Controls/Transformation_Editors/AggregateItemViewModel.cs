/*
 * Bindable row for one aggregate that holds its name, calculation and aggregate type and raises
 * PropertyChanged on every set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Transformation_Editors;

public class AggregateItemViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }


    private string _name;
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            // The calculation is seeded from the name only while it is blank. Setting Name to
            // "Total" with no calculation makes Calculation "Total" too, raising its change before
            // the one for Name; later renames leave a filled calculation alone.
            if (string.IsNullOrWhiteSpace(Calculation))
            {
                Calculation = _name;
            }
            OnPropertyChanged();
        }
    }
    
    private string _calculation;
    public string Calculation
    {
        get => _calculation;
        set
        {
            _calculation = value;
            OnPropertyChanged();
        }
    }

    private string _aggregateType;
    public string AggregateType
    {
        get => _aggregateType;
        set
        {
            _aggregateType = value;
            OnPropertyChanged();
        }
    }
}
