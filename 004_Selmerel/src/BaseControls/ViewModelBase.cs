/*
 * A base for view models whose PropertyChanged arguments carry both the old and the new value. The
 * property name defaults to the calling member. Handlers can cast the arguments to
 * PropertyChangedEventArgsBase to read both values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selmerel.BaseControls
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises the event even when the old and new values are equal.
        /// </summary>
        protected virtual void OnPropertyChanged(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgsBase(propertyName, oldValue, newValue));
        }
    }

    public class PropertyChangedEventArgsBase : PropertyChangedEventArgs
    {
        public object? OldValue { get; set; }
        public object? NewValue { get; set; }

        public PropertyChangedEventArgsBase(string propertyName, object? oldValue, object? newValue) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
