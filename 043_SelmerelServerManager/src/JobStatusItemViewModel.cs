/*
 * Holds one job status choice with a checkable flag for binding; IsChecked raises PropertyChanged
 * only when its value really changes, so repeated equal assignments notify nobody.
 */
using System.ComponentModel;

namespace Selmerel.ServerManager;

public class JobStatusItemViewModel : INotifyPropertyChanged
{
    private bool _isChecked;

    public string Name { get; set; }

    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked != value)
            {
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
