/*
 * Holds one editable parameter row (name, value and validation message) and raises PropertyChanged
 * so that bound grid cells refresh. The Name and Value setters stay silent when the value is
 * unchanged, while ErrorText always notifies.
 */
using System.ComponentModel;

namespace Selmerel.TransferControls
{
    public class ParameterInfoModel : INotifyPropertyChanged
    {
        private string name = string.Empty;
        private string value = string.Empty;
        private string errorText = string.Empty;

        public string Name
        {
            get => name;
            set
            {
                if (value == name) return;

                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Value
        {
            get => value;
            set
            {
                // The setter's implicit value parameter hides the field, hence this.value.
                if (value == this.value) return;

                this.value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        public string ErrorText
        {
            get => errorText;
            set
            {
                // Has no equality check, so every assignment, including an identical one, raises
                // notifications for both ErrorText and the derived HasError.
                errorText = value;
                OnPropertyChanged(nameof(ErrorText));
                OnPropertyChanged(nameof(HasError));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// True for any error text that is not null, empty or whitespace, so "  " counts as no
        /// error.
        /// </summary>
        public bool HasError => !string.IsNullOrWhiteSpace(errorText);

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
