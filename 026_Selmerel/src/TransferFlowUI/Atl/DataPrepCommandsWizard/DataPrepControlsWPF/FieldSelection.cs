/*
 * Pairs a column name with an unstack option for WPF binding, and each setter raises
 * PropertyChanged. Setting ColumnName first notifies the name change and then resets UnstackOption
 * to "Key". Any option chosen earlier is therefore lost whenever the column is assigned.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public class FieldSelection : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;
    
    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private string _ColumnName;
    public string ColumnName
    {
        get => _ColumnName;
        set
        {
            _ColumnName = value;
            OnPropertyChanged(nameof(ColumnName));
            NameChanged(value);
        }
    }
    
    /// <summary>
    /// The name argument is never read, so the reset happens for any assigned value, including null
    /// or the unchanged name.
    /// </summary>
    private void NameChanged(string name)
    {
        UnstackOption = "Key";
    }
        
    private string _UnstackOption;
    public string UnstackOption
    {
        get => _UnstackOption;
        set
        {
            _UnstackOption = value;
            OnPropertyChanged(nameof(UnstackOption));
        }
    }
}
