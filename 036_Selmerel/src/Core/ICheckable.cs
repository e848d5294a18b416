using System.ComponentModel;

namespace Selmerel.Core
{
    public interface ICheckable
    {
        /// <summary>
        /// Gets or sets a boolean value that indicates whether the item is checked.
        /// </summary>
        bool IsChecked { get; set; }
    }

    /// <summary>
    /// Shell implementation of the ICheckable interface.
    /// </summary>
    public abstract class CheckableObject : ICheckable, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the value of the IsChecked property.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// Gets or sets a boolean value that indicates whether the item is checked.
        /// Setting this property causes the PropertyChanged event therfore, 
        /// it is should explicitly used only when the manual databinding is used to
        /// update the UI (specifically 3rd party controls).
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // The event is raised only on a real change, which prevents feedback loops with
                // two-way bindings.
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
            // The handler is read once by the null-conditional call, so a subscriber removed on
            // another thread cannot cause a null call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
