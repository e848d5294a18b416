using System.ComponentModel;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Holds one string for data binding and raises PropertyChanged only when a different value is
    /// assigned.
    /// </summary>
    public class ToolTipStringWrapper : INotifyPropertyChanged
    {
        private string _bindingFilePath;
        public string BindingFilePath
        {
            get { return _bindingFilePath; }
            set
            {
                // Ordinal string comparison; assigning an equal string raises nothing.
                if (_bindingFilePath != value)
                {
                    _bindingFilePath = value;
                    OnPropertyChanged("BindingFilePath");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
