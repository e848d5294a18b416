/*
 * View model that pairs a left and a right join key string and raises PropertyChanged on every
 * assignment.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer.Atl
{
    public class JoinKeyViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so the setters pass no argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _leftKey;
        public string LeftKey
        {
            get => _leftKey;
            set
            {
                // There is no equality check, so assigning the same value again still notifies
                // listeners.
                _leftKey = value;
                OnPropertyChanged();
            }
        }

        private string _rightKey;
        public string RightKey
        {
            get => _rightKey;
            set
            {
                _rightKey = value;
                OnPropertyChanged();
            }
        }
    }
}
