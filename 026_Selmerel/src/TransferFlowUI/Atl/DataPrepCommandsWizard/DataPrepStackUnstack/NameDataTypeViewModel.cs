/*
 * Holds the name and data type text of one output row, and both start empty. Every assignment
 * raises PropertyChanged with the property's name, even when the value is unchanged. Owners use
 * that name to tell which cell of the row was edited.
 */
using System.ComponentModel;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepStackUnstack
{
    public class NameDataTypeViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _name = string.Empty;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string _datatype = string.Empty;
        public string Datatype
        {
            get => _datatype;
            set
            {
                _datatype = value;
                OnPropertyChanged(nameof(Datatype));
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
