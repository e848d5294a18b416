/*
 * Holds the command list that the scripts panel binds to as its DataContext. It raises
 * PropertyChanged only when a different collection instance is assigned, while the
 * ObservableCollection reports changes inside the list itself.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;

namespace Selmerel.TransferFlowUI.Atl;

public class UiCommandInfosModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private ObservableCollection<DataPrepUICommandInfo> uiCommandInfos = [];

    public ObservableCollection<DataPrepUICommandInfo> UiCommandInfos
    {
        get => uiCommandInfos;
        set
        {
            // Reference comparison, so assigning the current instance again does not notify.
            if (uiCommandInfos == value)
            {
                return;
            }

            uiCommandInfos = value;
            OnPropertyChanged();
        }
    }

    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
