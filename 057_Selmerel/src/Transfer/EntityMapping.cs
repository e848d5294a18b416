using System.ComponentModel;

namespace Selmerel.Transfer;

/// <summary>
/// This type represents the mapping that maps 
/// the columns of source entity to the target entity.
/// </summary>

public class EntityMapping : INotifyPropertyChanged
{
    /// <summary>
    /// Backs Expression; the field name differs from the property it serves.
    /// </summary>
    private string _sourceMap;
    private string _targetColumn;
    private string _mappingType;
    /// <summary>
    /// Holds several source column names, so one target can draw on more than one source column.
    /// </summary>
    private string[] _sourceColumn;
    private MapLookup _lookup;

    /// <summary>
    /// Gets or sets the mapping lookup for field mapping.
    /// </summary>
    /// <value>
    /// The mapping lookup.
    /// </value>
    public MapLookup Lookup
    {
        get => _lookup;
        // Every set raises PropertyChanged, even when the value is unchanged, unlike
        // LookupInputMapping.
        set
        {
            _lookup = value;
            OnPropertyChanged(nameof(Lookup));
        }
    }

    /// <summary>
    /// Gets or sets the source column expression for field mapping.
    /// </summary>
    /// <value>
    /// The source map expression.
    /// </value>
    public string Expression
    {
        get => _sourceMap;
        set
        {
            _sourceMap = value;
            OnPropertyChanged(nameof(Expression));
        }
    }

    /// <summary>
    /// Gets or sets the source column used for field mapping.
    /// </summary>
    /// <value>
    /// The source column names.
    /// </value>
    public string[] SourceColumn
    {
        get => _sourceColumn;
        set
        {
            _sourceColumn = value;
            OnPropertyChanged(nameof(SourceColumn));
        }
    }

    /// <summary>
    /// Gets or sets the target column for field mapping.
    /// </summary>
    /// <value>
    /// The target column.
    /// </value>
    public string TargetColumn
    {
        get => _targetColumn;
        set
        {
            _targetColumn = value;
            OnPropertyChanged(nameof(TargetColumn));
        }
    }

    /// <summary>
    /// Gets or sets the type of the mapping.
    /// </summary>
    /// <value>
    /// The type of the mapping.
    /// </value>
    public string MappingType
    {
        get => _mappingType;
        set
        {
            _mappingType = value;
            OnPropertyChanged(nameof(MappingType));
        }
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    /// <seealso cref="INotifyPropertyChanged.PropertyChanged" />
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Handlers run on the setting thread; with no subscriber the call does nothing.
    /// </summary>
    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
