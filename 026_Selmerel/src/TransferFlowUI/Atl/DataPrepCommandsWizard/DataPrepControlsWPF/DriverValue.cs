/*
 * Holds one editable text value for WPF binding. Every assignment raises PropertyChanged with the
 * name DriverValueText. There is no equality check, so setting the same text again still notifies
 * any bound controls.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public class DriverValue : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    
    private string _DriverValueText;
    public string DriverValueText
    {
        get => _DriverValueText;
        set
        {
            _DriverValueText = value;
            OnPropertyChanged(nameof(DriverValueText));
        }
    }
}
