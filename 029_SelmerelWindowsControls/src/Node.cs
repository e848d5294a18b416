/*
 * Holds one check-box entry for MultiSelectComboBox, a title and a checked flag, and raises
 * PropertyChanged on every set so that bound views update.
 */
using System.ComponentModel;

namespace Selmerel.WindowsControls
{
    public class Node : INotifyPropertyChanged
    {
        public Node(string title)
        {
            Title = title;
        }
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            // PropertyChanged is raised even when the new value equals the old one, so setting
            // every node in a loop sends a notification for each.
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
