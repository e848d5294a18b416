/*
 * A row model for the route grid holding a dataset name and an expression, both starting as empty
 * strings and raising PropertyChanged on every set so bound cells update.
 */
using System.ComponentModel;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;

public class NameExpressionViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private string _datasetName = string.Empty;

    public string DatasetName
    {
        get => _datasetName;
        // The event is raised on every assignment, even when the new value equals the old one.
        set
        {
            _datasetName = value;
            OnPropertyChanged(nameof(DatasetName));
        }
    }

    private string _expression = string.Empty;

    public string Expression
    {
        get => _expression;
        set
        {
            _expression = value;
            OnPropertyChanged(nameof(Expression));
        }
    }

    private void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
