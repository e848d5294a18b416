/*
 * Holds a flow name, its endpoint list and the chosen endpoint, raising PropertyChanged when a
 * setter stores a different value so that listeners learn of the change.
 */
using System.ComponentModel;

namespace Selmerel.Core;

public class ObservableFlowWithEndpoints : INotifyPropertyChanged
{
    private string[] _endpoints;
    private string _flowName;
    private string _selectedEndpoint;

    public string[] Endpoints
    {
        get => _endpoints;
        set
        {
            // This compares array references, not contents, so assigning a new array with
            // identical items still raises a notification, while changing an item in place raises
            // none.
            if (_endpoints != value)
            {
                _endpoints = value;
                OnPropertyChanged(nameof(Endpoints));
            }
        }
    }

    public string FlowName
    {
        get => _flowName;
        set
        {
            if (_flowName != value)
            {
                _flowName = value;
                OnPropertyChanged(nameof(FlowName));
            }
        }
    }

    public string SelectedEndpoint
    {
        get => _selectedEndpoint;
        set
        {
            if (_selectedEndpoint != value)
            {
                _selectedEndpoint = value;
                OnPropertyChanged(nameof(SelectedEndpoint));
            }
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        // The null-conditional call skips raising the event when there are no subscribers.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
