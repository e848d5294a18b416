using System.Collections.ObjectModel;

namespace Selmerel.Transfer;

using System.ComponentModel;

/// <summary>
/// Represents a mapping lookup for Mapping
/// </summary>
public class MapLookup : INotifyPropertyChanged
{
    private string _lookupEntity;
    private string _lookupOutputField;

    /// <summary>
    /// May stay null until set; callers converting to arrays allow for null.
    /// </summary>
    private ObservableCollection<LookupInputMapping> _inputMappings;

    /// <summary>
    /// Gets or sets the input mapping collection of the lookup.<br />
    /// The <see cref="InputMappings"/> provides the mapping between the source model 
    /// and the lookup model to use to get the results from lookup.
    /// </summary>
    public ObservableCollection<LookupInputMapping> InputMappings
    {
        get => _inputMappings;
        set
        {
            // Replacing the collection raises a change for the property, but edits inside the
            // collection raise only the collection's own events.
            _inputMappings = value;
            OnPropertyChanged(nameof(InputMappings));
        }
    }

    /// <summary>
    /// Gets or sets the lookup entity to be used for the current lookup.
    /// </summary>
    /// <value>
    /// The entity's full path such as "MappingDocument\Lookups\DimCustomer".
    /// </value>
    public string LookupEntity
    {
        get => _lookupEntity;
        set
        {
            _lookupEntity = value;
            OnPropertyChanged(nameof(LookupEntity));
        }
    }
    /// <summary>
    /// Gets or sets the output field name of the lookup entity to be used for the transfer.
    /// </summary>
    /// <value>
    /// The output field.
    /// </value>
    public string LookupOutputField
    {
        get => _lookupOutputField;
        set
        {
            _lookupOutputField = value;
            OnPropertyChanged(nameof(LookupOutputField));
        }
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged; nothing is raised when no handler is attached.
    /// </summary>
    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
