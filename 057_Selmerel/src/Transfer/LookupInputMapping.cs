using System.ComponentModel;

namespace Selmerel.Transfer;

/// <summary>
/// Controls the field association between source model and lookup model.
/// </summary>
public class LookupInputMapping: INotifyPropertyChanged
{
    /// <summary>
    /// These two fields pair one source field with one lookup field for matching rows.
    /// </summary>
    private string _sourceInputField;
    private string _lookupInputField;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Gets or sets the source input field used for the lookup input.
    /// </summary>
    /// <value>
    /// The source input field.
    /// </value>
    public string SourceInputField
    {
        get => _sourceInputField;
        set
        {
            // Setting the same value again raises no event, so listeners see only real changes.
            if (_sourceInputField != value)
            {
                _sourceInputField = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SourceInputField)));
            }
        }
    }

    /// <summary>
    /// Gets or sets the lookup input field used for the lookup input.
    /// </summary>
    /// <value>
    /// The lookup input field.
    /// </value>
    public string LookupInputField
    {
        get => _lookupInputField;
        set
        {
            if (_lookupInputField != value)
            {
                _lookupInputField = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LookupInputField)));
            }
        }
    }
}
